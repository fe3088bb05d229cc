using UnityEngine;
using UnityEngine.SceneManagement;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The table scene's root. It holds the session (user id, name, the room to join) taken from the
    /// world's session, the UI roots the panels open under, and the link state; on start it opens the
    /// socket and asks for the player's settings (120, login), which leads to 119 and the seat panel.
    /// </summary>
    [RequireComponent(typeof(AudioListener), typeof(GameMusicSystem))]
    public class App : MonoBehaviour
    {
        public static App instance;

        [Header("用户id（空则取登录的用户）")]
        [SerializeField] private string mUserId;
        [Header("昵称（空则取登录的用户名）")]
        [SerializeField] private string mNikeName;
        /// <summary>The room joined from the world.</summary>
        public string mRoomId = "1";

        [Header("界面根节点")]
        [SerializeField] private Transform mUIRoot;
        [Header("菜单根节点")]
        [SerializeField] private Transform mMenuRoot;
        [Header("弹窗根节点")]
        [SerializeField] private Transform mPopRoot;

        /// <summary>True while the receive queue is idle on a normal link.</summary>
        private bool mNetworkStateNormal;
        private PlayerNetworkAction mPlayerNetworkAction = PlayerNetworkAction.LinkNormal;

        public string UserId { get => mUserId; set => mUserId = value; }
        public string NikeName { get => mNikeName; set => mNikeName = value; }
        public Transform UIRoot => mUIRoot;
        public Transform MenuRoot => mMenuRoot;
        public Transform PopRoot => mPopRoot;
        public PlayerNetworkAction PlayerNetworkAction => mPlayerNetworkAction;

        private void Awake()
        {
            instance = this;
            if (string.IsNullOrEmpty(mUserId))
            {
                mUserId = GameStart.CurrentUserId;
            }
            if (string.IsNullOrEmpty(mNikeName))
            {
                mNikeName = GameStart.username;
            }
            if (string.IsNullOrEmpty(mRoomId))
            {
                mRoomId = "1";
            }
            GameInfoManager.PlayerId = mUserId;
            GameInfoManager.Session = GameStart.SessionId;
            GameInfoConfig.JoinRoomID = mRoomId;
            PokerAssets.EnsureBound();
        }

        private void Start()
        {
            // The world is hidden (its bootstrap object scaled to zero) while the table is up.
            if (GameStart.INSTANCE != null)
            {
                GameStart.INSTANCE.LoadJoinTexasHoldemPoker(false);
            }
            MessageSendScript.RegisterGame();
            MessageSendScript.RequestSet(GetSetAction.Login);
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                MessageSendScript.Controller.CloseWebSocket();
            }
        }

        /// <summary>
        /// The seat panel shows the lobby: the 3D room and the table's main panel are not up there.
        /// </summary>
        public void DecideSceneObject()
        {
            if (TexasPokerRoom.instance != null)
            {
                TexasPokerRoom.instance.DisTexasPokerRoom();
            }
            if (GameBasePanel.instance != null)
            {
                GameUIManage.DisPanel(PanelName.GameBasePanel);
            }
            GetComponent<AudioListener>().enabled = true;
        }

        public void UpdateNetworkDisconnectionAction(bool normal)
        {
            mNetworkStateNormal = normal;
        }

        public bool GetNetworkDisconnectionAction()
        {
            return mNetworkStateNormal;
        }

        /// <summary>The local player's link; a lost link shows the disconnection icon on the own seat.</summary>
        public void UpdatePlayerNetworkAction(PlayerNetworkAction action)
        {
            if (mPlayerNetworkAction == action)
            {
                return;
            }
            mPlayerNetworkAction = action;
            Debugger.Log("玩家网络状态 " + action);
            if (GameControl.instance == null)
            {
                return;
            }
            PlayerControl control = GameControl.instance.GetPlayerControl(GameInfoManager.PlayerId);
            if (control != null && control.PlayerInit != null)
            {
                control.PlayerInit.UpdateAction(GameInfoManager.PlayerId, action == PlayerNetworkAction.LinkBroken ? PlayerSitOut.DisconnectionStatus : PlayerSitOut.Order);
            }
        }

        /// <summary>
        /// A hand started (102) while this client could not follow it: the desk is marked as
        /// abnormally ended, so the next join (110 on reconnect) rebuilds the table from the server.
        /// </summary>
        public void TimeFractureNetworkDisconnection()
        {
            Debugger.Log("牌局开始时网络不正常，等待重连同步");
            if (TexasDesk.instance != null)
            {
                TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;
            }
            if (MessageReceivingScript.instance != null && MessageReceivingScript.instance.NetworkDisconnectionAction == NetworkDisconnectionAction.LinkNormal)
            {
                ResumeAfterReconnect();
            }
        }

        /// <summary>
        /// The socket is open again after a loss: a seated player reports the seat with the crash flag
        /// (110, the server answers with the table), a spectator joins again (100), and a player in the
        /// lobby asks for the seat panel again (119).
        /// </summary>
        public void ResumeAfterReconnect()
        {
            UpdatePlayerNetworkAction(PlayerNetworkAction.LinkNormal);
            if (GameManager.GamePlayerInfo != null && TexasDesk.instance != null)
            {
                TexasDesk.instance.GameCrashed = GameCrashed.AbNormalTermination;
                DisconnectReconnect.mJoinGameResp = null;
                if (GameManager.GamePlayerInfo.PlayerChair > 0 && !GameInfoConfig.GetBool(GameManager.GamePlayerInfo.WatchCardGame))
                {
                    MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.ParticipationGame);
                }
                else
                {
                    MessageSendScript.SendData(GameInfoConfig.PlayerInfo);
                }
            }
            else
            {
                MessageSendScript.RequestPlayerGameAction();
            }
        }

        /// <summary>Closes every panel in the pop-up layer.</summary>
        public void CloseGamePopRootChilds()
        {
            GameUIManage.CloseLayer(mPopRoot);
        }

        /// <summary>Closes every panel in the menu layer.</summary>
        public void CloseGameMenuRootChilds()
        {
            GameUIManage.CloseLayer(mMenuRoot);
        }

        /// <summary>
        /// Leaves the table for the world, as the seat panel's exit button does: the world is shown
        /// again, the socket is dropped, the loading screen opens and the world's map loads.
        /// </summary>
        public void ReturnToWorld()
        {
            MS.UIMgr.Ins.Close(UIType.UIJoinOrCreateGame);
            if (GameStart.INSTANCE != null)
            {
                GameStart.INSTANCE.LoadJoinTexasHoldemPoker(true);
            }
            MessageSendScript.UnRegisterGame();
            MS.UIMgr.Ins.Open2DUI(UIType.UILoading, "DisplayBG");
            StartCoroutine(GameManager.Wait());
        }
    }
}
