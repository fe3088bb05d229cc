/*
 * Switches the local player between walking, superhero flight, dragon riding, helicopter flying
 * and car driving. Each switch shows one avatar child object, hides the others, retunes the shared
 * rigidbody, turns controller and camera components on or off, and opens or closes vehicle panels.
 * Setup runs only when the target child object is inactive, so calling a method while already in
 * that mode does little; the walk and superhero methods are the exceptions, with a short branch
 * for that case. Each mode is recorded through a local state switch, Cmd calls and a PlayerPrefs
 * string under LocalData.currPlayerStatePre. The helicopter and car methods then store the vehicle
 * name and request the vehicle on every call, whether or not the mode changed.
 */
using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;
using ThirdPersonCamera;

/// <summary>
/// 本脚本是统一的玩家控制脚本（管理各种类型玩家状态模式）
/// </summary>
public partial class MirrorPlayer : NetworkBehaviour
{
    #region 方法
    
    /// <summary>
    /// 切换到【超级英雄飞行】模式
    /// </summary>
    public void SwitchToSuperheroFlyMode(){
        
        //无参考角色
        if (currentRunPlayer == null){
            // With no run avatar the method shows a tip and returns before anything changes, so no
            // mode is recorded and no Cmd call is made.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,"Your account does not have an avatar. Please create it on the CalriNia Metaverse official website.");
            return;
        }
        
        //移动
        if (currentRunPlayer.activeSelf == false){
            
            //状态
            currentFlyPlayer.SetActive(false);
            // Only the run avatar stays visible; superhero flight uses the same body as walking,
            // and the two modes are told apart by physics, NetPlayerControl and the stored flag.
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(true);
            currentDriveCar.SetActive(false);
            
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            // clonePlayerObj is moved back under this player and hidden, so it is detached from
            // wherever it was placed and not shown in this mode.
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            currPlayerStateObj = currentRunPlayer;
            //状态2
            rigidbody.isKinematic = true;
            rigidbody.useGravity = true;
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;
            
            // The avatar is put back on the player root's origin, clearing any offset left by
            // another mode; the heading line below keeps only yaw, dropping pitch and roll.
            currentRunPlayer.transform.localPosition = Vector3.zero;

            //初始化朝向
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            //初始化状态
            transform.GetComponent<DroneMovement>().enabled = false;
            // NetPlayerControl stays disabled in superhero flight, while walk mode enables it.
            // m_isGrounded is cleared either way.
            transform.GetComponent<DronePropelers>().enabled = false;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            transform.GetComponent<NetPlayerControl>().m_isGrounded = false;
            // The drone camera is told it holds no drone, so it stops using one set by another
            // mode.
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            // Any car controller component is destroyed; the null check skips this when there is
            // none.
            if (rCCP_CarController != null){
                Destroy(rCCP_CarController);    
            }
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            
            //关闭UI
            if (SingletonMono<UIMgr>.Ins.GetUI<UICarController>() != null){
                // Each vehicle panel is closed only when GetUI reports it open.
                SingletonMono<UIMgr>.Ins.Close(UIType.UICarController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIWarjetController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIWarjetController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIHelicopterController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIHelicopterController);
            }

            //镜头
            CameraController elvinixCam = Camera.main.GetComponent<CameraController>();
            // When the main UI exists, the drone overlook button, brand name button and drone
            // height slider are hidden, and the Image on the overlook button's second child (index
            // 1) is switched on.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null){
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            // The third-person camera is retargeted to this transform, aimed 1.55 units above the
            // root at a desired distance of 2.
            elvinixCam.enabled = true;
            elvinixCam.InitFromTarget(transform);							
            elvinixCam.offsetVector = Vector3.up * 1.55f;
            elvinixCam.desiredDistance = 2f;
            FreeForm freeForm = Camera.main.GetComponent<FreeForm>();
            freeForm.enabled = true;
            freeForm.minDistance = -30f;   //背视角镜头(大脑袋)
            freeForm.maxDistance = 30f;  //正视角镜头(大屁股)
            
            //动作
            transform.GetComponent<NetPlayerControl>().m_animator = currentRunPlayer.GetComponent<Animator>();
            
            //坐骑
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            
            //移动相关
            transform.GetComponent<CharacterController>().enabled = false;
            
            //音频
            ToolMgr.Ins.PlaySelectedBGM();

            // The rigidbody turns dynamic again only after all components are set; with both
            // frozen constraints still in place, it cannot be moved by physics in this mode.
            rigidbody.isKinematic = false;
        }
        else{
            // Already on the run avatar, for example coming from walking: only the frozen
            // constraints and the disabled NetPlayerControl are applied. Cameras, UI and audio are
            // left as they are.
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
            transform.GetComponent<NetPlayerControl>().enabled = false;
        }
        
        //数据
        CmdSetSuperheroFlyModeBool(true);
        // The state name sent locally and through CmdInitPlayerState is "PlayerRun", the same as
        // walking; only the flag and the stored "SuperheroFly" string mark this mode.
        SwitchSuperheroFlyState("PlayerRun");
        CmdInitPlayerState("PlayerRun");
        PlayerPrefs.SetString(LocalData.currPlayerStatePre,"SuperheroFly");
    }
    
