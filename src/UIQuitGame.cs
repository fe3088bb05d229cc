/*
 * Confirmation dialog for leaving a running game. Open shows the game name from args[0] in the
 * prompt. Confirming returns to the main UI and re-enables camera following. It then tears down
 * the battle. An online battle resets every listed player's name colour and missile lock, removes
 * the local player from its camp and battle data, and decrements counters through commands. An
 * offline battle is only stopped.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class UIQuitGame : UIBase
{
    public Text txtContent;

    public Button btnQuitGame;
    public Button btnCancel;

    public override void Open(params object[] args)
    {
        base.Open(args);

        string keyWords = args[0].ToString();

        // The name is wrapped in a rich-text color tag, so it renders cyan when the Text has rich
        // text enabled.
        txtContent.text = "Are you sure you want to stop " + "<color=cyan>" + keyWords + "</color>" + " game?";
    }

    protected override void Awake()
    {
        base.Awake();

        btnQuitGame.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Click");

            UIMgr.Ins.Open2DUI(UIType.UIMain);
            UIMgr.Ins.Close(UIType.UIPlayGame);

            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;

            Transform localPlayer = PlayerRolesMaster.Ins.localPlayer;

            // With no local player the UI switches and the camera change still happen, but no
            // battle state is touched.
            if (localPlayer != null)
            {
                switch (BattleMgr.Ins.gameBattleType)
                {
                    case GameBattleType.Online:

                        // Both team lists are walked so every remaining player's name and HP
                        // colour return to cyan and its missile lock target is cleared; null
                        // entries are skipped.
                        if (BattleMgr.Ins.ourSidePlayersList.Count > 0)
                        {
                            for (int i = 0; i < BattleMgr.Ins.ourSidePlayersList.Count; i++)
                            {
                                if (BattleMgr.Ins.ourSidePlayersList[i] != null)
                                {
                                    PlayerGameController pgController = BattleMgr.Ins.ourSidePlayersList[i].GetComponent<PlayerGameController>();

                                    pgController.SetPlayerNameAndHpColor(Color.cyan);
                                    pgController.GetComponent<WarjetController>().CmdSetMissileLockedPlayer(null);
                                }
                            }
                        }
                        if (BattleMgr.Ins.enemyPlayersList.Count > 0)
                        {
                            for (int i = 0; i < BattleMgr.Ins.enemyPlayersList.Count; i++)
                            {
                                if (BattleMgr.Ins.enemyPlayersList[i] != null)
                                {
                                    PlayerGameController pgController = BattleMgr.Ins.enemyPlayersList[i].GetComponent<PlayerGameController>();

                                    pgController.SetPlayerNameAndHpColor(Color.cyan);

                                    WarjetController warjetController = pgController.GetComponent<WarjetController>();
                                    warjetController.CmdSetMissileLockedPlayer(null);
                                    // Enemy jets also have their local isLocked flag cleared,
                                    // which allied jets do not.
                                    warjetController.isLocked = false;
                                }
                            }
                        }

                        PlayerGameController localPGController = localPlayer.GetComponent<PlayerGameController>();
                        MirrorPlayer mPlayer = localPlayer.GetComponent<MirrorPlayer>();

                        // Only "Camp1" and "Camp2" decrement a camp count; an empty or other camp
                        // name leaves both counts unchanged.
                        string campName = localPGController.campName;
                        if (!string.IsNullOrEmpty(campName))
                        {
                            switch (campName)
                            {
                                case "Camp1":

                                    BattleMgr.Ins.CmdReduceCampOnePlayersCount();

                                    break;
                                case "Camp2":

                                    BattleMgr.Ins.CmdReduceCampTwoPlayersCount();

                                    break;
                            }
                        }

                        localPGController.CmdRemoveOnlineBattlePlayerName_Camp();
                        // The camp name is cleared only after the switch above has read it to pick
                        // which camp count to reduce.
                        localPGController.CmdSetCampName("");

                        BattleMgr.Ins.StopOnlineBattle();

                        string serverUserId = mPlayer.serverUserId;

                        BattleMgr.Ins.CmdRemoveOnlineBattlePlayerDatasDict(serverUserId);

                        // The synced count is read before CmdReduceBattlePlayersCount runs. With a
                        // count of 1 the shared battle data is reset first, and the count is then
                        // decremented.
                        if (BattleMgr.Ins.syncBattlePlayersCount <= 1)
                        {
                            BattleMgr.Ins.CmdResetBattleData();
                        }
                        BattleMgr.Ins.CmdReduceBattlePlayersCount();
                        break;
                    case GameBattleType.Offline:
                        BattleMgr.Ins.StopOfflineBattle();
                        break;
                }
            }
            Close();
        });
        btnCancel.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");

            Close();
        });
    }
}
