using System.Collections.Generic;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Rebuilds the table after a reconnect or a called-off hand, from the server's table (the own 110
    /// answer): every seat's player, stack and bet, the hand in progress and its board; then the desk
    /// counts as normal again.
    /// </summary>
    public class DisconnectReconnect
    {
        public static readonly DisconnectReconnect instance = new DisconnectReconnect();

        /// <summary>The table the last rebuild used; null until a rebuild (cleared when the link is lost).</summary>
        public static JoinGameResp mJoinGameResp;

        public void SetDisconnectReconnect(JoinGameResp joinGameResp)
        {
            if (joinGameResp == null || TexasDesk.instance == null)
            {
                return;
            }
            mJoinGameResp = joinGameResp;
            Debugger.Log("断线重连 重建牌桌");
            GameInfoConfig.UpdateRoomPlayerInfo(joinGameResp);
            TexasDesk.instance.StopAnimatorPlay();
            TexasDesk.instance.ClearDesktop();
            if (GameBasePanel.instance != null)
            {
                GameBasePanel.instance.Initialize();
            }

            foreach (PlayerInfo info in joinGameResp.PlayerInfo.Values)
            {
                GameManager.GamePlayerDis[info.UserId] = info;
                if (info.UserId == GameInfoManager.PlayerId)
                {
                    GameManager.GamePlayerInfo = info;
                }
                Chair chair = TexasDesk.instance.GetUserChair(info.UserId);
                if (chair == null)
                {
                    continue;
                }
                chair.UpdatePlayerinfo(info);
                if (info.CurrentBotChipNumber > 0)
                {
                    chair.PlayerCardPool.PlaceBetChips(info.CurrentBotChipNumber);
                    chair.PlayerCardPool.PlayerChipNumber.PlayerChipNumberText(info.CurrentBotChipNumber, true);
                }
            }
            List<PlayerInfo> missing = new List<PlayerInfo>();
            foreach (PlayerInfo info in joinGameResp.PlayerInfo.Values)
            {
                if (GameControl.instance.GetPlayerControl(info.UserId) == null)
                {
                    missing.Add(info);
                }
            }
            if (missing.Count > 0)
            {
                GameManager.LoadPlayerInfoQueue.Enqueue(joinGameResp);
                _ = GameControl.instance.LoadPlayerAvawtar(GameManager.GamePlayerDis);
            }

            TexasDesk.instance.TakeOverTable(joinGameResp);
            TexasDesk.instance.ShowTableCards(joinGameResp);
            TexasDesk.instance.GameCrashed = GameCrashed.NormalTermination;
            if (MessageReceivingScript.instance != null)
            {
                MessageReceivingScript.instance.DealPlayerCardInitGlobalControlList();
            }
        }
    }
}
