/*
 * Moves the local player and the main camera into or out of a target spot with DOTween, choosing
 * the motion by which mode object is active: fly (drone), run or drive car. IEDelayMoveToTargetPos
 * sets targetPos and lookAtOffset for the mode. It then either teleports the player and tweens the
 * camera, or, for a long run move, flies the player there with IEDelayStopFlying timing the
 * landing. Every path ends in a callback that re-enables that mode's controllers, sets the
 * LocalData flags locally and through the matching Cmd calls, re-enables the overlook button and
 * saves the position prefs. toolPointObj and its "Child Point" child carry the camera position
 * from the old spot to the new one.
 */
using DG.Tweening;
using DG.Tweening.Core;
using Mirror;
using MS;
using System.Collections;
using System.Collections.Generic;
using ThirdPersonCamera;
using UnityEngine;
using UnityEngine.UI;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// After 0.3 s, tweens the camera for 1 s to the position and rotation of a direct child named
    /// "Child Point" under this object. Such a child must exist, because it is used without a null
    /// check and is destroyed at the end, so each call needs a new one. Only the drone branch ends
    /// by calling SwitchToWalkMode.
    /// </summary>
    IEnumerator IEDelayMoveToEnterTargetPos()
    {
        yield return new WaitForSeconds(0.3f);
        Transform childPoint = transform.Find("Child Point");
        Camera.main.transform.DORotate(childPoint.eulerAngles, 1.0f);
        Camera.main.transform.DOMove(childPoint.position, 1.0f).SetEase(easeType).OnComplete(delegate ()
         {
             // The return keeps the shared tail below from also running for the drone. The drone's
             // own copy of that work runs only after the extra 0.3 s pitch tween.
             if (currentFlyPlayer.activeSelf)
             {
                 // Keeps the yaw and roll the camera reached and only turns the pitch back to the
                 // drone camera's stored X angle.
                 var targetEuler = new Vector3(Camera.main.GetComponent<DroneCamera>().currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                 Camera.main.transform.DORotate(targetEuler, 0.3f).OnComplete(delegate ()
                 {
                     Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                     Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
                     rigidbody.useGravity = true;
                     LocalData.isOtherInterac = false;
                     LocalData.isCanCtrlUser = true;
                     // The LocalData flags are set directly on this client, and the same values
                     // are also sent as Mirror commands so the server copy matches.
                     CmdSetOtherInteracBool(false);
                     CmdSetCanCtrlUserBool(true);
                     CmdSetCanDoubleClickBool(true);

                     LocalData.isCanDoubleClick = true;
                     if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
                     {
                         UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
                     }
                     SaveLonLatHeightPrefs();
                     Destroy(childPoint.gameObject);
                     SwitchToWalkMode();
                 });
                 return;
             }
             // The run and car checks are separate ifs rather than else-ifs, so each active mode
             // object gets its camera script re-enabled.
             if (currentRunPlayer.activeSelf)
             {
                 Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                 Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
             }
             if (currentDriveCar.activeSelf)
             {
                 Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
             }
             rigidbody.useGravity = true;
             LocalData.isOtherInterac = false;
             LocalData.isCanCtrlUser = true;
             CmdSetOtherInteracBool(false);
             CmdSetCanCtrlUserBool(true);
             CmdSetCanDoubleClickBool(true);

             LocalData.isCanDoubleClick = true;
             if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
             {
                 UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
             }
             SaveLonLatHeightPrefs();
             Destroy(childPoint.gameObject);
         });

    }
    /// <summary>
    /// Same camera move as the enter coroutine, with two differences: the drone branch does not
    /// switch to walk mode, and the run branch calls SwitchToFlyMode instead of re-enabling the
    /// third-person camera scripts.
    /// </summary>
    IEnumerator IEDelayMoveToExitTargetPos()
    {
        yield return new WaitForSeconds(0.3f);
        Transform childPoint = transform.Find("Child Point");
        Camera.main.transform.DORotate(childPoint.eulerAngles, 1.0f);
        Camera.main.transform.DOMove(childPoint.position, 1.0f).SetEase(easeType).OnComplete(delegate ()
         {
             if (currentFlyPlayer.activeSelf)
             {
                 var targetEuler = new Vector3(Camera.main.GetComponent<DroneCamera>().currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                 Camera.main.transform.DORotate(targetEuler, 0.3f).OnComplete(delegate ()
                 {
                     Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                     Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
                     rigidbody.useGravity = true;
                     LocalData.isOtherInterac = false;
                     LocalData.isCanCtrlUser = true;
                     CmdSetOtherInteracBool(false);
                     CmdSetCanCtrlUserBool(true);
                     CmdSetCanDoubleClickBool(true);

                     LocalData.isCanDoubleClick = true;
                     if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
                     {
                         UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
                     }
                     SaveLonLatHeightPrefs();
                     Destroy(childPoint.gameObject);
                 });
                 return;
             }
             if (currentRunPlayer.activeSelf)
             {
                 // SwitchToFlyMode repositions the player and sets up the drone camera, after
                 // which the shared tail below still runs.
                 SwitchToFlyMode();
             }
             if (currentDriveCar.activeSelf)
             {
                 Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
             }
             rigidbody.useGravity = true;
             LocalData.isOtherInterac = false;
             LocalData.isCanCtrlUser = true;
             CmdSetOtherInteracBool(false);
             CmdSetCanCtrlUserBool(true);
             CmdSetCanDoubleClickBool(true);
             LocalData.isCanDoubleClick = true;
             if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
             {
                 UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
             }
             SaveLonLatHeightPrefs();
             Destroy(childPoint.gameObject);
         });

    }
    /// <summary>
    /// Moves the player to hitPointPos in the way the active mode needs. Drone and car always
    /// teleport to 2 units above the hit point. Run teleports to 0.3 above it, or flies to 5 above
    /// it when the hit point is at least 200 units away. Example: a runner at (0,0,250) picking
    /// (0,0,0) is 250 away, so it flies to (0,5,0).
    /// </summary>
    IEnumerator IEDelayMoveToTargetPos(Vector3 hitPointPos)
    {
        // One of the three mode objects must be active, because this transform is read when the
        // look-at tween is built and stays null if no branch sets it.
        Transform tempLookAtTf = null;
        bool isNeedFlying = false;
        if (currentFlyPlayer.activeSelf)
        {
            isNeedFlying = false;
            // Detaches the drone from its camera and stops drone input so the teleport and camera
            // tween are not fought by the drone scripts.
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            GetComponent<DroneMovement>().enabled = false;
            lookAtOffset = Vector3.up * 2f;
            targetPos = hitPointPos + Vector3.up * 2f;
            tempLookAtTf = transform.Find("PlayerFly");
        }
        if (currentDriveCar.activeSelf)
        {
            isNeedFlying = false;
            lookAtOffset = Vector3.up * 0;
            targetPos = hitPointPos + Vector3.up * 2f;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            currentDriveCar.GetComponent<DriveCar>().HideCarCam();
            // isRunState chooses which car controller was in use, the RCC controller or the hover
            // thrusters. The completion callback turns the same one back on.
            if (playerVehicleController.isRunState)
            {
                if (rCCP_CarController != null)
                {
                    rCCP_CarController.canControl = false;
                }
            }
            else
            {
                hoverThrusters.enabled = false;
            }
            tempLookAtTf = transform.Find("DriveCar");
        }
        if (currentRunPlayer.activeSelf)
        {
            lookAtOffset = Vector3.up * 1.3f;
            if (Vector3.Distance(transform.position, hitPointPos) >= 200f)
            {
                isNeedFlying = true;
                targetPos = hitPointPos + Vector3.up * 5f;
                // Turns the runner to face the target, then zeroes pitch and roll so it stays
                // upright.
                transform.LookAt(targetPos);
                transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
                // The tool point is made once at the scene root with a "Child Point" child and is
                // reused by later calls.
                if (toolPointObj == null)
                {
                    toolPointObj = new GameObject("Tool Point");
                    toolPointObj.transform.parent = null;
                    if (toolPointObj.transform.childCount == 0)
                    {
                        GameObject childPoint = new GameObject("Child Point");
                        childPoint.transform.parent = toolPointObj.transform;
                        childPoint.transform.localScale = Vector3.one;
                        childPoint.transform.localPosition = Vector3.zero;
                        childPoint.transform.localEulerAngles = Vector3.zero;
                    }
                }
                toolPointObj.transform.position = transform.position;
                // The tool point sits on the player and its child on the camera, so the child
                // holds the camera's offset from the player. Moving the tool point to targetPos
                // carries that offset along. Example: player (0,0,250) and camera (0,3,256) give
                // an offset of (0,3,6), and with the tool point at (0,5,0) the child ends at
                // (0,8,6).
                toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;
                GetComponent<NetPlayerControl>().enabled = false;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                toolPointObj.transform.position = targetPos;
                GetComponent<NetworkAnimator>().animator.SetBool("Grounded", false);
                // Hops the runner up 5 units over 0.5 s. The third-person CameraController is
                // turned off only after the hop.
                transform.DOLocalMoveY(transform.localPosition.y+ 5f, 0.5f).OnComplete(delegate () {
                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                });
                // Flying animation starts 0.4 s into the hop, and the coroutine continues 0.1 s
                // later.
                yield return new WaitForSeconds(0.3f);
                yield return new WaitForSeconds(0.1f);
                PlayFlyingAnim();
                yield return new WaitForSeconds(0.1f);
            }
            else
            {
                isNeedFlying = false;
                targetPos = hitPointPos + Vector3.up * 0.3f;
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
                GetComponent<NetPlayerControl>().enabled = false;
                GetComponent<NetworkAnimator>().animator.SetBool("Grounded", false);
            }
            tempLookAtTf = transform;
        }
        // isNeedFlying is set true only in the long-distance run branch.
        if (isNeedFlying)
        {
            if (!currentFlyPlayer.activeSelf)
            {
                StopCoroutine(IEDelayStopFlying());
                StartCoroutine(IEDelayStopFlying());
                // The player travels for flyTime while the camera turns toward the target over 2
                // s. IEDelayStopFlying, started just above, does the landing and restore on the
                // same clock.
                transform.DOMove(targetPos, flyTime).SetEase(easeType);
                Camera.main.transform.DODynamicLookAt(targetPos, 2f);
            }
        }
        else
        {
            if (toolPointObj == null)
            {
                toolPointObj = new GameObject("Tool Point");
                toolPointObj.transform.parent = null;
                if (toolPointObj.transform.childCount == 0)
                {
                    GameObject childPoint = new GameObject("Child Point");
                    childPoint.transform.parent = toolPointObj.transform;
                    childPoint.transform.localScale = Vector3.one;
                    childPoint.transform.localPosition = Vector3.zero;
                    childPoint.transform.localEulerAngles = Vector3.zero;
                }
            }
            toolPointObj.transform.position = transform.position;
            toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;
            // The player jumps before the tool point moves, so the child point keeps the camera's
            // offset taken at the old position, as in the run example above.
            transform.position = targetPos;
            toolPointObj.transform.position = targetPos;
            Tween positionTweener = null;
            Tween lookAtTweener = null;
            if (positionTweener != null)
            {
                positionTweener.Kill();
            }
            if (lookAtTweener != null)
            {
                lookAtTweener.Kill();
            }
            // Camera end point per mode. Drone: 4 behind and 3.7 up. Car: 8 behind and 3 up, so a
            // car at (0,2,0) facing +Z puts the camera at (0,5,-8). Run: the carried child point,
            // which keeps the old camera offset.
            Vector3 camTargetPos = Vector3.zero;
            if (currentFlyPlayer.activeSelf)
            {
                camTargetPos = (transform.position - transform.forward * 4f + Vector3.up * 3.7f);
            }
            if (currentDriveCar.activeSelf)
            {
                camTargetPos = transform.position - transform.forward * 8f + Vector3.up * 3f;
            }
            if (currentRunPlayer.activeSelf)
            {
                camTargetPos = toolPointObj.transform.Find("Child Point").position;
            }
            positionTweener = Camera.main.transform.DOMove(camTargetPos, 1.0f).SetEase(easeType);
            // The look-at tween lasts 1.2 s against 1.0 s for the move, so the restore work in its
            // completion runs after the camera has arrived.
            lookAtTweener = Camera.main.transform.DODynamicLookAt(tempLookAtTf.transform.position + lookAtOffset, 1.2f).OnComplete(delegate ()
            {
                // For the drone, levels the pitch first and then hands control back. This covers
                // resetting zoom, re-linking the drone to the camera, re-enabling movement and the
                // collider, and making the rigidbody non-kinematic. The return skips the shared
                // tail.
                if (currentFlyPlayer.activeSelf)
                {
                    var droneCamera = Camera.main.GetComponent<DroneCamera>();
                    var targetEuler = new Vector3(droneCamera.currDroneCamRotateX, Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.z);
                    Camera.main.transform.DORotate(targetEuler, 0.3f).OnComplete(delegate ()
                    {
                        droneCamera.zScrollValue = 0.0f;
                        droneCamera.yScrollValue = 0.0f;
                        droneCamera.ourDrone = gameObject;
                        droneCamera.pickedMyDrone = true;
                        GetComponent<DroneMovement>().enabled = true;
                        LocalData.isCanDoubleClick = true;
                        LocalData.isOtherInterac = false;
                        LocalData.isCanCtrlUser = true;
                        CmdSetOtherInteracBool(false);
                        CmdSetCanCtrlUserBool(true);
                        CmdSetCanDoubleClickBool(true);
                        if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
                        {
                            UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
                        }
                        GetComponent<Collider>().enabled = true;
                        rigidbody.isKinematic = false;
                        SaveLonLatHeightPrefs();
                        UIMgr.Ins.SetActiveInputFields(true);
                        return;
                    });
                    return;
                }
                // Re-enables the same car controller that was disabled at the start, chosen again
                // by isRunState.
                if (currentDriveCar.activeSelf)
                {
                    Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
                    currentDriveCar.GetComponent<DriveCar>();
                    if (playerVehicleController.isRunState)
                    {
                        if (rCCP_CarController != null)
                        {
                            rCCP_CarController.canControl = true;
                        }
                    }
                    else
                    {
                        hoverThrusters.enabled = true;
                    }
                }
                if (currentRunPlayer.activeSelf)
                {
                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                    GetComponent<NetPlayerControl>().enabled = true;
                }
                // Shared restore for the car and run modes.
                LocalData.isCanDoubleClick = true;
                LocalData.isOtherInterac = false;
                LocalData.isCanCtrlUser = true;
                CmdSetOtherInteracBool(false);
                CmdSetCanCtrlUserBool(true);
                CmdSetCanDoubleClickBool(true);
                if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
                {
                    UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
                }
                rigidbody.isKinematic = false;
                SaveLonLatHeightPrefs();
                UIMgr.Ins.SetActiveInputFields(true);
            });
        }
    }
    void onVirtualUpdate(Vector3 camPos)
    {
    }

    /// <summary>
    /// Finishes a long run flight on a timer tied to flyTime. The camera starts easing to the child
    /// point 1 s before the flight ends, the flying animation stops 0.5 s later, and control
    /// returns 1 s after that. Example: if flyTime were 5, these steps would fall at 4 s, 4.5 s and
    /// 5.5 s.
    /// </summary>
    IEnumerator IEDelayStopFlying()
    {
        yield return new WaitForSeconds(flyTime - 1);
        // The camera looks at 1.3 above targetPos, the same height offset used for the runner in
        // IEDelayMoveToTargetPos.
        Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 1.5f);
        Vector3 lookOffset = Vector3.up * 1.3f;
        Camera.main.transform.DODynamicLookAt(targetPos + lookOffset, 1.5f);
        yield return new WaitForSeconds(0.5f);
        StopFlyingAnim();
        yield return new WaitForSeconds(1f);

        LocalData.isCanDoubleClick = true;
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        CmdSetOtherInteracBool(false);
        CmdSetCanCtrlUserBool(true);
        CmdSetCanDoubleClickBool(true);
        if (UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook != null)
        {
            UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.interactable = true;
        }
        rigidbody.isKinematic = false;
        Debugger.Log("this.transform.eulerAngles======="+ transform.eulerAngles.ToString());
        // Clears the controller's vertical and horizontal values before enabling it, so it does
        // not resume with the values held before the flight.
        GetComponent<NetPlayerControl>().m_currentV = 0.0f;
        GetComponent<NetPlayerControl>().m_currentH = 0.0f;
        GetComponent<NetPlayerControl>().enabled = true;
        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
        SaveLonLatHeightPrefs();
        UIMgr.Ins.SetActiveInputFields(true);
    }

    /// <summary>
    /// 飞行功能
    /// </summary>
    public void SwitchToFlyMode()
    {
        // Clears any sitting state first. The rest only runs when the fly object is not already
        // active, so calling this again while flying does nothing after ResetSitState.
        ResetSitState();
        if (!currentFlyPlayer.activeSelf)
        {
            // Exactly one mode object is left active. The clone is parented back under the player
            // and hidden.
            currentFlyPlayer.SetActive(true);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            currPlayerStateObj = currentFlyPlayer;
            rigidbody.useGravity = true;
            // Rigidbody settings for drone flight: gravity on, mass 10, no linear drag, low
            // angular drag and no interpolation.
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            // Starts the drone's current and wanted yaw at the camera's yaw, so the drone does not
            // turn on its first frame.
            transform.GetComponent<DroneMovement>().currentYRotation = Camera.main.transform.localEulerAngles.y;
            transform.GetComponent<DroneMovement>().wantedYRotation = Camera.main.transform.localEulerAngles.y;
            transform.GetComponent<DroneMovement>().enabled = true;
            transform.GetComponent<DronePropelers>().enabled = true;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            CmdSetSuperheroFlyModeBool(false);
            // Places the drone 4 units ahead of and 2 below the camera, level, then points the
            // camera at it. With the later lift, a camera at (0,50,0) facing +Z puts the drone at
            // (0,58,4), or at (0,49,4) when entering space.
            transform.position = Camera.main.transform.position + Camera.main.transform.forward * 4 - Vector3.up * 2f;
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            Camera.main.transform.LookAt(transform.transform.position + Vector3.up * 0.3f);
            Camera.main.GetComponent<DroneCamera>().zScrollValue = 0.0f;
            Camera.main.GetComponent<DroneCamera>().yScrollValue = 0.0f;
            Camera.main.GetComponent<DroneCamera>().ourDrone = gameObject;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
            Camera.main.GetComponent<DroneCamera>().enabled = true;
            // Turns off every other camera driver so that only DroneCamera moves the camera.
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            transform.GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            // Removes the RCC controller component entirely rather than disabling it like the
            // hover thrusters.
            if (rCCP_CarController != null)
            {
                Destroy(rCCP_CarController);
            }
            // Closes any open vehicle control panel and shows the drone-only main UI controls.
            if (UIMgr.Ins.GetUI<UICarController>() != null)
            {
                UIMgr.Ins.Close(UIType.UICarController);
            }
            if (UIMgr.Ins.GetUI<UIWarjetController>() != null)
            {
                UIMgr.Ins.Close(UIType.UIWarjetController);
            }
            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
            {
                UIMgr.Ins.Close(UIType.UIHelicopterController);
            }
            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(true);
                UIMgr.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(true);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(true);
            }
            // The complement of FreezePosition sets every other constraint bit, so rotation is
            // frozen on all axes while position is free.
            rigidbody.constraints = ~RigidbodyConstraints.FreezePosition;
            ToolMgr.Ins.PlaySelectedBGM();
            if (isEnterSpace)
            {
                transform.position = transform.position + Vector3.up * 1.0f;
            }
            else
            {
                transform.position = transform.position + Vector3.up * 10f;
            }
            // Applies the state on this client, asks the server to set it, and stores it in
            // PlayerPrefs under the current-state key.
            SwitchPlayerState("PlayerFly");
            CmdInitPlayerState("PlayerFly");
            PlayerPrefs.SetString(LocalData.currPlayerStatePre, "PlayerFly");
        }
    }
}
