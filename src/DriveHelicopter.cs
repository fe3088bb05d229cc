/*
 * Flies this component's parent transform as a helicopter for the local player. Update first finds
 * the local player and its MirrorPlayer. It then checks a chain of MirrorPlayer flags and that the
 * parent is that player, and then applies speed keys, forward motion, steering and boost. While
 * isLookAtHelicopter is set, FixedUpdate runs a camera sequence instead: it orbits Camera.main
 * around the craft, tweens it in behind, and then hands it to CamFollowPlayer.
 * ChangeHelicopterView cycles between the follow camera and two onboard poses of helicopterCam,
 * whose pose Update copies onto Camera.main. OnDisable clears the look-at flag and kills any
 * running tweens.
 */
using System.Security.Cryptography.X509Certificates;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DriveHelicopter : MonoBehaviour
{

    public bool isActive;
    public float maxSpeed = 100f;
    public float airplaneSpeed;
    public float speedAcceleration = 3f;
    public float rotateSpeed = 20f;
    public float minSpeed;
    /// <summary>
    /// Extra speed added on top of airplaneSpeed. handleBoost raises it 10 per frame while Shift is
    /// held and lowers it 10 per frame otherwise.
    /// </summary>
    float boostValue=0;
    /// <summary>
    /// Target Euler angles in degrees, built up from input. handleRotatoin turns them into the
    /// parent's rotation.
    /// </summary>
    public float yaw, pitch, roll;
    public float minRollAngle = -45f, maxRollAngle = 45;
    public float minPitchAngle = -45f, maxPitchAngle = 45;
    public float resetRotationSpeed = 100f;

    public Camera helicopterCam;
    /// <summary>
    /// 0 means the follow camera is in use; 1 and 2 select the two onboard helicopterCam poses.
    /// </summary>
    int camIndex = 0;
    public GameObject clonePlayerObj;

    public Transform player;
    public MirrorPlayer mirrorPlayer;
    public float maxLookAtTime = 5f;
    /// <summary>
    /// Seconds spent in the look-at sequence. It is reset to 0 when the camera starts moving in and
    /// again in OnDisable.
    /// </summary>
    float lookAtTime = 0f;
    float oneSecondRotateAngle = 60f;
    Tween tweenMove;
    Tween tweenLookAt;
    Tween tweenRotate;




    private void OnEnable()
    {
        isActive = true;



        HideHelicopterCam();
        // Starting yaw from the parent's current heading keeps the first rotation step from
        // swinging the craft to heading 0.
        Quaternion originAngle = transform.parent.localRotation;
        yaw = originAngle.eulerAngles.y;
    }
    public void HideHelicopterCam()
    {
        camIndex = 0;

        if (helicopterCam.gameObject.activeSelf)
        {
            helicopterCam.gameObject.SetActive(false);
        }
    }
    // Update is called once per frame

    void Update()
    {
        if (player == null)
        {

            // The player is found lazily, and the method returns on that frame, so flight input
            // starts on the next frame.
            player = PlayerRolesMaster.Ins.localPlayer;
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            return;
        }

        if (mirrorPlayer == null)
        {

            return;
        }
        if(mirrorPlayer.isOtherInterac)
        {
            return;
        }
        if(!mirrorPlayer.isCanCtrlUser)
        {
            return;
        }
        if(mirrorPlayer.isFreedomCamMode)
        {
            return;
        }
        if (mirrorPlayer.isLookAtHelicopter) {
            return;
        }

        // Driving happens only while this component's parent is the local player's transform.
        if (transform.parent != player) {
            return;
        }
       
        // Instead of switching cameras, Camera.main copies helicopterCam's position and angles
        // every frame while the onboard camera is active.
        if (helicopterCam.gameObject.activeSelf) {

            Camera.main.transform.position = helicopterCam.transform.position;
            Camera.main.transform.eulerAngles = helicopterCam.transform.eulerAngles;
        }
		// The view key is read before the isActive check, so views still cycle while flight input
		// is off.
		if( Input.GetKeyDown( KeyCode.C ) )
		{
            ChangeHelicopterView();
        }
        if (!isActive)
        {
            return;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            // Q and E change speed at 30 units per second, clamped to [minSpeed, maxSpeed]; at 60
            // fps one frame changes it by 0.5.
            airplaneSpeed -= Time.deltaTime * 30;
            airplaneSpeed = Mathf.Clamp(airplaneSpeed, minSpeed, maxSpeed);
        }
        if (Input.GetKey(KeyCode.E))
        {
            airplaneSpeed += Time.deltaTime * 30;
            airplaneSpeed = Mathf.Clamp(airplaneSpeed, minSpeed, maxSpeed);
        }
        applayForwardMovement();
        handleRotatoin();
        handleBoost();
    }
    void FixedUpdate() {
        if (player == null)
        {
            return;
        }       
        if (mirrorPlayer == null)
        {
            return;
        }
        if (mirrorPlayer.isFreedomCamMode)
        {
            return;
        }
        if (mirrorPlayer.isLookAtHelicopter)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so this counts physics
            // time.
            lookAtTime += Time.deltaTime;
            if (lookAtTime > maxLookAtTime)
            {
                Camera.main.transform.LookAt(transform.position);
                Camera.main.transform.RotateAround(transform.position, -Vector3.up, oneSecondRotateAngle * Time.deltaTime);
                // The orbit lasts 180 / 60 - 0.5 = 2.5 seconds past maxLookAtTime, which is about
                // 150 degrees at 60 degrees per second.
                if (lookAtTime - maxLookAtTime >= 180 / oneSecondRotateAngle - 0.5f)
                {
                    lookAtTime = 0f;
                    mirrorPlayer.CmdPlayDriveHelicopterAnim();
                    // The camera goal is 10 units behind the craft and 2 units above it. The
                    // look-at tween and the move tween both run for 2 seconds.
                    Vector3 pos = transform.position + transform.forward * -10f + Vector3.up * 2f;
                    tweenLookAt = Camera.main.transform.DODynamicLookAt(transform.position + Vector3.up * 2.5f, 2f);//先旋转
                    tweenMove = Camera.main.transform.DOMove(pos, 2).OnComplete(() =>
                    {
                        // The flag is cleared locally and through the command, so the look-at
                        // branch stops before the next step.
                        mirrorPlayer.NetworkisLookAtHelicopter = false;
                        mirrorPlayer.CmdSetLookAtHelicopterBool(false);
                        CamFollowPlayer camFollowPlayer = Camera.main.GetComponent<CamFollowPlayer>();
                        camFollowPlayer.target = transform;
                        camFollowPlayer.height = 2;
                        camFollowPlayer.offsetPos = Vector3.up * 2.5f;
                        camFollowPlayer.enabled = true;

 
                        // The player's drone components are turned off and DroneCamera drops its
                        // drone, which leaves CamFollowPlayer as the only camera driver.
                        player.GetComponent<DroneMovement>().enabled = false;
                        player.GetComponent<DronePropelers>().enabled = false;
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = false;
                        Camera.main.GetComponent<DroneCamera>().ourDrone =null;



                    });//再移动
                }
            }
            // While the look-at sequence is active, nothing else runs in FixedUpdate.
            return;
        }



    }

    public void ChangeHelicopterView()
    {
        // Each call advances the index: 1 gives the first onboard pose, 2 the second, and 3 wraps
        // back to 0 and re-enables the follow camera.
        camIndex++;
        if (camIndex == 1)
        {
            helicopterCam.transform.localPosition = new Vector3(-0.14f,0.09f,2.69f);
            helicopterCam.transform.localEulerAngles = Vector3.zero;
            if (!helicopterCam.gameObject.activeSelf)
            {
                helicopterCam.gameObject.SetActive(true);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if(camIndex == 2)
        {
            helicopterCam.transform.localPosition = new Vector3(0f, 0.2f, 3.579f);
            helicopterCam.transform.localEulerAngles = new Vector3(10f,0f,0f);
            if (!helicopterCam.gameObject.activeSelf)
            {
                helicopterCam.gameObject.SetActive(true);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        }
        if (camIndex > 2)
        {
            camIndex = 0;

            if (helicopterCam.gameObject.activeSelf)
            {
                helicopterCam.gameObject.SetActive(false);
            }
            Camera.main.GetComponent<CamFollowPlayer>().enabled = true;
        }
    }

    void applayForwardMovement()
    {
        // Boost is added only while airplaneSpeed is above 0; for example, speed 40 with boost 20
        // moves 60 units per second along the parent's forward.
        transform.parent.position += transform.parent.forward * (airplaneSpeed + (airplaneSpeed > 0 ? boostValue : 0)) * Time.deltaTime;
    }

    void handleRotatoin()
    {
        float yawInput = 0f;
        float pitchInput = 0f;
       
        yawInput = Input.GetAxis("Horizontal");
        pitchInput = -Input.GetAxis("Vertical");

        pitch += pitchInput * rotateSpeed * Time.deltaTime;
        yaw += yawInput * rotateSpeed * Time.deltaTime;

        // Roll grows by the raw axis value each frame, not scaled by time, and is then clamped to
        // the roll limits.
        roll += (yawInput);

        if (yawInput == 0)
        {
            float rollResetValue = resetRotationSpeed * Time.deltaTime;

            // With no yaw input, roll eases toward 0 by at most rollResetValue without passing it;
            // for example, roll 3 with a step of 1.6 becomes 1.4.
            roll = roll > 0 ?
                roll - Mathf.Min(roll, rollResetValue)
                : roll + Mathf.Min(-roll, rollResetValue);
        }

        roll = Mathf.Clamp(roll, minRollAngle, maxRollAngle);

        pitch = Mathf.Clamp(pitch, minPitchAngle, maxPitchAngle);
        Quaternion localDestiantionQuaternion = Quaternion.Euler(new Vector3(pitch, yaw, -roll));

        // With resetRotationSpeed 100 at 60 fps, the factor is about 1.6; Quaternion.Slerp clamps
        // that to 1, so the parent takes the target rotation at once.
        transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, localDestiantionQuaternion, Time.deltaTime * resetRotationSpeed);
    }

    void handleBoost()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // The cap is half of maxSpeed; with maxSpeed 100, boost reaches 50 after 5 frames of
            // Shift.
            boostValue = Mathf.Clamp(boostValue + 10, 0, maxSpeed * 0.5f);
        }
        else
        {
            boostValue = Mathf.Max(0, boostValue - 10);
        }
    }
    /// <summary>
    /// These values are stored without clamping; airplaneSpeed is only clamped the next time Q or E
    /// is pressed.
    /// </summary>
    public void setSpeedValues(float airplaneSpeed, float minSpeed, float maxSpeed)
    {
        this.airplaneSpeed = airplaneSpeed;
        this.minSpeed = minSpeed;
        this.maxSpeed = maxSpeed;
    }

    private void OnDisable()
    {
        // This resets the follow camera, the look-at flag, the timer and the tweens, so a later
        // enable starts clean.
        Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
        mirrorPlayer.NetworkisLookAtHelicopter = false;
        mirrorPlayer.CmdSetLookAtHelicopterBool(false);
        lookAtTime = 0f;
        if(tweenMove !=null)
        {
            tweenMove.Kill();
        }
        if(tweenLookAt!=null)
        {
            tweenLookAt.Kill();
        }
        if(tweenRotate != null)
        {
            tweenRotate.Kill();
        }


    }
}
