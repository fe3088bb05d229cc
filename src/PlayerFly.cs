/*
 * Flies a character by moving the target transform from camera-relative input, while this
 * transform, the body model, banks into turns and is eased back into place. Update needs the
 * parent's MirrorPlayer and an animator, which SetTargetAndAnim also supplies along with target.
 * On remote copies, Update only clamps the body's local height and yaw. For the local player,
 * target begins moving after maxStartMovetime seconds of input, and each frame with input sends
 * the clamped input size through CmdPlaySuperheroFlyAnim. Q and E set hoverAltitude, and target's
 * height eases toward it. OnEnable and OnDisable show and hide the cape, its colliders and the
 * wind zone.
 */
using System;
using DG.Tweening;
using Mirror;
using UnityEngine;

public class PlayerFly :MonoBehaviour
{
    public float moveSpeed = 20f;
    public float rotateSpeed = 10f;
    public float smoothTime = 0.5f;
    public Animator animator;
    public Transform target;
    public float hoverAltitudeRate = 50f;
    public float hoverAltitude = -23.01014f;
    public float minHoverAltitude = 0.5f;
    public float maxHoverAltitude = 1000;
    float vRate, hRate;
    Vector3 direction;
    float moveRate = 1.0f;
    /// <summary>
    /// Holding Shift divides input by this scale, so a full axis value of 1 becomes about 1.67.
    /// </summary>
    float m_walkScale = 0.6f;
    Vector3 m_currentDirection = Vector3.zero;
    float m_interpolation = 15f;
    /// <summary>
    /// Smoothed copies of the vertical and horizontal input, which Update moves toward the raw axes
    /// each frame.
    /// </summary>
    float m_currentV, m_currentH;
    public float m_moveSpeed = 150;
    public bool isNeedSlerpMove = true;

    [Header("飞行身体倾斜设置")]
    public float maxTiltAngle = 50f; // 最大倾斜角度
    public float tiltSmoothSpeed = 8f; // 倾斜平滑速度
    public float tiltDamp = 0.7f; // 倾斜阻尼系数，控制倾斜的响应程度

    /// <summary>
    /// Seconds of continuous input needed before target starts to move.
    /// </summary>
    float maxStartMovetime = 0.4f;
  
    Tween tweenBodyMove;
    Tween tweenBodyRotate;
    float currentTilt; // 当前倾斜角度

    public GameObject capeObj;
    public GameObject magicaWindZoneObj;
    public MagicaCloth2.MagicaCapsuleCollider[] magicaCapsuleColliders;
    public Transform player;
    public MirrorPlayer mirrorPlayer;
    private void Start()
    {
        Time.timeScale = 1;
        currentTilt = 0;
    }
    private void OnEnable()
    {
        currentTilt = 0;
        WhetherShowCape(true);
        ThirdPersonCamera.CameraController cameraController = Camera.main.GetComponent<ThirdPersonCamera.CameraController>();
        // Camera distance is reset on each enable to the mediumDistance of a newly constructed
        // FreeForm.
        ThirdPersonCamera.FreeForm free = new ThirdPersonCamera.FreeForm();
        ThirdPersonCamera.FreeForm freeForm= Camera.main.GetComponent<ThirdPersonCamera.FreeForm>();
        cameraController.desiredDistance = free.mediumDistance;
    }

    public void WhetherShowCape(bool isShow)
    {
        capeObj.SetActive(isShow);
        if (magicaCapsuleColliders.Length > 0)
        {
            for (int i = 0; i < magicaCapsuleColliders.Length; i++)
            {
                magicaCapsuleColliders[i].gameObject.SetActive(isShow);
            }
        }
    }

