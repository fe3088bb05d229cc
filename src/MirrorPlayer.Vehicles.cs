/*
 * Switches the local player between movement modes (warjet, or a clone that plays a named
 * animation) by hiding the other mode objects, disabling competing movement and camera components,
 * reconfiguring the Rigidbody and UI, and then reporting the new state to the server. Vehicle
 * bodies are built through a Mirror round trip: a Cmd method called on the owning client runs on
 * the server and forwards the name to a matching Rpc method. The Init methods remove any previous
 * body and then start a coroutine that instantiates the named prefab, either from AssetMgr's cache
 * or by loading it through YooAsset and caching it. IECreateCar also tunes the car physics for
 * wheeled driving or hovering, chosen by playerVehicleController.isRunState. Both switch methods
 * call ResetSitState first, so a seated player is stood up before the mode changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Mirror;
using MS;
using DG.Tweening;
using MagicaCloth2;
using Cinemachine;
using AssetPack;

using Unity.Mathematics;
using static RootMotion.FinalIK.RagdollUtility;
using YooAsset;
using TriLibCore;
using UnityEngine.UI;
using Michsky.LSS;
using NWH.VehiclePhysics2;
using MS.Serialize;
using ThirdPersonCamera;

public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// 切换到WarJet【服务端权威模式】
    /// </summary>
    public void SwitchToDriveWarjet(string airplaneName)
    {
        // Stand the player up first, so the sit logic re-enables the collider and Rigidbody before
        // the constraints below overwrite them.
        ResetSitState();
        // The full mode setup runs only when the warjet object is hidden. If the player is already
        // flying, control skips to the airplane-name steps at the end, and only the model is
        // swapped.
        if (!currentDriveWarjet.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            currentDriveWarjet.SetActive(true);
            // The clone may have been parented under an external object by
            // SwitchToPlaySpecifyAnimByName, so it is pulled back under this player before it is
            // hidden.
            clonePlayerObj.transform.parent = transform;
            clonePlayerObj.SetActive(false);
            DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();

            // The mobile speed slider takes its range and current value from DriveWarjet. This
            // step is skipped when the mobile input UI is not open.
            if (UIMgr.Ins.GetUI<UIMobileInputController>() != null)
            {
                FlyVehicleFunction flyVehicleFunction = UIMgr.Ins.GetUI<UIMobileInputController>().flyVehicleFunction;
                flyVehicleFunction.sliderAdjustSpeed.maxValue = driveWarjet.maxSpeed;
                flyVehicleFunction.sliderAdjustSpeed.minValue = driveWarjet.minSpeed;
                flyVehicleFunction.sliderAdjustSpeed.value = driveWarjet.airplaneSpeed;
            }

            currPlayerStateObj = currentDriveWarjet;
            // Drone, network walking, dragon and character-controller movement are all turned off
            // so they stop moving the transform while the warjet mode is active.
            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;
            GetComponent<NetPlayerControl>().enabled = false;
            CmdSetSuperheroFlyModeBool(false);
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            // The car controller is destroyed rather than disabled, because IECreateCar adds a
            // fresh RCCP_CarController each time a car is built.
            if (rCCP_CarController != null)
            {
                Destroy(rCCP_CarController);
            }
            GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CameraController>().enabled = false;
            Camera.main.GetComponent<FreeForm>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;

            if (UIMgr.Ins.GetUI<UICarController>() != null)
            {
                UIMgr.Ins.Close(UIType.UICarController);
            }
            if (UIMgr.Ins.GetUI<UIHelicopterController>() != null)
            {
                UIMgr.Ins.Close(UIType.UIHelicopterController);
            }
            UIMgr.Ins.Open2DUI(UIType.UIWarjetController);

            if (UIMgr.Ins.GetUI<UIMain>() != null)
            {
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
            }
            // The follow camera targets this transform with a height of 3 and an offset of 4 units
            // up, and it is enabled only after all its fields are set.
            CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
            camFollowPlayer.target = transform;
            camFollowPlayer.height = 3;
            camFollowPlayer.offsetPos = Vector3.up * 4f;
            camFollowPlayer.enabled = true;
            // Keeps only the yaw, so any pitch or roll left by an earlier mode is cleared.
            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;

            rigidbody.useGravity = true;
            rigidbody.mass = 1f; // 符合真实物理需求
            rigidbody.drag = 0.02f; // 降低空中阻力
            rigidbody.angularDrag = 0.05f; // 减少翻滚衰减
            rigidbody.interpolation = RigidbodyInterpolation.None; // 同步模式
            // FreezeAll freezes both position and rotation, so gravity and drag set above do not
            // move the body while this constraint holds.
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            AudioMgr.Ins.PlayBGM("military", true);
            // Outside space the player is lifted 10 units before flying; for example, y = 5
            // becomes y = 15.
            if (isEnterSpace)
            {
                transform.position = transform.position;
            }
            else
            {
                transform.position = transform.position + Vector3.up * 10;
            }
            // The state is changed locally first, then sent to the server, and stored under
            // LocalData.currPlayerStatePre.
            SwitchPlayerState("DriveWarjet");
            CmdInitPlayerState("DriveWarjet");
            PlayerPrefs.SetString(LocalData.currPlayerStatePre, "DriveWarjet");
        }
        // These steps run on every call, including when already in warjet mode. The name is saved,
        // sent to the vehicle controller, and the server is asked to build the airplane.
        PlayerPrefs.SetString(LocalData.currAirplaneNamePre, airplaneName);
        playerVehicleController.CmdSetAirplaneName(airplaneName);
        CmdCreateAirplane(airplaneName);
    }

    /// <summary>
    /// 切换到PlaySpecifyAnim【服务端权威模式】
    /// </summary>
    public void SwitchToPlaySpecifyAnimByName(Transform target, Transform parent, Vector3 pos, Vector3 eulerAngles, Vector3 scale, string animName)
    {
        ResetSitState();
        // The whole body is guarded by the clone being hidden. If the clone is already shown, the
        // call does nothing after the sit reset, and target, pos and animName are ignored.
        if (!clonePlayerObj.activeSelf)
        {
            currentFlyPlayer.SetActive(false);
            currentDriveDragon.SetActive(false);
            currentRunPlayer.SetActive(false);
            currentDriveCar.SetActive(false);
            currentDriveWarjet.SetActive(false);
            currentDriveHelicopter.SetActive(false);
            clonePlayerObj.SetActive(true);

            if (UIMgr.Ins.GetUI<UIMobileInputController>() != null)
            {
                FlyVehicleFunction flyVehicleFunction = UIMgr.Ins.GetUI<UIMobileInputController>().flyVehicleFunction;
                // The slider range here is read from the DriveHelicopter component.
                DriveHelicopter driveHelicopter = currentDriveHelicopter.GetComponent<DriveHelicopter>();
                flyVehicleFunction.sliderAdjustSpeed.maxValue = driveHelicopter.maxSpeed;
                flyVehicleFunction.sliderAdjustSpeed.minValue = driveHelicopter.minSpeed;
                flyVehicleFunction.sliderAdjustSpeed.value = driveHelicopter.airplaneSpeed;
            }

            currPlayerStateObj = clonePlayerObj;
            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;
            GetComponent<NetPlayerControl>().enabled = false;
            CmdSetSuperheroFlyModeBool(false);
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            hoverThrusters.enabled = false;
            if (rCCP_CarController != null)
            {
                Destroy(rCCP_CarController);
            }
            GetComponent<DriveDragonManager_Elvinix>().enabled = false;
            GetComponent<CharacterController>().enabled = false;
            Camera.main.GetComponent<CamDroneOverlook>().enabled = false;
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
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.transform.GetChild(1).GetComponent<Image>().enabled = true;
                UIMgr.Ins.GetUI<UIMain>().btnDroneOverlook.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().btnSetBrandName.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().sliderDroneCamHeight.gameObject.SetActive(false);
                UIMgr.Ins.GetUI<UIMain>().heightLineObj.gameObject.SetActive(false);
            }

            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
            // The third-person camera is reinitialised from this transform, and its offset and
            // distance are then overridden per animation.
            var m_ThirdCam = Camera.main.GetComponent<CameraController>();
            var m_ThirdDragonCam = Camera.main.GetComponent<FreeForm>();
            m_ThirdCam.enabled = true;
            m_ThirdCam.InitFromTarget(transform);
            // "Ride" puts the camera 3 units up at distance 10, with zoom limited to 3..15. "Ski"
            // uses 2 units up, distance 15 and zoom 3..25. Any other name keeps the values left by
            // InitFromTarget and leaves FreeForm as it was.
            if (animName == "Ride")
            {
                m_ThirdCam.offsetVector = Vector3.up * 3;
                m_ThirdCam.desiredDistance = 10;
                m_ThirdDragonCam.enabled = true;
                m_ThirdDragonCam.minDistance = 3;
                m_ThirdDragonCam.maxDistance = 15;
            }
            if (animName == "Ski")
            {
                m_ThirdCam.offsetVector = Vector3.up * 2;
                m_ThirdCam.desiredDistance = 15;
                m_ThirdDragonCam.enabled = true;
                m_ThirdDragonCam.minDistance = 3;
                m_ThirdDragonCam.maxDistance = 25;
            }

            transform.eulerAngles = Vector3.up * transform.eulerAngles.y;
            rigidbody.useGravity = true;
            rigidbody.mass = 1f; // 符合真实物理需求
            rigidbody.drag = 0.02f; // 降低空中阻力
            rigidbody.angularDrag = 0.05f; // 减少翻滚衰减
            rigidbody.interpolation = RigidbodyInterpolation.None; // 同步模式
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            // The clone is tied to this player and the given target. Its position and angles are
            // set after it is reparented, so they are relative to the given parent.
            clonePlayerObj.GetComponent<ClonePlayer>().SetTarget(transform, target);
            clonePlayerObj.transform.localScale = scale;
            clonePlayerObj.transform.parent = parent;
            clonePlayerObj.transform.localPosition = pos;
            clonePlayerObj.transform.localEulerAngles = eulerAngles;
            // Sets the Animator bool whose name is animName, for example "Ride", on the clone.
            clonePlayerObj.GetComponent<Animator>().SetBool(animName, true);
            AudioMgr.Ins.StopBGM();
            SwitchPlayerState("ClonePlayer");
            CmdInitPlayerState("ClonePlayer");
        }
    }

    /// <summary>
    /// 重置坐下状态
    /// </summary>
    public void ResetSitState()
    {
        // Does nothing when the player is not seated. When seated, it restores collider and
        // physics, tells the server, stops the animation, and clears the sit flag in LocalData, in
        // the network variable and on the server.
        if (isSitDown)
        {
            GetComponent<Collider>().enabled = true;
            GetComponent<Rigidbody>().isKinematic = false;
            CmdSetPlayerState("Stand");
            CmdShowOrHideCurrSitPoint(true);
            StopSitAnim();
            currSitPointObj = null;
            LocalData.isSitDown = false;
            NetworkisSitDown = false;
            CmdSetSitDownBool(false);
        }
    }

    public void WhetherAllowPlayerFly(bool isAllow)
    {
        // When true, both this Animator and the run model's Animator get the superhero fly
        // controller with root motion, the Rigidbody is fully frozen, and NetPlayerControl stops.
        // When false, this is undone, and only rotation stays frozen so physics can move the
        // player again.
        if (isAllow)
        {
            rigidbody.interpolation = RigidbodyInterpolation.None; // 关键设置
            rigidbody.constraints = RigidbodyConstraints.FreezeAll;
            GetComponent<NetPlayerControl>().enabled = false;
            currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
            GetComponent<Animator>().runtimeAnimatorController = superheroFlyAnimatorCtrl;
            currentRunPlayer.GetComponent<Animator>().applyRootMotion = true;
            currentRunPlayer.transform.localPosition = Vector3.zero;
            currentRunPlayer.transform.localEulerAngles = Vector3.zero;
            currentRunPlayer.transform.localScale = Vector3.one * 1f;
            playerNameTf.transform.GetChild(0).gameObject.layer = 25;
            // The name tag sits higher while flying: 2.23 units, against 2.05 on the ground.
            playerNameTf.transform.localPosition = Vector3.up * 2.23f;
        }
        else
        {
            rigidbody.interpolation = RigidbodyInterpolation.None;
            rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
            GetComponent<NetPlayerControl>().enabled = true;
            currentRunPlayer.GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
            GetComponent<Animator>().runtimeAnimatorController = runPlayerAnimatorCtrl;
            currentRunPlayer.GetComponent<Animator>().applyRootMotion = false;
            currentRunPlayer.transform.localPosition = Vector3.zero;
            currentRunPlayer.transform.localEulerAngles = Vector3.zero;
            currentRunPlayer.transform.localScale = Vector3.one * 1f;
            playerNameTf.transform.GetChild(0).gameObject.layer = 25;
            playerNameTf.transform.localPosition = Vector3.up * 2.05f;
        }
    }

    #region Car
    /// <summary>
    /// Runs on the server when the owning client calls it, and forwards the car name to
    /// RpcCreateCar.
    /// </summary>
    [Command]
    public void CmdCreateCar(string carName)
    {
        RpcCreateCar(carName);
    }

    public void InitCar(string carName)
    {
        DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();
        // Any child named "VisionAVTR" is removed whichever car is asked for.
        if (driveCar.transform.Find("VisionAVTR") != null)
        {
            Destroy(driveCar.transform.Find("VisionAVTR").gameObject);
        }

        // If a child already has carName, nothing is rebuilt. Otherwise the old body is destroyed
        // and the new one is built asynchronously.
        if (driveCar.transform.Find(carName) == null)
        {
            if (driveCar.bodyObj != null)
                Destroy(driveCar.bodyObj);

            StartCoroutine(IECreateCar(carName));
        }
    }

    IEnumerator IECreateCar(string carName)
    {
        // The first wait lets Unity finish the deferred Destroy calls from earlier in the frame
        // before a new controller is added to this object.
        yield return new WaitForSeconds(0.1f);

        // Only the local player's copy gets a car controller component.
        if (isLocalPlayer)
        {
            rCCP_CarController = gameObject.AddComponent<RCCP_CarController>();
        }

        // The controller is kept uncontrollable until the body and physics below are configured.
        yield return new WaitForSeconds(0.1f);

        if (isLocalPlayer)
        {
            rCCP_CarController.canControl = false;
        }

        GameObject body = null;
        var assetsDict = AssetMgr.Ins.assetObjsDict;
        // On a cache hit the prefab is cloned directly. On a miss it is loaded asynchronously, and
        // the cache add is guarded because another coroutine may add the same key during the
        // yield.
        if (assetsDict.ContainsKey(carName))
        {
            body = Instantiate(assetsDict[carName] as GameObject);
            body.name = assetsDict[carName].name;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(carName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(carName))
            {
                AssetMgr.Ins.assetObjsDict.Add(carName, handle.AssetObject);
            }
            body = Instantiate(handle.AssetObject as GameObject);
            body.name = handle.AssetObject.name;
        }

        // The body is placed at local zero under the car mode object, and then wired into the
        // vehicle controller, the hover thrusters and DriveCar.
        body.transform.parent = currentDriveCar.transform;
        body.transform.localPosition = Vector3.zero;
        body.transform.localEulerAngles = Vector3.zero;
        body.transform.localScale = Vector3.one;
        playerVehicleController.rCCP_CarController = rCCP_CarController;
        playerVehicleController.carOrientTf = body.transform;

        hoverThrusters.carModel = currentDriveCar;

        DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();

        CarCtrl carCtrl = body.GetComponent<CarCtrl>();
        driveCar.rCCP_CarController = rCCP_CarController;
        driveCar.bodyObj = body;
        driveCar.carCtrl = carCtrl;
        carCtrl.rccpBodyObj.SetActive(true);
        if (UIMgr.Ins.GetUI<UICarController>() != null)
        {
            UIMgr.Ins.GetUI<UICarController>().UpdateSwitchSoundUI(rCCP_CarController);
        }

        // The physics and camera setup are skipped entirely while isRotateAroundCar is set.
        if (!isRotateAroundCar)
        {
            // In run state the car drives on its wheels with a 1600 mass, gravity, interpolation
            // and aerodynamics, and the capsule collider and hover thrusters are off. Otherwise it
            // hovers with a 100 mass, heavy drag, no gravity, continuous collision and the capsule
            // collider.
            if (playerVehicleController.isRunState)
            {
                driveCar.SetCarEngineInfo(body.name, rCCP_CarController);

                rCCP_CarController.canControl = true;
                hoverThrusters.enabled = false;
                capsuleCollider.enabled = false;
                rigidbody.useGravity = true;
                rigidbody.mass = 1600f;
                rigidbody.drag = 0.0025f;
                rigidbody.angularDrag = 0.35f;
                rigidbody.automaticCenterOfMass = true;
                rigidbody.automaticInertiaTensor = true;
                rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                // Inverting FreezeAll clears every freeze flag, so position and rotation are both
                // free.
                rigidbody.constraints = ~RigidbodyConstraints.FreezeAll;
                rCCP_CarController.AeroDynamics.enabled = true;

                // 车把吊起来的情况；射击的情况
                RCCP_WheelCollider[] wheelColliders = rCCP_CarController.AllWheelColliders;
                if (wheelColliders.Length > 0)
                {
                    for (int i = 0; i < wheelColliders.Length; i++)
                    {
                        // Wheel alignment is on while driving and turned off in the hover branch.
                        wheelColliders[i].alignWheels = true;
                    }
                }
                carCtrl.flameThrowerRootObj.SetActive(false);

                // 音量降低
                RCCP_Audio.EngineSound[] engineSounds = rCCP_CarController.Audio.engineSounds;
                if (engineSounds.Length > 0)
                {
                    for (int i = 0; i < engineSounds.Length; i++)
                    {
                        // Each engine sound's maximum is halved and then lowered by 0.1; for
                        // example, 1.0 becomes 0.4 and 0.6 becomes 0.2.
                        engineSounds[i].maxVolume = (float)(engineSounds[i].maxVolume / 2 - 0.1f);
                    }
                }
            }
            else
            {
                rCCP_CarController.canControl = false;
                hoverThrusters.enabled = true;
                rigidbody.angularDrag = 2.0f;
                rigidbody.mass = 100f;
                rigidbody.drag = 2.0f;
                rigidbody.automaticCenterOfMass = false;
                rigidbody.automaticInertiaTensor = false;
                rigidbody.interpolation = RigidbodyInterpolation.None;
                capsuleCollider.enabled = true;
                rigidbody.useGravity = false;
                rigidbody.interpolation = RigidbodyInterpolation.None;
                rigidbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                rigidbody.constraints = ~RigidbodyConstraints.FreezeAll;
                rCCP_CarController.AeroDynamics.enabled = false;

                // 车把吊起来的情况；射击的情况
                RCCP_WheelCollider[] wheelColliders = rCCP_CarController.AllWheelColliders;
                if (wheelColliders.Length > 0)
                {
                    for (int i = 0; i < wheelColliders.Length; i++)
                    {
                        wheelColliders[i].alignWheels = false;
                    }
                }
                carCtrl.flameThrowerRootObj.SetActive(true);
            }

            // Only the local player's camera follows the car, at height 3 and 2 units up. The
            // drone components below are turned off on every copy.
            if (isLocalPlayer)
            {
                CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                camFollowPlayer.target = transform;
                camFollowPlayer.height = 3;
                camFollowPlayer.offsetPos = Vector3.up * 2;
                camFollowPlayer.enabled = true;
            }

            GetComponent<DroneMovement>().enabled = false;
            GetComponent<DronePropelers>().enabled = false;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
            Camera.main.GetComponent<DroneCamera>().ourDrone = null;
        }
    }

    /// <summary>
    /// Adds a car controller after a 0.1 s wait, without storing a reference to it.
    /// </summary>
    IEnumerator IEDelayAddCarController()
    {
        yield return new WaitForSeconds(0.1f);
        gameObject.AddComponent<RCCP_CarController>();
    }

    #endregion

    #region Helicopter
    /// <summary>
    /// Server-side relay that forwards the helicopter name to RpcCreateHelicopter.
    /// </summary>
    [Command]
    public void CmdCreateHelicopter(string helicopterName)
    {
        RpcCreateHelicopter(helicopterName);
    }

    /// <summary>
    /// Uses the same cache-or-load steps as IECreateCar, but removes no old body and sets up no
    /// controller or physics. It only places the model at local zero under the helicopter mode
    /// object.
    /// </summary>
    IEnumerator IECreateHelicopter(string helicopterName)
    {
        yield return new WaitForSeconds(0.1f);

        GameObject body = null;
        var assetsDict = AssetMgr.Ins.assetObjsDict;
        if (assetsDict.ContainsKey(helicopterName))
        {
            body = Instantiate(assetsDict[helicopterName] as GameObject);
            body.name = assetsDict[helicopterName].name;
        }
        else
        {
            AssetHandle handle = YooAssets.LoadAssetAsync<GameObject>(helicopterName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(helicopterName))
            {
                AssetMgr.Ins.assetObjsDict.Add(helicopterName, handle.AssetObject);
            }
            body = Instantiate(handle.AssetObject as GameObject);
            body.name = handle.AssetObject.name;
        }

        body.transform.parent = currentDriveHelicopter.transform;
        body.transform.localPosition = Vector3.zero;
        body.transform.localEulerAngles = Vector3.zero;
        body.transform.localScale = Vector3.one;
    }
    #endregion

    #region Drive Car
    /// <summary>
    /// Server-side relays that forward the car and helicopter animation requests to their Rpc
    /// methods.
    /// </summary>
    [Command]
    public void CmdPlayDriveCarAnim()
    {
        RpcPlayDriveCarAnim();
    }
    #endregion

    #region Drive Helicopter
    [Command]
    public void CmdPlayStartupHelicopterAnim()
    {
        RpcPlayStartupHelicopterAnim();
    }
    [Command]
    public void CmdPlayDriveHelicopterAnim()
    {
        RpcPlayDriveHelicopterAnim();
    }
    #endregion

    #region Drive Warjet

    /// <summary>
    /// Server-side relay that forwards the airplane name to RpcCreateAirplane.
    /// </summary>
    [Command]
    public void CmdCreateAirplane(string airplaneName)
    {
        RpcCreateAirplane(airplaneName);
    }

    public void InitAirplane(string airplaneName)
    {
        // Works like InitCar: a child named "J31" is always removed, and the body is rebuilt only
        // when no child already has airplaneName.
        DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();
        if (driveWarjet.transform.Find("J31") != null)
        {
            Destroy(driveWarjet.transform.Find("J31").gameObject);
        }

        if (driveWarjet.transform.Find(airplaneName) == null)
        {
            if (driveWarjet.bodyObj != null)
                Destroy(driveWarjet.bodyObj);

            StartCoroutine(IECreateAirplane(airplaneName));
        }
    }

    #endregion

    #region Superhero Fly
    /// <summary>
    /// Relays the flight input value from the owning client through the server.
    /// </summary>
    [Command]
    public void CmdPlaySuperheroFlyAnim(float value)
    {
        RpcPlaySuperheroFlyAnim(value);
    }
    /// <summary>
    /// Runs on clients. Every bool parameter is cleared first, so only the SuperheroFlyVert float
    /// drives the run model's animation.
    /// </summary>
    [ClientRpc]
    public void RpcPlaySuperheroFlyAnim(float value)
    {
        foreach (var animatorParameter in currentRunPlayer.GetComponent<Animator>().parameters)
        {
            if (animatorParameter.type == AnimatorControllerParameterType.Bool)
            {
                currentRunPlayer.GetComponent<Animator>().SetBool(animatorParameter.name, false);
            }
        }
        currentRunPlayer.GetComponent<Animator>().SetFloat("SuperheroFlyVert", value);
    }
    #endregion
}
