/*
 * Flies a dragon through a CharacterController from keyboard input. Each frame, Update calls
 * DragonFlyControl, which adjusts a scalar speed from the throttle keys and derives a turning rate
 * that falls as speed rises. It then turns yaw and pitch keys into small Euler offsets,
 * auto-levels the pitch when no climb or dive is held, and moves along the new forward direction.
 * Collisions reported by the controller bleed off speed according to the impact angle.
 * CameraControl orbits a camera around a target and pulls it in when geometry blocks the view.
 */
using UnityEngine;
using static UnityEngine.Object;

/// <summary>
/// DragonFlyControl branches only on HalfFree. With Free or CS, it leaves canControlCamera and
/// targetDistance unchanged.
/// </summary>
public enum DragonCameraType
{
    /// <summary>
    /// 自由视角
    /// </summary>
    Free,
    /// <summary>
    /// 半自由视角
    /// </summary>
    HalfFree,
    /// <summary>
    /// CS视角
    /// </summary>
    CS
}
public class DriveDragonManager_Elvinix : MonoBehaviour
{


    [Header("飞龙本身")]
    public Transform player;
    [Header("玩家运动组件")]
    public CharacterController playerMovement;
    [Header("飞龙动画控制器")]
    public Animator anim;
    [Header("相机矩阵组件")]
    public Transform cameraTrans;
    [Header("相机观察对象")]
    public Transform target;
    [Header("飞龙相机操作模式")]
    public DragonCameraType dragonCameraType = DragonCameraType.HalfFree;
    [Header("镜头水平移动速度")]
    public float xSpeed = 200.0f;
    [Header("镜头垂直移动速度")]
    public float ySpeed = 200.0f;
    [Header("镜头垂直移动最小视野")]
    public float yMinLimit = -50f;
    [Header("镜头垂直移动最大视野")]
    public float yMaxLimit = 50f;
    [Header("当前相机与人物的真实距离")]
    public float distance = 10.0f;
    [Header("当前相机与人物的目标距离")]
    public float targetDistance = 10.0f;
    [Header("全身观察视角距离")]
    public float godPerspective = 10.0f;
    [Header("越肩观察视角距离")]
    public float overTheShoulderPerspective = 10.0f;
    [Header("观察视角切换插值速度")]
    public float perspectiveDamping = 5.0f;
    [Header("飞龙普通飞行加速度")]
    public float flyAcceleration = 30f;
    [Header("飞龙冲刺飞行加速度")]
    public float superFlyAcceleration = 45f;
    [Header("飞龙最大飞行速度")]
    public float maxFlySpeed = 60f;
    [Header("飞龙最大冲刺飞行速度")]
    public float maxSuperFlySpeed = 100f;
    [Header("空气阻力")]
    public float airResistance = 10f;
    [Header("最大转弯速度")]
    public float maxTurningSpeed = 30f;
    [Header("最小转弯速度")]
    public float minTurningSpeed = 10f;
    [Header("相机当前是否可控")]
    public bool canControlCamera = false;
    [Space(40f)]
    [Header("当前飞龙速度")]
    public float speed = 0f;
    [Header("当前转弯速度")]
    public float turningSpeed;
    [Space(40f)]
    [Header("飞龙加速键")]
    public KeyCode accelerateKey = KeyCode.W;
    [Header("飞龙冲刺加速键")]
    public KeyCode superAccelerateKey = KeyCode.Space;
    [Header("飞龙减速键")]
    public KeyCode decelerationKey = KeyCode.S;
    [Header("飞龙左转键")]
    public KeyCode turnLeftKey = KeyCode.A;
    [Header("飞龙右转键")]
    public KeyCode turnRightKey = KeyCode.D;
    [Header("飞龙爬升键")]
    public KeyCode climbingKey = KeyCode.E;
    [Header("飞龙俯冲键")]
    public KeyCode subductionKey = KeyCode.Q;


    public float bankRotationAngle = 33f;

    public float bankRotationSpeed = 0.2f;

    private float horizontal;
    private float vertical;

    private float x_Dragon;
    private float y_Dragon;

