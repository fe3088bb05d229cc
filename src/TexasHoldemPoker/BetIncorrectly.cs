using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>
    /// The server refused the bet twice (255/106): the notice; closing it gives the local player the
    /// action bar again while the turn is still theirs.
    /// </summary>
    public class BetIncorrectly : MonoBehaviour
    {
        public static BetIncorrectly instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mEnsureBtn;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mEnsureBtn.onClick.AddListener(() =>
            {
                GameUIManage.DisPanel(PanelName.BetIncorrectly);
                if (TexasDesk.instance != null && GameBasePanel.instance != null && TexasDesk.instance.CurrentPlayerID == GameInfoManager.PlayerId)
                {
                    Chair chair = GameBasePanel.instance.Chair;
                    int seconds = chair != null && chair.PlayerCardPool.BotChipRect != null ? chair.PlayerCardPool.BotChipRect.Seconds : 0;
                    GameBasePanel.instance.UICountDownAction(true, seconds);
                }
            });
        }

        public void GetBetIncorrectly(string tips)
        {
            mTips.text = tips;
        }
    }
}
