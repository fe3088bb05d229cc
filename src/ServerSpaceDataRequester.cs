/*
 * Wraps each server call of the space feature (comments, likes, views, entering and leaving a
 * space, playlists, file and product lists, downloads and the lottery) in a Unity coroutine. Each
 * coroutine builds a query-string URL from GameStart.BaseURI, GameStart.CurrentUserId and
 * GameStart.SessionId, attaches one fixed header set and a freshly computed X-Calrinia-Auth value,
 * yields on the send, then hands the parsed result to a callback supplied by the caller. Nothing
 * is sent until the returned IEnumerator is run, normally with StartCoroutine. Most methods accept
 * a reply only when the transport succeeded and its text contains {"status":200 but not
 * {"status":2001. Other replies are logged and, where the method takes one, sent to an error
 * callback. Some methods also overwrite shared static state (NetData.spaceFiles,
 * Constant.productDict, MathCalc.RadioURL) or raise VisitSpaceDataResouceEnd before their
 * callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CesiumForUnity;
using Mirror;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using YooAsset;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;

/// <summary>
/// The only instance member is the event, so one requester can run several coroutines at once. Each
/// coroutine keeps its own request, URL and callbacks as locals, and the only state shared between
/// calls lives in static members of other classes.
/// </summary>
public class ServerSpaceDataRequester
{
    /// <summary>
    /// Raised through OnVisitSpaceDataResouceEnd. The three download methods pass Information
    /// "DownloadSpaceFile"; GetSpaceFilesData passes "GetFilesData" with the unfiltered reply in
    /// VisiteResult. Subscribers run before the calling method's own callback and inside its try
    /// block, so a subscriber that throws stops that callback and the exception is only logged.
    /// </summary>
    public event EventHandler<InfomationEventArgs> VisitSpaceDataResouceEnd;


    //下载后的事件回调
    public void OnVisitSpaceDataResouceEnd(InfomationEventArgs infoArgs)
    {
        // With no subscribers the event field is null and the null-conditional call does nothing.
        // Handlers receive this requester as the sender.
        VisitSpaceDataResouceEnd?.Invoke(this, infoArgs);
    }

    /// <summary>
    /// Used only to build log lines. It replaces every occurrence of the current session id in the
    /// URL with ***, so "...&amp;sessionId=abc&amp;spaceId=7" is logged as
    /// "...&amp;sessionId=***&amp;spaceId=7". The URL actually sent keeps the real id.
    /// </summary>
    private static string HideSessionId(string url)
    {
        string sessionId = GameStart.SessionId;
        // The empty check matters because string.Replace throws ArgumentException when the value
        // to replace is empty. When no session id is set, the URL is returned and logged
        // unchanged.
        return string.IsNullOrEmpty(sessionId) ? url : url.Replace(sessionId, "***");
    }
    
    /// <summary>
    /// 新建ab物体互动留言
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="content"></param>
    /// <param name="parentId"></param>
    /// <param name="AddABObjMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator AddABObjMessage(string materialInfoId, string content, string parentId,
        Action<string, string> AddABObjMessageCallBack, Action ErrorCallBack)
    {
        // content must not be null: Contains is called on it before anything else, and a null
        // would throw outside the try. The unmodified text is logged first so it can be compared
        // with the rewritten form logged below.
        Debugger.Log("AddABObjMessage content=======" + content);
        // Square brackets are replaced with the words LeftSquareBracket and RightSquareBracket
        // before sending, so a message "a[b]" goes out as "aLeftSquareBracketbRightSquareBracket".
        // Each Replace swaps every occurrence, not only the first.
        if (content.Contains("["))
        {
            content = content.Replace("[", "LeftSquareBracket");
        }

        if (content.Contains("]"))
        {
            content = content.Replace("]", "RightSquareBracket");
        }
        // Logs the text after the bracket rewrite but before URL escaping.
        Debugger.Log("AddABObjMessage bytesContent=======" + content);

        // Built from local time as year.month.day, two spaces, then hour:minute, with no zero
        // padding. Thus 9:05 becomes "9:5" and 14:30 stays "14:30". This exact string is sent to
        // the server and later passed to the success callback together with the reply data.
        string commentTime = DateTime.Now.Year + "." + DateTime.Now.Month + "." + DateTime.Now.Day + "  " +
                             DateTime.Now.Hour + ":" + DateTime.Now.Minute;
        // Every parameter travels in the query string of a POST whose form body is empty. Only
        // content goes through Uri.EscapeDataString. The other values, commentTime with its spaces
        // and colon included, are appended as they stand.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/addcomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&content=" + Uri.EscapeDataString(content) + "&skinCode=" + GameStart.skin + "&playerName=" +
                        GameStart.username + "&commentTime=" + commentTime + "&parentId=" + parentId;
        // The log line masks the session id; the request still carries the real value.
        Debugger.Log("AddABObjMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // A new WebRequestCertHandle is attached to each request. Unity asks this handler to
        // validate the server certificate on HTTPS connections.
        www.certificateHandler = new WebRequestCertHandle();
        // The same fixed header set is copied into every method of this class, so changing it
        // means editing each copy.
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        // Declares a JSON content type even though the parameters travel in the query string.
        www.SetRequestHeader("content-type", "application/json");
        // The header value is recomputed for every request from NetData.rsaKey and
        // NetData.rsaKeyValue via CommonFunction.RSAEncrypt. A change to those static values
        // therefore affects the next call without any reset here.
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends the coroutine until the exchange ends. The send stays outside the try because
        // C# forbids yield return inside a try block that has a catch clause. As a result, an
        // exception while building the URL or headers propagates to the coroutine runner instead
        // of reaching ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            // A network failure or an HTTP error status goes straight to ErrorCallBack without
            // reading the body.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("AddABObjMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                // Read as text because the success test below works on substrings of the raw
                // reply.
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========AddABObjMessage" + respText + "============</color>");
                // The test works on raw text. A reply beginning {"status":2001,... also contains
                // {"status":200, which is why 2001 is excluded explicitly, while {"status":200,...
                // passes. Any other text, including an empty body, takes the error branch.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data must be a JSON primitive, and its text form is what gets passed on. An
                    // object or array there fails the JValue cast, and a missing key gives null,
                    // whose ToString throws. Either way control lands in the catch and
                    // ErrorCallBack runs.
                    string resp = ((JValue)JObject.Parse(respText)["data"]).ToString();
                    // The caller receives the reply data and the same commentTime string that was
                    // sent, so it can show the time without reading it back from the server.
                    AddABObjMessageCallBack.Invoke(resp,commentTime);
                }
                else
                {
                    Debugger.Log(respText);
                    ErrorCallBack.Invoke();
                }
            }
        }
        catch (Exception e)
        {
            // This catch covers the parsing and AddABObjMessageCallBack itself. A success callback
            // that throws is therefore followed by ErrorCallBack, and the caller may see both.
            Debugger.LogException(e);
            ErrorCallBack.Invoke();
        }
    }
    
    
    
    /// <summary>
    /// 新建Photobooth物体互动留言
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="content"></param>
    /// <param name="parentId"></param>
    /// <param name="AddPhotoBoothMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator AddPhotoBoothMessage(string materialInfoId, string content, string parentId,string mediaIndexId,string fildedId,
        Action<string, string> AddPhotoBoothMessageCallBack, Action ErrorCallBack)
    {
        // Same flow as AddABObjMessage against the same addcomment endpoint. The only differences
        // are that mediaIndexId and fildedId are appended to the query, unescaped, and the log
        // labels.
        Debugger.Log("AddPhotoBoothMessage content=======" + content);
        // Same bracket rewrite as AddABObjMessage: "[[x]]" becomes
        // "LeftSquareBracketLeftSquareBracketxRightSquareBracketRightSquareBracket".
        if (content.Contains("["))
        {
            content = content.Replace("[", "LeftSquareBracket");
        }

        if (content.Contains("]"))
        {
            content = content.Replace("]", "RightSquareBracket");
        }
        Debugger.Log("AddPhotoBoothMessage bytesContent=======" + content);

        // Same unpadded local timestamp as AddABObjMessage; for example, 14:03 is sent and
        // returned as "14:3".
        string commentTime = DateTime.Now.Year + "." + DateTime.Now.Month + "." + DateTime.Now.Day + "  " +
                             DateTime.Now.Hour + ":" + DateTime.Now.Minute;
        // mediaIndexId and fildedId are appended as given. An empty string still adds the
        // parameter with no value, for example "&mediaIndexId=".
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/addcomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&content=" + Uri.EscapeDataString(content) + "&skinCode=" + GameStart.skin + "&playerName=" +
                        GameStart.username + "&commentTime=" + commentTime + "&parentId=" + parentId + "&mediaIndexId=" + mediaIndexId  + "&fildedId=" + fildedId ;
        Debugger.Log("AddPhotoBoothMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // One fresh certificate handler per request, as in the other methods.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        // Recomputed per call from the static NetData key values.
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // The yield sits outside the try for the same language reason as in AddABObjMessage.
        yield return www.SendWebRequest();

        try
        {
            // A transport failure calls ErrorCallBack without looking at the body.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("AddPhotoBoothMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========AddPhotoBoothMessage" + respText + "============</color>");
                // Same text test as AddABObjMessage: the 2001 exclusion is needed because that
                // reply also contains the 200 prefix.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data must be a JSON primitive; otherwise the cast throws and the catch calls
                    // ErrorCallBack.
                    string resp = ((JValue)JObject.Parse(respText)["data"]).ToString();
                    // Receives the reply data and the timestamp string that was sent.
                    AddPhotoBoothMessageCallBack.Invoke(resp,commentTime);
                }
                else
                {
                    Debugger.Log(respText);
                    ErrorCallBack.Invoke();
                }
            }
        }
        catch (Exception e)
        {
            // Also catches exceptions thrown by AddPhotoBoothMessageCallBack, which are then
            // followed by ErrorCallBack.
            Debugger.LogException(e);
            ErrorCallBack.Invoke();
        }
    }


       
    
    /// <summary>
    /// 新建空间互动留言
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="content"></param>
    /// <param name="parentId"></param>
    /// <param name="AddSpaceMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator AddSpaceMessage(string spaceId, string content, string parentId,
        Action<string, string> AddSpaceMessageCallBack, Action ErrorCallBack)
    {
        // Targets the space addcomment endpoint, with spaceId in place of materialInfoId. The
        // bracket rewrite, timestamp, success test and callbacks match AddABObjMessage.
        Debugger.Log("AddSpaceMessage content=======" + content);
        // Brackets become the words LeftSquareBracket and RightSquareBracket, so "see [1]" is sent
        // as "see LeftSquareBracket1RightSquareBracket".
        if (content.Contains("["))
        {
            content = content.Replace("[", "LeftSquareBracket");
        }

        if (content.Contains("]"))
        {
            content = content.Replace("]", "RightSquareBracket");
        }

        Debugger.Log("AddSpaceMessage bytesContent=======" + content);

        // Unpadded local time, as in the other add methods; the same string goes to the server and
        // to the callback.
        string commentTime = DateTime.Now.Year + "." + DateTime.Now.Month + "." + DateTime.Now.Day + "  " +
                             DateTime.Now.Hour + ":" + DateTime.Now.Minute;
        // Only content is escaped; spaceId, playerName, commentTime and parentId are appended as
        // they stand.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/addcomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" +
                        spaceId + "&content=" + Uri.EscapeDataString(content) + "&skinCode=" + GameStart.skin + "&playerName=" +
                        GameStart.username + "&commentTime=" + commentTime + "&parentId=" + parentId;
        Debugger.Log("AddSpaceMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // A new certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        // Auth header recomputed from the static NetData values on each call.
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // The send happens outside the try, so exceptions before it are not routed to
        // ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            // A failed transport calls ErrorCallBack and skips the body.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("AddSpaceMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========AddSpaceMessage" + respText + "============</color>");
                // Raw-text status test. A reply beginning {"status":2001 contains the 200 prefix
                // too and is excluded explicitly.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data must be a JSON primitive for this cast; an object, an array or a
                    // missing key ends in the catch.
                    string resp = ((JValue)JObject.Parse(respText)["data"]).ToString();
                    // Passes the reply data and the sent timestamp.
                    AddSpaceMessageCallBack.Invoke(resp, commentTime);
                }
                else
                {
                    Debugger.Log(respText);
                    ErrorCallBack.Invoke();
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions from parsing and from AddSpaceMessageCallBack both end here and trigger
            // ErrorCallBack.
            Debugger.LogException(e);
            ErrorCallBack.Invoke();
        }
    }

    /// <summary>
    /// 空间编辑绑定歌单
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="playlistId"></param>
    /// <param name="AddSpaceMusicByIdCallBack"></param>
    /// <returns></returns>
    public IEnumerator AddSpaceMusicById(string spaceId,string playlistId,Action AddSpaceMusicByIdCallBack)
    {
        // Posts spaceId and playlistId to the space playlist endpoint, the same URL that
        // SpaceBindPlayList builds.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/playlist?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId+ "&playlistId=" + playlistId;
        Debugger.Log("GetSpace:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        // This method sets no content-type header; the POST body is the empty form.
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Turns off the HTTP/1.1 Expect: 100-continue handshake, so the POST is sent in a single
        // exchange.
        www.useHttpContinue = false;
        // Suspends until the exchange completes; the response is handled after this point.
        yield return www.SendWebRequest();

        try
        {
            // There is no error callback here. Failures, non-200 replies and exceptions are only
            // logged, and the caller is never called back.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========respText" + respText + "============</color>");
                // A reply starting {"status":2001 also contains the 200 prefix and is excluded
                // explicitly.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // If the text passes the substring test but is not valid JSON, Parse throws
                    // and the callback is skipped.
                    JObject jo = JObject.Parse(respText);
                    // The callback takes no arguments; nothing from the reply is passed on.
                    AddSpaceMusicByIdCallBack.Invoke();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 访问空间
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="AddSpaceViewsCallBack"></param>
    /// <returns></returns>
    public IEnumerator AddSpaceViews(string spaceId,Action<string> AddSpaceViewsCallBack)
    {
        // Posts to the space view endpoint with only the user, session and spaceId in the query.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/view?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("AddKeysToServer:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; there is no error callback for any failure below.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("AddSpaceViews===========" + respText);
                // The 2001 exclusion is needed because that status text also contains the 200
                // prefix.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // data must be a JSON primitive here. An object or array fails the cast and
                    // the exception is only logged.
                    string data = ((JValue)jo["data"]).ToString();
                    // JValue.ToString gives "True" for a JSON boolean true and "true" for the
                    // string "true", so both forms count as success. Any other value, such as
                    // false or 0, quietly skips the callback with nothing logged.
                    if (data.Contains("True") || data.Contains("true"))
                    {
                        // The callback receives the spaceId that was passed in, not anything read
                        // from the reply.
                        AddSpaceViewsCallBack.Invoke(spaceId);
                    }
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    
    /// <summary>
    /// 检测Ab物体留言列表
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="CheckABObjMessagesCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator CheckABObjMessages(string materialInfoId, Action<ABObjMessageData> CheckABObjMessagesCallBack,
        Action ErrorCallBack)
    {
        // Queries the object checkcomment endpoint for one materialInfoId. The whole reply is
        // deserialized and handed back.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/checkcomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId;
        Debugger.Log("CheckABObjMessages:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; every failure path below calls ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            // A transport failure calls ErrorCallBack first and logs the error afterwards.
            if (www.result != UnityWebRequest.Result.Success)
            {
                ErrorCallBack.Invoke();
                Debugger.Log("CheckABObjMessages" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========CheckABObjMessages" + respText + "============</color>");
                // Raw-text status test; a reply starting {"status":2001 also contains the 200
                // prefix and is excluded explicitly.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // The whole reply, envelope included, is read into ABObjMessageData. Its data
                    // list must not be null, because Count is read on the next line and a null
                    // list throws into the catch, which calls ErrorCallBack.
                    ABObjMessageData aBObjMessageData = JsonConvert.DeserializeObject<ABObjMessageData>(respText);
                    Debugger.Log("CheckABObjMessages.data.Count==============" + aBObjMessageData.data.Count);
                    int messageCount = aBObjMessageData.data.Count;

                    // The caller receives the deserialized object itself rather than just its
                    // list. An empty list is still a success.
                    CheckABObjMessagesCallBack.Invoke(aBObjMessageData);
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // Also catches exceptions from CheckABObjMessagesCallBack, which are then followed by
            // ErrorCallBack.
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 检测PhotoBooth物体留言列表
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="mediaIndexId"></param>
    /// <param name="fildedId"></param>
    /// <param name="CheckPhotoBoothMessagesCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator CheckPhotoBoothMessages(string materialInfoId, string mediaIndexId,string fildedId, Action<PhotoBoothMessageData> CheckPhotoBoothMessagesCallBack,
        Action ErrorCallBack)
    {
        // Same checkcomment endpoint as CheckABObjMessages, with mediaIndexId and fildedId added
        // to the query as given.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/checkcomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&mediaIndexId=" + mediaIndexId + "&fildedId=" + fildedId;
        Debugger.Log("CheckPhotoBoothMessages:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; each failure path below reaches ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                ErrorCallBack.Invoke();
                Debugger.Log("CheckPhotoBoothMessages" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========CheckPhotoBoothMessages" + respText + "============</color>");
                // The 2001 exclusion is needed because that status text also contains the 200
                // prefix.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data must deserialize to a non-null list, since its Count is read for
                    // logging; a null list sends control to the catch and ErrorCallBack.
                    PhotoBoothMessageData photoBoothMessageData = JsonConvert.DeserializeObject<PhotoBoothMessageData>(respText);
                    Debugger.Log("PhotoBoothMessageData.data.Count==============" + photoBoothMessageData.data.Count);
                    int messageCount = photoBoothMessageData.data.Count;

                    // Hands over the whole deserialized reply; an empty list counts as success.
                    CheckPhotoBoothMessagesCallBack.Invoke(photoBoothMessageData);
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // A throwing CheckPhotoBoothMessagesCallBack also ends here and triggers
            // ErrorCallBack.
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 检测空间留言列表
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="CheckSpaceMessagesCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator CheckSpaceMessages(string spaceId, Action<SpaceMessageData> CheckSpaceMessagesCallBack,
        Action ErrorCallBack)
    {
        // Queries the space checkcomment endpoint for one spaceId.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/checkcomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("CheckSpaceMessages:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below go to ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                ErrorCallBack.Invoke();
                Debugger.Log("CheckSpaceMessages" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========CheckSpaceMessages" + respText + "============</color>");
                // Raw-text test with the explicit 2001 exclusion, as in the other check methods.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // The data list must be non-null, because its Count is read next; a null list
                    // ends in the catch and ErrorCallBack.
                    SpaceMessageData spaceMessageData = JsonConvert.DeserializeObject<SpaceMessageData>(respText);
                    Debugger.Log("spaceMessageData.data.Count==============" + spaceMessageData.data.Count);
                    int messageCount = spaceMessageData.data.Count;
                    // The caller gets the full deserialized reply, including an empty list.
                    CheckSpaceMessagesCallBack.Invoke(spaceMessageData);
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // Catches parsing failures and exceptions from CheckSpaceMessagesCallBack alike.
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 检测自己是否对空间点赞
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="CheckWhetherLikeSpaceCallBack"></param>
    /// <returns></returns>
    public IEnumerator CheckWhetherLikeSpace(string spaceId, Action<string,bool> CheckWhetherLikeSpaceCallBack)
    {
        // A GET to the like/check endpoint. Unlike most methods here, it does not log its URL.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/like/check?userId=" +
                           GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes. There is no error callback, so on any failure the
        // caller is never called back.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("CheckWhetherLikeSpace===========" + respText);
                // Raw-text status test; a reply starting {"status":2001 contains the 200 prefix
                // and is excluded explicitly.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // bool.Parse accepts "True" or "true" in any letter case and ignores
                    // surrounding white space. Any other text, such as "1" or an empty string,
                    // throws FormatException; only the exception is logged and no callback runs.
                    var spaceLikeOrNoLike = bool.Parse(((JValue)jo["data"]).ToString());
                    // Passing spaceId back lets one callback tell apart replies for different
                    // spaces.
                    CheckWhetherLikeSpaceCallBack.Invoke(spaceId,spaceLikeOrNoLike);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 删除AB物体留言
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="id"></param>
    /// <param name="DeleteABObjMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator DeleteABObjMessage(string materialInfoId, string id, Action DeleteABObjMessageCallBack,
        Action ErrorCallBack)
    {
        // Posts the comment id and its materialInfoId to the object deletecomment endpoint.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/deletecomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&id=" + id;
        Debugger.Log("DeleteABObjMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; every failure path below calls ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("DeleteABObjMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========DeleteABObjMessage" + respText + "============</color>");
                // Raw-text status test; a reply starting {"status":2001 also contains the 200
                // prefix and is excluded explicitly.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // Nothing from the reply is passed on; the caller only learns that the delete
                    // succeeded.
                    DeleteABObjMessageCallBack.Invoke();
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // A DeleteABObjMessageCallBack that throws also ends here and is followed by
            // ErrorCallBack.
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 删除Photobooth照片留言
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="id"></param>
    /// <param name="DeletePhotoBoothMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator DeletePhotoBoothMessage(string materialInfoId, string id, Action DeletePhotoBoothMessageCallBack,
        Action ErrorCallBack)
    {
        // Builds exactly the same URL as DeleteABObjMessage; only the log labels and callbacks
        // differ.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/deletecomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&id=" + id;
        Debugger.Log("DeletePhotoBoothMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below call ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("DeletePhotoBoothMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========DeletePhotoBoothMessage" + respText + "============</color>");
                // The 2001 exclusion is needed because that status text also contains the 200
                // prefix.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // No reply data is passed on; success is signalled by the call alone.
                    DeletePhotoBoothMessageCallBack.Invoke();
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // Also catches exceptions from DeletePhotoBoothMessageCallBack, which are then
            // followed by ErrorCallBack.
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 删除文件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="DeleteSpaceFileCallBack"></param>
    /// <param name="DeleteSpaceFileErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator DeleteSpaceFile(string id,Action DeleteSpaceFileCallBack, Action DeleteSpaceFileErrorCallBack)
    {
        // Sends an HTTP DELETE to the material endpoint, with the file id in the query.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/material?" +
                        "userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId
                        + "&id=" + id;
        using UnityWebRequest www = UnityWebRequest.Delete(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; the try below covers only the callbacks.
        yield return www.SendWebRequest();
        try
        {
            // Success is decided by the transport result alone. UnityWebRequest.Delete sets no
            // download handler, so the reply body is never read and no status text is checked.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
                DeleteSpaceFileErrorCallBack.Invoke();
            }
            else
            {
                // Called for any successful transport result, whatever the server put in its
                // reply.
                DeleteSpaceFileCallBack.Invoke();
            }
        }
        catch (Exception e)
        {
            // An exception thrown by DeleteSpaceFileCallBack lands here, so the error callback can
            // follow a success callback.
            Debugger.LogException(e);
            DeleteSpaceFileErrorCallBack.Invoke();
        }
    }

    /// <summary>
    /// 删除空间留言
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="id"></param>
    /// <param name="DeleteSpaceMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator DeleteSpaceMessage(string spaceId, string id, Action DeleteSpaceMessageCallBack,
        Action ErrorCallBack)
    {
        // Posts spaceId and the comment id to the space deletecomment endpoint.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/deletecomment?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&id=" +
                        id;
        Debugger.Log("DeleteSpaceMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below call ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("DeleteSpaceMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========DeleteSpaceMessage" + respText + "============</color>");
                // Raw-text test with the explicit 2001 exclusion, as in the other delete methods.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // No reply data is passed on.
                    DeleteSpaceMessageCallBack.Invoke();
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // Catches exceptions from DeleteSpaceMessageCallBack as well, which are then followed
            // by ErrorCallBack.
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 抽奖
    /// </summary>
    /// <param name="DetectLotteryCallBack"></param>
    /// <returns></returns>
    public IEnumerator DetectLottery(Action<ServerLotteryData> DetectLotteryCallBack)
    {
        // This URL carries no userId or sessionId query parameters; besides the fixed headers, the
        // request carries only the X-Calrinia-Auth value.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/lottery";
        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Disables the Expect: 100-continue handshake for this POST.
        www.useHttpContinue = false;
        yield return www.SendWebRequest();
        try
        {
            // There is no error callback. Failures are only logged, and the callback runs only
            // with a parsed ServerLotteryData.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("DetectLottery" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                // Unlike most methods here, the reply text is not logged before the status test;
                // it is logged only when the test fails.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // The whole reply, envelope included, is deserialized. A body that passes the
                    // text test but is not valid JSON throws and is only logged.
                    ServerLotteryData serverLotteryData = JsonConvert.DeserializeObject<ServerLotteryData>(respText);
                    DetectLotteryCallBack.Invoke(serverLotteryData);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    
    /// <summary>
    /// 后端下载3D组件库文件
    /// </summary>
    /// <param name="threeDLibraryInfo"></param>
    /// <param name="isDownloadThumbnailFile"></param>
    /// <param name="Download3DLibraryFileCallBack"></param>
    /// <returns></returns>
    public IEnumerator Download3DLibraryFile(ThreeDLibraryInfo threeDLibraryInfo ,bool isDownloadThumbnailFile ,Action<ThreeDLibraryInfo, byte[]> Download3DLibraryFileCallBack)
    {
        // The bool is concatenated into the URL, so it appears as "&thumbnail=True" or
        // "&thumbnail=False".
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/material/download?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId +
                        "&id=" + threeDLibraryInfo.id + "&thumbnail=" + isDownloadThumbnailFile;
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the download completes; the whole body is buffered in memory before it is
        // handed on.
        yield return www.SendWebRequest();

        try
        {
            // A failed transport is only logged; the callback and the event are both skipped.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                // The raw response bytes are passed on unchanged. There is no status-text check,
                // so whatever body arrives with a successful result reaches the callback as file
                // data.
                byte[] results = www.downloadHandler.data;
                InfomationEventArgs argsInfo = new InfomationEventArgs()
                {
                    Information = "DownloadSpaceFile"
                };
                // The event fires before the callback and inside the same try. A subscriber that
                // throws prevents the callback, and its exception is only logged.
                this.OnVisitSpaceDataResouceEnd(argsInfo);
                // threeDLibraryInfo is passed back unchanged beside the bytes, so the caller can
                // match them to its request.
                Download3DLibraryFileCallBack.Invoke(threeDLibraryInfo, results);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }
    
    /// <summary>
    /// 后端下载NFT图片文件
    /// </summary>
    /// <param name="url"></param>
    /// <param name="calriNiaNFT"></param>
    /// <param name="DownloadSpaceFileCallBack"></param>
    /// <returns></returns>
    public IEnumerator DownloadNFTPict(string url, CalriNiaNFT calriNiaNFT
        , Action<CalriNiaNFT, byte[]> DownloadSpaceFileCallBack)
    {
        // url is used exactly as given, without the GameStart.BaseURI prefix or the user and
        // session parameters, and the same auth header is sent to whatever host it names.
        string strUrl = url;
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the image download completes.
        yield return www.SendWebRequest();

        try
        {
            // A failed transport is only logged; the event and the callback are skipped.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                // Raw response bytes with no status-text check.
                byte[] results = www.downloadHandler.data;
                InfomationEventArgs argsInfo = new InfomationEventArgs()
                {
                    Information = "DownloadSpaceFile"
                };
                // Raises the event with the same "DownloadSpaceFile" label as the other downloads,
                // so subscribers cannot tell them apart by Information alone.
                this.OnVisitSpaceDataResouceEnd(argsInfo);
                // calriNiaNFT is passed back beside the bytes, so the caller can match them to the
                // request.
                DownloadSpaceFileCallBack.Invoke(calriNiaNFT, results);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }


    /// <summary>
    /// 下载具体的空间文件
    /// </summary>
    /// <param name="fileType"></param>
    /// <param name="fileData"></param>
    /// <param name="id"></param>
    /// <param name="isDownloadThumbnailFile"></param>
    /// <param name="DownloadSpaceFileCallBack"></param>
    /// <returns></returns>
    public IEnumerator DownloadSpaceFile(FileType fileType, FileData fileData,string id, bool isDownloadThumbnailFile, Action<FileType, FileData,string, byte[]> DownloadSpaceFileCallBack)
    {
        // Same download endpoint as Download3DLibraryFile; id picks the file, and thumbnail is
        // appended as "True" or "False".
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/material/download?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId +
                        "&id=" + id + "&thumbnail=" + isDownloadThumbnailFile;
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the download completes.
        yield return www.SendWebRequest();

        try
        {
            // On failure only the error is logged; neither the event nor the callback runs.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                // The bytes are handed on without any status-text check.
                byte[] results = www.downloadHandler.data;
                InfomationEventArgs argsInfo = new InfomationEventArgs()
                {
                    Information = "DownloadSpaceFile"
                };
                // The event fires first; if a subscriber throws, the callback below is skipped.
                this.OnVisitSpaceDataResouceEnd(argsInfo);
                // fileType, fileData and id pass through untouched, so the callback can match the
                // bytes to the request that produced them.
                DownloadSpaceFileCallBack.Invoke(fileType, fileData,id, results);
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 编辑空间
    /// </summary>
    /// <param name="spaceId"></param>
    /// <returns></returns>
    public IEnumerator EditSpaceData(string spaceId)
    {
        // A GET to the space edit endpoint. It takes no callback, so a caller learns nothing from
        // it except through the log.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/edit?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("GetSpace:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Disables the Expect: 100-continue handshake, as in the other requests that set it.
        www.useHttpContinue = false;
        yield return www.SendWebRequest();

        try
        {
            // A failure is only logged.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========respText" + respText + "============</color>");
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // If the text passes the substring test but is not valid JSON, Parse throws
                    // and the exception is logged.
                    JObject jo = JObject.Parse(respText);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 获取所有部署的空间信息,探索板块
    /// </summary>
    /// <param name="pageIndex"></param>
    /// <param name="GetAllDeployedSpacesDataCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetAllDeployedSpacesData(int pageIndex, Action<AllDeployedSpacesData> GetAllDeployedSpacesDataCallBack)
        {
            // pageIndex is sent as the page parameter exactly as given; this method does not check
            // its range.
            string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/alldeployed?userId=" +
                            GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&page=" + pageIndex;
            Debugger.Log("GetAllDeployedSpacesData:" + HideSessionId(strUrl));

            using UnityWebRequest www = UnityWebRequest.Get(strUrl);
            // Fresh certificate handler per request.
            www.certificateHandler = new WebRequestCertHandle();
            www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            www.SetRequestHeader("Access-Control-Max-Age", "3600");
            www.SetRequestHeader("Access-Control-Allow-Origin", "*");
            www.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            www.SetRequestHeader("Access-Control-Expose-Headers", "*");
            www.SetRequestHeader("content-type", "application/json");
            www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            // Suspends until the exchange completes. There is no error callback for any failure
            // below.
            yield return www.SendWebRequest();

            try
            {
                if (www.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log("GetAllDeployedSpacesData" + www.error);
                }
                else
                {
                    var respText = www.downloadHandler.text;
                    Debugger.Log("<color=cyan>==========GetAllDeployedSpacesData" + respText + "============</color>");
                    // The 2001 exclusion is needed because that status text also contains the 200
                    // prefix.
                    if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                    {
                        JObject jo = JObject.Parse(respText);
                        // These casts require data, status and message to be present and to be
                        // JSON primitives. A missing key yields null, and ToString then throws; an
                        // object or array fails the cast. In either case the callback is skipped
                        // and only the exception is logged.
                        string data = ((JValue)jo["data"]).ToString();
                        string status = ((JValue)jo["status"]).ToString();
                        string message = ((JValue)jo["message"]).ToString();
                        // The callback receives the whole reply deserialized into
                        // AllDeployedSpacesData, envelope included.
                        AllDeployedSpacesData allDeployedSpacesData =JsonConvert.DeserializeObject<AllDeployedSpacesData>(respText);
                        GetAllDeployedSpacesDataCallBack.Invoke(allDeployedSpacesData);
                
                    }
                    else
                    {
                        Debugger.Log(respText);
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }
        }
    
    /// <summary>
    /// 获取自己的空间列表
    /// </summary>
    /// <param name="GetMyAllSpaceDataCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetMyAllSpaceData( Action<NewServerSpacesData> GetMyAllSpaceDataCallBack)
    {
        // Fetches every space of the current user; no other query parameters are sent.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/list?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId ;
        Debugger.Log("GetAllSpaceData:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes. Failures below are only logged and the caller
        // gets no callback.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========GetAllSpaceData" + respText + "============</color>");
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // Unlike the JValue casts elsewhere, this untyped ToString accepts data of any
                    // JSON kind; the text is only logged.
                    string data = jo["data"].ToString();
                    Debugger.Log("data========" + data);
                    // The reply is first read in the shape the server sends, then copied entry by
                    // entry into NewServerSpacesData. In the copy, detail holds a decoded
                    // TemplateData rather than the raw string.
                    OriginalServerSpacesData originalServerSpacesData = JsonConvert.DeserializeObject<OriginalServerSpacesData>(respText);
                    NewServerSpacesData newServerSpacesData = new NewServerSpacesData();
                    // The envelope fields are copied before the entries, so they are set even when
                    // the list is empty.
                    newServerSpacesData.status = originalServerSpacesData.status;
                    newServerSpacesData.message = originalServerSpacesData.message;
                    newServerSpacesData.timestamp = originalServerSpacesData.timestamp;
                    Debugger.Log("status=" + newServerSpacesData.status);
                    Debugger.Log("message=" + newServerSpacesData.message);
                    Debugger.Log("timestamp=" + newServerSpacesData.timestamp);
                    // originalServerSpacesData.data must not be null: its Count is read here, and
                    // a null list throws into the catch with no callback.
                    Debugger.Log("originalServerSpacesData.data.Count=" + originalServerSpacesData.data.Count);
                    if (originalServerSpacesData.data.Count >0)
                    {
                        for (int i = 0; i < originalServerSpacesData.data.Count; i++)
                        {
                            NewSpaceData newSpaceData = new NewSpaceData();

                            newSpaceData.id = originalServerSpacesData.data[i].id;
                            newSpaceData.spaceId = originalServerSpacesData.data[i].spaceId;
                            newSpaceData.userId = originalServerSpacesData.data[i].userId;
                            newSpaceData.templateId = originalServerSpacesData.data[i].templateId;
                            newSpaceData.name = originalServerSpacesData.data[i].name;
                            // detail arrives as Base64 text of a JSON document; it is decoded to
                            // bytes, turned into text with Encoding.Default and deserialized. Text
                            // that is not valid Base64 throws FormatException. That aborts the
                            // whole loop, so no callback is made even for entries already
                            // converted.
                            byte[] bytes = Convert.FromBase64String(originalServerSpacesData.data[i].detail);
                            string detailJson = System.Text.Encoding.Default.GetString(bytes);
                            Debugger.Log(i+"detail==========="+ detailJson);
                            TemplateData templateData = JsonConvert.DeserializeObject<TemplateData>(detailJson);
                            newSpaceData.detail = templateData;
                            // musicModels can be null after deserialization. The check guards a
                            // loop that only logs each MusicId and MusicName.
                            if (newSpaceData.detail.musicModels != null)
                            {
                                if (newSpaceData.detail.musicModels.Count > 0)
                                {
                                    for (int j = 0; j < newSpaceData.detail.musicModels.Count; j++)
                                    {
                                        Debugger.Log("newSpaceData.detail.musicModels[j].MusicId===="+newSpaceData.detail.musicModels[j].MusicId);
                                        Debugger.Log("newSpaceData.detail.musicModels[j].MusicName===="+newSpaceData.detail.musicModels[j].MusicName);
                                    }
                                }
                            }
                            // The remaining fields are copied one to one. A field added to both
                            // space classes must also be added here, or it stays at its default
                            // value in the result.
                            newSpaceData.posX = originalServerSpacesData.data[i].posX;
                            newSpaceData.posY = originalServerSpacesData.data[i].posY;
                            newSpaceData.posZ = originalServerSpacesData.data[i].posZ;
                            newSpaceData.scale = originalServerSpacesData.data[i].scale;
                            newSpaceData.rotaY = originalServerSpacesData.data[i].rotaY;
                            newSpaceData.status = originalServerSpacesData.data[i].status;
                            newSpaceData.createTime = originalServerSpacesData.data[i].createTime;
                            newSpaceData.likes = originalServerSpacesData.data[i].likes;
                            newSpaceData.views = originalServerSpacesData.data[i].views;
                            newSpaceData.thumbnail = originalServerSpacesData.data[i].thumbnail;
                            newSpaceData.spaceDeploy = originalServerSpacesData.data[i].spaceDeploy;
                            newSpaceData.spaceInit = originalServerSpacesData.data[i].spaceInit;
                            newSpaceData.radioUrl = originalServerSpacesData.data[i].radioUrl;
                            newSpaceData.isSupportTicket = originalServerSpacesData.data[i].isSupportTicket;
                            newSpaceData.isSupportTips = originalServerSpacesData.data[i].isSupportTips;
                            newSpaceData.isSupportDonation = originalServerSpacesData.data[i].isSupportDonation;
                            newSpaceData.spaceSeoUrl = originalServerSpacesData.data[i].spaceSeoUrl;
                            newSpaceData.country = originalServerSpacesData.data[i].country;
                            newSpaceData.address = originalServerSpacesData.data[i].address; 
                            
                            // Entries keep the order of the server list.
                            newServerSpacesData.data.Add(newSpaceData);
                        }
                    }
                
                    Debugger.Log("newServerSpacesData.data.Count=" + newServerSpacesData.data.Count);

                    Debugger.Log("Get all space datas");
                    // Runs even when the server list was empty, in which case the caller gets the
                    // envelope with an empty data list.
                    GetMyAllSpaceDataCallBack.Invoke(newServerSpacesData);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 用户进入创作板块的时候请求获取周围的空间
    /// </summary>
    /// <param name="GetPlayerAroundSpacesDataCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetPlayerAroundSpacesData(string lon, string lat, Action<AroundSpacesId> GetPlayerAroundSpacesDataCallBack)
    {
        // lon and lat are sent as the x and y parameters, as text already formatted by the caller.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/search?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&x=" + lon+ "&y="+ lat;
        Debugger.Log("GetPlayerAroundSpacesData:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Disables the Expect: 100-continue handshake for this GET.
        www.useHttpContinue = false;
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetPlayerAroundSpacesData" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                // The reply text is not logged on success; it is logged only when the status test
                // fails, and a reply starting {"status":2001 is excluded explicitly.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // "data" is read as text whatever its JSON kind; the callback reads the whole
                    // reply.
                    string data = jo["data"].ToString();
                    AroundSpacesId aroundSpacesId = JsonConvert.DeserializeObject<AroundSpacesId>(respText);
                    GetPlayerAroundSpacesDataCallBack.Invoke(aroundSpacesId);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 获取空间的音乐播放时间
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="GetSpaceCurrMusicPlayingTimesCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetSpaceCurrMusicPlayingTimes(string spaceId, Action<string,ServerCurrPlayingMusicInfo> GetSpaceCurrMusicPlayingTimesCallBack)
    {
        // A GET to the space music endpoint for one spaceId.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/play/music?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("GetSpaceCurrMusicPlayingTimes:" + HideSessionId(strUrl));
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes. There is no error callback, so the caller hears
        // nothing on failure.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("GetSpaceCurrMusicPlayingTimes===========" + respText);
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // serverCurrPlayingMusicInfo.data must be non-null, because its id, fileName
                    // and playtime are read for logging. A null data throws into the catch and the
                    // callback is skipped.
                    ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo = JsonConvert.DeserializeObject<ServerCurrPlayingMusicInfo>(respText);
                    Debugger.Log("serverCurrPlayingMusicInfo.status"+serverCurrPlayingMusicInfo.status);
                    Debugger.Log("serverCurrPlayingMusicInfo.data.id"+serverCurrPlayingMusicInfo.data.id);
                    Debugger.Log("serverCurrPlayingMusicInfo.data.fileName"+serverCurrPlayingMusicInfo.data.fileName);
                    Debugger.Log("serverCurrPlayingMusicInfo.data.playtime"+serverCurrPlayingMusicInfo.data.playtime);
                    
                    // The reply is parsed a second time here only as a JObject; the callback uses
                    // the deserialized object.
                    JObject jo = JObject.Parse(respText);
                    // spaceId is passed back beside the info, so replies for different spaces can
                    // be told apart.
                    GetSpaceCurrMusicPlayingTimesCallBack.Invoke(spaceId,serverCurrPlayingMusicInfo);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 通过Space获取空间信息，主要是旧空间
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="GetSpaceDataCallBack"></param>
    /// <param name="GetErrorSpaceDataCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetSpaceData(string spaceId, Action<NewSpaceData> GetSpaceDataCallBack, 
        Action GetErrorSpaceDataCallBack)
    {
        // Fetches one space by spaceId and fills a NewSpaceData field by field from a JObject.
        // Unlike GetMyAllSpaceData, this path also reads gameType and audioUrl.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("GetSpaceData:" + HideSessionId(strUrl));
        // GetSpaceDataCallBack must be non-null. Its Method is read here, before the request is
        // sent and outside the try, so a null would throw to the coroutine runner.
        Debugger.Log("GetSpaceDataCallBack:" + GetSpaceDataCallBack.Method.Name);
        Debugger.Log("GetSpaceDataCallBack:" + GetSpaceDataCallBack.ToString());
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Disables the Expect: 100-continue handshake for this GET.
        www.useHttpContinue = false;
        yield return www.SendWebRequest();

        try
        {
            // A transport failure calls GetErrorSpaceDataCallBack without reading the body.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetSpaceData" + www.error);
                GetErrorSpaceDataCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>GetSpaceData==========respText" + respText + "============</color>");
                // A reply starting {"status":2001 also contains the 200 prefix, so it is excluded
                // here and handled by the error-status check further down.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    NewSpaceData newSpaceData = new NewSpaceData();
                    // Here data is a JSON string that holds another JSON object. It is cast to
                    // JValue, turned back into text and parsed a second time. A data that is
                    // already an object fails the cast, and the request ends in
                    // GetErrorSpaceDataCallBack.
                    JObject jObject = JObject.Parse(((JValue)jo["data"]).ToString());
                    // detail is Base64 text of a TemplateData document, decoded the same way as in
                    // GetMyAllSpaceData. Invalid Base64 throws and is treated as an error.
                    byte[] bytes = Convert.FromBase64String(((JValue)jObject["detail"]).ToString());
                    string detailJson = System.Text.Encoding.Default.GetString(bytes);
                    TemplateData templateData = JsonConvert.DeserializeObject<TemplateData>(detailJson);
                    newSpaceData.detail = templateData;
                    // gameType may be missing or malformed. A missing key gives a null cast result
                    // whose ToString throws, and a non-integer value fails int.Parse; both fall
                    // back to 0 instead of failing the whole space.
                    try
                    {
                        newSpaceData.gameType = int.Parse(((JValue)jObject["gameType"]).ToString());
                    }
                    catch (Exception)
                    {
                        newSpaceData.gameType = 0;
                    }
                    Debugger.Log("newSpaceData.newSpaceData.gameType：" + newSpaceData.gameType);
                    Debugger.Log("newSpaceData.detail.picture.detail：" +detailJson);
                    // These Count reads require detail.picture, art and customImg to be non-null
                    // once TemplateData is deserialized. A reply lacking any of these lists throws
                    // here and is treated as an error.
                    Debugger.Log("newSpaceData.detail.picture.Count：" + newSpaceData.detail.picture.Count);
                    Debugger.Log("newSpaceData.detail.art.Count："+ newSpaceData.detail.art.Count);
                    Debugger.Log("newSpaceData.detail.customImg.Count：" + newSpaceData.detail.customImg.Count);
                    
                    // Only the first entry of each non-empty list is logged.
                    if (newSpaceData.detail.customImg.Count> 0)
                    {
                        Debugger.Log("newSpaceData.detail.customImg.Count"+newSpaceData.detail.customImg.Count);
                        Debugger.Log("newSpaceData.detail.customImgID"+newSpaceData.detail.customImg[0].customImgID);
                        Debugger.Log("newSpaceData.detail.describe"+newSpaceData.detail.customImg[0].describe);
                        Debugger.Log("newSpaceData.detail.url："+newSpaceData.detail.customImg[0].url);
                        Debugger.Log("newSpaceData.detail.seo："+newSpaceData.detail.customImg[0].seo);
                        Debugger.Log("newSpaceData.detail.productPrice："+newSpaceData.detail.customImg[0].productPrice);
                    }
                    
                    if (newSpaceData.detail.art.Count> 0)
                    {
                        Debugger.Log("newSpaceData.detail.customImg.Count"+newSpaceData.detail.art.Count);
                        Debugger.Log("newSpaceData.detail.customImgID"+newSpaceData.detail.art[0].artID);
                        Debugger.Log("newSpaceData.detail.describe"+newSpaceData.detail.art[0].describe);
                        Debugger.Log("newSpaceData.detail.url："+newSpaceData.detail.art[0].url);
                        Debugger.Log("newSpaceData.detail.seo："+newSpaceData.detail.art[0].seo);
                        Debugger.Log("newSpaceData.detail.productPrice："+newSpaceData.detail.art[0].productPrice);
                    }
                    
                    if (newSpaceData.detail.picture.Count> 0)
                    {
                        Debugger.Log("newSpaceData.detail.customImg.Count"+newSpaceData.detail.picture.Count);
                        Debugger.Log("newSpaceData.detail.customImgID"+newSpaceData.detail.picture[0]);
                        Debugger.Log("newSpaceData.detail.describe"+newSpaceData.detail.picture[0].describe);
                        Debugger.Log("newSpaceData.detail.url："+newSpaceData.detail.picture[0].url);
                        Debugger.Log("newSpaceData.detail.seo："+newSpaceData.detail.picture[0].seo);
                        Debugger.Log("newSpaceData.detail.productPrice："+newSpaceData.detail.picture[0].productPrice);
                    }
                  
                    Debugger.Log("audio  Url============" + ((JValue)jObject["audioUrl"]).ToString());
                    // Side effect: the static MathCalc.RadioURL is overwritten with this space's
                    // audioUrl before the callback runs, so the space fetched last decides its
                    // value. A missing audioUrl key throws here and ends in the error callback.
                    MathCalc.RadioURL =  ((JValue)jObject["audioUrl"]).ToString();
                    Debugger.Log("ownerName============" + templateData.ownerName);
                    Debugger.Log("spaceBaseMaterialName============" + templateData.spaceBaseMaterialName);
                    
                    // int.Parse, long.Parse and bool.Parse fail on a missing key or a value of the
                    // wrong form, for example spaceDeploy given as 1 instead of true. Any such
                    // failure sends the request to GetErrorSpaceDataCallBack.
                    newSpaceData.id = int.Parse(((JValue)jObject["id"]).ToString());
                    newSpaceData.spaceId = ((JValue)jObject["spaceId"]).ToString();
                    newSpaceData.userId = long.Parse(((JValue)jObject["userId"]).ToString());
                    newSpaceData.templateId = int.Parse(((JValue)jObject["templateId"]).ToString());
                    newSpaceData.name = ((JValue)jObject["name"]).ToString();
                    newSpaceData.posX = ((JValue)jObject["posX"]).ToString();
                    newSpaceData.posY = ((JValue)jObject["posY"]).ToString();
                    newSpaceData.posZ = ((JValue)jObject["posZ"]).ToString();
                    newSpaceData.scale = ((JValue)jObject["scale"]).ToString();
                    newSpaceData.rotaY = ((JValue)jObject["rotaY"]).ToString();
                    newSpaceData.status = ((JValue)jObject["status"]).ToString();
                    newSpaceData.likes = ((JValue)jObject["likes"]).ToString();
                    newSpaceData.views = ((JValue)jObject["views"]).ToString();
                    newSpaceData.thumbnail = ((JValue)jObject["thumbnail"]).ToString();
                    newSpaceData.spaceDeploy = bool.Parse(((JValue)jObject["spaceDeploy"]).ToString());
                    newSpaceData.spaceInit = bool.Parse(((JValue)jObject["spaceInit"]).ToString());
                    newSpaceData.spaceSeoUrl = ((JValue)jObject["spaceSeoUrl"]).ToString();
                    newSpaceData.country = ((JValue)jObject["country"]).ToString();
                    newSpaceData.address = ((JValue)jObject["address"]).ToString();

                    Debugger.Log("newSpaceData.likes============="+newSpaceData.likes);
                    Debugger.Log("newSpaceData.views============="+newSpaceData.views);
                    Debugger.Log("newSpaceData.scale=============          "+ newSpaceData.spaceId +"           "+ newSpaceData.scale);
                    Debugger.Log("newSpaceData.radioUrl=============          "+ newSpaceData.spaceId +"           "+ newSpaceData.detail.radioUrl);
                    // Runs inside the try, so if the callback throws, GetErrorSpaceDataCallBack
                    // follows it.
                    GetSpaceDataCallBack.Invoke(newSpaceData);
                }

                // This check follows the success block rather than forming its else, so a 200
                // reply passes on to the else below and is logged again. A reply whose status
                // starts with one of these codes, 2001 included, calls GetErrorSpaceDataCallBack.
                // Any other non-200 reply, such as {"status":500, is only logged and neither
                // callback runs.
                if (respText.Contains("{\"status\":1015") || respText.Contains("{\"status\":2001") ||
                    respText.Contains("{\"status\":6005") || respText.Contains("{\"status\":6006") ||
                    respText.Contains("{\"status\":1003") || respText.Contains("{\"status\":1004") ||
                    respText.Contains("{\"status\":1006") || respText.Contains("{\"status\":1007"))
                {
                    GetErrorSpaceDataCallBack.Invoke();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // Exceptions from parsing, from the casts and from GetSpaceDataCallBack all end here
            // and call GetErrorSpaceDataCallBack.
            Debugger.LogException(e);
            GetErrorSpaceDataCallBack.Invoke();
        }
    }
    
    /// <summary>
    /// 获取空间文档上传的文件
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="getFilesCallback"></param>
    /// <returns></returns>
    public IEnumerator GetSpaceDocumentFiles(string spaceId, Action<AIUploadToESFiles> getFilesCallback)
    {
        // A GET to the ai/docs endpoint for one spaceId, with the user and session in the query.
        string strUrl = GameStart.BaseURI + "/api/v1/game/ai/docs?" + 
            "userId=" + GameStart.CurrentUserId 
            + "&sessionId=" + GameStart.SessionId+ "&spaceId=" + spaceId;
        Debugger.Log("GetSpaceDocumentFiles:"+HideSessionId(strUrl));
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; every failure below is only logged.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                // Only the 200 prefix is tested here, so a reply starting {"status":2001 also
                // reaches the parser.
                if (respText.Contains("{\"status\":200"))
                {
                    // Parsed with Unity's JsonUtility rather than Json.NET, so only the fields
                    // JsonUtility can map are filled. Malformed text throws into the catch, and
                    // the null check covers a null result.
                    AIUploadToESFiles aiFiles = UnityEngine.JsonUtility.FromJson<AIUploadToESFiles>(respText);
                    if (aiFiles != null)
                    {
                        // The callback is invoked directly, so a null getFilesCallback throws here
                        // and is only logged.
                        getFilesCallback(aiFiles);
                    }
                    else
                    {
                        Debugger.Log("GetSpaceDocumentFiles cannot pasre result:"+respText);
                    }
                }
                else
                {
                    Debugger.Log("GetSpaceDocumentFiles error:"+respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }


    /// <summary>
    /// 获取空间的文件信息
    /// </summary>
    /// <param name="fileType"></param>
    /// <param name="GetSpaceFilesDataCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetSpaceFilesData( FileType fileType,Action<SpaceFiles> GetSpaceFilesDataCallBack)
    {
        // The URL has no file-type filter: the full material list comes back and is filtered on
        // the client by fileType.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/material?" +
                        "userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below are only logged and nobody is
        // called back.
        yield return www.SendWebRequest();
        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("GetSpaceFilesData======================" + respText);
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // NetData.spaceFiles is shared static state. It is reset only after the status
                    // test passes, so a failed request leaves the previous list in place, while a
                    // reply that then fails to deserialize leaves the list empty.
                    NetData.spaceFiles.status = 0;
                    NetData.spaceFiles.message = "";
                    NetData.spaceFiles.timestamp = 0d;
                    NetData.spaceFiles.data.Clear();
                    // spaceFiles.data must not be null, because its Count is read below; a null
                    // list throws and the shared list stays cleared.
                    SpaceFiles spaceFiles = JsonConvert.DeserializeObject<SpaceFiles>(respText);
                    List<FileData> filesDatas = spaceFiles.data;
                    if (filesDatas.Count > 0)
                    {
                        for (int i = 0; i < filesDatas.Count; i++)
                        {
                            // Compares the entry's fileType text with the enum member's name,
                            // exactly and case-sensitively. An entry whose text differs even in
                            // letter case is left out.
                            if (filesDatas[i].fileType == fileType.ToString())
                            {
                                // The envelope fields are copied only when at least one entry
                                // matches. With no match, status stays 0, message stays empty and
                                // timestamp stays 0, while the list is empty.
                                NetData.spaceFiles.status = spaceFiles.status;
                                NetData.spaceFiles.message = spaceFiles.message;
                                NetData.spaceFiles.timestamp = spaceFiles.timestamp;
                                NetData.spaceFiles.data.Add(filesDatas[i]);
                            }
                        }
                    }

                    int countCount = NetData.spaceFiles.data.Count;
                    // The event carries the unfiltered reply in VisiteResult, while the callback
                    // gets the filtered shared list.
                    InfomationEventArgs argsInfo = new InfomationEventArgs()
                    {
                        VisiteResult = spaceFiles,
                        Information = "GetFilesData"
                    };
                    // The event fires before the callback; a subscriber that throws prevents the
                    // callback and is only logged.
                    this.OnVisitSpaceDataResouceEnd(argsInfo);
                    GetSpaceFilesDataCallBack.Invoke(NetData.spaceFiles);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 获取延申链接的资料或者商品资料
    /// </summary>
    /// <param name="spaceFiles"></param>
    /// <param name="GetSpaceFilesDataCallBack"></param>
    /// <returns></returns>
    public IEnumerator GetSpaceProductsData(SpaceFiles spaceFiles,Action<SpaceFiles,bool> GetSpaceFilesDataCallBack)
    {
        List<SpaceProduct> spaceProducts = new List<SpaceProduct>();
        // Requests the user's full product list. spaceFiles is not sent; it is only passed back to
        // the callback.
        string strUrl = GameStart.BaseURI + "/api/v1/game/product/listProducts?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("GetSpaceProductsData" + HideSessionId(strUrl));
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below are only logged.
        yield return www.SendWebRequest();
        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetSpaceProductsData " + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("GetSpaceProductsData======================" + respText);
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // data is expected to be a JSON string holding an array. It is read as text
                    // and then deserialized into SpaceProduct entries. An array or object directly
                    // in data fails the JValue cast.
                    string datas = ((JValue)jo["data"]).ToString();
                    List<SpaceProduct> _spaceProducts = JsonConvert.DeserializeObject<List<SpaceProduct>>(datas);
                    foreach (var item in _spaceProducts)
                    {
                        // Products are keyed by materialId as text. Existing keys are kept, so a
                        // product already in Constant.productDict is not refreshed, and within one
                        // reply the first product with a given materialId wins.
                        if (!Constant.productDict.ContainsKey(item.materialId.ToString()))
                        {
                            Constant.productDict.Add(item.materialId.ToString(),item);
                        }
                    }
                    // The flag passed is the literal true, and this is the only place the callback
                    // is invoked, so failures never call back. The null-conditional lets callers
                    // pass no callback.
                    GetSpaceFilesDataCallBack?.Invoke(spaceFiles, true);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        // Runs after the try whatever the outcome, logging the size of the shared dictionary.
        Debugger.Log("GetSpaceProductsData======================Constant.productDict cout:" + Constant.productDict.Count);
    }
    /// <summary>
    /// Parameterless variant that rebuilds Constant.productDict from the server's list instead of
    /// merging into it, and calls nothing back. Code that reads the dictionary must wait until this
    /// coroutine has finished.
    /// </summary>
    public IEnumerator GetSpaceProductsData()
    {
        List<SpaceProduct> spaceProducts = new List<SpaceProduct>();
        string strUrl = GameStart.BaseURI + "/api/v1/game/product/listProducts?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("GetSpaceProductsData 无参数 " + HideSessionId(strUrl));
        using UnityWebRequest www = UnityWebRequest.Get(strUrl);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below are only logged.
        yield return www.SendWebRequest();
        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log(www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("GetSpaceProductsData 无参数======================" + respText);
                // Only the 200 prefix is tested here, unlike the overload above, so a reply
                // starting {"status":2001 also reaches the parser.
                if (respText.Contains("{\"status\":200"))
                {
                    JObject jo = JObject.Parse(respText);
                    // data must be a JSON string holding the product array; the cast fails for an
                    // array placed directly in data.
                    string datas = ((JValue)jo["data"]).ToString();
                    List<SpaceProduct> _spaceProducts = JsonConvert.DeserializeObject<List<SpaceProduct>>(datas);
                    // The dictionary is cleared only after the reply has parsed, so a failed
                    // request leaves the old products in place. Add throws on a repeated
                    // materialId, leaving the dictionary with only the products before the repeat.
                    Constant.productDict.Clear();
                    foreach (var item in _spaceProducts)
                    {
                        Constant.productDict.Add(item.materialId.ToString(), item);
                    }
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
        // Always logs the final dictionary size, on success and on failure.
        Debugger.Log("GetSpaceProductsData======================Constant.productDict cout:" + Constant.productDict.Count);
    }
    
    /// <summary>
    /// 喜欢或者不喜欢AB物体留言
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="id"></param>
    /// <param name="likeStatus"></param>
    /// <param name="LikeOrNoLikeABObjMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator LikeOrNoLikeABObjMessage(string materialInfoId, string id, string likeStatus,
        Action<string,string> LikeOrNoLikeABObjMessageCallBack, Action ErrorCallBack)
    {
        // likeStatus is sent exactly as given; this method does not check its value, and the
        // callback does not receive it.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/commentlike?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&id=" + id + "&likeStatus=" + likeStatus;
        Debugger.Log("LikeOrNoLikeABObjMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below call ErrorCallBack.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("LikeOrNoLikeABObjMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========LikeOrNoLikeABObjMessage" + respText + "  " + likeStatus + "  ============</color>");
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data is a JSON string holding an object with likeCount and notLikeCount.
                    // That text is parsed once for each count, and both counts are passed on as
                    // text, for example "3" and "0".
                    string resp = ((JValue)JObject.Parse(respText)["data"]).ToString();
                    string likeCount = ((JValue)JObject.Parse(resp)["likeCount"]).ToString();
                    string notLikeCount = ((JValue)JObject.Parse(resp)["notLikeCount"]).ToString();
                    Debugger.Log("likeCount======" + likeCount);
                    Debugger.Log("noLikeCount======" + notLikeCount);
                    // The caller receives the updated counts from the server rather than adjusting
                    // its own.
                    LikeOrNoLikeABObjMessageCallBack.Invoke(likeCount, notLikeCount);
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            // Also catches exceptions from LikeOrNoLikeABObjMessageCallBack, which are then
            // followed by ErrorCallBack.
            Debugger.LogException(e);
            ErrorCallBack.Invoke();
        }
    }
    
    
    /// <summary>
    /// 喜欢或者不喜欢Photobooth物体留言
    /// </summary>
    /// <param name="materialInfoId"></param>
    /// <param name="id"></param>
    /// <param name="likeStatus"></param>
    /// <param name="LikeOrNoLikePhotoBoothMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator LikeOrNoLikePhotoBoothMessage(string materialInfoId, string id, string likeStatus,
        Action<string,string> LikeOrNoLikePhotoBoothMessageCallBack, Action ErrorCallBack)
    {
        // Builds the same URL as LikeOrNoLikeABObjMessage; only the log labels and callbacks
        // differ.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/materialInfo/commentlike?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&materialInfoId=" +
                        materialInfoId + "&id=" + id + "&likeStatus=" + likeStatus;
        Debugger.Log("LikeOrNoLikePhotoBoothMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("LikeOrNoLikePhotoBoothMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========LikeOrNoLikePhotoBoothMessage" + respText + "  " + likeStatus + "  ============</color>");
                // The 2001 exclusion is needed because that status text also contains the 200
                // prefix.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data is a JSON string holding likeCount and notLikeCount; a missing count
                    // key makes ToString throw into the catch and ErrorCallBack.
                    string resp = ((JValue)JObject.Parse(respText)["data"]).ToString();
                    string likeCount = ((JValue)JObject.Parse(resp)["likeCount"]).ToString();
                    string notLikeCount = ((JValue)JObject.Parse(resp)["notLikeCount"]).ToString();
                    Debugger.Log("likeCount======" + likeCount);
                    Debugger.Log("noLikeCount======" + notLikeCount);
                    // Both counts are passed on as text.
                    LikeOrNoLikePhotoBoothMessageCallBack.Invoke(likeCount, notLikeCount);
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            ErrorCallBack.Invoke();
            Debugger.LogException(e);
        }
    }
    
    /// <summary>
    /// 喜欢或者不喜欢空间留言
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="id"></param>
    /// <param name="likeStatus"></param>
    /// <param name="LikeOrNoLikeSpaceMessageCallBack"></param>
    /// <param name="ErrorCallBack"></param>
    /// <returns></returns>
    public IEnumerator LikeOrNoLikeSpaceMessage(string spaceId, string id, string likeStatus,
        Action<string,string> LikeOrNoLikeSpaceMessageCallBack, Action ErrorCallBack)
    {
        // Same query shape as the object like methods, against the space commentlike endpoint with
        // spaceId.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/commentlike?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId + "&id=" +
                        id + "&likeStatus=" + likeStatus;
        Debugger.Log("LikeOrNoLikeSpaceMessage:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("content-type", "application/json");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes.
        yield return www.SendWebRequest();

        try
        {
            // A transport failure calls ErrorCallBack without reading the body.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("LikeOrNoLikeSpaceMessage" + www.error);
                ErrorCallBack.Invoke();
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========LikeOrNoLikeSpaceMessage" + respText + "  " + likeStatus + "  ============</color>");
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // data must be a JSON string holding an object with likeCount and
                    // notLikeCount; both are read from it and passed on as text.
                    string resp = ((JValue)JObject.Parse(respText)["data"]).ToString();
                    string likeCount = ((JValue)JObject.Parse(resp)["likeCount"]).ToString();
                    string notLikeCount = ((JValue)JObject.Parse(resp)["notLikeCount"]).ToString();
                    Debugger.Log("likeCount======" + likeCount);
                    Debugger.Log("noLikeCount======" + notLikeCount);
                    LikeOrNoLikeSpaceMessageCallBack.Invoke(likeCount, notLikeCount);
                }
                else
                {
                    ErrorCallBack.Invoke();
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 玩家进入空间
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="PlayerEnterSpaceCallBack"></param>
    /// <returns></returns>
    public IEnumerator PlayerIntoSpace(string spaceId, Action PlayerEnterSpaceCallBack)
    {
        // Posts the user, session and spaceId to the space into endpoint.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/into?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("PlayerIntoSpace:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Disables the Expect: 100-continue handshake for this POST.
        www.useHttpContinue = false;
        yield return www.SendWebRequest();

        try
        {
            // There is no error callback; failures are only logged.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("PlayerIntoSpace" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========PlayerIntoSpace" + respText + "============</color>");
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    // If the text passes the substring test but is not valid JSON, Parse throws
                    // and the callback is skipped.
                    JObject jo = JObject.Parse(respText);
                    // Nothing from the reply is passed on.
                    PlayerEnterSpaceCallBack.Invoke();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 玩家离开空间
    /// </summary>
    /// <param name="PlayerLeftSpaceCallBack"></param>
    /// <returns></returns>
    public IEnumerator PlayerLeftSpace( Action PlayerLeftSpaceCallBack=null)
    {
        // The request names only the user and session, not a space.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/left?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log("PlayerLeftSpace:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Disables the Expect: 100-continue handshake for this POST.
        www.useHttpContinue = false;
        yield return www.SendWebRequest();

        try
        {
            // Failures are only logged and nobody is called back.
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("PlayerLeftSpace" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("<color=cyan>==========PlayerLeftSpace" + respText + "============</color>");
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // The callback is optional, so callers that only need the request sent can
                    // pass nothing.
                    PlayerLeftSpaceCallBack?.Invoke();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }
    
    /// <summary>
    /// 空间绑定歌单
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="playlistId"></param>
    /// <param name="SpaceBindPlayListCallBack"></param>
    /// <returns></returns>
    public IEnumerator SpaceBindPlayList(string spaceId,string playlistId,Action SpaceBindPlayListCallBack)
    {
        // Same endpoint and query as AddSpaceMusicById; this version leaves useHttpContinue at its
        // default.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/playlist?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId+ "&playlistId=" + playlistId;
        Debugger.Log("SpaceBindPlayList:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; failures below are only logged.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("SpaceBindPlayList" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("SpaceBindPlayList===========" + respText);
                // The 2001 exclusion is needed because that status text also contains the 200
                // prefix.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // data must be a JSON primitive for this cast, or the callback is skipped. Its
                    // value is not passed to the callback.
                    string resp = ((JValue)jo["data"]).ToString();
                    SpaceBindPlayListCallBack.Invoke();
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }

    /// <summary>
    /// 喜欢空间
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="SpaceLikeOrNoLikeCallBack"></param>
    /// <returns></returns>
    public IEnumerator SpaceLikeOrNoLike(string spaceId, Action<string> SpaceLikeOrNoLikeCallBack)
    {
        // A single POST that carries no like or unlike flag. CheckWhetherLikeSpace is the call
        // that reads whether the user currently likes the space.
        string strUrl = GameStart.BaseURI + "/api/v1/game/editor/space/like?userId=" +
                        GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        Debugger.Log("AddKeysToServer:" + HideSessionId(strUrl));

        using UnityWebRequest www = UnityWebRequest.PostWwwForm(strUrl, string.Empty);
        // Fresh certificate handler per request.
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        www.SetRequestHeader("Access-Control-Max-Age", "3600");
        www.SetRequestHeader("Access-Control-Allow-Origin", "*");
        www.SetRequestHeader("Access-Control-Allow-Headers",
            "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        www.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        www.SetRequestHeader("Access-Control-Expose-Headers", "*");
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Suspends until the exchange completes; there is no error callback.
        yield return www.SendWebRequest();

        try
        {
            if (www.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("GetTreasureBoxes" + www.error);
            }
            else
            {
                var respText = www.downloadHandler.text;
                Debugger.Log("SpaceLikeOrNoLike===========" + respText);
                // Raw-text status test with the explicit 2001 exclusion.
                if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                {
                    JObject jo = JObject.Parse(respText);
                    // data must be present and be a JSON primitive; otherwise the cast or ToString
                    // throws and the callback is skipped.
                    string resp = ((JValue)jo["data"]).ToString();
                    // The callback receives the spaceId that was passed in, not the reply data.
                    SpaceLikeOrNoLikeCallBack.Invoke(spaceId);
                }
                else
                {
                    Debugger.Log(respText);
                }
            }
        }
        catch (Exception e)
        {
            Debugger.LogException(e);
        }
    }
}
