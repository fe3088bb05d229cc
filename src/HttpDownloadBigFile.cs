using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Downloads one large file to disk on its own object, reporting progress each frame; the object
/// destroys itself when done.
/// </summary>
public class HttpDownloadBigFile : MonoBehaviour
{
    /// <summary>
    /// Downloads param.url to param.savePath. onProgress gets 0..1; onComplete runs at the end
    /// whatever the outcome; on failure (or a size other than expectedSize, when that is above 0)
    /// the file is deleted and onError gets the reason first.
    /// </summary>
    public void StartDownloadFileFromServer(ulong expectedSize, HttpDownloadBigFileParam param, Action onComplete, Action<float> onProgress, Action<string> onError)
    {
        StartCoroutine(IEDownload(expectedSize, param, onComplete, onProgress, onError));
    }

    private IEnumerator IEDownload(ulong expectedSize, HttpDownloadBigFileParam param, Action onComplete, Action<float> onProgress, Action<string> onError)
    {
        string folder = Path.GetDirectoryName(Path.GetFullPath(param.savePath));
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        using (UnityWebRequest www = new UnityWebRequest(param.url, UnityWebRequest.kHttpVerbGET))
        {
            www.downloadHandler = new DownloadHandlerFile(param.savePath) { removeFileOnAbort = true };
            www.certificateHandler = new WebRequestCertHandle();
            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            UnityWebRequestAsyncOperation operation = www.SendWebRequest();
            while (!operation.isDone)
            {
                onProgress?.Invoke(www.downloadProgress);
                yield return null;
            }
            onProgress?.Invoke(1f);

            string error = null;
            if (www.result != UnityWebRequest.Result.Success)
            {
                error = www.error;
            }
            else if (expectedSize > 0)
            {
                ulong size = FileHelper.GetFileSize(param.savePath, out bool valid);
                if (!valid || size != expectedSize)
                {
                    error = "size " + size + " instead of " + expectedSize;
                }
            }
            if (error != null)
            {
                Debugger.Log("HttpDownloadBigFile " + param.url + ": " + error);
                if (File.Exists(param.savePath))
                {
                    File.Delete(param.savePath);
                }
                onError?.Invoke(error);
            }
        }
        onComplete?.Invoke();
        Destroy(gameObject);
    }
}
