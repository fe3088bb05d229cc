using MS;
using UnityEngine;

/// <summary>
/// Chat panel with a space's AI role; its conversation rows live under chatContent.
/// </summary>
public class UIOpenAI : UIBase
{
    public Transform chatContent;

    /// <summary>Removes every row of the conversation.</summary>
    public void ClearChatContent()
    {
        for (int i = chatContent.childCount - 1; i >= 0; i--)
        {
            Destroy(chatContent.GetChild(i).gameObject);
        }
    }
}
