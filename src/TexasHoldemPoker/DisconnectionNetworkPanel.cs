using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>Shown while the link is lost and NetworkDisconnection reconnects; its button gives up and returns to the world.</summary>
    public class DisconnectionNetworkPanel : MonoBehaviour
    {
        public static DisconnectionNetworkPanel instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mExitButton;

        private void Awake()
        {
            instance = this;
        }

        private void OnEnable()
        {
            mTips.text = "The network is disconnected. Reconnecting...";
        }

        private void Start()
        {
            mExitButton.onClick.AddListener(() => App.instance.ReturnToWorld());
        }
    }
}
