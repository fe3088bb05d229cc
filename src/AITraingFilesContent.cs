using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The AI training files tab of the add-custom-image window: asks for the documents uploaded for
/// the current space's AI and shows the server's answer.
/// </summary>
public class AITraingFilesContent : MonoBehaviour
{
    public Text txtFilesInfo;

    void OnEnable()
    {
        if (string.IsNullOrEmpty(LocalData.currSpaceId))
        {
            txtFilesInfo.text = "Enter a space to see its AI training files.";
            return;
        }
        txtFilesInfo.text = "Loading...";
        StartCoroutine(new ServerSpaceDataRequester().GetSpaceDocumentFiles(LocalData.currSpaceId, files =>
        {
            if (this != null)
            {
                txtFilesInfo.text = files.message;
            }
        }));
    }
}
