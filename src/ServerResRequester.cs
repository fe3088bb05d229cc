using System;
using System.Collections;
using MS;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;

/// <summary>
/// Requests for the resource server: the custom building models and the AI call allowance.
/// </summary>
public class ServerResRequester
{
    /// <summary>Raised after each model download, with its address as Information and the model as VisiteResult.</summary>
    public event EventHandler<InfomationEventArgs> VisitSrvResouceEnd;

    /// <summary>
    /// Asks whether the user may still call the space's AI (url is the callcheck address); unless the
    /// answer says yes, the main panel's AI talk button is hidden.
    /// </summary>
    public IEnumerator CheckAITalkTimes(string url)
    {
        using UnityWebRequest www = UnityWebRequest.Get(url);
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return www.SendWebRequest();

        bool allowed = false;
        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("CheckAITalkTimes " + www.error);
            }
            else
            {
                string respText = www.downloadHandler.text;
                Debugger.Log("CheckAITalkTimes " + respText);
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    allowed = bool.Parse(((JValue)JObject.Parse(respText)["data"]).ToString());
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        UIMain uiMain = UIMgr.Ins.GetUI<UIMain>();
        if (!allowed && uiMain != null)
        {
            uiMain.btnAITalk.gameObject.SetActive(false);
        }
    }

    /// <summary>Downloads the model's glTF bytes into it and hands it to the callback.</summary>
    public IEnumerator LoadModelGltf(CustomModle model, Action<CustomModle> callBack)
    {
        using UnityWebRequest www = UnityWebRequest.Get(model.GltfUrl);
        www.certificateHandler = new WebRequestCertHandle();
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("LoadModelGltf " + model.GltfUrl + ": " + www.error);
            yield break;
        }
        model.GltfBytes = www.downloadHandler.data;
        VisitSrvResouceEnd?.Invoke(this, new InfomationEventArgs(model.GltfUrl) { VisiteResult = model });
        callBack?.Invoke(model);
    }
}
