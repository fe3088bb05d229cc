/*
 * Confirmation panel for watching a game instead of taking a seat; its button records the player
 * as a spectator and moves on to loading.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TexasHoldemPoker
{
    public class WatchGamePanel : MonoBehaviour
    {
        public static WatchGamePanel instance;
        [SerializeField]
        private Button mEnsureBtn;
        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            mEnsureBtn.onClick.AddListener(() =>
            {
                // Same profile fields as a seated join, but with chair 0 and WatchCardGame "yes".
                // The loading panel is shown before this panel closes.
                GameInfoConfig.PlayerInfo = new PlayerInfo { UserId = App.instance.UserId, NikeName = App.instance.NikeName, PlayerModel = GameInfoManager.PlayerModel, PlayerAvatar = GameInfoManager.PlayerAvatar, PlayerJson = GameInfoManager.PlayerJsonInfo, PlayerChair = 0, PlayerAction = 1, WatchCardGame = "yes" };
                GameUIManage.ShowUIPanel(PanelName.LoadingPanel);
                GameUIManage.DisPanel(PanelName.WatchGamePanel);
            });
        }
    }
}
