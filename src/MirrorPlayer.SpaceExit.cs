/*
 * Reverses space entry and handles what follows from it. PlayerExitSpace and TeleportToOtherSpace
 * undo the UI, audio, media and admin state that PlayerEnterSpace set. Ticket-gated spaces switch
 * their colliders between solid and trigger, depending on the payment check in OnCollisionEnter. A
 * chain of server callbacks keeps space music in step: each played track leads to a new query, and
 * the shared info field carries the current track to the download callback. Other members save the
 * globe position to PlayerPrefs, relay brand settings from the server to all clients, and clean up
 * when the player is destroyed.
 */
using System.Collections.Generic;
using Battlehub.RTCommon;
using CesiumForUnity;
using Mirror;
using MS;
using MS.PointCloud;
using UniFramework.Event;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UIElements;
using YoutubePlayer;
using UnityEngine.AI;
using UnityEngine.Video;
using Unity.Mathematics;
using System.Collections;
using Minimap;
using Newtonsoft.Json;
using System;
using UnityEngine.Networking;
using UnityObject = UnityEngine.Object;
using Slider = UnityEngine.UI.Slider;
using Animator = UnityEngine.Animator;
using Toggle = UnityEngine.UI.Toggle;
using Button = UnityEngine.UI.Button;
using static Constant;
using TriLibCore.General;
using Random = UnityEngine.Random;
using EasyLayoutNS;
using TigerForge;
using TMPro;
using UnityEngine.XR.Interaction.Toolkit;
using UnityEngine.SceneManagement;
using UnityEngine.XR;
using UnityEngine.XR.Interaction.Toolkit.Inputs;
using UniFramework.Utility;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Undoes PlayerEnterSpace step by step. The server flag and LocalData.isEnterSpace are cleared
    /// before any UI or media work.
    /// </summary>
    public void PlayerExitSpace(GameObject spaceObj)
    {
        if(!isLocalPlayer)
        {
            return;
        }
       

        if (spaceObj.transform.gameObject.GetComponent<SpaceTemplate>() != null)
        {
            CmdSetEnterSpaceBool(false);
            LocalData.isEnterSpace = false;

            // The selected background music resumes and space audio stops.
            ToolMgr.Ins.PlaySelectedBGM();

            MS.AudioMgr.Ins.StopSpaceAudio();

            var tempSpaceObj = spaceObj.transform.gameObject;

            SpaceTemplate spaceTemplate = tempSpaceObj.GetComponent<SpaceTemplate>();

            spaceTemplate.spaceLikesAndViews.isEnterSpace = false;
            // The space button returns to its Enter sprite and the foundation and stairs are
            // hidden, matching what entry turned on.
            spaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Enter");

            spaceTemplate.ShowOrHideFoundAndStairs(false);

            // Undeployed spaces get back the ExposeToEditor component that entry removed, but only
            // if it is absent, so a second exit does not add a duplicate.
            if (spaceTemplate.isDeployed==false)
            {
                if (tempSpaceObj.GetComponent<ExposeToEditor>() == null)
                {
                    tempSpaceObj.AddComponent<ExposeToEditor>();
                }
            }

            // Each purchase, tips, donation and roulette object is null-checked before it is
            // hidden.
            if (UIMgr.Ins.GetUI<UIMain>().btnBuyProduct != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnBuyProduct.gameObject.SetActive(false);
            }

            if (UIMgr.Ins.GetUI<UIMain>().tipsObj != null)
            {
                UIMgr.Ins.GetUI<UIMain>().tipsObj.SetActive(false);
            }

            if (UIMgr.Ins.GetUI<UIMain>().donationObj != null)
            {
                UIMgr.Ins.GetUI<UIMain>().donationObj.SetActive(false);
            }

            if (UIMgr.Ins.GetUI<UIMain>().rouletteObj != null)
            {
                UIMgr.Ins.GetUI<UIMain>().rouletteObj.SetActive(false);
            }

            // LocalData.currEnterSpaceObj still refers to this space after leaving.
            // GetSpaceDataCallBack and TeleportToOtherSpace read it later.
            LocalData.currEnterSpaceObj = spaceObj.gameObject;

            UIMgr.Ins.GetUI<UIMain>().btnSpaces.gameObject.SetActive(true);

            UIMgr.Ins.GetUI<UIMain>().btnSearchSpace.gameObject.SetActive(true);

            UIMgr.Ins.GetUI<UIMain>().btnCreateNewSpace.gameObject.SetActive(true);

            // For the owner, admin buttons hide, an open custom-image panel closes, and
            // isOpenAddCustomImgWin is set to true.
            if (LocalData.isCurrSpaceAdministrators)
            {
                UIMgr.Ins.GetUI<UIMain>().btnSpaceAdministrators.gameObject.SetActive(false);

                if (UIMgr.Ins.GetUI<UIAddCustomImg>() != null && UIMgr.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf)
                {
                    UIMgr.Ins.Close(UIType.UIAddCustomImg);
                }
                
                UIMgr.Ins.GetUI<UIMain>().btnAddCustomImg.gameObject.SetActive(false);

                UIMgr.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.SetActive(false);

                UIMgr.Ins.GetUI<UIMain>().isOpenAddCustomImgWin = true;
            }

            // In spaces with AI players the chat panel closes and its content is cleared, so the
            // next space starts with an empty conversation.
            if (tempSpaceObj.GetComponentsInChildren<AIPlayerCtrl>().Length > 0)
            {
                if (UIMgr.Ins.GetUI<UIOpenAI>() != null)
                {
                    

                    if (UIMgr.Ins.GetUI<UIOpenAI>().gameObject.activeSelf)
                    {
                        UIMgr.Ins.Close(UIType.UIOpenAI);
                    }

                    UIMgr.Ins.GetUI<UIOpenAI>().ClearChatContent();
                }
                
                UIMgr.Ins.GetUI<UIMain>().btnAITalk.gameObject.SetActive(false);
            }

            var introScreen = tempSpaceObj.GetComponentInChildren<IntroScreen>(true);
            if (introScreen != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnZoomMeeting.gameObject.SetActive(false);


                // Shrinks the intro screen's parent by 100 only when its x scale is exactly 1, the
                // value that entry produces from 0.01.
                if (introScreen.gameObject.transform.parent.localScale.x == 1)
                {
                    introScreen.gameObject.transform.parent.localScale = introScreen.gameObject.transform.parent.localScale / 100;
                }
            }

            var objectCtrls = tempSpaceObj.GetComponentsInChildren<ObjectCtrl>();
            if (objectCtrls.Length > 0)
            {
                for (int i = 0; i < objectCtrls.Length; i++)
                {
                    // Local videos pause. YouTube players without a url are prepared and passed to
                    // SearchVideoSuccessedCallBack, which plays them only while isEnterSpace is
                    // true.
                    if (objectCtrls[i].objectType == ObjectType.Video)
                    {
                        var videos = objectCtrls[i].GetComponentsInChildren<VideoPlayer>();
                        if (videos.Length > 0)
                        {
                            for (int j = 0; j < videos.Length; j++)
                            {
                                videos[j].Pause();
                            }
                        }
                    }
                    else if (objectCtrls[i].objectType == ObjectType.YoutubeVideo)
                    {
                        var vps = objectCtrls[i].GetComponentsInChildren<VideoPlayer>();
                        if (vps.Length > 0)
                        {
                            for (int j = 0; j < vps.Length; j++)
                            {
                                if (string.IsNullOrEmpty(vps[j].url))
                                {
                                    vps[j].GetComponent<SimpleYoutubeVideo>().VideoPreparePlay(objectCtrls[i].url, (obj) => { SearchVideoSuccessedCallBack(obj); });
                                }
                                else
                                {
                                    vps[j].Pause();
                                }
                            }
                        }
                    }
                }
            }

            // Closes the music, radio and voice panels that entry opened for this space.
            if (spaceTemplate.isSupportPlayMusic)
            {
                UIMgr.Ins.Close(UIType.UIPlaySpaceMusic);
            }

            if (spaceTemplate.isSupportRadioStation)
            {
                UIMgr.Ins.Close(UIType.UIPlaySpaceRadio);
            }
            if(spaceTemplate.isSupportVoiceConference)
            {
                UIMgr.Ins.Close(UIType.UIVoiceConference);
            }

            // Tells the server the player left; the callback only logs.
            ToolMgr.Ins.PlayerLeftSpace(PlayerLeftSpaceCallBack);

            if (UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null && UIMgr.Ins.GetUI<UIPlayDanceAnim>().gameObject.activeSelf)
            {
                UIMgr.Ins.Close(UIType.UIPlayDanceAnim);
            }


            // Markers return to their outside state: enter markers show and exit markers hide,
            // unless the space removes them.
            if (spaceTemplate.isNeedRemoveEnterObjsAndExitObjs == false)
            {
                spaceTemplate.ShowOrHideAllEnterObjs(true);
                spaceTemplate.ShowOrHideAllExitObjs(false);
            }

            // Sends the false flag a second time, as entry sends true twice.
            CmdSetEnterSpaceBool(false);

            // For ticket spaces the colliders become solid again, so the next approach raises
            // OnCollisionEnter and goes through the ticket check. Errors are logged and the exit
            // still counts as done.
            try
            {
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.0   start !");
                var isSupportDonation = spaceTemplate.isSupportDonation;
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.2 isSupportDonation:---------------------------" + isSupportDonation);
                var spaceId = spaceTemplate.spaceId;
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.3 spaceId:---------------------------" + spaceId);

                var isSupportTicket = spaceTemplate.isSupportTicket;
                Debugger.Log("MirrorPlayer  OnTriggerExit 1.3.1 isSupportDonation:---------------------------" + isSupportTicket);

                if (isSupportTicket == true)
                {
                    setCurrColliderOut(tempSpaceObj);
                }
            }
            catch (Exception ex)
            {

                Debugger.Log("MirrorPlayer  OnTriggerExit  error!error: " + ex.ToString());
            }
        }

    }

    /// <summary>
    /// Returns true if any custom image, art or picture entry in LocalData.currTemplateData has a
    /// non-empty productPrice. Empty lists or all-empty prices give false. productDict and spaceObj
    /// are only logged. Example: art prices "" and "9" give true.
    /// </summary>
    private bool getSpaceFilesInfo()
    {
        var res = false;

        Debugger.Log("MirrorPlayer getSpaceFilesInfo  Constant.productDict.Count：" + Constant.productDict.Count);

        if (Constant.productDict.Count > 0)
        {
            Debugger.Log("MirrorPlayer getSpaceFilesInfo  Constant.productDict.cout:" + Constant.productDict.Count);
        }

        Debugger.Log("getSpaceFilesInfo  LocalData.currTemplateData.customImg.cout:" + LocalData.currTemplateData.customImg.Count);

        if (LocalData.currTemplateData.customImg.Count > 0)
        {
            foreach (CustomImgData customImgData in LocalData.currTemplateData.customImg)
            {
                var productId = customImgData.productPrice;
                if (string.IsNullOrEmpty(productId))
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo productPrice IsNullOrEmpty !  productPrice :" + productId);
                    continue;
                }
                else
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo  productPrice:" + productId);

                    res = true;
                }
            }
        }


        Debugger.Log("MirrorPlayer getSpaceFilesInfo  LocalData.currTemplateData.art.cout:" + LocalData.currTemplateData.art.Count);

        if (LocalData.currTemplateData.art.Count > 0)
        {
            foreach (ArtData art in LocalData.currTemplateData.art)
            {
                var productId = art.productPrice;
                if (string.IsNullOrEmpty(productId))
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo productPrice IsNullOrEmpty !  productPrice :" + productId);
                    continue;
                }
                else
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo  productPrice:" + productId);

                    res = true;
                }
            }
        }

        Debugger.Log("MirrorPlayer getSpaceFilesInfo  LocalData.currTemplateData.picture.cout:" + LocalData.currTemplateData.picture.Count);
        if (LocalData.currTemplateData.picture.Count > 0)
        {
            foreach (PictureData picture in LocalData.currTemplateData.picture)
            {
                var productId = picture.productPrice;
                if (string.IsNullOrEmpty(productId))
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo productPrice IsNullOrEmpty !  productPrice :" + productId);
                    continue;
                }
                else
                {
                    Debugger.Log("MirrorPlayer getSpaceFilesInfo  productPrice:" + productId);

                    res = true;
                }

            }
        }


        Debugger.Log("MirrorPlayer getSpaceFilesInfo  LocalData.currTemplateData.spaceObj.cout:" + LocalData.currTemplateData.spaceObj.Count);

        return res;
    }



    /// <summary>
    /// Saves the globe anchor's longitude, latitude and height as strings under the LocalData key
    /// names. Nothing is saved without playerLonLatPointObj. The values use the default ToString,
    /// so their format follows the current culture.
    /// </summary>
    void SaveLonLatHeightPrefs()
    {
        if (playerLonLatPointObj != null)
        {
            var playerPointAnchor = playerLonLatPointObj.GetComponent<CesiumGlobeAnchor>();

            string longitude = playerPointAnchor.longitudeLatitudeHeight.x.ToString();
            string latitude = playerPointAnchor.longitudeLatitudeHeight.y.ToString();
            string height = playerPointAnchor.longitudeLatitudeHeight.z.ToString();

            PlayerPrefs.SetString(LocalData.currLongitudePre, longitude);
            PlayerPrefs.SetString(LocalData.currLatitudePre, latitude);
            PlayerPrefs.SetString(LocalData.currHeightPre, height);
        }
    }


 
    /// <summary>
    /// Builds the request from the user id, session id and space id. The coroutine ends only when
    /// ServerResRequester.CheckAITalkTimes finishes.
    /// </summary>
    IEnumerator CheckUserAllowedTalkTime(string currEnterSpaceId)
    {
        string url = "https://www.virtualplots.example/api/v1/game/editor/space/callcheck?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + currEnterSpaceId;

        Debugger.Log("CheckUserAllowedTalkTime:" + currEnterSpaceId);

        ServerResRequester serverResRequester = new ServerResRequester();

        yield return StartCoroutine(serverResRequester.CheckAITalkTimes(url));
    }

    /// <summary>
    /// A lighter exit used when leaving by teleport. It returns unless isEnterSpace is true, then
    /// resets admin UI, panels and markers. Unlike PlayerExitSpace it does not touch videos, AI
    /// chat or the buy and tips buttons.
    /// </summary>
    public void TeleportToOtherSpace()
    {
        if (isEnterSpace == false)
        {
            return;
        }

        // LocalData.currEnterSpaceObj must still hold the space with its SpaceTemplate;
        // PlayerEnterSpace sets it.
        var spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();

        LocalData.isEnterSpace = false;

        CmdSetEnterSpaceBool(false);
        LocalData.currEnterSpaceObj = spaceTemplate.gameObject;
        if (LocalData.isCurrSpaceAdministrators)
        {

            UIMgr.Ins.GetUI<UIMain>().btnSpaceAdministrators.gameObject.SetActive(false);

            if (UIMgr.Ins.GetUI<UIAddCustomImg>() != null && UIMgr.Ins.GetUI<UIAddCustomImg>().gameObject.activeSelf)
            {
                UIMgr.Ins.Close(UIType.UIAddCustomImg);
            }


            UIMgr.Ins.GetUI<UIMain>().btnAddCustomImg.gameObject.SetActive(false);
            UIMgr.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.SetActive(false);
            UIMgr.Ins.GetUI<UIMain>().isOpenAddCustomImgWin = true;
        }
        if (spaceTemplate.isSupportPlayMusic)
        {
            UIMgr.Ins.Close(UIType.UIPlaySpaceMusic);
        }

        if (spaceTemplate.isSupportRadioStation)
        {
            UIMgr.Ins.Close(UIType.UIRadioStationControl);
        }
        if (spaceTemplate.isSupportVoiceConference)
        {
            UIMgr.Ins.Close(UIType.UIVoiceConference);
        }

        ToolMgr.Ins.PlayerLeftSpace(PlayerLeftSpaceCallBack);

        if (UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null && UIMgr.Ins.GetUI<UIPlayDanceAnim>().gameObject.activeSelf)
        {
            UIMgr.Ins.Close(UIType.UIPlayDanceAnim);
        }

        UIMgr.Ins.GetUI<UIMain>().btnCreateNewSpace.gameObject.SetActive(true);
        // Markers are reset regardless of isNeedRemoveEnterObjsAndExitObjs, unlike in
        // PlayerExitSpace.
        spaceTemplate.ShowOrHideAllEnterObjs(true);
        spaceTemplate.ShowOrHideAllExitObjs(false);
    }

    /// <summary>
    /// Once the server confirms entry, GameMgr is asked to create the player screen with this
    /// user's id and name.
    /// </summary>
    private void PlayerIntoSpaceCallBack()
    {
        Debugger.Log("Player into space success!");
        GameMgr.Ins.CmdCreatePlayerUIScreen(GameStart.CurrentUserId, GameStart.username);
    }

    private void PlayerLeftSpaceCallBack()
    {
        Debugger.Log("Player left space success!");
    }

    /// <summary>
    /// Ticket gate: a solid Space collider is hit before entry. A paid result, or an earlier
    /// success remembered in isQueryuPayTicket, turns the colliders into triggers so the player can
    /// pass. Otherwise the pay panel opens with the ticket data, the space and its id. Any
    /// exception is logged.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if(!isLocalPlayer)
        {
            return;
        }

        Debugger.Log("OnCollisionEnter");
        try
        {
            if (collision.collider.tag == "Space")
            {
                Debugger.Log("OnCollisionEnter Space !");

                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.0   start !");
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.1  !name:" + collision.transform.gameObject.name);
                var spaceObj = collision.transform.gameObject;

                var spaceTemplate = spaceObj.GetComponent<SpaceTemplate>();

                var isSupportTicket = spaceTemplate.isSupportTicket;
                var isPayTicket = false;

                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.2 isSupportTicket:---------------------------:" + isSupportTicket);

                var spaceId = spaceTemplate.spaceId;
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.3 spaceId:---------------------------" + spaceId);
                var ownerId = spaceTemplate.newSpaceData.userId.ToString();
                Debugger.Log("MirrorPlayer  OnCollisionEnter 1.3.1 userId:---------------------------" + ownerId);

                if (isSupportTicket == true)
                {
                    Debugger.Log("MirrorPlayer  OnCollisionEnter 1.3.2 isQueryuPayTicket:---------------------------:" + isQueryuPayTicket);
                    // The payment lookup runs until it succeeds once. After that, later hits go
                    // straight to setCurrColliderIn without asking the server.
                    if (isQueryuPayTicket == false)
                    {

                        try
                        {
                            Debugger.Log("MirrorPlayer  OnCollisionEnter 1.4.1 GetTicketPayInfo !");
                            // If the lookup throws, isPayTicket stays false and the pay panel
                            // opens.
                            isPayTicket = ToolMgr.Ins.GetTicketPayInfo(spaceId);
                            Debugger.Log("MirrorPlayer  OnCollisionEnter 1.4.2 set  TicketPayInfo ! isPayTicket:" + isPayTicket);
                        }
                        catch (Exception ex)
                        {
                            Debugger.Log("MirrorPlayer  OnCollisionEnter get Pay Ticke  info eror !error: " + ex.ToString());                        }

                        if (isPayTicket == true)
                        {
                            isNowPayTicket = true;
                            isQueryuPayTicket = true;

                            setCurrColliderIn(spaceObj);
                        }
                        else
                        {
                            var tciketInfo = ToolMgr.Ins.GetTicketData(spaceId);

                            Debugger.Log("MirrorPlayer  OnCollisionEnter 1.6.1 open UITicketPayInfo ! ticketModel:" + tciketInfo);
                            UIMgr.Ins.Open2DUI(UIType.UITicketPayInfo, tciketInfo, spaceObj, spaceId);
                        }

                    }
                    else
                    {
                        setCurrColliderIn(spaceObj);
                    }
                }
            }
            else
            {
                Debugger.Log("OnCollisionEnter other !");
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("MirrorPlayer  OnCollisionEnter error!error: " + ex.ToString());
        }
    }



    void OnCollisionStay(Collision collision)
    {
    }
    /// <summary>
    /// Turns the terrain mesh collider back on when a TranspOcclus collision ends, as OnTriggerExit
    /// does. This handler has no local-player check.
    /// </summary>
    void OnCollisionExit(Collision collision)
    {
        if (collision.collider.tag == "TranspOcclus")
        {
            var curr = collision.collider.transform.parent.GetComponent<SpaceTemplate>();

            var tempTarget = curr.terrainToMeshObj.GetComponent<MeshCollider>();

            tempTarget.enabled = true;
        }
    }

    /// <summary>
    /// Makes the BoxCollider on the given object and the SphereCollider on spaceObj enabled
    /// triggers so the player can pass through. Each part has its own try, so a failure in one does
    /// not skip the other. setCurrColliderOut reverses this.
    /// </summary>
    private void setCurrColliderIn(GameObject currEnterSpaceObj)
    {
        try
        {
            Debugger.Log("setCurrColliderIn   1.5.1 collider get BoxCollider 1.0 ");

            BoxCollider currCollider = currEnterSpaceObj.GetComponent<BoxCollider>();
            if (currCollider != null)
            {
                Debugger.Log("setCurrColliderIn   1.5.2 collider set BoxCollider 1.1 collider.enabled");

                currCollider.enabled = true;
                Debugger.Log("setCurrColliderIn   1.5.3 collider set BoxCollider  1.2 collider.isTrigger");

                currCollider.isTrigger = true;
                Debugger.Log("setCurrColliderIn   1.5.4 collider BoxCollider end 1.3 ");
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("setCurrColliderIn   set collider error!error: " + ex.ToString());
        }

        try
        {
            Debugger.Log("setCurrColliderIn  set collider get SphereCollider 2.0 ");

            SphereCollider spaceCollider = spaceObj.GetComponent<SphereCollider>();
            Debugger.Log("setCurrColliderIn  set collider set SphereCollider 2.1 collider.enabled");

            if (spaceCollider != null)
            {
                spaceCollider.enabled = true;
                Debugger.Log("setCurrColliderIn  set collider set SphereCollider  2.2 collider.isTrigger");

                spaceCollider.isTrigger = true;

                Debugger.Log("setCurrColliderIn  set collider SphereCollider end 2.3 ");
            }
        }
        catch (Exception ex)
        {
            Debugger.Log("MirrorPlayer OnTriggerExit set collider  SphereCollider error !" + ex.ToString());
        }
    }

    /// <summary>
    /// Reverse of setCurrColliderIn: both colliders stay enabled but become solid. There is no try
    /// here, so an exception reaches the catch in PlayerExitSpace.
    /// </summary>
    private void setCurrColliderOut(GameObject currEnterSpaceObj)
    {
        Debugger.Log("setCurrColliderOut   1.5.1 collider get BoxCollider 1.0 ");

        BoxCollider currCollider = currEnterSpaceObj.GetComponent<BoxCollider>();
        if (currCollider != null)
        {
            Debugger.Log("setCurrColliderOut   1.5.2 collider set BoxCollider 1.1 collider.enabled");

            currCollider.enabled = true;
            Debugger.Log("setCurrColliderOut   1.5.3 collider set BoxCollider  1.2 collider.isTrigger");

            currCollider.isTrigger = false;
            Debugger.Log("setCurrColliderOut   1.5.4 collider BoxCollider end 1.3 ");
        }


        Debugger.Log("setCurrColliderOut  set collider get SphereCollider 2.0 ");

        SphereCollider spaceCollider = spaceObj.GetComponent<SphereCollider>();
        Debugger.Log("setCurrColliderOut  set collider set SphereCollider 2.1 collider.enabled");

        if (spaceCollider != null)
        {
            spaceCollider.enabled = true;
            Debugger.Log("setCurrColliderOut  set collider set SphereCollider  2.2 collider.isTrigger");

            spaceCollider.isTrigger = false;

            Debugger.Log("setCurrColliderOut  set collider SphereCollider end 2.3 ");
        }

    }




    /// <summary>
    /// Music sync. Outside a space it stops space audio and the loop ends. A track id found in the
    /// cache plays from playtime seconds; an unknown id is downloaded first. The reply is kept in
    /// info for the download callback.
    /// </summary>
    private void GetSpaceCurrMusicPlayingTimesCallBack(string spaceId, ServerCurrPlayingMusicInfo serverCurrPlayingMusicInfo)
    {
        if (!isEnterSpace)
        {
            AudioMgr.Ins.StopSpaceAudio();
            return;
        }
        {
            Debugger.Log("serverCurrPlayingMusicInfo.data.id" + serverCurrPlayingMusicInfo.data.id);
            Debugger.Log("serverCurrPlayingMusicInfo.data.name" + serverCurrPlayingMusicInfo.data.name);
            Debugger.Log("serverCurrPlayingMusicInfo.data.fileName" + serverCurrPlayingMusicInfo.data.fileName);
            Debugger.Log("musicAudioClipsDict.Count" + LocalData.currSpaceMusicAudioClipsDict.Count);

            if (serverCurrPlayingMusicInfo.data.id != null)
            {
                AudioClip audioClip = null;
                info = serverCurrPlayingMusicInfo;

                if (LocalData.currSpaceMusicAudioClipsDict.ContainsKey(info.data.id))
                {
                    audioClip = LocalData.currSpaceMusicAudioClipsDict[info.data.id];

                    // playtime is parsed with the invariant culture, so "12.5" means 12.5 seconds
                    // on every locale. A non-numeric value throws.
                    AudioMgr.Ins.PlaySpaceAudio(audioClip, info, spaceId, PlaySpaceAudioCallBack, float.Parse(info.data.playtime, System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    // The extension is the text after the first dot, so "song.mp3" passes "mp3". A
                    // name with no dot makes fileNames[1] out of range.
                    string[] fileNames = info.data.fileName.Split('.');
                    ToolMgr.Ins.DownloadBindSpaceSingleMusic(info.data.id, spaceId, fileNames[1], DownloadEditSpaceSingleMusicCallBack);
                }

            }
        }
    }

    /// <summary>
    /// Plays the downloaded clip with the info saved by the last music query, so that query must
    /// have run first.
    /// </summary>
    private void DownloadEditSpaceSingleMusicCallBack(string spaceId, AudioClip audioClip)
    {
        AudioMgr.Ins.PlaySpaceAudio(audioClip, info, spaceId, PlaySpaceAudioCallBack, float.Parse(info.data.playtime, System.Globalization.CultureInfo.InvariantCulture));
    }

    /// <summary>
    /// Each call asks the server for the current track again. Together with
    /// GetSpaceCurrMusicPlayingTimesCallBack this forms a loop that stops once isEnterSpace is
    /// false.
    /// </summary>
    private void PlaySpaceAudioCallBack(string spaceId)
    {
        ToolMgr.Ins.GetSpaceCurrMusicPlayingTimes(spaceId, GetSpaceCurrMusicPlayingTimesCallBack);
    }


    /// <summary>
    /// After a view is added, the space data is fetched so the counters can be refreshed.
    /// </summary>
    private void AddSpaceViewsCallBack(string spaceId)
    {
        ToolMgr.Ins.GetSpaceData(spaceId, GetSpaceDataCallBack);
    }

    /// <summary>
    /// Updates the counters on the space held in LocalData.currEnterSpaceObj, not on a space
    /// identified by the reply.
    /// </summary>
    private void GetSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        Debugger.Log("GetSpaceDataCallBack");
        var spaceTemplate = LocalData.currEnterSpaceObj.GetComponent<SpaceTemplate>();
        Debugger.Log("spaceTemplate" + spaceTemplate.spaceId);
        spaceTemplate.spaceLikesAndViews.UpdateLikesAndViews(newSpaceData.likes, newSpaceData.views);
    }

    /// <summary>
    /// Puts the video's texture on the mesh and plays only while the player is inside a space. The
    /// photo-booth variant below always plays.
    /// </summary>
    private void SearchVideoSuccessedCallBack(GameObject obj)
    {
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        if (isEnterSpace)
        {
            obj.GetComponent<VideoPlayer>().Play();
        }
    }

    private void SearchPhotoBoothVideoSuccessedCallBack(GameObject obj)
    {
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        obj.GetComponent<VideoPlayer>().Play();
    }

    /// <summary>
    /// Callback used by PlayerEnterSpace; it behaves the same as SearchVideoSuccessedCallBack.
    /// </summary>
    private void EnterSpaceSearchVideoSuccessedCallBack(GameObject obj)
    {
        obj.GetComponent<MeshRenderer>().material.mainTexture = obj.GetComponent<VideoPlayer>().texture;
        if (isEnterSpace)
        {
            obj.GetComponent<VideoPlayer>().Play();
        }
    }

    private void SearchVideoErrorCallBack(VideoPlayer videoPlayer)
    {

    }

    /// <summary>
    /// Waits three seconds of real time, unaffected by timeScale, before adding ground to the
    /// space.
    /// </summary>
    IEnumerator AddSpaceGround(string spaceId, GameObject space)
    {
        yield return new WaitForSecondsRealtime(3);
        MathCalc.AddGroundToSpace(spaceId, space);
    }

    /// <summary>
    /// Client-to-server command that only rebroadcasts the brand settings to every client.
    /// </summary>
    [Command]
    public void CmdSetBrandName(string brandName, int brandNameSize, string brandNameColorHtml)
    {
        RpcSetBrandName(brandName, brandNameSize, brandNameColorHtml);
    }

    /// <summary>
    /// Each client stores the brand name, size and color in LocalData, then renders them to a
    /// texture; CompleteCallBack puts that texture on droneObj.
    /// </summary>
    [ClientRpc]
    public void RpcSetBrandName(string brandName, int brandNameSize, string brandNameColorHtml)
    {
        LocalData.defaultBrandName = brandName;
        LocalData.defaultBrandNameSize = brandNameSize;
        LocalData.defaultBrandNameColorHtml = brandNameColorHtml;
        Screenshot.Ins.CaptureUI(brandName, brandNameSize, brandNameColorHtml, CompleteCallBack);
    }

    private void CompleteCallBack(Texture2D texture2D)
    {
        droneObj.GetComponent<MeshRenderer>().material.mainTexture = texture2D;
    }

    /// <summary>
    /// Marks the player as destroyed, cancels any pending DelayInitSuperheroFlyMode invoke, and
    /// destroys the separate longitude and latitude object, which is not a child and would
    /// otherwise remain.
    /// </summary>
    void OnDestroy()
    {
        hasDestory = true;

        CancelInvoke("DelayInitSuperheroFlyMode");

        if (playerLonLatPointObj != null)
        {
            Destroy(playerLonLatPointObj);
        }

    }
}
