using MS;

/// <summary>
/// The wallet session used for NFT pictures. EndSession drops the connected wallet when the NFT
/// list is left.
/// </summary>
public class MetaMaskController : SingletonMono<MetaMaskController>
{
    public string walletAddress = "";
    public bool isConnected;

    /// <summary>Ends the wallet session; a later NFT list has to connect again.</summary>
    public void EndSession()
    {
        if (isConnected)
        {
            Debugger.Log("MetaMask session ended: " + walletAddress);
        }
        isConnected = false;
        walletAddress = "";
    }
}
