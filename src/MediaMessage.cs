/*
 * Holds one chat media message's file type, path and texture, set through SetMediaMessageInfo, and
 * opens the media player UI with them when the play button is clicked.
 */
using MS;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class MediaMessage : MonoBehaviour {
    Image imgMediaMessage;

    [Header("播放媒体消息按钮")]
    public Button btnPlayMediaMessage;
    public FileType fileType;
    string fileFullPath;
    Texture2D texture2D;

    private void Awake() {
        imgMediaMessage = GetComponent<Image>();

        btnPlayMediaMessage.onClick.AddListener(delegate {
            AudioMgr.Ins.PlayClickAudio("Click");
            UIMgr.Ins.Open2DUI(UIType.UIPlayChatMediaMessage, fileType, fileFullPath, texture2D);
        });
    }

    /// <summary>
    /// Call this before the button is clicked; until then, the path and texture handed to the
    /// player UI are null.
    /// </summary>
    public void SetMediaMessageInfo(FileType fileType, string fileFullPath, Texture2D texture2D) {
        this.fileType = fileType;
        this.fileFullPath = fileFullPath;
        this.texture2D = texture2D;
    }
}