    private Vector3 flyDir;

    /// <summary>
    /// True while the climb or dive key is held. When false, the auto-levelling step in
    /// DragonFlyControl takes over pitch.
    /// </summary>
    private bool UpOrDown;

    public float bankRotationAcceleration;

    private float x_Camera;
    private float y_Camera;

    private RaycastHit hitInfo;

    void Start()
    {
        // Camera.main requires a camera tagged MainCamera; without one, reading .transform throws.
        Init(Camera.main.transform);
    }
    void OnEnable()
    {
        // Resets the orbit to yaw 0 and pitch 30 on every enable. It snaps distance to
        // godPerspective so that no zoom transition plays.
        AutoReset();
    }
    private void OnDisable()
    {
        // Restores a visible, unlocked cursor whenever the component is disabled.
        Cursor.visible = true;
        Cursor.lockState = CursorLockMode.None;
    }

    public void Init(Transform cameraTrans_P)
    {
        cameraTrans = cameraTrans_P;
    }

    private void AutoReset()
    {
        canControlCamera = true;
        targetDistance = godPerspective;
        distance = targetDistance;
        x_Camera = 0;
        y_Camera = 30;
    }

    void Update()
    {
        DragonFlyControl();
    }

    void FixedUpdate()
    {

    }

    void LateUpdate()
    {

    }

    /// <summary>
    /// CharacterController.Move raises this callback on contact. The angle is measured between the
    /// dragon's forward direction and the direction to the contact point. Below 50 degrees the
    /// dragon stops dead. From 50 to 90 degrees, deceleration falls linearly from
    /// superFlyAcceleration to 10 percent of it: with 45, a hit at 70 degrees removes 45 - 40.5*0.5
    /// = 24.75 units per second. Contacts at 90 degrees or more take only flyAcceleration*0.1.
    /// Speed is not clamped here, so it can fall below zero.
    /// </summary>
    private void OnControllerColliderHit(ControllerColliderHit hit)
    {
        float hitAngle = Vector3.Angle(player.forward, hit.point - player.position);
        if (hitAngle < 50)
        {
            speed = 0f;
        }
        else if (hitAngle >= 50 && hitAngle < 90)
        {
            speed -= (superFlyAcceleration - (superFlyAcceleration - superFlyAcceleration * 0.1f) * ((hitAngle - 50f) / 40f)) * Time.deltaTime;
        }
        else
        {
            speed -= (flyAcceleration * 0.1f) * Time.deltaTime;
        }
    }

