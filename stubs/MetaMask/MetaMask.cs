// Stand-in for the MetaMask Unity SDK (MetaMask.Transports.Unity.UI): the wallet connection UI. No wallet is ever connected.
using UnityEngine;

namespace MetaMask.Transports.Unity.UI
{
    /// <summary>The connect/QR canvas of the SDK; it needs a Canvas on its GameObject.</summary>
    [RequireComponent(typeof(Canvas))]
    public class MetaMaskUnityUIHandler : MonoBehaviour
    {
    }
}
