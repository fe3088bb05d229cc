using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The AI training files tab of the add-custom-image window: asks for the documents uploaded for
/// the current space's AI and lists each file by name.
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
            if (this == null)
            {
                return;
            }
            ObjectItem.ClearItems(transform);
            txtFilesInfo.text = files.data.Count == 0 ? "No AI training files in this space yet." : "";
            foreach (FileData file in files.data)
            {
                ObjectItem item = ObjectItem.Create(transform);
                if (item == null)
                {
                    return;
                }
                item.SetInfo(file.fileName, null);
            }
        }));
    }
}
