using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The loading sign over a world object whose bundle file is downloading: it shows how much of
/// the file is on disk. The object's ObjectCtrl destroys it.
/// </summary>
public class ObjLoadEffect : MonoBehaviour
{
    /// <summary>Shows the percentage; optional.</summary>
    public Text txtProgress;

    public string objInWorldId;
    public string fileName;
    public string filePath;
    public ulong fileSize;

    /// <summary>Share of the file on disk, 0 to 1.</summary>
    public float progress;

    private float checkTimer;

    public void SetObjLoadEffectInfo(string objInWorldId, string fileName, string filePath, ulong fileSize)
    {
        this.objInWorldId = objInWorldId;
        this.fileName = fileName;
        this.filePath = filePath;
        this.fileSize = fileSize;
        progress = 0f;
        UpdateProgress();
    }

    private void Update()
    {
        // The file size is read twice a second, not every frame.
        checkTimer += Time.deltaTime;
        if (checkTimer >= 0.5f)
        {
            checkTimer = 0f;
            UpdateProgress();
        }
    }

    private void UpdateProgress()
    {
        if (string.IsNullOrEmpty(filePath) || fileSize == 0)
        {
            return;
        }
        ulong size = FileHelper.GetFileSize(filePath, out bool valid);
        progress = valid ? Mathf.Clamp01((float)((double)size / fileSize)) : 0f;
        if (txtProgress != null)
        {
            txtProgress.text = Mathf.RoundToInt(progress * 100f) + "%";
        }
    }
}
