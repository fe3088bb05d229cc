/*
 * Server-side network object that polls for a lottery result on a fixed timer and reports
 * departing players to a web backend. OnStartServer registers the static instance and reads the
 * polling interval from a config file. FixedUpdate then counts time on the server only, and when
 * the interval elapses it asks ToolMgr to detect a lottery. A result that has a username is
 * broadcast to every client. PlayerLeftSpace, called by MyNetworkManager on disconnect, starts a
 * coroutine that posts the user and session ids.
 */
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using UnityEngine;
using MS;
using UnityEngine.Networking;
using Mirror;

using Messenger = MS.Messenger;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class MyNetworkServer : NetworkBehaviour
{
    private float maxDetectLotteryTime = 30f;
    public static MyNetworkServer Ins;
    public float currDetectLotteryTime;

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
    }

    public override void OnStartServer()
    {
        base.OnStartServer();
        
        // Ins is set when the server starts, so a client that never starts a server does not reach
        // this line.
        Ins = this;
        INIParser iniParser = new INIParser();
        iniParser.Open(Application.streamingAssetsPath + "/config.txt");
        // The current value, 30, goes in as the third argument. float.Parse throws on text it
        // cannot read, which ends OnStartServer at that point.
        string maxDetectLotteryTimeStr = iniParser.ReadValue("DetectLotteryTimer", "MaxDetectLotteryTime",
            maxDetectLotteryTime.ToString());
        maxDetectLotteryTime = float.Parse(maxDetectLotteryTimeStr);
    }

    private void FixedUpdate()
    {
        if (!isServer)
        {
            return;
        }

        // Inside FixedUpdate, Unity's Time.deltaTime returns the fixed step. At 0.02 s, a 30 s
        // interval fires after 1500 ticks.
        currDetectLotteryTime += Time.deltaTime;
        if (currDetectLotteryTime >= maxDetectLotteryTime)
        {
            // The timer is reset before the call, so the next request comes one full interval
            // later no matter when the callback arrives.
            currDetectLotteryTime = 0;
            ToolMgr.Ins.DetectLottery(DetectLotteryCallBack);
        }
    }

    private void DetectLotteryCallBack(ServerLotteryData serverLotteryData)
    {
        var playerName = serverLotteryData.data.username;
        // A null or empty username means there is no winner to announce, so no RPC is sent.
        if (string.IsNullOrEmpty(playerName))
        {
            return;
        }

        RpcSetLotteryData(playerName);
    }

    /// <summary>
    /// Runs on every client. The winner name goes into NetData before the lottery panel opens, and
    /// any open tip panel is closed.
    /// </summary>
    [ClientRpc]
    void RpcSetLotteryData(string playerName)
    {
        NetData.winningLotteryPlayerName = playerName;
        
        
        UIMgr.Ins.Open2DUI(UIType.UILottery);
        if (UIMgr.Ins.GetUI<UIAnimTip2D>() != null)
        {
            UIMgr.Ins.Close(UIType.UIAnimTip2D);
        }
        Debugger.Log("Detect lottery success!");
        
    }


    public void PlayerLeftSpace(string userId, string SessionId)
    {
        if (!isServer)
        {
            return;
        }

        this.StartCoroutine(IEPlayerLeftSpace(userId, SessionId));
    }

    IEnumerator IEPlayerLeftSpace(string userId, string SessionId)
    {
        string url = "https://www.space-portal.example/api/v1/game/editor/space/left" + $"?userId={userId}&sessionId={SessionId}";

        Debugger.Log("(Server) PlayerLeftSpace:" + userId);
        using (UnityWebRequest uwr = UnityWebRequest.PostWwwForm(url, string.Empty))
        {
            uwr.certificateHandler = new WebRequestCertHandle();

            uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
            uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
            uwr.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");

            uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));

            uwr.useHttpContinue = false;
            yield return uwr.SendWebRequest();

            // Both a failed request and a body without the expected status are only logged.
            // Nothing retries.
            if (uwr.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("(Server) PlayerLeftSpace" + uwr.error);
            }
            else
            {
                try
                {
                    string result = uwr.downloadHandler.text;
                    Debugger.Log("<color=cyan>==========(Server) PlayerLeftSpace" + result + "============</color>");
                    if (result.Contains("{\"status\":200") == true && result.Contains("{\"status\":2001") == false)
                    {
                        JObject jo = JObject.Parse(result);
                        Debugger.Log("(Server) Player left space success!");
                    }
                    else
                    {
                        Debugger.Log(result);
                    }
                }
                catch (Exception e)
                {
                    Debugger.LogException(e);
                }
            }
        }
    }
}
