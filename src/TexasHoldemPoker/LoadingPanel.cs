using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Shown while joining: the seat panel closes, the 3D room and the desk load, then the join
    /// request (100) goes out with the chosen seat (or as a spectator). The join answer closes this
    /// panel; a refused join shows why and returns to the seat panel.
    /// </summary>
    public class LoadingPanel : MonoBehaviour
    {
        public static LoadingPanel instance;

        [SerializeField]
        private Text mTipsText;

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            mTipsText.text = "Loading...";
            if (SelectChairPanel.instance != null)
            {
                GameUIManage.DisPanel(PanelName.SelectChairPanel);
            }
            if (WatchGamePanel.instance != null)
            {
                GameUIManage.DisPanel(PanelName.WatchGamePanel);
            }
            StartCoroutine(JoinTable());
        }

        private IEnumerator JoinTable()
        {
            if (TexasPokerRoom.instance != null)
            {
                TexasPokerRoom.instance.LoadTexasPokerRoom();
            }
            // The desk loads with the room; the join answer needs it.
            float waited = 0f;
            while ((TexasDesk.instance == null || GameBasePanel.instance == null) && waited < 10f)
            {
                waited += Time.deltaTime;
                yield return null;
            }
            if (TexasDesk.instance == null)
            {
                JoinTexasPokerRoomError("The table could not be loaded.");
                yield break;
            }
            mTipsText.text = "Joining the table...";
            MessageSendScript.SendData(GameInfoConfig.PlayerInfo);
        }

        /// <summary>The join was refused: the reason is shown and the seat panel comes back.</summary>
        public void JoinTexasPokerRoomError(string tips)
        {
            Debugger.Log("加入牌桌失败 " + tips);
            GameUIManage.DisPanel(PanelName.LoadingPanel);
            GameManager.ExitRoom();
            GameUIManage.ShowUIPanel(PanelName.TipsPanel);
            TipsPanel.instance.Tips = tips;
        }
    }
}
