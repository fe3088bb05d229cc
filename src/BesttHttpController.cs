using System;
using BestHTTP.WebSocket;

/// <summary>
/// The player's coordinate socket (BestHTTP WebSocket to ConstDef.WebSocketServerAddr): messages
/// go out only while it is open.
/// </summary>
public class BesttHttpController
{
    private WebSocket socket;

    public bool IsSocketOpened => socket != null && socket.IsOpen;

    /// <summary>Opens the socket unless one is open or opening; the first commit never calls it, so the socket stays closed.</summary>
    public void OpenSocket(string address = ConstDef.WebSocketServerAddr)
    {
        if (socket != null && (socket.State == WebSocketStates.Open || socket.State == WebSocketStates.Connecting))
        {
            return;
        }
        socket = new WebSocket(new Uri(address));
        socket.OnOpen = ws => Debugger.Log("Socket opened: " + address);
        socket.OnClosed = (ws, code, message) => Debugger.Log("Socket closed: " + code + " " + message);
        socket.OnError = (ws, reason) => Debugger.Log("Socket error: " + reason);
        socket.Open();
    }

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
