/*
 * Handles the local player's per-frame input on a networked player object: hotkeys that switch
 * movement mode, e-book clicks, double-click actions, sitting down and standing up, and a timed
 * send of the player's globe coordinates. Update runs on every instance but returns early for
 * remote players, in free camera mode and while loading. After that, the hotkeys, the e-book click
 * test and the double-click test run in order, and the double-click test casts several rays in a
 * fixed sequence and acts only on the first one that hits. Sitting and standing move the player
 * and camera with DOTween tweens. Physics, collision, camera controllers and input fields stay off
 * until each tween's OnComplete turns them back on. Each change to a LocalData flag is paired with
 * a Cmd call carrying the same value, and most early returns also skip the coordinate update at
 * the end of Update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using DG.Tweening;
using ThirdPersonCamera;
using TMPro;
using UnityEngine.UI;
using Battlehub.RTCommon;
using CesiumForUnity;
using Unity.Mathematics;
using UnityEngine.Playables;
using MS;
using DrawingLineCore;
using UnityEngine.Video;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// Sets each surrounding space object active or inactive. An object counts as in view when it
    /// is in front of the camera, as IsModelInView decides, and stays active up to 10000 units from
    /// the player. An object out of view depends on its SpaceTemplate: for example,
    /// centerToEdgeLength 50 and localScale.x 2 keep it active only within 100 units.
    /// </summary>
    void RealTimeShowOrHidePlayerAroundObjs()
    {
        // Returns while loading or in Mapbox mode without touching any object, so each object
        // keeps the active state it last had.
        if(isLoading)
            return;

        if(GameStart.isMapbox)
            return;

        if(LocalData.allAroundSpacesDict.Count > 0)
        {
            foreach(var tempObjKV in LocalData.allAroundSpacesDict)
            {
                var tempObj = tempObjKV.Value;
                
                // Null values in the dictionary are skipped; the keys are never read.
                if(tempObj != null)
                {
                    if(IsModelInView(tempObj.transform))
                    {
                        if(Vector3.Distance(tempObj.transform.position, transform.position) > 10000)
                        {
                            tempObj.SetActive(false);
                        }
                        else
                        {
                            tempObj.SetActive(true);
                        }
                    }
                    else
                    {
                        // Only the x scale enters the radius, so an unevenly scaled space uses its
                        // x extent alone. An out-of-view object without a SpaceTemplate is always
                        // hidden.
                        if(tempObj.GetComponent<SpaceTemplate>() != null)
                        {
                            var centerToEdgeLength = tempObj.GetComponent<SpaceTemplate>().centerToEdgeLength;
                            if(Vector3.Distance(tempObj.transform.position, transform.position) > centerToEdgeLength * tempObj.transform.localScale.x)
                            {
                                tempObj.SetActive(false);
                            }
                            else
                            {
                                tempObj.SetActive(true);
                            }
                        }
                        else
                        {
                            tempObj.SetActive(false);
                        }
                    }
                }
            }
        }
    }
    
    void Start50MetersUIAnimaTip()
    {
        if(isLoading)
            return;
    }

    /// <summary>
    /// Public so other code can restore the three 50-meter tip fields to -5, 10 and false in one
    /// call.
    /// </summary>
    public void ResetDetect50MetersTime()
    {
        currAdjustPosTimeInterv = -5;
        currShow50MetersUIAnimaTipTime = 10;
        isStart50MetersUIAnimaTip = false;
    }
    
    /// <summary>
    /// Tests only whether the target is in front of the camera's plane, not whether it is inside
    /// the frustum. A target straight ahead gives a dot of 1 and returns true. A target exactly to
    /// the side gives 0 and returns false, and one behind gives -1. Reads Camera.main on every
    /// call.
    /// </summary>
    public bool IsModelInView(Transform target)
    {
        Vector3 directionToTarget = (target.position - Camera.main.transform.position).normalized;
        float dotProduct = Vector3.Dot(Camera.main.transform.forward, directionToTarget);
        
        if (dotProduct > 0)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Runs on every player instance. Remote copies stop right after their name label is handled,
    /// so all input below applies only to the local player.
    /// </summary>
    void Update()
    {
        // While the walking model is shown and NetPlayerControl is enabled, the model is pinned to
        // the player's origin with zero rotation and unit scale each frame, which cancels any
        // local drift of the child.
        if (currentRunPlayer != null && currentRunPlayer.activeSelf && GetComponent<NetPlayerControl>().enabled == true)
        {
            currentRunPlayer.transform.localPosition = Vector3.zero;
            currentRunPlayer.transform.localEulerAngles = Vector3.zero;
            currentRunPlayer.transform.localScale = Vector3.one * 1;
        }

        // The name label is turned toward the camera before the local-player check, so this runs
        // for remote copies too, even though they hide the label on the next line.
        playerNameTf.transform.LookAt(Camera.main.transform.position);
                
        if(!isLocalPlayer)
        {
            playerNameTf.gameObject.SetActive(false);
            return;
        }

        if(isFreedomCamMode)
            return;
        
        ShowOrHidePlayerNameObj();
        
        // While loading, the lon-lat anchor follows the camera instead of the player body, and
        // coordinates are still sent before returning.
        if(isLoading)
        {
            if(playerLonLatPointObj != null)
            {
                playerLonLatPointObj.transform.position = Camera.main.transform.position;
            }
            UpdateLonLat();
            return;
        }

        if(playerLonLatPointObj != null)
        {
            playerLonLatPointObj.transform.position = transform.position;
        }
                
        // Mode hotkeys work only when switching is allowed, a BattleMgr instance exists and no
        // battle has started. The else-if chain acts on at most one key per frame, checked in the
        // order F, G, H, Y, U.
        if(isCanSwitchPlayerState && BattleMgr.Ins != null && !BattleMgr.Ins.isStartBattle)
        {
            if(Input.GetKeyDown(KeyCode.F))
            {
                Debugger.Log("MirrorPlayer  Update  ==========================================================================================  F");
                if(!isOtherInterac && isCanCtrlUser)
                {
                    // The fly switch is refused when the current state object is inactive, unless
                    // that object is already the fly object. The return leaves Update entirely, so
                    // the click handling and UpdateLonLat are skipped this frame.
                    if(!currPlayerStateObj.activeSelf && currPlayerStateObj != currentFlyPlayer)
                        return;

                    SwitchToFlyMode();
                }
            }
            else if(Input.GetKeyDown(KeyCode.G))
            {
                Debugger.Log("MirrorPlayer  Update ==========================================================================================  G");
                if(!isOtherInterac && isCanCtrlUser)
                {
                    // Same guard as F, but compared against the walking object before
                    // SwitchToWalkMode.
                    if(!currPlayerStateObj.activeSelf && currPlayerStateObj != currentRunPlayer)
                        return;

                    SwitchToWalkMode();
                }
            }
            else if(Input.GetKeyDown(KeyCode.H))
            {
                if(!isOtherInterac && isCanCtrlUser)
                {
                    // H and Y have no active-state guard. They switch using the vehicle names
                    // stored on playerVehicleController.
                    SwitchToDriveHelicopter(playerVehicleController.currHelicopterName);
                } 
            }
            else if(Input.GetKeyDown(KeyCode.Y))
            {
                if(!isOtherInterac && isCanCtrlUser)
                {
                    SwitchToDriveCar(playerVehicleController.currCarName);
                }
            }
            else if(Input.GetKeyDown(KeyCode.U))
            {
                if(!isOtherInterac && isCanCtrlUser)
                {
                    // Same guard as F, compared against the warjet object.
                    if(!currPlayerStateObj.activeSelf && currPlayerStateObj != currentDriveWarjet)
                        return;

                    SwitchToDriveWarjet(playerVehicleController.currAirplaneName);
                }
            }
            else if(Input.GetKeyDown(KeyCode.I))
            {
                bool isSelectUI = LocalData.currSelectedObj != null;
            }
        }

        if(isEnterSpace)
        {
            // Inside a space, a single left click is tested against layer 17 only (1<<17 sets just
            // bit 17), and acts only on colliders whose name contains "EBookPrefab".
            if(Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                LayerMask layerMask = 1<<17;

                if (Physics.Raycast(ray, out RaycastHit raycastHit, Mathf.Infinity, layerMask))
                {
                    Debugger.Log("raycastHit.collider.tag====="+ raycastHit.collider.tag);
                    Debugger.Log("raycastHit.collider.name====="+raycastHit.collider.name);
                    if(raycastHit.collider.name.Contains("EBookPrefab"))
                    {
                        var objCtrl = raycastHit.collider.GetComponent<ObjectCtrl>();
                        var exposeToEditor = raycastHit.collider.GetComponent<ExposeToEditor>();
                        // For EBook and ArtEBook types, a click sound plays and the e-book control
                        // UI opens with the object's fileID.
                        if(objCtrl.objectType == ObjectType.EBook || objCtrl.objectType == ObjectType.ArtEBook)
                        {
                            Debugger.Log("raycastHit.collider.name====="+raycastHit.collider.name);
                            
                            Debugger.Log("OnMouseDown: " + gameObject.name);
                            Debugger.Log("OnMouseDown objectType: " + objCtrl.objectType.ToString());
                            Debugger.Log("OnMouseDown isDeployed: " + BookConstants.isDeployedOfEBook.ToString());
                            Debugger.Log("OnMouseDown isDeployedOfEBookFlag: " + BookConstants.isDeployedOfEBookFlag.ToString());
                            Debugger.Log("OnMouseDown url: " + objCtrl.url);
                            Debugger.Log("OnMouseDown obj.fileID: " + objCtrl.fileID);
                            Debugger.Log("OnMouseDown LocalData.currSpaceId: " + LocalData.currSpaceId);
                            Debugger.Log("OnMouseDown GameStart.CurrentUserId: " + GameStart.CurrentUserId);
                            Debugger.Log("OnMouseDown LocalData.currNewSpaceData.userId: " + LocalData.currNewSpaceData.userId);

                            Debugger.Log("OnMouseDown fileID: " + objCtrl.fileID + "  弹出3D方向键");

                            AudioMgr.Ins.PlayClickAudio("Click");
                            UIMgr.Ins.Open2DUI(UIType.UIEBookControl, objCtrl.fileID);

                            // In both branches an ExposeToEditor component, if present, has
                            // CanTransform turned off, so clicking an e-book never allows editor
                            // transforms on it.
                            if(exposeToEditor != null)
                            {
                                exposeToEditor.CanTransform = false;

                                Debugger.Log("OnMouseDown 点击电子书时，屏蔽掉弹出3D方向键");
                            }
                            else
                            {
                                Debugger.Log("OnMouseDown 点击电子书时，弹出3D方向键");
                            }
                        }
                        else
                        {
                            Debugger.Log("OnMouseDown fileID: " + objCtrl.fileID + "  未弹出电子书时");
                            if(exposeToEditor != null)
                            {
                                exposeToEditor.CanTransform = false;

                                Debugger.Log("OnMouseDown isDeployed  点击电子书时，屏蔽掉弹出3D方向键");
                            }
                            else
                            {
                                Debugger.Log("OnMouseDown isDeployed，弹出3D方向键");
                            }
                        }

                    }
                }
            }
        }
        if(Input.GetMouseButtonDown(0) && isCanDoubleClick)
        {
            if(Time.realtimeSinceStartup - lastClickTime < timeInterval )
            {
                Debugger.Log("Double click");

                // A double click is ignored when the current state object is inactive, while
                // flying the warjet or helicopter, when ToolMgr reports a selected UI, or while a
                // move to a seat is in progress. Each of these returns from Update.
                if(!currPlayerStateObj.activeSelf)
                    return;

                if(currentDriveWarjet.activeSelf || currentDriveHelicopter.activeSelf)
                    return;

                if(ToolMgr.Ins.WhetherSelectedUI())
                    return;
                
                if(LocalData.isPlayerMoveToSitPoint)
                    return;

                {
                    // The rays run in a fixed order, each ending in a return on success: layer 19,
                    // then seats on layer 21, then media on layers 17 and 18, then the ground
                    // mask. The first hit wins.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    LayerMask layerMask = 1<<19;

                    if (Physics.Raycast(ray, out RaycastHit raycastHit, Mathf.Infinity, layerMask))
                    {
                        Debugger.Log("Double click " + raycastHit.collider.name);

                        hitPointPos = raycastHit.point;

                        // Hits more than 5000 units from the player are ignored, and the return
                        // skips the rest of Update.
                        if(Vector3.Distance(transform.position, hitPointPos) > 5000)
                            return;

                        // Double click, other interaction and user control are locked locally and
                        // through the paired Cmd calls before any movement starts.
                        LocalData.isCanDoubleClick = false;
                        LocalData.isOtherInterac = true;
                        LocalData.isCanCtrlUser = false;
                        CmdSetCanCtrlUserBool(false);
                        CmdSetOtherInteracBool(true);
                        CmdSetCanDoubleClickBool(false);

                        var btn = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                        if(btn != null)
                        {
                            btn.interactable = false;
                        }
                        
                        // Gravity is turned off, and the camera script for the current mode
                        // (drone, third-person or car follow) is released.
                        rigidbody.useGravity = false;

                        if(currentFlyPlayer.activeSelf)
                        {
                            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                        }
                        if(currentRunPlayer.activeSelf)
                        {
                            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                        }
                        if(currentDriveCar.activeSelf)
                        {
                            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
                        }

                        // A new "Child Point" is created under the player at the camera's current
                        // position and rotation on every successful layer-19 hit.
                        GameObject childPointObj = new GameObject("Child Point");
                        childPointObj.transform.parent = transform;
                        childPointObj.transform.localScale = Vector3.one;
                        childPointObj.transform.position = Camera.main.transform.position;
                        childPointObj.transform.eulerAngles = Camera.main.transform.eulerAngles;
                        return;
                    }
                }

                #region 点击坐下
                {
                    // A seat must be on layer 21 and also carry the "Sit" tag. A hit on layer 21
                    // without the tag falls through to the media ray.
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    LayerMask layerMask = 1<<21;

                    if(Physics.Raycast(ray, out RaycastHit raycastHitSit, Mathf.Infinity, layerMask) && raycastHitSit.collider.tag == "Sit")
                    {
                        
                        Debugger.Log("double click sit");

                        // Set first so the guards in the double-click and movement-key code ignore
                        // input until the sit tween completes.
                        LocalData.isPlayerMoveToSitPoint = true;

                        if(LocalData.currSelectedObj != null)
                        {
                            LocalData.currSelectedObj = null;
                        }

                        if(UIMgr.Ins.GetUI<UISetSpaceInfo>() != null && UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                        {
                            UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                        }

                        var tempParentTf = raycastHitSit.collider.transform.parent;
                        
                        //去除坐落物的脚本
                        if(tempParentTf.GetComponent<ObjectCtrl>() != null)
                        {
                            // The seat's parent loses its ExposeToEditor while the player moves
                            // onto it. When the parent's ObjectCtrl has an empty spaceId, the
                            // component is added back, and the OnComplete below checks this again.
                            if(tempParentTf.GetComponent<ExposeToEditor>() != null)
                            {
                                Destroy(tempParentTf.GetComponent<ExposeToEditor>());
                            }
                            if (string.IsNullOrEmpty(tempParentTf.GetComponent<ObjectCtrl>().spaceId))
                            {
                                if (tempParentTf.GetComponent<ExposeToEditor>() == null)
                                {
                                    tempParentTf.gameObject.AddComponent<ExposeToEditor>();
                                }
                            }
                        }

                        // Any flight or vehicle mode returns to walking before sitting. Then the
                        // animator bool named by the last dance animation is cleared, and dancing
                        // is turned off locally and through the Cmd.
                        SwitchToWalkMode();

                        if(UIMgr.Ins.GetUI<UIPlayDanceAnim>() != null)
                        {
                            var lastDanceAnimName = UIMgr.Ins.GetUI<UIPlayDanceAnim>().lastDanceAnimName;
                            if(!string.IsNullOrEmpty(lastDanceAnimName))
                            {
                                GetComponent<NetworkAnimator>().animator.SetBool(lastDanceAnimName, false);
                            }
                        }

                        LocalData.isPlayDanceAnim = false;
                        CmdSetPlayDanceAnimBool(false);

                        #region 新获取的坐落点
                        // The previous seat's scale is put back to one before the new seat
                        // replaces it. The standing-up code does the same.
                        if(currSitPointObj != null)
                        {
                            currSitPointObj.transform.localScale = Vector3.one;
                        }

                        currSitPointObj = raycastHitSit.collider.gameObject;

                        // The server gets the "Sit" state and the seat collider's position.
                        CmdSetPlayerState("Sit");
                        CmdSetPlayerSitPos(raycastHitSit.collider.transform.position);
                        #endregion
                        
                        // The body becomes kinematic, NetPlayerControl and the player collider are
                        // turned off, and the seat's marker is hidden. Nothing can push or steer
                        // the player during the tween.
                        rigidbody.isKinematic = true;

                        GetComponent<NetPlayerControl>().enabled = false;

                        UIMgr.Ins.SetActiveInputFields(false);

                        LocalData.isOtherInterac = true;
                        LocalData.isCanCtrlUser = false;
                        CmdSetOtherInteracBool(true);
                        CmdSetCanCtrlUserBool(false);
                        CmdShowOrHideCurrSitPoint(false);

                        LocalData.isCanDoubleClick = false;
                        CmdSetCanDoubleClickBool(false);
                        
                        currSitPointObj = raycastHitSit.collider.gameObject;

                        GetComponent<Collider>().enabled = false;

                        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                        // The player takes the seat's full world rotation.
                        transform.eulerAngles = currSitPointObj.transform.eulerAngles;

                        // The tool point is created once, has no parent, and holds one "Child
                        // Point" child. Later sit and stand calls reuse it.
                        if(toolPointObj == null)
                        {
                            toolPointObj = new GameObject("Tool Point");
                            toolPointObj.transform.parent = null;

                            if (toolPointObj.transform.childCount == 0)
                            {
                                GameObject childPointObj = new GameObject("Child Point");
                                childPointObj.transform.parent = toolPointObj.transform;
                                childPointObj.transform.localScale = Vector3.one;
                                childPointObj.transform.localPosition = Vector3.zero;
                                childPointObj.transform.localEulerAngles = Vector3.zero;
                            }
                        }

                        // The tool point is placed at the player and its child at the camera, then
                        // the tool point moves to the seat, so the camera's offset is carried
                        // over. For example, player (0,0,0), camera (0,3,-5) and seat (10,0,0) put
                        // the child at (10,3,-5), the target of the camera tween.
                        toolPointObj.transform.position = transform.position;
                        toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;

                        transform.position = currSitPointObj.transform.position;
                        toolPointObj.transform.position = currSitPointObj.transform.position;
                        // The named coroutine is stopped before it is restarted, so only one
                        // delayed sit animation is pending. The string form of StopCoroutine
                        // matches the string StartCoroutine used here.
                        StopCoroutine("IEDelayPlaySitAnim");
                        StartCoroutine("IEDelayPlaySitAnim");

                        var offsetY = Vector3.up * 1.55f;

                        // The camera moves for 1 s and turns toward a point 1.55 units above the
                        // player for 1.2 s. The longer look tween's OnComplete ends the sit.
                        Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 1).SetEase(Ease.InOutCubic);
                   
                        // When the look tween ends, camera control, double click, the seated flag
                        // and input fields come back, and the move-to-seat flag is cleared. The
                        // player is placed on the seat again.
                        Camera.main.transform.DODynamicLookAt(transform.position + offsetY, 1.2f).OnComplete(() =>
                        {
                            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;

                            LocalData.isCanDoubleClick = true;
                            CmdSetCanDoubleClickBool(true);

                            LocalData.isSitDown = true;
                            CmdSetSitDownBool(true);

                            UIMgr.Ins.SetActiveInputFields(true);

                            LocalData.isPlayerMoveToSitPoint = false;

                            transform.position = currSitPointObj.transform.position;

                            var tempParentTf = raycastHitSit.collider.transform.parent;
                            
                            if(tempParentTf.GetComponent<ObjectCtrl>() != null)
                            {
                                if (string.IsNullOrEmpty(tempParentTf.GetComponent<ObjectCtrl>().spaceId))
                                {
                                    if (tempParentTf.GetComponent<ExposeToEditor>() == null)
                                    {
                                        tempParentTf.gameObject.AddComponent<ExposeToEditor>();
                                    }
                                }
                            }
                        });
                        return;
                    }
                }
                #endregion
		
                #region 点击多媒体
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    LayerMask layerMask = (1<<17) | (1<<18);

                    // Media objects are found on layers 17 or 18 by a collider name containing
                    // "MediaObj-". The name suffix picks Painting (stored texture), Video (the
                    // video player's texture) or Text (ObjectCtrl describe).
                    if(Physics.Raycast(ray, out RaycastHit raycastHitSit, Mathf.Infinity, layerMask) && raycastHitSit.collider.name.Contains("MediaObj-"))
                    {
                        var tempMediaObj = raycastHitSit.collider.gameObject;
                        Texture _tempTexture = null;
                        VideoPlayer _tempVideoPlayer = null;
                        string _showType = "";
                        string _describe = "";
                        
                        if(raycastHitSit.collider.name.Contains("MediaObj-Painting") && raycastHitSit.collider.GetComponent<MediaObjCtrl>() != null)
                        {
                            var mediaObjCtrl = raycastHitSit.collider.GetComponent<MediaObjCtrl>();
                            _tempVideoPlayer = mediaObjCtrl.videoPlayer;
                            _showType = "Painting";
                            _tempTexture = mediaObjCtrl.texture;
                            // The selected material is stored in LocalData for both painting and
                            // video hits.
                            LocalData.currSelectedVideoMat = mediaObjCtrl.material;
                        }
                        if(raycastHitSit.collider.name.Contains("MediaObj-Video") && raycastHitSit.collider.GetComponent<MediaObjCtrl>() != null)
                        {
                            var mediaObjCtrl = raycastHitSit.collider.GetComponent<MediaObjCtrl>();
                            _tempVideoPlayer = mediaObjCtrl.videoPlayer;
                            _showType = "Video";
                            _tempTexture = _tempVideoPlayer.texture;
                            var matIndex = mediaObjCtrl.matIndex;
                            LocalData.currSelectedVideoMat = mediaObjCtrl.material;
                        }
                        if(raycastHitSit.collider.name.Contains("MediaObj-Text") && raycastHitSit.collider.GetComponent<ObjectCtrl>() != null)
                        {
                            var textObjCtrl = raycastHitSit.collider.GetComponent<ObjectCtrl>();
                            _showType = "Text";
                            _describe = textObjCtrl.describe;
                        }   

                        // If the name matches none of the three suffixes, or the needed component
                        // is missing, the UI still opens, with null texture, null player and empty
                        // type and text.
                        UIMgr.Ins.Open2DUI(UIType.UIPlayMedia, _tempTexture, _tempVideoPlayer, _showType, _describe);
                        return;
                    }
                }
                #endregion

                #region 点击地面行走
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // Ground hits use this fixed layer mask and the same 5000-unit limit as the
                    // layer-19 ray.
                    LayerMask layerMask = 8781832;

                    if (Physics.Raycast(ray, out RaycastHit raycastHit, Mathf.Infinity, layerMask))
                    {
                        Debugger.Log("Double click " + raycastHit.collider.name);

                        hitPointPos = raycastHit.point;

                        if(Vector3.Distance(transform.position, hitPointPos) > 5000)
                            return;

                        // Any seated state is reset before a ground move. Then the same control
                        // locks as the layer-19 path are applied, and the body is made kinematic
                        // instead of gravity being turned off.
                        ResetSitState();

                        LocalData.isCanDoubleClick = false;
                        LocalData.isOtherInterac = true;
                        LocalData.isCanCtrlUser = false;
                        CmdSetCanCtrlUserBool(false);
                        CmdSetOtherInteracBool(true);
                        CmdSetCanDoubleClickBool(false);

                        var btn = UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook;
                        if(btn != null)
                        {
                            btn.interactable = false;
                        }

                        rigidbody.isKinematic = true;

                        UIMgr.Ins.SetActiveInputFields(false);

                        string dropDetectName = "DropDetect";
                        // The drop-detect object is instantiated once from the "DropDetect" asset
                        // and reused. A reused one is made kinematic first so it can be
                        // repositioned without keeping its old motion.
                        if(dropDetectObj == null)
                        {
                            dropDetectObj = Instantiate(AssetMgr.Ins.assetObjsDict[dropDetectName] as GameObject);
                            dropDetectObj.name = dropDetectName;
                        }
                        else
                        {
                            dropDetectObj.GetComponent<Rigidbody>().isKinematic = true;
                        }

                        // The drop starts 0.1 units from the hit point toward the player. For
                        // example, player (0,0,10) and hit (0,0,0) give direction (0,0,1) and
                        // start (0,0,0.1). distIntervalPos is placed the same way at
                        // distIntervalOffset.
                        float dropOffset = 0.1f;
                        Vector3 dirToPlayer = (transform.position - raycastHit.point).normalized;
                        Vector3 dropStartPos = dirToPlayer * dropOffset + raycastHit.point;
                        distIntervalPos = dirToPlayer * distIntervalOffset + raycastHit.point;
                        dropDetectObj.transform.position = dropStartPos;
                        // The start height is recorded, then the object is made non-kinematic so
                        // it falls under physics, and isStartDropDetect is set to mark the
                        // detection as running.
                        startDropDetectHeight = dropStartPos.y;
                        dropDetectObj.GetComponent<Rigidbody>().isKinematic = false;
                        isStartDropDetect = true;
                    }
                }
                #endregion
            }

            // Not reached when a branch above returns, so a handled double click leaves the first
            // click's time in place.
            lastClickTime = Time.realtimeSinceStartup;
        }

        // GetKeyDown fires only on the frame a movement key or Space is pressed, so holding a key
        // does not repeat the stand-up.
        if(Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.Space))
        {
            Debugger.Log("MirrorPlayer  Update ==========================================================================================  " + Input.GetKeyDown(KeyCode.W));

            // Key presses during a move to a seat return from Update, which also skips
            // UpdateLonLat.
            if(LocalData.isPlayerMoveToSitPoint)
                return;

            // Standing up clears the seated flag in three places, sends "Stand", shows the seat's
            // marker again and stops the sit animation. Camera control and input fields stay off
            // until the tween completes.
            if(isSitDown)
            {
                LocalData.isSitDown = false;
                NetworkisSitDown = false;
                CmdSetSitDownBool(false);
                CmdSetPlayerState("Stand");
                CmdShowOrHideCurrSitPoint(true);
                StopSitAnim();
                    
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                UIMgr.Ins.SetActiveInputFields(false);

                // Same lazy tool-point setup as sitting, so this works even if the player never
                // sat through this object.
                if(toolPointObj == null)
                {
                    toolPointObj = new GameObject("Tool Point");
                    toolPointObj.transform.parent = null;

                    if (toolPointObj.transform.childCount == 0)
                    {
                        GameObject childPointObj = new GameObject("Child Point");
                        childPointObj.transform.parent = toolPointObj.transform;
                        childPointObj.transform.localScale = Vector3.one;
                        childPointObj.transform.localPosition = Vector3.zero;
                        childPointObj.transform.localEulerAngles = Vector3.zero;
                    }
                }

                toolPointObj.transform.position = transform.position;
                toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;

                // The player and tool point move to the seat's stand target, so the camera child
                // keeps its offset, as in the sit example. These tweens are shorter than sitting:
                // 0.4 s to move and 0.5 s to look.
                transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                toolPointObj.transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                var offsetY = Vector3.up * 1.55f;
                Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 0.4f);
                // When the look tween ends, physics, collision, control flags, camera controllers,
                // NetPlayerControl and input fields come back. The seat's scale is reset and
                // currSitPointObj is cleared, so it must still be set when this runs.
                Camera.main.transform.DODynamicLookAt(transform.position + offsetY, 0.5f).OnComplete(() =>
                {
                    rigidbody.isKinematic = false;
                    GetComponent<Collider>().enabled = true;

                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;
                    CmdSetOtherInteracBool(false);
                    CmdSetCanCtrlUserBool(true);

                    //恢复大小
                    currSitPointObj.transform.localScale = Vector3.one;
                    currSitPointObj = null;

                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                    GetComponent<NetPlayerControl>().enabled = true;
                    
                    UIMgr.Ins.SetActiveInputFields(true);
                });
            }
        }

        // Reached only when no branch above returned this frame.
        UpdateLonLat();
    }

    /// <summary>
    /// Waits 0.1 s of scaled time before calling PlaySitAnim.
    /// </summary>
    IEnumerator IEDelayPlaySitAnim()
    {
        yield return new WaitForSeconds(0.1f);
        PlaySitAnim();
    }
    
    /// <summary>
    /// Sends the anchor's longitude, latitude and height at most once every maxUpdateLonLatTime
    /// seconds. It is called each frame, including during loading.
    /// </summary>
    public void UpdateLonLat()
    {
        currUpdateLonLatTime += Time.deltaTime;

        if(currUpdateLonLatTime >= maxUpdateLonLatTime)
        {
            //坐标更新
            if(playerLonLatPointObj != null)
            {
                // Nothing is sent when the anchor object or its CesiumGlobeAnchor is missing, but
                // the timer still resets.
                if(playerLonLatPointObj.GetComponent<CesiumGlobeAnchor>() != null)
                {
                    var _CesiumGlobeAnchor = playerLonLatPointObj.GetComponent<CesiumGlobeAnchor>();
                    var _x = _CesiumGlobeAnchor.longitudeLatitudeHeight.x;
                    var _y = _CesiumGlobeAnchor.longitudeLatitudeHeight.y;
                    var _z = _CesiumGlobeAnchor.longitudeLatitudeHeight.z;
                    double3 _point_d = new double3(_x,_y,_z);
                    CmdSetLon_Lat(_point_d);
                }
            }
            
            // The timer resets to zero rather than subtracting the interval. For example, with a 1
            // s interval and 1.016 s accumulated, the extra 0.016 s is dropped, so sends come
            // slightly less often than the interval.
            currUpdateLonLatTime = 0;
        }
    }

    void DoubleClickEnterOrExitObj()
    {
    }
}