    private void DragonFlyControl()
    {
        x_Dragon = 0f;
        y_Dragon = 0f;

        // Holding the accelerate and sprint keys together sets vertical to 2 and accelerates
        // toward maxSuperFlySpeed. The cap is checked before adding, so speed can overshoot by one
        // frame's step. After a sprint, releasing the sprint key stops acceleration but does not
        // pull speed back under maxFlySpeed.
        if (Input.GetKey(accelerateKey))
        {
            if (Input.GetKey(superAccelerateKey))
            {
                vertical = 2f;
                if (speed < maxSuperFlySpeed)
                {
                    speed += Time.deltaTime * superFlyAcceleration;
                }
            }
            else
            {
                vertical = 1f;
                if (speed < maxFlySpeed)
                {
                    speed += Time.deltaTime * flyAcceleration;
                }
            }
        }
        else if (Input.GetKey(decelerationKey))
        {
            vertical = -1f;
            if (speed > 0)
            {
                speed -= Time.deltaTime * flyAcceleration;
            }
        }
        else
        {
            vertical = 0f;
            if (speed > 0)
            {
                speed -= Time.deltaTime * airResistance;
            }
        }

        // Turning gets slower as speed rises. With the defaults (min 10, max 30, maxFlySpeed 60):
        // speed 0 gives factor 1 and 30 degrees per second; speed 30 gives 0.5 and 20; speed 60 or
        // more floors the factor at 0.05, giving 11. A negative speed pushes the factor above 1
        // and the turn rate above maxTurningSpeed.
        float speedFactor = 1f - (speed / maxFlySpeed);
        if (speedFactor <= 0)
        {
            speedFactor = 0.05f;
        }
        turningSpeed = minTurningSpeed + (maxTurningSpeed - minTurningSpeed) * speedFactor;

        // y_Dragon is this frame's yaw change in degrees. horizontal only drives the animator and
        // the camera mode.
        if (Input.GetKey(turnLeftKey))
        {
            y_Dragon = -turningSpeed * Time.deltaTime;
            horizontal = -1f;
        }
        else if (Input.GetKey(turnRightKey))
        {
            y_Dragon = turningSpeed * Time.deltaTime;
            horizontal = 1f;
        }
        else
        {
            y_Dragon = 0;
            horizontal = 0f;
        }

        float dragonAngle = 0f;
        bool isContinueFly = false;
        // An angle of 90 degrees from world up means level flight. Pitching up requires the angle
        // to exceed 40, which caps the nose at about 50 degrees above the horizon. It also
        // requires positive speed. A negative Euler X pitches the nose up in Unity.
        if (Input.GetKey(climbingKey))
        {
            dragonAngle = Vector3.Angle(Vector3.up, player.forward);

            Debugger.Log("up   elevationAngle==========="+ dragonAngle);
            if (dragonAngle > 40 && speed > 0)
            {
                x_Dragon = -turningSpeed * Time.deltaTime;
            }
            else
            {
                x_Dragon = 0f;
            }
            UpOrDown = true;
        }
        else if (Input.GetKey(subductionKey))
        {
            // This mirrors the climb branch against world down, which caps a dive at about 50
            // degrees below the horizon.
            dragonAngle = Vector3.Angle(Vector3.down, player.forward);
            Debugger.Log("down   elevationAngle===========" + dragonAngle);
            if (dragonAngle > 40 && speed > 0)
            {
                x_Dragon = turningSpeed * Time.deltaTime;
            }
            else
            {
                x_Dragon = 0f;
            }
            UpOrDown = true;
        }
        else
        {
            x_Dragon = 0f;
            UpOrDown = false;
            dragonAngle = 0f;
        }

        // In HalfFree, the camera is freely controllable only when the dragon is idle, and it uses
        // the wide godPerspective distance. Any steering switches it to
        // overTheShoulderPerspective. Mathf.SmoothStep clamps its t to [0,1], so a
        // perspectiveDamping of 1 or more (default 5) jumps straight to the target distance.
        if (dragonCameraType == DragonCameraType.HalfFree)
        {
            if (horizontal == 0 && vertical == 0)
            {
                canControlCamera = true;
                targetDistance = Mathf.SmoothStep(targetDistance, godPerspective, perspectiveDamping);
            }
            else
            {
                canControlCamera = false;
                targetDistance = Mathf.SmoothStep(targetDistance, overTheShoulderPerspective, perspectiveDamping);
            }
        }

        #region 动画
        // These parameter names must exist in the Animator controller. vertical carries 2 while
        // sprinting, so the controller can tell a sprint apart from normal thrust.
        anim.SetFloat("horizontal", horizontal);
        anim.SetFloat("vertical",   vertical);
        anim.SetFloat("speed",      speed);
        #endregion

        // This step runs when no climb or dive key is held, or when the dragon is nearly stopped.
        // It pitches the nose back toward level at half of min plus max turning speed, which is 20
        // degrees per second with the defaults. The 88 to 92 degree dead band marks level enough
        // to flatten the flight direction instead.
        if (!UpOrDown || speed < 0.01f)
        {
            dragonAngle = Vector3.Angle(Vector3.up, player.forward);
            if (dragonAngle > 90 + 2)
            {
                x_Dragon = -0.5f * (minTurningSpeed + maxTurningSpeed) * Time.deltaTime;
            }
            else if (dragonAngle < 90 - 2)
            {
                x_Dragon = 0.5f * (minTurningSpeed + maxTurningSpeed) * Time.deltaTime;
            }
            else
            {
                isContinueFly = true;
            }
        }

        // The pitch and yaw offsets are applied in the dragon's local space and then converted to
        // a world direction.
        flyDir = player.TransformDirection(Quaternion.Euler(x_Dragon, y_Dragon, 0) * Vector3.forward);
        if (isContinueFly)
        {
            // With damping at 1 or more, SmoothStep returns exactly 0. The vertical component is
            // removed, so LookRotation yields a horizontal heading.
            flyDir.y = Mathf.SmoothStep(flyDir.y, 0f, perspectiveDamping);
        }

        Quaternion flyDirRotation = Quaternion.LookRotation(flyDir, player.up);

        // Only pitch and yaw are kept; roll is forced to zero every frame.
        player.rotation = Quaternion.Euler(flyDirRotation.eulerAngles.x, flyDirRotation.eulerAngles.y, 0);
        // speed is signed, so a negative value moves the dragon backwards. Collisions during this
        // move raise OnControllerColliderHit.
        playerMovement.Move(player.forward.normalized * speed * Time.deltaTime);

    }

