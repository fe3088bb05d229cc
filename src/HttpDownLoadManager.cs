using System;
using System.Collections;
using MS;

/// <summary>
/// Runs file downloads to disk on its own object, reporting each one's progress every frame.
/// </summary>
public class HttpDownLoadManager : SingletonMono<HttpDownLoadManager>
{
    /// <summary>
    /// Downloads url to savePath. onProgress gets the download each frame while it runs; onComplete
    /// gets whether it succeeded and the download. A failed download leaves no file behind.
    /// </summary>
    public void DownloadFileTest(string url, string savePath, Action<bool, DownloadFile> onComplete, Action<DownloadFile> onProgress)
    {
        StartCoroutine(IEDownloadFile(new DownloadFile(url, savePath), onComplete, onProgress));
    }

    private IEnumerator IEDownloadFile(DownloadFile file, Action<bool, DownloadFile> onComplete, Action<DownloadFile> onProgress)
    {
        file.Load();
        while (file.state != DownloadFile.StateType.End)
        {
            onProgress?.Invoke(file);
            yield return null;
        }
        onComplete?.Invoke(file.isSuccess, file);
    }
}
