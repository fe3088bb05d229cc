/*
 * Flies this component's parent transform as a jet for the local player. It uses the same speed,
 * forward-movement, steering and boost steps as the helicopter driver, but it has no camera views
 * or look-at sequence. Update checks isActive before anything else, then lazily finds the local
 * player and its MirrorPlayer and checks the MirrorPlayer flags and that the parent is the player.
 * After the flight steps, BodyShake gives bodyObj a short rotation shake every 20 to 30 seconds of
 * active flight.
 */
using System.Security.Cryptography.X509Certificates;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DriveWarjet : MonoBehaviour
{

    public bool isActive;
    public float maxSpeed = 100f;
    public float airplaneSpeed;
    public float speedAcceleration = 3f;
    public float rotateSpeed = 20f;
    public float minSpeed;
    /// <summary>
    /// Added to speed only while airplaneSpeed is above 0; it steps by 10 per frame up to half of
    /// maxSpeed.
    /// </summary>
    float boostValue=0;
    public float yaw, pitch, roll;
    public float minRollAngle = -45f, maxRollAngle = 45;
    public float minPitchAngle = -45f, maxPitchAngle = 45;
    public float resetRotationSpeed = 100f;
    //身体抖动
    public GameObject bodyObj;
    /// <summary>
    /// Seconds since the last shake. The first shake waits 20 seconds, and later gaps are chosen at
    /// random.
    /// </summary>
    float currShakeTimeInterval;
    float maxShakeTimeInterval = 20;
    Tween tweenShake;

    Transform player;
    MirrorPlayer mirrorPlayer;




    private void OnEnable()
    {
        isActive = true;

        Quaternion originAngle = transform.parent.localRotation;
        yaw = originAngle.eulerAngles.y;
    }
    // Update is called once per frame

    void Update()
    {
        if (!isActive)
        {
            // When the jet is inactive, the shake timer restarts, so a shake needs a full interval
            // of active flight.
            currShakeTimeInterval = 0;

            return;
        }
        if (player==null) {

            player = PlayerRolesMaster.Ins.localPlayer;
             if(player.GetComponent<MirrorPlayer>()!=null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
            return;
        }

        if (mirrorPlayer == null)
        {

            return;
        }
        if (mirrorPlayer.isOtherInterac)
        {
            return;
        }
        if (!mirrorPlayer.isCanCtrlUser)
        {
            return;
        }
        if (mirrorPlayer.isFreedomCamMode)
        {
            return;
        }
        // Driving only happens while the parent is the local player's transform.
        if (transform.parent != player)
        {
            return;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            airplaneSpeed -= Time.deltaTime * 30;
            // Speed changes 30 units per second while Q or E is held, clamped to [minSpeed,
            // maxSpeed].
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

        //身体抖动功能
        BodyShake();

    }
    //身体抖动功能
    void BodyShake() {
        if(bodyObj == null)
        {
            return;
        }
        currShakeTimeInterval += Time.deltaTime;
        if(currShakeTimeInterval >= maxShakeTimeInterval)
        {
            // Random.Range with int arguments excludes the upper bound, so the next gap is a whole
            // number from 20 to 29 seconds.
            maxShakeTimeInterval = Random.Range(20, 30);
            // The shake lasts 3 seconds, up to 5 degrees about z, with vibrato 10 and randomness
            // 90.
            tweenShake = bodyObj.transform.DOShakeRotation(3, new Vector3(0, 0, 5), 10, 90);
            currShakeTimeInterval = 0f;
        }
    }



    void applayForwardMovement()
    {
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

        // Roll adds the raw axis value per frame and decays toward 0 when there is no yaw input;
        // the clamp then keeps it within the roll limits.
        roll += (yawInput);

        if (yawInput == 0)
        {
            float rollResetValue = resetRotationSpeed * Time.deltaTime;

            roll = roll > 0 ?
                roll - Mathf.Min(roll, rollResetValue)
                : roll + Mathf.Min(-roll, rollResetValue);
        }

        roll = Mathf.Clamp(roll, minRollAngle, maxRollAngle);

        pitch = Mathf.Clamp(pitch, minPitchAngle, maxPitchAngle);
        Quaternion localDestiantionQuaternion = Quaternion.Euler(new Vector3(pitch, yaw, -roll));

        // The Slerp factor is usually above 1 at common frame rates, and Quaternion.Slerp clamps
        // it, so the rotation lands on its target.
        transform.parent.rotation = Quaternion.Slerp(transform.parent.rotation, localDestiantionQuaternion, Time.deltaTime * resetRotationSpeed);
    }

    void handleBoost()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            boostValue = Mathf.Clamp(boostValue + 10, 0, maxSpeed * 0.5f);
        }
        else
        {
            boostValue = Mathf.Max(0, boostValue - 10);
        }
    }
    /// <summary>
    /// The values are stored as given; airplaneSpeed is only clamped again when Q or E changes it.
    /// </summary>
    public void setSpeedValues(float airplaneSpeed, float minSpeed, float maxSpeed)
    {
        this.airplaneSpeed = airplaneSpeed;
        this.minSpeed = minSpeed;
        this.maxSpeed = maxSpeed;
    }
    private void OnDisable()
    {

        // Only the follow camera is switched off here; any running shake tween keeps going.
        Camera.main.GetComponent<CamFollowPlayer>().enabled = false;
    }
}