    /// <summary>
    /// Positions the camera on a sphere around target, using the accumulated yaw and pitch and the
    /// current distance. It returns early and logs each missing reference if either transform is
    /// unset.
    /// </summary>
    private void CameraControl()
    {
        if (cameraTrans == null|| target == null)
        {
            if (cameraTrans == null)
            {
                Debugger.LogError("DriveDragonManager_Elvinix:没有相机在观察飞龙！");
            }
            if (target == null)
            {
                Debugger.LogError("DriveDragonManager_Elvinix:相机没有观察对象！");
            }
            return;
        }

        // Distance starts each call at the target value, so a shortening from an earlier
        // obstruction does not persist.
        distance = targetDistance;

        Vector3 targetDir;
        Quaternion cameraDirRotation;
        Vector3 cameraPosition;
         
        if (canControlCamera)
        {
            // Mouse deltas are scaled by speed and a fixed 0.02 rather than by frame time, so the
            // orbit speed depends on the mouse axis value alone.
            x_Camera += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
            y_Camera -= Input.GetAxis("Mouse Y") * ySpeed * 0.02f;
            y_Camera = ClamAngle(y_Camera, yMinLimit, yMaxLimit);
            targetDir = target.TransformDirection(Quaternion.Euler(y_Camera, x_Camera, 0) * Vector3.forward).normalized;

            cameraDirRotation = Quaternion.LookRotation(targetDir, target.up);
            cameraPosition = target.position  + (-targetDir) * distance;
        }
        else
        {
            // When control is locked, the orbit returns toward yaw 0 and pitch 28. As with
            // distance, damping of 1 or more makes this an immediate snap.
            x_Camera = Mathf.SmoothStep(x_Camera, 0, perspectiveDamping);
            y_Camera = Mathf.SmoothStep(y_Camera, 28, perspectiveDamping);
            targetDir = target.TransformDirection(Quaternion.Euler(y_Camera, x_Camera, 0) * Vector3.forward).normalized;
            cameraDirRotation = Quaternion.LookRotation(targetDir, target.up);
            cameraPosition = target.position + (-targetDir) * distance;
        }

        // The ray is cast from the target toward the intended camera position, up to
        // targetDistance. On a hit, the camera is placed 0.01 short of the hit point so that it
        // stays in front of the blocking surface.
        if (Physics.Raycast(target.position, cameraPosition - (target.position), out hitInfo, targetDistance))
        {
            distance = Vector3.Distance(hitInfo.point, target.position) - 0.01f;
            cameraPosition = target.position + (-targetDir) * distance;
        }

        cameraTrans.rotation = cameraDirRotation;
        cameraTrans.position = cameraPosition;
    }


    /// <summary>
    /// Wraps the angle by a single 360-degree step, then clamps it. For example, 370 becomes 10,
    /// which stays 10 within the range -50 to 50. An input of -400 becomes -40.
    /// </summary>
    private float ClamAngle(float angle, float min, float max)
    {
        if (angle < -360)
        {
            angle += 360;
        }
        if (angle > 360)
        {
            angle -= 360;
        }

        return Mathf.Clamp(angle, min, max);
    }
}