    /// <summary>
    /// 切换为【行走】状态
    /// </summary>
    public void SwitchToWalkMode(){
        
        //重置动作
        ResetSitState();
        
        //无参考角色
        if (currentRunPlayer == null){
            // Same early exit as superhero flight, but ResetSitState has already run even when
            // this returns.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,"Your account does not have an avatar. Please create it on the CalriNia Metaverse official website."); 
            return;
        }
        
        //移动
        if (currentRunPlayer.activeSelf == false){
            
            //状态
            currentFlyPlayer.SetActive(false);
            // The same set of avatar objects is hidden and shown as in superhero flight.
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(true);
            currentDriveCar.SetActive(false);
            
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            currPlayerStateObj = currentRunPlayer;
            //状态2
            rigidbody.isKinematic = true;
            // Unlike superhero flight, interpolation is not reset here, so it keeps whatever value
            // it had.
            rigidbody.useGravity = true;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation |
                                    RigidbodyConstraints.FreezePosition;
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;
            
            currentRunPlayer.transform.localPosition = Vector3.zero;

            //初始化朝向
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            //初始化状态
            transform.GetComponent<DroneMovement>().enabled = false;
            transform.GetComponent<DronePropelers>().enabled = false;
            // NetPlayerControl is enabled here, which gives walking its ground control; superhero
            // flight leaves it off.
            transform.GetComponent<NetPlayerControl>().enabled = true;
            transform.GetComponent<NetPlayerControl>().m_isGrounded = false;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null){
                Destroy(rCCP_CarController);    
            }
            
            // The drone camera's drone reference is cleared after the car controller is removed;
            // superhero flight does this in the reverse order.
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            
            //关闭UI
            if (SingletonMono<UIMgr>.Ins.GetUI<UICarController>() != null){
                // Vehicle panels are closed only when open, as in superhero flight.
                SingletonMono<UIMgr>.Ins.Close(UIType.UICarController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIWarjetController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIWarjetController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIHelicopterController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIHelicopterController);
            }

            //镜头
            CameraController thirdCam = Camera.main.GetComponent<CameraController>();
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null){
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            // The same third-person camera setup as superhero flight: 1.55 units up and a distance
            // of 2.
            thirdCam.enabled = true;
            thirdCam.InitFromTarget(transform);							
            thirdCam.offsetVector = Vector3.up * 1.55f;
            thirdCam.desiredDistance = 2f;
            FreeForm freeForm = Camera.main.GetComponent<FreeForm>();
            freeForm.enabled = true;
            freeForm.minDistance = -30f;   //背视角镜头(大脑袋)
            freeForm.maxDistance = 30f;  //正视角镜头(大屁股)
            
            //动作
            transform.GetComponent<NetPlayerControl>().m_animator = currentRunPlayer.GetComponent<Animator>();
            
            //据说物理相关（解决控制上另外一个玩家失效的bug）
            rigidbody.constraints = RigidbodyConstraints.None;
            // The net result is rotation frozen and position free, so the walking body can move;
            // in superhero flight position stays frozen.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            
            //坐骑
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            
            //移动相关
            transform.GetComponent<CharacterController>().enabled = false;
            
            //音频
            ToolMgr.Ins.PlaySelectedBGM();

            // Going dynamic last means the body only starts simulating once the constraints allow
            // movement.
            rigidbody.isKinematic = false;
        }
        else{
            // Already on the run avatar, for example in superhero flight: position is unfrozen and
            // NetPlayerControl re-enabled, which is all that turns flight back into walking.
            rigidbody.constraints = RigidbodyConstraints.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            transform.GetComponent<NetPlayerControl>().enabled = true;
        }
        
