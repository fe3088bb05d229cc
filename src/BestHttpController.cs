using BestHTTP.WebSocket;

/// <summary>
/// The player's coordinate socket (a BestHTTP WebSocket): a message goes out only while it is open.
/// </summary>
public class BestHttpController
{
    private WebSocket socket;

    public bool IsSocketOpened => socket != null && socket.IsOpen;

    /// <summary>Sends the text when the socket is open; otherwise it is dropped.</summary>
    public void SendMsg(string msg)
    {
        if (!IsSocketOpened)
        {
            Debugger.Log("Socket not open, message dropped");
            return;
        }
        socket.Send(msg);
    }
}
