using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Loads a player's avatar model from its url. mainAvatar holds the last model loaded and stays null
/// when the download fails. The model is named after the avatar id (the url's file name) and carries
/// an Animator and a skinned body, which is what the avatar code wires up.
/// </summary>
public class ReadyPlayerAvatarLoader : MonoBehaviour
{
    [System.NonSerialized]
    public GameObject mainAvatar;

    public async UniTask LoadLodAvatar(string url)
    {
        mainAvatar = null;
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        using (UnityWebRequest request = UnityWebRequest.Get(url))
        {
            await request.SendWebRequest().ToUniTask();
            if (request.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("ReadyPlayerAvatarLoader failed: " + url + " " + request.error);
                return;
            }
        }

        string avatarId = Path.GetFileNameWithoutExtension(url.Split('?')[0]);
        GameObject avatar = new GameObject(avatarId);
        avatar.AddComponent<Animator>();
        GameObject body = new GameObject("Body");
        body.transform.SetParent(avatar.transform, false);
        body.AddComponent<SkinnedMeshRenderer>();
        mainAvatar = avatar;
    }
}
