/*
 * Switches a player's car between a driven mode and a hovering mode, and manages the camera around
 * it. ResetCarState reads PlayerVehicleController.isRunState to choose the Rigidbody, collider,
 * thruster and wheel settings, and applies engine presets keyed by bodyObj's name. ChangeCarView,
 * triggered by the C key in Update, cycles carCam through two preset poses and back to the
 * CamFollowPlayer camera. While carCam is active, Update copies its pose onto the main camera.
 * FixedUpdate either orbits the main camera around the car and tweens it back, or, in hover mode,
 * spins the wheel models to match the car's velocity.
 */
using UnityEngine;
using Mirror;
using MS;
using DG.Tweening;
using AmazingAssets.TerrainToMesh;
using Siccity.GLTFUtility;
using System;

public class DriveCar : MonoBehaviour
{
    public HoverThrusters hoverThrusters;
    public RCCP_CarController rCCP_CarController;
    public Rigidbody rigbody;
    public CapsuleCollider capsuleCollider;
    public Camera carCam;
    /// <summary>
    /// Position in the view cycle: 0 is the follow camera, and 1 and 2 are the two carCam presets
    /// set in ChangeCarView. HideCarCam and SetCarPlayerPosAndRotate reset it to 0.
    /// </summary>
    private int camIndex;
    public GameObject bodyObj;
    /// <summary>
    /// Given a per-body local pose by SetCarPlayerPosAndRotate; while it is null, that method does
    /// nothing at all.
    /// </summary>
    public GameObject clonePlayerObj;

    /// <summary>
    /// Local player transform, filled lazily by Update from PlayerRolesMaster. ResetCarState,
    /// ChangeCarView and both update loops return early while it is null.
    /// </summary>
    public Transform player;

    public MirrorPlayer mirrorPlayer;

    public CarCtrl carCtrl;

    /// <summary>
    /// Travel direction classified in FixedUpdate as "Forward" or "Back". An empty lastDirection
    /// means the car was stopped, so the next motion counts as a direction change.
    /// </summary>
    private string currDirection = "";
    private string lastDirection = "";
    /// <summary>
    /// Seconds of accumulated motion between distance checks in FixedUpdate; with 0.2, a check runs
    /// after every 0.2 s of continuous movement.
    /// </summary>
    private float maxRunTimeInterval = 0.2f;
    /// <summary>
    /// Distance below which a check treats the car as not moving, so the wheel spin decays toward 0
    /// instead of rising toward 700.
    /// </summary>
    private float maxRunDitance = 0.1f;
    /// <summary>
    /// A lastPos equal to Vector3.zero is read as "no previous sample", so a car standing exactly
    /// at the world origin always takes the ramp-up branch.
    /// </summary>
    private Vector3 currPos = Vector3.zero;
    private Vector3 lastPos = Vector3.zero;
    /// <summary>
    /// Orbit speed in degrees per second; at 60, a full circle would take 6 s.
    /// </summary>
    private float oneSecondRotateAngle = 60;

    void Start()
    {
        // Starts the wheel animation on each CarWheel component found under this object; if none
        // are found, nothing happens.
        CarWheel[] carWheel = GetComponentsInChildren<CarWheel>();
        if (carWheel.Length > 0)
        {
            for (int i = 0; i < carWheel.Length; i++)
            {
                carWheel[i].PlayWheelAnim(true);
            }
        }
    }

    void OnEnable()
    {
        // Every enable starts from the follow view, with carCam off and camIndex at 0.
        HideCarCam();
    }

