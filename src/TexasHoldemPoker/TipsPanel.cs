/*
 * Modal tip panel: callers write the message through Tips via the static instance, and the confirm
 * button closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;
namespace TexasHoldemPoker
{
    public class TipsPanel : MonoBehaviour
    {
        public static TipsPanel instance;
        [SerializeField]
        private Button mEnsureBtn;
        [SerializeField]
        private Text mTips;
        public string Tips { set => mTips.text = value; }

        private void Awake()
        {
            instance = this;
        }
        private void Start()
        {
            mEnsureBtn.onClick.AddListener(() => {GameUIManage.DisPanel(PanelName.TipsPanel);});
        }
    }
}