        //数据
        CmdSetSuperheroFlyModeBool(false);
        // The superhero flag is cleared first, then "PlayerRun" goes through SwitchPlayerState
        // rather than SwitchSuperheroFlyState.
        SwitchPlayerState("PlayerRun");
        CmdInitPlayerState("PlayerRun");
        PlayerPrefs.SetString(LocalData.currPlayerStatePre,"PlayerRun");
    }

    /// <summary>
    /// 切换为【驾驶龙】状态
    /// </summary>
    public void SwitchToDriveDragon(){

        //重置动作
        ResetSitState();
        
        // There is no else branch: if the dragon is already active, only ResetSitState runs and
        // nothing is recorded.
        if (currentDriveDragon.activeSelf == false){
            
            //状态
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(true);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            // currPlayerStateObj now points at the dragon object rather than the avatar.
            currPlayerStateObj = currentDriveDragon;
            
            //创建克隆体
            DriveDragon driveDragon = currentDriveDragon.GetComponent<DriveDragon>();
            // The rider clone is built once per dragon and reused later. It copies
            // currentRunPlayer, which was hidden just above; Instantiate keeps that inactive
            // state, so the copy must be activated. It is placed under clonePlayerRoot at a scale
            // of 0.01, turned 90 degrees about X, and given clonePlayerAnimatorCtrl.
            if (driveDragon.clonePlayerObj== null){
                GameObject clonePlayerDriveDragon = Instantiate(currentRunPlayer);
                clonePlayerDriveDragon.name = "ClonePlayer";
                clonePlayerDriveDragon.transform.parent = driveDragon.clonePlayerRoot;
                clonePlayerDriveDragon.transform.localPosition = new Vector3(-0.00021f,0.00006f,0.00364f);
                clonePlayerDriveDragon.transform.localEulerAngles = new Vector3(90,0,0);
                clonePlayerDriveDragon.transform.localScale = Vector3.one * 0.01f;
                clonePlayerDriveDragon.SetActive(true);
                clonePlayerDriveDragon.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;
                driveDragon.clonePlayerObj = clonePlayerDriveDragon;
            }
            // Sit is set on every dragon entry, including when a stored clone is reused.
            driveDragon.clonePlayerObj.GetComponent<Animator>().SetBool("Sit", true);
            
            //初始化朝向
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            
            //状态2
            rigidbody.useGravity = false;
            rigidbody.mass = 10;
            rigidbody.drag = 0;
            rigidbody.angularDrag = 0.05f;
            // The bitwise complement clears only the three position bits and leaves the rotation
            // bits set. Rotation is frozen, position is free, and gravity is off.
            rigidbody.constraints = ~RigidbodyConstraints.FreezePosition;
            
            //初始化状态
            transform.GetComponent<DroneMovement>().enabled = false;
            transform.GetComponent<DronePropelers>().enabled = false;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            // The flag-clear command is sent here, partway through setup; walk mode sends it at
            // the end.
            CmdSetSuperheroFlyModeBool(false);
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null){
                Destroy(rCCP_CarController);    
            }
            // The third-person, free-form and overlook cameras are turned off; the follow camera
            // was disabled above and is turned back on below after retargeting.
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            
            //关闭UI
            if (SingletonMono<UIMgr>.Ins.GetUI<UICarController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UICarController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIWarjetController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIWarjetController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIHelicopterController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIHelicopterController);
            }
            
            //镜头
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null){
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true; 
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            // The follow camera targets this transform at its own mediumDistance, height 6 and no
            // offset, and is enabled only after these values are set.
            CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
            camFollowPlayer.target = transform;
            camFollowPlayer.currDistance = camFollowPlayer.mediumDistance;
            camFollowPlayer.height = 6;
            camFollowPlayer.offsetPos = Vector3.zero;
            camFollowPlayer.enabled = true;
            
            //坐骑
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = true;
            
            //移动相关
            transform.GetComponent<CharacterController>().enabled = true;
            
            //音频
            ToolMgr.Ins.PlaySelectedBGM();

            //位置矫正
            if (isEnterSpace){
                // Outside space the player is lifted 10 units, for example from y = 2 to y = 12;
                // with isEnterSpace set, the position stays where it is.
                transform.position = transform.position;
            }
            else{
                transform.position = transform.position + Vector3.up * 10;        
            }
       
            //数据
            SwitchPlayerState("DriveDragon");
            // The state is sent and stored only inside this branch, so re-entering an active
            // dragon records nothing.
            CmdInitPlayerState("DriveDragon");
            PlayerPrefs.SetString(LocalData.currPlayerStatePre,"DriveDragon");
        }
    }
    
    /// <summary>
    /// 切换为【驾驶直升机】状态
    /// </summary>
    public void SwitchToDriveHelicopter(string helicopterName){
        
        //重置动作
        ResetSitState();
        
        // Mode setup runs only when the helicopter is inactive. The name storage and
        // CmdCreateHelicopter at the end run on every call, so changing helicopter type mid-flight
        // still reaches them.
        if (currentDriveHelicopter.activeSelf == false){

            //状态
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            // The helicopter is the only avatar child left active.
            currentDriveHelicopter.SetActive(true);
            
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            // When the mobile input panel exists, its speed slider takes maxSpeed, minSpeed and
            // airplaneSpeed from DriveHelicopter. The value is assigned last, so it is checked
            // against the new range rather than the old one.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMobileInputController>() != null){
                FlyVehicleFunction flyFunc = SingletonMono<UIMgr>.Ins.GetUI<UIMobileInputController>().flyVehicleFunction;
                DriveHelicopter helicopterManager = currentDriveHelicopter.GetComponent<DriveHelicopter>();
                flyFunc.sliderAdjustSpeed.maxValue = helicopterManager.maxSpeed;
                flyFunc.sliderAdjustSpeed.minValue = helicopterManager.minSpeed;
                flyFunc.sliderAdjustSpeed.value = helicopterManager.airplaneSpeed;
            }
            
            // currPlayerStateObj is set only after the slider is configured.
            currPlayerStateObj = currentDriveHelicopter;
            
            //初始化状态
            transform.GetComponent<DroneMovement>().enabled = false;
            transform.GetComponent<DronePropelers>().enabled = false;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            CmdSetSuperheroFlyModeBool(false);
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null){
                Destroy(rCCP_CarController);    
            }
            // Dragon riding and the character controller are turned off here, in the same block as
            // the drone and camera components.
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            transform.GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            
            //关闭UI
            if (SingletonMono<UIMgr>.Ins.GetUI<UICarController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UICarController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIWarjetController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIWarjetController);
            }
            // The helicopter panel is opened with no argument after the car and warjet panels are
            // closed.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIHelicopterController, null);
            
            //镜头
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null){
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            // The follow camera is disabled here and turned back on below only when
            // isLookAtHelicopter is false.
            CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
            camFollowPlayer.enabled = false;
            
            
            //初始化朝向
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            
            //状态2
            rigidbody.useGravity = true;
            // Helicopter physics: gravity on, mass 1, drag 0.02, no interpolation, and position
            // and rotation frozen. isKinematic is left as it was.
            rigidbody.mass = 1;
            rigidbody.drag = 0.02f;
            rigidbody.angularDrag = 0.05f;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
            rigidbody.interpolation = RigidbodyInterpolation.None;
        
            //音频
            AudioMgr.Ins.PlayBGM("military");
            
            //位置矫正
            if (isEnterSpace){
                // The same lift as the dragon: 10 units up outside space, unchanged inside.
                transform.position = transform.position;
            }
            else{
                transform.position = transform.position + Vector3.up * 10;        
            }
            
            //镜头
            if (isLookAtHelicopter==false){
                //播放动效
                CmdPlayDriveHelicopterAnim();
                
                // Without the look-at view, the drive animation command plays, and the follow
                // camera tracks from 2.5 units up at height 2. The drone components and drone
                // camera fields are cleared again.
                camFollowPlayer.target = transform;
                camFollowPlayer.height = 2;
                camFollowPlayer.offsetPos = Vector3.up * 2.5f;
                camFollowPlayer.enabled = true;
                GetComponent<DroneMovement>().enabled = false;
                GetComponent<DronePropelers>().enabled = false;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            }
            else{
                //播放动效
                CmdPlayStartupHelicopterAnim();
                
                // With the look-at view, the follow camera stays off and the camera is placed
                // once, 6 units along transform.forward and 1 up, facing the helicopter. At the
                // origin facing +Z, that puts it at (0, 1, 6).
                camFollowPlayer.enabled = false;
                Vector3 currPos = transform.position;
                float cameraBackDistance = 6.0f;
                float cameraUpDistance = 1;
                Vector3 targetPos = currPos + transform.forward * cameraBackDistance + Vector3.up * cameraUpDistance;
                Camera.main.transform.position = targetPos;
                Camera.main.transform.LookAt(currentDriveHelicopter.transform.position);
            }
            
            //数据
            SwitchPlayerState("DriveHelicopter");
            // State is recorded only on entry, as in the dragon method.
            CmdInitPlayerState("DriveHelicopter");
            PlayerPrefs.SetString(LocalData.currPlayerStatePre,"DriveHelicopter");
        }
        
        // This runs on every call: the name is stored under currHelicopterNamePre, passed to
        // playerVehicleController, and then the helicopter is requested.
        PlayerPrefs.SetString(LocalData.currHelicopterNamePre,helicopterName);
        playerVehicleController.CmdSetHelicopterName(helicopterName);
        CmdCreateHelicopter(helicopterName);
    }
    
    /// <summary>
    /// 切换为【驾驶车辆】状态
    /// </summary>
    public void SwitchToDriveCar(string carName) {
        
        //重置动作
        ResetSitState();
        
        // Setup runs only when the car object is inactive; the car name handling after this block
        // runs on every call.
        if (currentDriveCar.activeSelf == false) {

            //状态
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(true);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            currPlayerStateObj = currentDriveCar;
            //状态2
            rigidbody.useGravity = false;
            // Car physics: gravity off, mass 1600, light drag, angular drag 0.35, automatic centre
            // of mass, interpolation on and discrete collision detection.
            rigidbody.mass = 1600;
            rigidbody.drag = 0.0025f;
            rigidbody.angularDrag = 0.35f;
            rigidbody.automaticCenterOfMass = true;
            rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
            rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
            // The complement of FreezeAll clears every position and rotation bit, so nothing is
            // frozen for now; this is overwritten near the end of the block.
            rigidbody.constraints = ~RigidbodyConstraints.FreezeAll;
            
            //播放动效
            CmdPlayDriveCarAnim();
            
            //初始化状态
            transform.GetComponent<DroneMovement>().enabled = false;
            // NetPlayerControl and the drone components are off, and the superhero flag is cleared
            // before the camera changes.
            transform.GetComponent<DronePropelers>().enabled = false;
            transform.GetComponent<NetPlayerControl>().enabled = false;
            CmdSetSuperheroFlyModeBool(false);
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            // The character controller is disabled before the cameras are switched.
            transform.GetComponent<CharacterController>().enabled = false;
            
            //镜头
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            transform.GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
            
            // The warjet and helicopter panels are closed when open; the car panel is opened below
            // instead.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIWarjetController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIWarjetController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIHelicopterController>() != null){
                SingletonMono<UIMgr>.Ins.Close(UIType.UIHelicopterController);
            }
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>()!=null){
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            // The car panel opens with no argument after the main UI buttons are hidden.
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UICarController, null);
            
            //位置矫正
            if (isEnterSpace){
                // Both branches leave the position unchanged, since the lift here is Vector3.up *
                // 0; the car gets no rise, unlike the dragon and helicopter.
                transform.position = transform.position;
            }
            else{
                transform.position = transform.position + Vector3.up * 0;        
            }

            //数据
            SwitchPlayerState("DriveCar");
            // State goes through SwitchPlayerState, CmdInitPlayerState and PlayerPrefs before the
            // background music starts.
            CmdInitPlayerState("DriveCar");
            PlayerPrefs.SetString(LocalData.currPlayerStatePre,"DriveCar");
            
            //音频
            ToolMgr.Ins.PlaySelectedBGM();
                
            // Replaces the free constraints set above with position and rotation frozen, after the
            // state commands and audio.
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
        
            //初始化朝向
            transform.eulerAngles = Vector3.zero;
            // The root's full rotation is zeroed, yaw included: a heading of 90 degrees becomes 0,
            // unlike other modes, which keep yaw. The hover car model is zeroed too when present,
            // and the camera is then placed 6 units behind and 2 above.
            if (hoverThrusters.carModel!=null){
                hoverThrusters.carModel.transform.eulerAngles = Vector3.zero;
            }
            
            //镜头初始化
            Camera.main.transform.position = transform.position + transform.forward * -6 + Vector3.up * 2;
        }
        
        // As with helicopters, this runs on every call: the name is stored under currCarNamePre,
        // passed to playerVehicleController, and then the car is requested.
        PlayerPrefs.SetString(LocalData.currCarNamePre,carName);
        playerVehicleController.CmdSetCarName(carName);
        CmdCreateCar(carName);
    }
    
    #endregion
}
