using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>The session is no longer valid (98): the notice; its button leaves the table for the world.</summary>
    public class NetworkDisconnectionPanel : MonoBehaviour
    {
        public static NetworkDisconnectionPanel instance;

        [SerializeField] private Text mTips;
        [SerializeField] private Button mEnsureBtn;

        private void Awake()
        {
            instance = this;
        }

        private void Start()
        {
            mEnsureBtn.onClick.AddListener(() => App.instance.ReturnToWorld());
        }

        public void SetNetworkDisconnectionTips(string tips)
        {
            mTips.text = tips;
        }
    }
}
