using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One emoji of a message board's picker: a click inserts the emoji's unicode text from the emoji
/// table at the caret of the board's input field.
/// </summary>
public class EmojiItem : MonoBehaviour
{
    public Image imgEmoji;
    public Button btnEmoji;

    public string emojiName;
    public string emojiUnicode;
    private InputField targetInput;

    void Awake()
    {
        btnEmoji.onClick.AddListener(InsertEmoji);
    }

    public void SetEmojiItemInfo(Sprite sprite, string name, string unicode, InputField inputField)
    {
        imgEmoji.sprite = sprite;
        emojiName = name;
        // The table's values may keep a trailing '\r' from CRLF lines.
        emojiUnicode = unicode != null ? unicode.Trim() : "";
        targetInput = inputField;
    }

    private void InsertEmoji()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (targetInput == null || string.IsNullOrEmpty(emojiUnicode))
        {
            Debugger.Log("EmojiItem: no text for emoji " + emojiName);
            return;
        }
        string text = targetInput.text ?? "";
        int caret = Mathf.Clamp(targetInput.caretPosition, 0, text.Length);
        targetInput.text = text.Insert(caret, emojiUnicode);
        targetInput.caretPosition = caret + emojiUnicode.Length;
    }
}
