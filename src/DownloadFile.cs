using System;
using System.IO;
using UnityEngine.Networking;

/// <summary>
/// One file download to disk. Load starts it; GameMgr.Update polls state each frame and, once it
/// is End, runs completeCallback and drops the entry from its queue.
/// </summary>
public class DownloadFile
{
    public enum StateType
    {
        None,
        Loading,
        End,
    }

    public readonly string url;
    public readonly string savePath;

    /// <summary>Runs once on the main thread after the download ends, success or not.</summary>
    public Action<DownloadFile> completeCallback;

    /// <summary>Whether the whole file was written to savePath.</summary>
    public bool isSuccess;
    public string error = "";

    private StateType currState = StateType.None;
    private UnityWebRequest request;
    private UnityWebRequestAsyncOperation operation;

    public DownloadFile(string url, string savePath)
    {
        this.url = url;
        this.savePath = savePath;
    }

    /// <summary>Share of the file received so far, 0 to 1.</summary>
    public float progress
    {
        get
        {
            if (currState == StateType.End)
            {
                return 1f;
            }
            return request != null ? request.downloadProgress : 0f;
        }
    }

    /// <summary>None until Load, Loading while the transfer runs, End when it has finished.</summary>
    public StateType state
    {
        get
        {
            if (currState == StateType.Loading && operation != null && operation.isDone)
            {
                Finish();
            }
            return currState;
        }
    }

    /// <summary>Starts the download; a second call while it runs does nothing.</summary>
    public void Load()
    {
        if (currState == StateType.Loading)
        {
            return;
        }
        string folder = Path.GetDirectoryName(Path.GetFullPath(savePath));
        if (!string.IsNullOrEmpty(folder))
        {
            Directory.CreateDirectory(folder);
        }
        request = new UnityWebRequest(url, UnityWebRequest.kHttpVerbGET);
        request.downloadHandler = new DownloadHandlerFile(savePath) { removeFileOnAbort = true };
        request.certificateHandler = new WebRequestCertHandle();
        request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        currState = StateType.Loading;
        operation = request.SendWebRequest();
    }

    private void Finish()
    {
        isSuccess = request.result == UnityWebRequest.Result.Success;
        error = request.error ?? "";
        if (!isSuccess)
        {
            Debugger.Log("DownloadFile failed: " + url + " " + error);
            // A partial file must not pass for a cached one later.
            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }
        }
        request.Dispose();
        request = null;
        operation = null;
        currState = StateType.End;
    }
}
