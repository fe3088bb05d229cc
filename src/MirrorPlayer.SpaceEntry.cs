/*
 * Handles the local player's per-physics-step upkeep and its entry into spaces. FixedUpdate
 * records the player's position and rotation. On an interval it casts a ray down onto floor layer
 * 3 to measure height above the floor. It then lifts the drone or vehicles back above ground,
 * scales the camera's far clip, feeds the height readout to the open HUD and finishes pending drop
 * moves. Trigger callbacks route by collider tag: a Space trigger calls PlayerEnterSpace, which
 * copies the space's template data into LocalData, switches HUD buttons, starts videos and music
 * and notifies the server through ToolMgr. Every handler returns early unless this instance is the
 * local player.
 */
using System;
using System.Collections;
using UnityEngine;
using Mirror;
using YoutubePlayer;
using UnityEngine.Video;
using UnityEngine.UI;
using MS;
using Battlehub.RTEditor;
using Battlehub.RTCommon;
using Battlehub.RTHandles;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Remote copies of the player return at once, and so does free camera mode, so only the owning
    /// client writes the shared PlayerMapsMgr position and the HUD height.
    /// </summary>
    private void FixedUpdate()
    {
        if(!isLocalPlayer)
        {
            return;
        }

        if(isFreedomCamMode)
        {
            return;
        }
        

        // Position and rotation are copied every physics step, before the loading check, so they
        // stay current even while a load is in progress.
        PlayerMapsMgr.Ins.lastConnectPos = transform.position;

        PlayerMapsMgr.Ins.lastConnectEuler = transform.eulerAngles;

        if (!isLoading)
        {
            // While the 50-meter tip is disarmed this counts up and re-arms it after
            // maxShow50MetersUIAnimaTipTime, so the tip can appear at most once per interval. For
            // example, with a maximum of 5 and a step of 0.02, 250 steps pass before it re-arms.
            if (!isStart50MetersUIAnimaTip)
            {
                currShow50MetersUIAnimaTipTime += Time.deltaTime;
                if (currShow50MetersUIAnimaTipTime >= maxShow50MetersUIAnimaTipTime)
                {
                    currShow50MetersUIAnimaTipTime = 0f;

                    isStart50MetersUIAnimaTip = true;
                }
            }
            // Throttles the ground probe: the raycast and every height-based correction below run
            // once per maxAdjustPosTimeInterv seconds, not every physics step.
            currAdjustPosTimeInterv += Time.deltaTime;

            if (currAdjustPosTimeInterv >= maxAdjustPosTimeInterv)
            {
                Vector3 playerPos = transform.position;

                RaycastHit myrayHit;
                // The mask 1 << 3 equals 8, which selects layer 3 alone, so the ray ignores
                // colliders on every other layer.
                LayerMask space_floor_layer = (LayerMask)(1 << 3);

                // The ray starts at y = 10000 straight above the player and points down, so it
                // still finds the floor when the player has sunk below it.
                Ray downRay = new Ray(new Vector3(playerPos.x, 10000f, playerPos.z), -Vector3.up);


                // Scene-view drawing of the probe only; 11000 units reaches 1000 below world zero
                // and has no effect on the physics query.
                Debug.DrawRay(new Vector3(playerPos.x, 10000f, playerPos.z), -Vector3.up * 11000f, Color.red);

                // The timer is reset before the hit test, so a miss also waits a full interval
                // before the next probe.
                currAdjustPosTimeInterv = 0f;


                // The ray has unlimited length. If it hits no floor, none of the height handling
                // below runs and currHeight keeps its last value.
                if (Physics.Raycast(downRay, out myrayHit, float.PositiveInfinity, space_floor_layer))
                {
                    // Re-detection is requested when the player is more than 2 below the floor hit
                    // point or more than 500 above it. For example, a floor at 10 and a player at
                    // 7 give 3 > 2, which triggers it.
                    if (myrayHit.point.y - playerPos.y > 2f || playerPos.y - myrayHit.point.y > 500f)
                    {
                        LocalData.isStartDetectPlayerPos = false;

                        LocalData.isStartDetectPlayerPos = true;

                        // Sent as a Mirror command so the server copy of the player gets the same
                        // flag as LocalData.
                        CmdSetStartDetectPlayerPosBool(true);
                    }

                    // Signed height above the floor: a negative value means the player is below
                    // the hit point, which the checks below test as currHeight <= -2.
                    currHeight = transform.position.y - myrayHit.point.y;

                    // The drone floor clamp applies only in Run mode, with nothing selected in the
                    // runtime editor, the fly avatar active and the player outside any space.
                    if (LocalData.currPlayMode == PlayMapsMode.Run && RuntimeSceneComponent.Ins.Selection.activeTransform == null && currentFlyPlayer.activeSelf && !isEnterSpace)
                    {
                        if (currHeight <= 50f)
                        {
                            // Camera follow and DroneMovement are unhooked and the body is made
                            // kinematic before the teleport, so neither physics nor the camera
                            // pulls the drone back during the move.
                            DroneCamera currCam = Camera.main.GetComponent<DroneCamera>();
                            DroneMovement currMovement = GetComponent<DroneMovement>();
                            Rigidbody rigidbody = GetComponent<Rigidbody>();
                            rigidbody.isKinematic = true;
                            currMovement.enabled = false;
                            currCam.ourDrone = null;
                            currCam.pickedMyDrone = false;

                            // The tip opens only when armed, then disarms and restarts its timer,
                            // so a drone that keeps getting clamped does not reopen it on every
                            // interval.
                            if (isStart50MetersUIAnimaTip)
                            {
                                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, new object[] { "Please fly drone 50 meters above the ground." });

                                currShow50MetersUIAnimaTipTime = 0f;

                                isStart50MetersUIAnimaTip = false;
                            }

                            // Places the drone 51 above the floor, one unit over the 50 threshold,
                            // so the next probe does not clamp it again. A floor at 12 gives y =
                            // 63.
                            transform.position = new Vector3(transform.position.x, myrayHit.point.y + 51f, transform.position.z);

                            // Snaps the camera to its follow offset, positionBehindDrone.z along
                            // the drone's forward axis and positionBehindDrone.y upward, so the
                            // camera does not travel from its old spot.
                            Camera.main.transform.position = transform.position + transform.forward * currCam.positionBehindDrone.z + Vector3.up * currCam.positionBehindDrone.y;
                            // Tilt amounts and tilt velocities are zeroed so the drone resumes
                            // level flight after the lift.
                            currMovement.tiltAmountSideways = 0f;
                            currMovement.tiltVelocitySideways = 0f;

                            currMovement.tiltAmountForward = 0f;
                            currMovement.tiltVelocityForward = 0f;

                            // Scroll offsets are reset so the camera uses the plain follow offset
                            // again.
                            currCam.zScrollValue = 0.0f;
                            currCam.yScrollValue = 0.0f;

                            // Camera and movement are re-attached and physics is turned back on,
                            // reversing the detach done above.
                            currCam.pickedMyDrone = true;
                            currCam.ourDrone = gameObject;
                            currMovement.enabled = true;
                            rigidbody.isKinematic = false;
                            currCam.enabled = true;
                            rigidbody.isKinematic = false;
                        }

                    }

                    // In superhero flight, a player 2 or more below the floor gets a hover
                    // altitude 20 above the hit point. isNeedSlerpMove is cleared while the value
                    // changes and then set again.
                    if (isSuperheroFlyMode)
                    {
                        if (currHeight <= -2)
                        {
                            currentRunPlayer.GetComponent<PlayerFly>().isNeedSlerpMove = false;
                            currentRunPlayer.GetComponent<PlayerFly>().hoverAltitude = myrayHit.point.y + 20f;
                            currentRunPlayer.GetComponent<PlayerFly>().isNeedSlerpMove = true;
                        }

                    }

                    // A driven car, unless it is orbiting, is lifted to 5 above the floor once it
                    // is 2 or more below it.
                    if (currentDriveCar.activeSelf)
                    {
                        if (!isRotateAroundCar)
                        {
                            if (currHeight <= -2)
                            {
                                transform.position = new Vector3(transform.position.x, myrayHit.point.y + 5f, transform.position.z);
                            }
                        }
                    }

                    // The helicopter is lifted to 50 above the floor in the same case, but not
                    // while isLookAtHelicopter is set.
                    if (currentDriveHelicopter.activeSelf)
                    {
                        if (!isLookAtHelicopter)
                        {
                            if (currHeight <= -2)
                            {
                                transform.position = new Vector3(transform.position.x, myrayHit.point.y + 50f, transform.position.z);
                            }
                        }
                    }

                    // The jet gets the same 50-unit lift with no extra condition.
                    if (currentDriveWarjet.activeSelf)
                    {
                        if (currHeight <= -2)
                        {
                            transform.position = new Vector3(transform.position.x, myrayHit.point.y + 50f, transform.position.z);
                        }
                    }

                    //Reset currHeight

                    if (currHeight >= 10000f)
                    {
                        // Caps the value just under 10000, the ray's start height, before it
                        // drives the clip plane and the readout.
                        currHeight = 9999.99f;
                    }

                    // The far clip grows with distance from the floor: farClipPlaneOffset plus ten
                    // times the absolute height. A height of 120 with an offset of 1000 gives
                    // 2200.
                    Camera.main.farClipPlane = farClipPlaneOffset + Math.Abs(currHeight) * 10;

                    // The height goes to UIPlayGame during a battle and to UIMain otherwise,
                    // formatted with two decimals, so 12.3456 shows as 12.35. A missing panel is
                    // skipped.
                    if (!BattleMgr.Ins.isStartBattle)
                    {
                        if (UIMgr.Ins.GetUI<UIMain>() != null)
                        {
                            UIMgr.Ins.GetUI<UIMain>().UpdatePlayerHeight(currHeight.ToString("0.00"));
                        }

                    }
                    else
                    {
                        if (UIMgr.Ins.GetUI<UIPlayGame>() != null)
                        {
                            UIMgr.Ins.GetUI<UIPlayGame>().UpdatePlayerHeight(currHeight.ToString("0.00"));
                        }

                    }
                }

            }

            // Drop detection waits maxdropDetectTime, then measures how far dropDetectObj fell
            // from startDropDetectHeight. A fall of more than 0.3 chooses distIntervalPos,
            // otherwise hitPointPos. For example, a start of 5.0 and a current height of 4.5 fall
            // 0.5 and choose distIntervalPos.
            if (isStartDropDetect)
            {
                currdropDetectTime += Time.deltaTime;

                if (currdropDetectTime >= maxdropDetectTime)
                {

                    targetPos = Vector3.zero;

                    if (startDropDetectHeight - dropDetectObj.transform.position.y > 0.3f)
                    {
                        targetPos = distIntervalPos;
                    }
                    else
                    {
                        targetPos = hitPointPos;
                    }

                    // The flag is cleared before the coroutine starts, so each detection produces
                    // exactly one delayed move.
                    isStartDropDetect = false;

                    currdropDetectTime = 0f;

                    StartCoroutine(IEDelayMoveToTargetPos(targetPos));
                }
            }
        }


    }

    /// <summary>
    /// Callback for the surrounding-spaces query. Creation runs as a coroutine so building many
    /// objects can span several frames.
    /// </summary>
    void GetPlayerAroundSpacesDataCallBack(AroundSpacesId aroundSpacesId)
    {
        StartCoroutine(IECreatePlayerAroundSpaceObjs(aroundSpacesId));
    }

    /// <summary>
    /// Waits delay seconds of scaled game time and then ends.
    /// </summary>
    IEnumerator ClientFireballAttack(float delay, Vector3 hitPoint)
    {

        yield return new WaitForSeconds(delay);

    }

    /// <summary>
    /// Casts a ray from the main camera through the mouse position into hitinfo, with no layer mask
    /// or length limit. 鼠标响应 reads hitinfo, so this must run before it within a frame.
    /// </summary>
    private void 实时鼠标射线检测()
    {
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hitinfo);
    }


    private void 鼠标响应()
    {
        // Reacts only to a left-click made while the last mouse ray hit a collider.
        if (Input.GetMouseButtonDown(0) && hitinfo.collider != null)
        {

            if (hitinfo.collider.gameObject.tag.Equals("Chest"))
            {

                float currDist = Vector3.Distance(transform.position, hitinfo.collider.gameObject.transform.position);
            }

        }

    }




    /// <summary>
    /// 玩家进入空间
    /// </summary>
    /// <param name="spaceObj"></param>
    public void PlayerEnterSpace(GameObject spaceObj)
    {
        // Only the local player sets up space UI and state; remote instances ignore entry.
        if (!isLocalPlayer)
        {
            return;
        }

        GameObject targetSpaceObj = spaceObj.transform.gameObject;

        SpaceTemplate targetSpaceTemplate = null;

        // Objects without a SpaceTemplate are ignored entirely, and nothing below runs for them.
        if (targetSpaceObj.GetComponent<SpaceTemplate>() != null)
        {
            targetSpaceTemplate = targetSpaceObj.GetComponent<SpaceTemplate>();

            // Tells the server the player is inside. The same command is sent again at the end of
            // this method.
            CmdSetEnterSpaceBool(true);


            AudioMgr.Ins.PauseBGM();

            LocalData.currEnterSpaceObj = targetSpaceObj;

            targetSpaceTemplate.spaceLikesAndViews.isEnterSpace = true;

            // The space's button shows the Exit sprite while the player is inside; PlayerExitSpace
            // switches it back to Enter.
            targetSpaceTemplate.spaceLikesAndViews.SetBtnEnterOrExitSpaceSprite("Exit");

            targetSpaceTemplate.ShowOrHideFoundAndStairs(true);

            // Undeployed spaces lose ExposeToEditor while they are occupied, and PlayerExitSpace
            // adds it back on leaving.
            if (!targetSpaceTemplate.isDeployed && targetSpaceObj.GetComponent<ExposeToEditor>() != null)
            {
                Destroy(targetSpaceObj.GetComponent<ExposeToEditor>());
            }

            // Selection is cleared, and the space data panel is closed if it is showing.
            LocalData.currSelectedObj = null;

            if (UIMgr.Ins.GetUI<UISetSpaceGoData>() != null)
            {
                if (UIMgr.Ins.GetUI<UISetSpaceGoData>().gameObject.activeSelf)
                {
                    UIMgr.Ins.Close(UIType.UISetSpaceGoData);
                }
            }

            //加载空间Data数据
            LocalData.currTemplateData.customImg = targetSpaceTemplate.templateData.customImg;
            // These collections must be copied before getSpaceFilesInfo runs below, because it
            // reads LocalData.currTemplateData rather than the template.
            LocalData.currTemplateData.art = targetSpaceTemplate.templateData.art;
            LocalData.currTemplateData.picture = targetSpaceTemplate.templateData.picture;
            LocalData.currTemplateData.spaceObj = targetSpaceTemplate.templateData.spaceObj;
            LocalData.currTemplateData.eBookData = targetSpaceTemplate.templateData.eBookData;
            LocalData.isSupportDonation = targetSpaceTemplate.isSupportDonation;
            LocalData.isSupportTips = targetSpaceTemplate.isSupportTips;
            LocalData.isSupportTicket = targetSpaceTemplate.isSupportTicket;

            // The buy button appears only when some custom image, art or picture entry has a
            // non-empty productPrice.
            if (UIMgr.Ins.GetUI<UIMain>().btnBuyProduct != null)
            {
                if (getSpaceFilesInfo() == true)
                {
                    UIMgr.Ins.GetUI<UIMain>().btnBuyProduct.gameObject.SetActive(true);
                }
            }

            if (targetSpaceTemplate.isSupportTips)
            {
                UIMgr.Ins.GetUI<UIMain>().tipsObj.SetActive(true);
            }

            if (targetSpaceTemplate.isSupportDonation)
            {
                UIMgr.Ins.GetUI<UIMain>().donationObj.SetActive(true);
            }

            // Game type 1 shows the roulette button and opens the chips panel. Any exception here
            // is logged and entry continues.
            try
            {
                if (targetSpaceTemplate.gameType == 1)
                {
                    UIMgr.Ins.GetUI<UIMain>().rouletteObj.SetActive(true);
                    UIMgr.Ins.Open2DUI(UIType.UICarryChips, null);
                    UIMgr.Ins.Open2DUI(UIType.UICarryChips, null);

                }
            }
            catch (Exception e)
            {
                Debugger.Log("Get gameType  error ! error:" + e);
            }


            // The space id is stored in LocalData for later lookups of the current space.
            LocalData.currSpaceId = targetSpaceTemplate.spaceId;

            Debugger.Log("spaceTemplate.newSpaceData.userId.ToString()===========" + targetSpaceTemplate.newSpaceData.userId.ToString());
            Debugger.Log("GameStart.CurrentUserId===========" + GameStart.CurrentUserId);
            // Ownership compares the owner's id string with the signed-in user id. A match turns
            // on the admin flag and admin buttons, which PlayerExitSpace and TeleportToOtherSpace
            // hide again; any other id clears the flag.
            if (!string.IsNullOrEmpty(targetSpaceTemplate.newSpaceData.userId.ToString()))
            {
                if (targetSpaceTemplate.newSpaceData.userId.ToString().Equals(GameStart.CurrentUserId))
                {
                    LocalData.isCurrSpaceAdministrators = true;

                    UIMgr.Ins.GetUI<UIMain>().btnSpaceAdministrators.gameObject.SetActive(true);
                    UIMgr.Ins.GetUI<UIMain>().btnAddCustomImg.gameObject.SetActive(true);
                    UIMgr.Ins.GetUI<UIMain>().btnSaveCustomImg.gameObject.SetActive(true);
                }
                else
                {
                    LocalData.isCurrSpaceAdministrators = false;

                }
            }

            // The AI talk button appears only when the space has AIPlayerCtrl children, and a
            // server check of allowed talk time runs as a coroutine alongside.
            if (targetSpaceObj.GetComponentsInChildren<AIPlayerCtrl>().Length != 0)
            {
                UIMgr.Ins.GetUI<UIMain>().btnAITalk.gameObject.SetActive(true);
                StartCoroutine(CheckUserAllowedTalkTime(targetSpaceTemplate.spaceId));
            }

            //正在开会的幻灯片
            IntroScreen introScreen = targetSpaceObj.GetComponentInChildren<IntroScreen>(true);

            // The search includes inactive children, so a hidden intro screen is still found and
            // wired up.
            if (introScreen != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnZoomMeeting.gameObject.SetActive(true);

                // Listeners are removed first so that entering again does not stack click handlers
                // from an earlier space.
                UIMgr.Ins.GetUI<UIMain>().btnZoomMeeting.onClick.RemoveAllListeners();

                UIMgr.Ins.GetUI<UIMain>().btnZoomMeeting.onClick.AddListener(() =>
                {
                    AudioMgr.Ins.PlayClickAudio("Click");

                    // A parent scale below 1 is multiplied by 100, and PlayerExitSpace divides it
                    // by 100 when it is exactly 1. So 0.01 toggles to 1 on entry and back to 0.01
                    // on exit.
                    if (introScreen.gameObject.transform.parent.localScale.x < 1f)
                    {
                        introScreen.gameObject.transform.parent.localScale = introScreen.gameObject.transform.parent.localScale * 100;
                    }

                    introScreen.gameObject.SetActive(true);

                    // Each click toggles the canvas mode. A world-space canvas becomes a
                    // full-screen overlay that matches width and height at 0.4. An overlay goes
                    // back to world space at the parent's origin, scaled 0.004 and rendered by the
                    // main camera.
                    if (introScreen.mainCanvas.renderMode == RenderMode.WorldSpace)
                    {

                        introScreen.mainCanvas.renderMode = RenderMode.ScreenSpaceOverlay;

                        CanvasScaler wsScaler = introScreen.mainCanvas.GetComponent<CanvasScaler>();

                        wsScaler.screenMatchMode = CanvasScaler.ScreenMatchMode.MatchWidthOrHeight;

                        wsScaler.matchWidthOrHeight = 0.4f;
                    }
                    else
                    {

                        introScreen.mainCanvas.renderMode = RenderMode.WorldSpace;

                        introScreen.mainCanvas.worldCamera = Camera.main;

                        introScreen.mainCanvas.gameObject.transform.localPosition = Vector3.zero;

                        introScreen.mainCanvas.gameObject.transform.localScale = new Vector3(0.004f, 0.004f, 0.004f);

                    }

                });

                // The create and invite buttons follow the admin flag computed above.
                if (LocalData.isCurrSpaceAdministrators)
                {
                    introScreen.createBtnObj.SetActive(true);
                    introScreen.inviteBtnObj.SetActive(true);

                }
                else
                {
                    introScreen.createBtnObj.SetActive(false);
                    introScreen.inviteBtnObj.SetActive(false);

                }
            }

            ObjectCtrl[] listObjectCtrl = null;

            listObjectCtrl = targetSpaceObj.GetComponentsInChildren<ObjectCtrl>();

            // Videos start on entry. YouTube players with no url are prepared from the ObjectCtrl
            // url and started by EnterSpaceSearchVideoSuccessedCallBack; all other players play at
            // once. PlayerExitSpace pauses them.
            if (listObjectCtrl.Length != 0)
            {
                for (int i = 0; i < listObjectCtrl.Length; i++)
                {

                    if (listObjectCtrl[i].objectType == ObjectType.Video)
                    {
                        VideoPlayer[] videoPlayers = listObjectCtrl[i].GetComponentsInChildren<VideoPlayer>();

                        if (videoPlayers.Length != 0)
                        {
                            for (int j = 0; j < videoPlayers.Length; j++)
                            {
                                videoPlayers[j].Play();
                            }
                        }
                    }
                    else if (listObjectCtrl[i].objectType == ObjectType.YoutubeVideo)
                    {
                        VideoPlayer[] linkVideoPlayers = listObjectCtrl[i].GetComponentsInChildren<VideoPlayer>();

                        if (linkVideoPlayers.Length != 0)
                        {
                            for (int j = 0; j < linkVideoPlayers.Length; j++)
                            {
                                if (linkVideoPlayers[j].url == null || linkVideoPlayers[j].url == "")
                                {
                                    linkVideoPlayers[j].GetComponent<SimpleYoutubeVideo>().VideoPreparePlay(listObjectCtrl[i].url, EnterSpaceSearchVideoSuccessedCallBack);
                                }
                                else
                                {
                                    linkVideoPlayers[j].Play();
                                }

                            }
                        }
                    }
                }
            }

            // Music, radio and voice panels open only for spaces that support them, and each
            // receives the space id.
            if (targetSpaceTemplate.isSupportPlayMusic)
            {
                UIMgr.Ins.Open2DUI(UIType.UIPlaySpaceMusic, new object[] { targetSpaceTemplate.spaceId });
                Debugger.Log("music count==========" + targetSpaceTemplate.templateData.musicModels.Count);
            }

            if (targetSpaceTemplate.isSupportRadioStation)
            {
                UIMgr.Ins.Open2DUI(UIType.UIPlaySpaceRadio,new object[] { targetSpaceTemplate.spaceId });
            }


            // Two server calls follow. Adding a view leads through AddSpaceViewsCallBack to a
            // refresh of the likes and view counts. Registering entry calls
            // PlayerIntoSpaceCallBack.
            ToolMgr.Ins.AddSpaceViews(targetSpaceTemplate.spaceId, AddSpaceViewsCallBack);

            ToolMgr.Ins.PlayerIntoSpace(targetSpaceTemplate.spaceId, PlayerIntoSpaceCallBack);


            if (targetSpaceTemplate.isSupportVoiceConference)
            {
                UIMgr.Ins.Open2DUI(UIType.UIVoiceConference, new object[] { targetSpaceTemplate.spaceId });
            }

            // Space browsing and creation controls hide while inside. PlayerExitSpace shows the
            // buttons again but not camLookAtSpacePosObj.
            UIMgr.Ins.GetUI<UIMain>().btnSpaces.gameObject.SetActive(false);
            UIMgr.Ins.GetUI<UIMain>().btnSearchSpace.gameObject.SetActive(false);
            UIMgr.Ins.GetUI<UIMain>().camLookAtSpacePosObj.SetActive(false);
            UIMgr.Ins.GetUI<UIMain>().btnCreateNewSpace.gameObject.SetActive(false);

            if (UIMgr.Ins.GetUI<UIMySpaces>() != null)
            {
                UIMgr.Ins.Close(UIType.UIMySpaces);
            }

            if (UIMgr.Ins.GetUI<UISearchSpace>() != null)
            {
                UIMgr.Ins.Close(UIType.UISearchSpace);
            }

            // Unless the space removes them, enter markers hide and exit markers show.
            if (!targetSpaceTemplate.isNeedRemoveEnterObjsAndExitObjs)
            {
                targetSpaceTemplate.ShowOrHideAllEnterObjs(false);

                targetSpaceTemplate.ShowOrHideAllExitObjs(true);
            }
            CmdSetEnterSpaceBool(true);

        }
    }

    /// <summary>
    /// Each tag is tested in turn. A return inside the Enter or Exit branch skips every later
    /// check.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (!isLocalPlayer)
        {
            return;
        }

        Debugger.Log("OnTriggerEnter");

        if (other.tag == "Space")
        {
            Debugger.Log("OnTriggerEnter Space !");

            PlayerEnterSpace(other.gameObject);
        }

        if (other.tag == "Enter")
        {
            Debugger.Log("OnTriggerEnter Enter !");

            EnterOrExit enterOrExit = other.transform.parent.GetComponent<EnterOrExit>();

            // Enter and Exit markers act only when isAutoEnterSpace is set. Otherwise the method
            // returns at once.
            if (!enterOrExit.isAutoEnterSpace)
            {
                return;
            }

            // Moves the player to the space's entry point, then calls AddIntegralValue with the
            // string "5".
            transform.position = enterOrExit.spaceTemplate.playerEnterPointTf.transform.position;

            ToolMgr.Ins.AddIntegralValue("5");
        }

        if (other.tag == "Exit")
        {
            Debugger.Log("OnTriggerEnter Exit !");

            EnterOrExit enterOrExit = other.transform.parent.GetComponent<EnterOrExit>();

            if (!enterOrExit.isAutoEnterSpace)
            {
                return;
            }

            transform.position = enterOrExit.spaceTemplate.playerExitPointTf.transform.position;

            // The exit marker moves the player to the exit point, then runs the full exit path for
            // that marker's space.
            PlayerExitSpace(enterOrExit.spaceTemplate.gameObject);
        }

        if (other.tag == "Door")
        {
            // Doors play their enter animation when approached from outside and their exit
            // animation from inside; OnTriggerExit plays the close animation.
            if (!isEnterSpace)
            {
                DoorCtrl[] doorCtrls = other.GetComponentsInChildren<DoorCtrl>();

                if (doorCtrls.Length != 0)
                {
                    for (int i = 0; i < doorCtrls.Length; i++)
                    {
                        doorCtrls[i].PlayEnerAnim();
                    }
                }

            }
            else
            {
                DoorCtrl[] doorCtrls = other.GetComponentsInChildren<DoorCtrl>();

                if (doorCtrls.Length != 0)
                {
                    for (int i = 0; i < doorCtrls.Length; i++)
                    {
                        doorCtrls[i].PlayExitAnim();
                    }
                }
            }
        }

        if (other.tag == "Elevetor")
        {
            // The elevator object stays in LocalData while its control panel is open;
            // OnTriggerExit clears it.
            LocalData.currEnterElevetorObj = other.gameObject;
            UIMgr.Ins.Open2DUI(UIType.UIElevatorControl, null);
        }

        // Turns off the space's terrain mesh collider while the player is in this zone;
        // OnTriggerExit and OnCollisionExit turn it back on.
        if (other.tag == "TranspOcclus")
        {
            Debugger.Log("OnTriggerEnter TranspOcclus !");
            other.transform.parent.GetComponent<SpaceTemplate>().terrainToMeshObj.GetComponent<MeshCollider>().enabled = false;
        }
        else
        {
            Debugger.Log("OnTriggerEnter other !");
        }
    }

    /// <summary>
    /// Only the local-player guard; there is no per-step action.
    /// </summary>
    void OnTriggerStay(Collider other)
    {

        if (!isLocalPlayer)
        {
            return;
        }
    }

    void OnTriggerExit(Collider other)
    {

        if (!isLocalPlayer)
        {
            return;
        }

        // Leaving a Space trigger runs PlayerExitSpace, which reverses the setup done by
        // PlayerEnterSpace.
        if (other.tag == "Space")
        {
            Debugger.Log("OnTriggerExit Exit !");

            PlayerExitSpace(other.gameObject);
        }

        if (other.tag == "Door")
        {
            DoorCtrl[] doorCtrls = other.GetComponentsInChildren<DoorCtrl>();

            if (doorCtrls.Length != 0)
            {
                for (int i = 0; i < doorCtrls.Length; i++)
                {
                    doorCtrls[i].PlayCloseDoorAnim();
                }
            }
        }

        if (other.tag == "Elevetor")
        {
            UIMgr.Ins.Close(UIType.UIElevatorControl);
            LocalData.currEnterElevetorObj = null;
        }

        if (other.tag == "TranspOcclus")
        {
            other.transform.parent.GetComponent<SpaceTemplate>().terrainToMeshObj.GetComponent<MeshCollider>().enabled = true;
        }


    }




}