    public void SetTargetAndAnim(Transform target, Animator animator)
    {
        this.target = target;
        this.animator = animator;
    }
    void Update()
    {
        if (player == null)
        {
            // The player is the parent transform; the method returns on that frame, so flying
            // starts on the next frame.
            player = transform.parent;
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
        if (animator == null)
        {
            return;
        }
        if (mirrorPlayer.isFreedomCamMode)
        {

            return;
        }
        
        if (!mirrorPlayer.isLocalPlayer)
        {
            // Remote copies hold the body at the parent's origin, keeping only a local height
            // within ±0.06 and a yaw within ±3 degrees.
            float tmpY = transform.localPosition.y;
            float tmpAngle = transform.localEulerAngles.y;
            tmpY = Math.Clamp(tmpY, -0.06f, 0.06f);
            tmpAngle = Math.Clamp(tmpAngle, -3f, 3f);
            transform.localPosition = new Vector3(0, tmpY, 0);
            transform.localEulerAngles = new Vector3(0,tmpAngle,0);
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
        hRate = Input.GetAxis("Horizontal");
        vRate = Input.GetAxis("Vertical");
        vRate *= moveRate;
        hRate *= moveRate;
        if (Input.GetKey(KeyCode.LeftShift))
        {
            vRate = vRate / m_walkScale;
            hRate = hRate / m_walkScale;
        }
        //世界相对相机方向变量
        Transform cam = Camera.main.transform;
        // With a rate of 15 at 60 fps, each frame moves the smoothed value a quarter of the way
        // toward the raw input.
        m_currentV = Mathf.Lerp(m_currentV, vRate, Time.deltaTime * m_interpolation);//插值
        m_currentH = Mathf.Lerp(m_currentH, hRate, Time.deltaTime * m_interpolation);

        //移动方向以世界方向为基准（绝对方向，即键盘输入方向），方向根据相机方向（绝对方向）生成
        direction = cam.forward * m_currentV + cam.right * m_currentH;
        // The direction is flattened onto the ground plane and then rescaled to its length before
        // flattening, so a steep camera pitch does not slow movement.
        float magnitude = direction.magnitude;
        direction.y = 0;
        direction = direction.normalized * magnitude;
        float targetTilt = 0f;
        // Banking happens only on diagonal input, when both smoothed axes are above 0.05.
        bool isDiagonalMovement = Mathf.Abs(m_currentH) > 0.05f && Mathf.Abs(m_currentV) > 0.05f;
        if (direction.magnitude > 0.01f && isDiagonalMovement)
        {

            // 简单判断前后移动对倾斜影响的方向，这里假设如果直行方向向量和角色朝向向量点积大于等于 0 是顺观察者方向，反之为逆
            float dotProduct = Vector3.Dot(m_currentDirection, cam.forward);
            // 使用阻尼系数调整倾斜角度
            float tiltDirection = dotProduct >= 0 ? 1 : -1;
            // For example, full right input with maxTiltAngle 50 and tiltDamp 0.7 gives -35
            // degrees, or +35 when the travel direction faces away from the camera.
            targetTilt = -m_currentH * maxTiltAngle * tiltDamp * tiltDirection; // 根据逆顺左右摇摆方向反转倾斜方向
        }

        // Without diagonal input the target tilt is 0, and the body levels out at twice the
        // smoothing speed.
        float tiltSpeed = isDiagonalMovement ? tiltSmoothSpeed : tiltSmoothSpeed * 2;
        // 平滑倾斜角度过渡
        currentTilt = Mathf.Lerp(currentTilt, targetTilt, Time.deltaTime * tiltSpeed);

        // 应用倾斜旋转到角色模型
        Vector3 localEulerAngles = transform.localEulerAngles;
        localEulerAngles.z = currentTilt;
        transform.localEulerAngles = localEulerAngles;
        if (direction!= Vector3.zero)
        {
            // Target turns gradually toward the input direction and faces along the smoothed
            // heading.
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);
            target.transform.rotation = Quaternion.LookRotation(m_currentDirection);
            // This timer is reset only when the input size drops below 0.1, so short pauses inside
            // that range keep it running.
            currStartMoveTime += Time.deltaTime;
            if (currStartMoveTime >= maxStartMovetime)
            {
                // At full input target moves 150 × 0.4 = 60 units per second. New 0.1-second
                // tweens pull the body to the origin, pitched -15 degrees with the current tilt.
                target.transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime*0.4f;
                tweenBodyMove = transform.DOLocalMove(Vector3.zero, 0.1f);
                tweenBodyRotate = transform.DOLocalRotate(new Vector3(-15, 0, currentTilt), 0.1f);
                magicaWindZoneObj.SetActive(true);
            }
            float currDirecMag = Mathf.Abs(direction.magnitude);
            // When input is nearly gone, this restarts the start timer, turns root motion back on,
            // eases the body to a clamped rest pose over 0.5 seconds, and hides the wind zone.
            if (currDirecMag < 0.1f)
            {
                currStartMoveTime = 0f;
                animator.applyRootMotion = true;
                //设置旋转和位移角度动作一段求自然融合的表现，使用if 判断，DOrot相关的操作
                float tmpY = transform.localPosition.y;
                float tmpAngle = transform.localEulerAngles.y;
                tmpY = Math.Clamp(tmpY, -0.06f, 0.06f);
                tmpAngle = Math.Clamp(tmpAngle, -3f, 3f);
                tweenBodyMove = transform.DOLocalMove(new Vector3(0, tmpY, 0), 0.5f);
                tweenBodyRotate = transform.DOLocalRotate(new Vector3(0, tmpAngle, 0), 0.5f);

                magicaWindZoneObj.SetActive(false);
            }
            if (currDirecMag >= 0.1f)
            {
                animator.applyRootMotion = false;
            }

            // Shift can push the input size above 1, so it is capped at 1 before it is sent to the
            // animation command.
            if (currDirecMag >= 1f)
            {
                currDirecMag = 1;
            }

            mirrorPlayer.CmdPlaySuperheroFlyAnim(currDirecMag);
        }
        else
        {
            // With no input, the tilt decays 2.5 times faster; this value is written to the body
            // on the next frame.
            currentTilt = Mathf.Lerp(currentTilt, 0f, Time.deltaTime * tiltSmoothSpeed*2.5f);
            
        }


        if (Input.GetKey(KeyCode.Q))
        {
            // Q aims 0.11 × 50 = 5.5 units below target's current height. If a downward ray within
            // 500 units finds ground no more than minHoverAltitude below target, the goal becomes
            // ground plus minHoverAltitude.
            hoverAltitude = target.transform.position.y;
            hoverAltitude -= 0.11f * hoverAltitudeRate;
            RaycastHit hit;
            if (Physics.Raycast(target.transform.position, -Vector3.up, out hit, 500))
            {
                if (target.transform.position.y - hit.point.y <= minHoverAltitude)
                {
                    hoverAltitude = hit.point.y + minHoverAltitude;
                }
            }
        }
        if (Input.GetKey(KeyCode.E))
        {
            // E aims 5.5 units above target's current height. If the ground found by the ray is at
            // least maxHoverAltitude below, the goal becomes ground plus maxHoverAltitude.
            hoverAltitude = target.transform.position.y;
            hoverAltitude += 0.11f * hoverAltitudeRate;
            RaycastHit hit;
            if (Physics.Raycast(target.transform.position, -Vector3.up, out hit, 500))
            {
                if (target.transform.position.y - hit.point.y >= maxHoverAltitude)
                {
                    hoverAltitude = hit.point.y + maxHoverAltitude;
                }
            }
        }
        // Only height differs between the two points, so target eases toward hoverAltitude at a
        // rate of 5 per second. Without Q or E, it keeps being pulled to the last stored altitude.
        if (isNeedSlerpMove)
        {
            target.transform.position = Vector3.Slerp(target.transform.position, new Vector3(target.transform.position.x, hoverAltitude, target.transform.position.z), Time.deltaTime * 5);
        }
        else
        {
            target.transform.position = new Vector3(target.transform.position.x, hoverAltitude, target.transform.position.z);
        }
    }
    /// <summary>
    /// Accumulates while there is input and is compared against maxStartMovetime.
    /// </summary>
    float currStartMoveTime;
    private void OnDisable()
    {
        // Hides the cape, its colliders and the wind zone.
        WhetherShowCape(false);
        magicaWindZoneObj.SetActive(false);
        
    }
}