    /// <summary>
    /// Reconfigures physics, controls and effects for the mode given by
    /// PlayerVehicleController.isRunState. Driving uses a heavy, gravity-bound Rigidbody with wheel
    /// alignment. Otherwise the car hovers, using light, damped settings, HoverThrusters and the
    /// capsule collider. It is called again at the end of the camera orbit in FixedUpdate.
    /// </summary>
    public void ResetCarState()
    {
        if (player == null) return;
        // When the controller is missing, the call only fetches it from the player and applies
        // nothing, so a second call is needed before any mode settings take effect.
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
        }
        else
        {
            HideCarCam();
            // A reset always returns to the follow view with the mirror object hidden, whichever
            // mode follows.
            carCtrl.centerRareMirrorObj.SetActive(false);
            if(SingletonMono<UIMgr>.Ins.GetUI<UICarController>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UICarController>().UpdateSwitchSoundUI(rCCP_CarController);
            }
            if (player.GetComponent<PlayerVehicleController>().isRunState)
            {
                // The engine preset is chosen by the body object's name; an unrecognised name
                // keeps the controller's current engine values.
                SetCarEngineInfo(bodyObj.name, rCCP_CarController);
                rCCP_CarController.canControl = true;
                hoverThrusters.enabled = false;
                capsuleCollider.enabled = false;
                rigbody.useGravity = true;
                // Driving values are mass 1600 and drag 0.0025, against mass 100 and drag 2 in
                // hover mode. Automatic centre of mass and inertia tensor are switched back on
                // here because the hover branch turns them off.
                rigbody.mass = 1600f;
                rigbody.drag = 0.0025f;
                rigbody.angularDrag = 0.35f;
                rigbody.automaticCenterOfMass = true;
                rigbody.automaticInertiaTensor = true;
                rigbody.interpolation = RigidbodyInterpolation.Interpolate;
                rigbody.collisionDetectionMode = CollisionDetectionMode.Discrete;
                // ~FreezeAll has none of the position or rotation freeze bits set, so no axis is
                // frozen in either mode.
                rigbody.constraints = ~RigidbodyConstraints.FreezeAll;
                rCCP_CarController.AeroDynamics.enabled = true;
                var wheels = rCCP_CarController.AllWheelColliders;
                if (wheels.Length > 0)
                {
                    for (int i = 0; i < wheels.Length; i++)
                    {
                        wheels[i].alignWheels = true;
                    }
                }
                carCtrl.flameThrowerRootObj.SetActive(false);
                var sounds = rCCP_CarController.Audio.engineSounds;
                if (sounds.Length > 0)
                {
                    // Original volumes are cached once per controller and sound count. Repeated
                    // resets then reuse them instead of reducing an already reduced volume. A
                    // different controller or array length refreshes the cache from the current
                    // maxVolume values.
                    if (baseEngineVolumes == null || baseEngineVolumesOwner != rCCP_CarController || baseEngineVolumes.Length != sounds.Length)
                    {
                        baseEngineVolumesOwner = rCCP_CarController;
                        baseEngineVolumes = new float[sounds.Length];
                        for (int i = 0; i < sounds.Length; i++)
                        {
                            baseEngineVolumes[i] = sounds[i].maxVolume;
                        }
                    }
                    for (int i = 0; i < sounds.Length; i++)
                    {
                        // This runs on every reset into driving mode and starts from the original
                        // volume. For example, a maxVolume of 1.0 becomes 0.4.
                        sounds[i].maxVolume = baseEngineVolumes[i] / 2.0f - 0.1f;
                    }
                }
            }
            else
            {
                // Hover mode: the player can't steer the car, and HoverThrusters hold it at the
                // player's current height taken as a positive value. For example, a currHeight of
                // -2.5 gives a hoverAltitude of 2.5.
                rCCP_CarController.canControl = false;
                hoverThrusters.hoverAltitude = Math.Abs(mirrorPlayer.currHeight);
                hoverThrusters.enabled = true;
                rigbody.angularDrag = 2;
                rigbody.mass = 100;
                rigbody.drag = 2;
                rigbody.automaticCenterOfMass = false;
                rigbody.automaticInertiaTensor = false;
                rigbody.interpolation = RigidbodyInterpolation.None;
                capsuleCollider.enabled = true;
                // Gravity is off here and back on in driving mode; collision detection switches to
                // Continuous for this mode and back to Discrete for driving.
                rigbody.useGravity = false;
                rigbody.interpolation = RigidbodyInterpolation.None;
                rigbody.collisionDetectionMode = CollisionDetectionMode.Continuous;
                rigbody.constraints = ~RigidbodyConstraints.FreezeAll;
                rCCP_CarController.AeroDynamics.enabled = false;
                var wheels = rCCP_CarController.AllWheelColliders;
                if (wheels.Length > 0)
                {
                    for(int i =0; i < wheels.Length; i++)
                    {
                        wheels[i].alignWheels = false;
                    }
                }
                // The flame thrower root is shown only in hover mode; the driving branch hides it
                // again.
                carCtrl.flameThrowerRootObj.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Places clonePlayerObj at a fixed local pose for the named body and resets the view to the
    /// follow camera. The camera reset happens before the name checks, so it also happens for an
    /// unknown name, which leaves the clone's transform unchanged.
    /// </summary>
    public void SetCarPlayerPosAndRotate(string carName)
    {
        if (clonePlayerObj == null) return;
        camIndex = 0;
        carCam.gameObject.SetActive(false);
        if (carName == "BMWRigged")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.445f, 0.176f, 0.38f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-15, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "LamboYRigged")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.483f, 0.222f, 0.816f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-25, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "NissanBlueR")
        {
            clonePlayerObj.transform.localPosition = new Vector3(0.532f, 0.155f, 0.104f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-15, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "TeslaRedR")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.431f, 0.338f, 0.36f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-20, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "ViperRigged")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.491f, 0.175f, -0.024f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-25, 0, 0);
            clonePlayerObj.transform.localScale = new Vector3(1, 1, 1);
        }
        else if (carName == "VisionAVTR")
        {
            clonePlayerObj.transform.localPosition = new Vector3(-0.445f, 0.086f, 0.687f);
            clonePlayerObj.transform.localEulerAngles = new Vector3(-30, 0, 0);
            // Only this body scales the clone on Y, to 85% of its height.
            clonePlayerObj.transform.localScale = new Vector3(1, 0.85f, 1);
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// Writes a fixed engine preset for the named body into the given controller; the parameter
    /// hides the field of the same name. Every preset uses a minimum RPM of 750 and acceleration
    /// and deceleration rates of 0.75 and 0.35. Presets without a turbo set its pressure and
    /// coefficient to 0. Unknown names change nothing.
    /// </summary>
    public void SetCarEngineInfo(string carName, RCCP_CarController rCCP_CarController)
    {
        if (carName == "BMWRigged")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 6750;
            rCCP_CarController.Engine.maxTorqueAtRPM = 6000;
            rCCP_CarController.Engine.turboCharged = true;
            rCCP_CarController.Engine.maxTurboChargePsi = 12;
            rCCP_CarController.Engine.turboChargerCoEfficient = 3;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 600;
        }
        else if (carName == "LamboYRigged")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 7100;
            rCCP_CarController.Engine.maxTorqueAtRPM = 5900;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 580;
        }
        else if (carName == "NissanBlueR")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 6800;
            rCCP_CarController.Engine.maxTorqueAtRPM = 5800;
            rCCP_CarController.Engine.turboCharged = true;
            rCCP_CarController.Engine.maxTurboChargePsi = 12;
            rCCP_CarController.Engine.turboChargerCoEfficient = 3;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 632;
        }
        else if (carName == "TeslaRedR")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 13000;
            rCCP_CarController.Engine.maxTorqueAtRPM = 10000;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 1666.67f;
        }
        else if (carName == "ViperRigged")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 6700;
            rCCP_CarController.Engine.maxTorqueAtRPM = 5500;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 814;
        }
        else if (carName == "VisionAVTR")
        {
            rCCP_CarController.Engine.minEngineRPM = 750;
            rCCP_CarController.Engine.maxEngineRPM = 18000;
            rCCP_CarController.Engine.maxTorqueAtRPM = 15000;
            rCCP_CarController.Engine.turboCharged = false;
            rCCP_CarController.Engine.maxTurboChargePsi = 0;
            rCCP_CarController.Engine.turboChargerCoEfficient = 0;
            rCCP_CarController.Engine.engineAccelerationRate = 0.75f;
            rCCP_CarController.Engine.engineDecelerationRate = 0.35f;
            rCCP_CarController.Engine.maximumTorqueAsNM = 477;
        }
        else
        {
            return;
        }
    }

    /// <summary>
    /// camIndex is reset even when carCam is missing, so the next C press starts the cycle at the
    /// first preset.
    /// </summary>
    public void HideCarCam()
    {
        camIndex = 0;
        if (carCam == null) return;
        if (carCam.gameObject.activeSelf)
        {
            carCam.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Advances the view cycle one step. At 1, carCam takes a per-body first pose and the mirror
    /// object is shown. At 2, carCam moves to a per-body second pose and the mirror is hidden. At
    /// 3, the index wraps to 0, carCam is hidden and CamFollowPlayer is enabled again. For example,
    /// a call at camIndex 2 makes it 3, which the last block turns into 0.
    /// </summary>
    public void ChangeCarView()
    {
        if (player == null) return;
        if (bodyObj == null) return;
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
            // As in ResetCarState, a missing controller is only fetched here, so the key press
            // that fetched it leaves the view unchanged.
            return;
        }
        // The view changes only while the car is set up for driving (canControl) or hovering
        // (thrusters enabled).
        if (!rCCP_CarController.canControl && !hoverThrusters.enabled) return;

        camIndex++;
        if (camIndex == 1)
        {
            carCtrl.centerRareMirrorObj.SetActive(true);

            // An unrecognised body name keeps carCam's previous local pose, but the camera is
            // still switched to.
            switch (bodyObj.name)
            {
                case "BMWRigged":
                    carCam.transform.localPosition = new Vector3(-0.4f, 1.4f, 0.27f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "LamboYRigged":
                    carCam.transform.localPosition = new Vector3(-0.438f, 1.422f, 0.734f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "NissanBlueR":
                    carCam.transform.localPosition = new Vector3(0.622f, 1.458f, 0.315f);
                    carCam.transform.localEulerAngles = new Vector3(-8.510f, 0, 0);
                    break;
                case "TeslaRedR":
                    carCam.transform.localPosition = new Vector3(-0.456f, 1.634f, 0.326f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "ViperRigged":
                    carCam.transform.localPosition = new Vector3(-0.443f, 1.443f, -0.289f);
                    carCam.transform.localEulerAngles = new Vector3(-3.130f, 0, 0);
                    break;
                case "VisionAVTR":
                    carCam.transform.localPosition = new Vector3(-0.220f, 1.100f, 0.14f);
                    carCam.transform.localEulerAngles = new Vector3(-5f, 0, 0);
                    break;
                default:
                    break;
            }

            if (!carCam.gameObject.activeSelf)
            {
                carCam.gameObject.SetActive(true);
            }
            // The follow script stays off for both carCam presets and is turned back on only when
            // the cycle wraps to 0.
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex == 2)
        {
            carCtrl.centerRareMirrorObj.SetActive(false);

            switch (bodyObj.name)
            {
                case "BMWRigged":
                    carCam.transform.localPosition = new Vector3(0, 1.263f, 1.99f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "LamboYRigged":
                    carCam.transform.localPosition = new Vector3(0, 0.96f, 2.89f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "NissanBlueR":
                    carCam.transform.localPosition = new Vector3(0, 1.24f, 2.2f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "TeslaRedR":
                    carCam.transform.localPosition = new Vector3(0, 1.5f, 2.437f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "ViperRigged":
                    carCam.transform.localPosition = new Vector3(0, 1.557f, 1.525f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                case "VisionAVTR":
                    carCam.transform.localPosition = new Vector3(0, 1.000f, 1.816f);
                    carCam.transform.localEulerAngles = new Vector3(0, 0, 0);
                    break;
                default:
                    break;
            }

            if (!carCam.gameObject.activeSelf)
            {
                carCam.gameObject.SetActive(true);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex > 2)
        {
            carCtrl.centerRareMirrorObj.SetActive(false);
            camIndex = 0;
            if (carCam.gameObject.activeSelf)
            {
                carCam.gameObject.SetActive(false);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
        }
    }

    /// <summary>
    /// Each early return defers the rest of the work to a later frame. Setup fills player and
    /// mirrorPlayer on one frame and rCCP_CarController on a later one, before any camera copy or
    /// key input is handled.
    /// </summary>
    void Update()
    {
        if (player == null) 
        {
            // If the player has no MirrorPlayer component, mirrorPlayer stays null and every later
            // frame stops at the next check.
            player = PlayerRolesMaster.Ins.localPlayer;
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            return;
        }
        if (mirrorPlayer == null) return;
        if (rCCP_CarController == null)
        {
            rCCP_CarController = player.GetComponent<RCCP_CarController>();
            return;
        }
        // While the free camera or the orbit is active, Update neither moves the main camera nor
        // reads the C key.
        if (mirrorPlayer.isFreedomCamMode) return;
        if (mirrorPlayer.isRotateAroundCar) return;
        // While carCam is active, the main camera copies its world position and rotation every
        // frame, so carCam's preset poses decide what is seen.
        if (carCam.gameObject.activeSelf)
        {
            Camera.main.transform.position = carCam.transform.position;
            Camera.main.transform.eulerAngles = carCam.transform.eulerAngles;
        }
        if (Input.GetKeyDown(KeyCode.C))
        {
            ChangeCarView();
        }
        if (rCCP_CarController == null)
        {
            Debugger.Log("DriveCar rCCP_CarController is null");
        }
    }

    /// <summary>
    /// Handles two cases: the camera orbit around the car, and, outside run state only, wheel spin
    /// derived from the Rigidbody's velocity. Time.deltaTime read here is the fixed timestep.
    /// </summary>
    void FixedUpdate()
    {
        if (player == null) return;
        if (mirrorPlayer == null) return;
        if (rCCP_CarController == null) return;
        if (mirrorPlayer.isFreedomCamMode) return;
        if (mirrorPlayer.isRotateAroundCar)
        {
            // rotateTime counts orbit seconds. The check below uses 360 / 60 - 0.5 = 5.5 s, after
            // which the camera has turned about 330 degrees.
            rotateTime += Time.deltaTime;
            Camera.main.transform.RotateAround(transform.position, Vector3.up, oneSecondRotateAngle * Time.deltaTime);
            Camera.main.transform.LookAt(transform.position + Vector3.up * 0.6f);
            if (rotateTime >= 360 / oneSecondRotateAngle - 0.5f)
            {
                rotateTime = 0;
                // The target is 8 units behind the car along its forward axis and 3 units up. The
                // move and the look-at toward a point 2 units above the car both take 1 s.
                Vector3 targetPos = transform.position + transform.forward * (-8) + Vector3.up * 3;
                tweenMove = Camera.main.transform.DOMove(targetPos, 1, false);
                // The orbit flag is cleared, locally and through CmdSetRotateAroundCarBool, only
                // when the look-at tween finishes. At that point the follow camera is aimed at
                // this car, ResetCarState runs, and the drone scripts on the player and the camera
                // are switched off.
                tweenLookAt = Camera.main.transform.DODynamicLookAt(transform.position + Vector3.up * 2, 1,AxisConstraint.None).OnComplete(()=> {
                    mirrorPlayer.NetworkisRotateAroundCar = false;
                    mirrorPlayer.CmdSetRotateAroundCarBool(false);
                    CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                    camFollowPlayer.target = transform;
                    camFollowPlayer.height = 3;
                    camFollowPlayer.offsetPos = Vector3.up * 2;
                    camFollowPlayer.enabled = true;
                    ResetCarState();
                    player.GetComponent<DroneMovement>().enabled = false;
                    player.GetComponent<DronePropelers>().enabled = false;
                    Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                    Camera.main.GetComponent<DroneCamera>().ourDrone = null;
                });
            }
            return;
        }
        // Wheel models are turned by hand only outside run state; in run state, ResetCarState
        // enables alignWheels instead.
        if (!player.GetComponent<PlayerVehicleController>().isRunState)
        {
            var wheels = rCCP_CarController.AllWheelColliders;
            Vector3 velocity = rigbody.velocity;
            Vector3 normalizedVelocity = Vector3.zero;
            float dotProduct = 0;
            if (velocity != Vector3.zero)
            {
                normalizedVelocity = velocity.normalized;
                Vector3 currCarFwdVector = transform.forward;
                currPos = player.position;
                // The dot product of forward and the normalised velocity is the cosine between
                // them: 1 straight ahead, -1 straight back and 0 sideways. It also scales the spin
                // below, so sideways drift barely turns the wheels and reversing turns them
                // backwards.
                dotProduct = Vector3.Dot(currCarFwdVector, normalizedVelocity);
                Debugger.Log("dotProduct======" + dotProduct);
                // Values above 0.5 count as Forward and values below as Back, so sideways motion
                // counts as Back; exactly 0.5 updates neither direction.
                if (dotProduct > 0.5f)
                {
                    currDirection = "Forward";
                    // A direction change zeroes the spin only when it is the first change in a
                    // row. index rises on each consecutive change and is cleared when a direction
                    // repeats. For example, starting from rest, Forward, Back, Forward on three
                    // steps resets the speed once.
                    if (!string.IsNullOrEmpty(currDirection) && !lastDirection.Equals(currDirection))
                    {
                        index++;
                        if (index <= 1)
                        {
                            wheelRotateSpeed = 0;
                        }
                    }
                    else
                    {
                        index = 0;
                    }
                    lastDirection = currDirection;
                }
                if (dotProduct < 0.5f)
                {
                    currDirection = "Back";
                    if (!string.IsNullOrEmpty(currDirection) && !lastDirection.Equals(currDirection))
                    {
                        index++;
                        if (index <= 1)
                        {
                            wheelRotateSpeed = 0;
                        }
                    }
                    else
                    {
                        index = 0;
                    }
                    lastDirection = currDirection;
                }
                // lastPos is zero only before the first moving step or after a stop; in that case
                // the speed is pushed straight toward 700.
                if (lastPos != Vector3.zero)
                {
                    // After every 0.2 s of accumulated motion, the position from this step is
                    // compared with lastPos, which holds the previous step's position, against the
                    // 0.1 threshold.
                    currRunTimeInterval += Time.deltaTime;
                    if (currRunTimeInterval >= maxRunTimeInterval)
                    {
                        if (Vector3.Distance(lastPos, currPos) < maxRunDitance)
                        {
                            // Lerp with t = 0.5 moves halfway each time. Toward 0 from 700 it goes
                            // 350, then 175; toward 700 from 0 it goes 350, 525, then 612.5.
                            wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 0, 0.5f);
                        }
                        else
                        {
                            wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 700, 0.5f);
                        }
                        currRunTimeInterval = 0;
                    }
                }
                else
                {
                    wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 700, 0.5f);
                }
                lastPos = currPos;
            }
            else
            {
                // With zero velocity, the spin halves every step and all tracking state is
                // cleared. The next motion then counts as a fresh direction change and starts from
                // a spin of 0.
                wheelRotateSpeed = Mathf.Lerp(wheelRotateSpeed, 0, 0.5f);
                lastDirection = "";
                index = 0;
                currRunTimeInterval = 0;
                lastPos = Vector3.zero;
            }
            if (wheels.Length > 0)
            {
                for (int i = 0; i < wheels.Length; i++)
                {
                    // Each step rotates the model about its local X axis by dotProduct ×
                    // wheelRotateSpeed × step time degrees. For example, 1 × 700 × 0.02 gives 14
                    // degrees.
                    wheels[i].wheelModel.transform.Rotate(Vector3.right, dotProduct * wheelRotateSpeed * Time.deltaTime, Space.Self);
                }
            }
        }
    }

    /// <summary>
    /// Spin speed of the wheel models in degrees per second, eased toward 700 or 0 in FixedUpdate.
    /// </summary>
    float wheelRotateSpeed = 0;
    /// <summary>
    /// Count of consecutive direction changes; only the first one zeroes wheelRotateSpeed.
    /// </summary>
    int index = 0;
    float currRunTimeInterval = 0;
    float rotateTime = 0;
    /// <summary>
    /// Unmodified engine maxVolume values and the controller they were read from; ResetCarState
    /// uses them so the volume reduction is not applied on top of itself.
    /// </summary>
    float[] baseEngineVolumes;
    RCCP_CarController baseEngineVolumesOwner;
    /// <summary>
    /// Camera tweens started at the end of the orbit, kept so OnDisable can kill them.
    /// </summary>
    Tween tweenMove;
    Tween tweenLookAt;

    /// <summary>
    /// Returns the car to a neutral state: collider on, thrusters off, no constraints and the
    /// follow camera off. The orbit flag is cleared locally and through CmdSetRotateAroundCarBool.
    /// Finally, it destroys bodyObj and every CarCtrl object under this one.
    /// </summary>
    void OnDisable()
    {
        capsuleCollider.enabled = true;
        hoverThrusters.enabled = false;
        rigbody.constraints = RigidbodyConstraints.None;
        Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        rotateTime = 0;
        mirrorPlayer.NetworkisRotateAroundCar = false;
        mirrorPlayer.CmdSetRotateAroundCarBool(false);
        // Killing the tweens stops their OnComplete callback from running after disable, which
        // would reset the car and re-enable the follow camera.
        if (tweenMove != null)
        {
            tweenMove.Kill();
        }
        if (tweenLookAt != null)
        {
            tweenLookAt.Kill();
        }
        if (bodyObj != null)
        {
            Destroy(bodyObj);
        }
        CarCtrl[] carCtrl = GetComponentsInChildren<CarCtrl>();
        if (carCtrl.Length > 0)
        {
            for (int i = 0; i < carCtrl.Length; i++)
            {
                Destroy(carCtrl[i].gameObject);
            }
        }
    }
}
