using UnityEngine;

/// <summary>
/// The chat input's sender: keeps the local player's name-and-skin code that chat messages are sent under.
/// </summary>
public class SendChatMessage : MonoBehaviour
{
    public static string localPlayerNameAndSkinCode;
}
