using UnityEngine;
using kcp2k;

public class MirrorServerConfig : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // Any exception from reading the file or starting the server is caught and ignored, and
        // nothing is reported.
        try
        {
            INIParser IniReader = new INIParser();
            IniReader.Open(Application.streamingAssetsPath + "/config.txt");
            // Falls back to "localhost" when the MirrorStarter section has no ServerAddress.
            string ServerAddress = IniReader.ReadValue("MirrorStarter", "ServerAddress", "localhost");
            MyNetworkManager.Ins.SetHostname(ServerAddress);
            MyNetworkManager.Ins.StartServer();
        }
        catch
        {
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
