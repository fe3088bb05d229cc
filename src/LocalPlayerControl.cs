/*
 * Moves and animates a player avatar, either from the local keyboard (FixedUpdate →
 * TankUpdate/DirectUpdate) or from commands passed in through CustomUpdate, which also snaps
 * remote players to a received "x:y:z" position. Both paths smooth the input axes with Lerp, move
 * the transform directly and drive Animator parameters, then call JumpingAndLanding. That method
 * reads m_isGrounded, which the collision callbacks keep up to date through the m_collisions list.
 * Update latches the jump key, lets movement keys stand the player up from a seat, and turns a
 * left double-click into either sitting on a "Sit"-tagged object or a teleport. A teleport drops a
 * probe object, which FixedUpdate checks after 0.5 s before IEDelayMoveToTargetPos moves the
 * player and tweens the camera. The static LocalData flags isOtherInterac and isCanCtrlUser gate
 * all local input, and trigger callbacks open and close UI panels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Battlehub.RTSaveLoad2.Interface;
using Battlehub.UIControls;
using Battlehub.Utils;
using System.Linq;
using System;
using MS;
using DG.Tweening;
using Photon.Pun;
using UnityEngine.UI;
using YooAsset;
using RuntimeHandle;

/// <summary>
/// 玩家控制脚本
/// </summary>
public class LocalPlayerControl : MonoBehaviour
{
    /// <summary>
    /// Chooses which update pair FixedUpdate and CustomUpdate dispatch to; m_controlMode starts as
    /// Direct and nothing in this class assigns it again, so the Tank branches only run if that
    /// value is changed.
    /// </summary>
    private enum ControlMode
    {
        Tank,
        Direct
    }

    /// <summary>
    /// Expected to be assigned in the Inspector; only CustomUpdate falls back to GetComponent when
    /// it is null, the other paths use it directly.
    /// </summary>
    public Animator m_animator;
    /// <summary>
    /// Replaced by GetComponent in Awake, and looked up again in Update and CustomUpdate if it is
    /// still null.
    /// </summary>
    public Rigidbody m_rigidBody;

    public float m_moveSpeed = 3f;            // 移动速度
    public float m_turnSpeed = 120f;            // 旋转速度
    /// <summary>
    /// Impulse strength passed to AddForce in JumpingAndLanding; in the WATER scene it is
    /// multiplied by 1.5, giving 6 with the default.
    /// </summary>
    public float m_jumpForce = 4.0f;            // 向上跳起的速度

    private ControlMode m_controlMode = ControlMode.Direct;

    /// <summary>
    /// Smoothed vertical axis; it chases the raw input through Lerp and is zeroed when the player
    /// stands up from a seat.
    /// </summary>
    private float m_currentV = 0f;    // 当前前进速度
    private float m_currentH = 0f;    // 当前转向角度

    /// <summary>
    /// Lerp factor is Time.deltaTime * 15; with a 0.02 s physics step that is 0.3, so each step
    /// closes 30% of the gap between the current and the requested value.
    /// </summary>
    private float m_interpolation = 15f;    // 插值率

    /// <summary>
    /// Multiplies the axes when walking in TankUpdate and DirectUpdateNew, but keyboard
    /// DirectUpdate divides by it when LeftShift is held, so there the speed becomes 1/0.6 ≈ 1.67
    /// times larger.
    /// </summary>
    private float m_walkScale = 0.6f;                  // 行走速度缩放比例
    /// <summary>
    /// Backward input is scaled harder than forward: full reverse becomes -0.16 when walking and
    /// -0.66 when running.
    /// </summary>
    private float m_backwardsWalkScale = 0.16f;       // 后退行走速度比例
    private float m_backwardRunScale = 0.66f;        // 后退奔跑速度比例

    /// <summary>
    /// Previous step's grounded state; compared with m_isGrounded in JumpingAndLanding to fire the
    /// Land and Jump triggers on transitions, then overwritten after each update step.
    /// </summary>
    private bool m_wasGrounded;             // 上一帧是否在地面上
    /// <summary>
    /// Smoothed horizontal movement vector; its direction sets the facing through LookRotation and
    /// its length scales the movement.
    /// </summary>
    private Vector3 m_currentDirection = Vector3.zero;    // 移动方向

    private float m_jumpTimeStamp = 0f;     // 跳跃时间记录
    /// <summary>
    /// A jump is allowed only when at least 0.25 s of Time.time has passed since m_jumpTimeStamp.
    /// </summary>
    private float m_minJumpInterval = 0.25f;  // 两次跳跃间隔时间
    /// <summary>
    /// Latched by Update or PlayerJump and cleared at the end of each FixedUpdate or CustomUpdate
    /// step, so a press that lands between physics steps is still seen once.
    /// </summary>
    private bool m_jumpInput = false;

    /// <summary>
    /// Written only by the collision callbacks and Reset; read for jumping, for the Grounded
    /// animator bool and for moveRate.
    /// </summary>
    public bool m_isGrounded;               // 是否在地面上

    /// <summary>
    /// Set from the Jump command in CustomUpdate and cleared by Reset.
    /// </summary>
    bool isSpaceKeyInput = false;

    private bool isUserInputStart = false;

    /// <summary>
    /// Reset to true on every DirectUpdateNew call and set false when one of the dance commands is
    /// received.
    /// </summary>
    private bool isExecuteDefault = true;

    /// <summary>
    /// Colliders currently touching the player with an upward-facing contact; m_isGrounded is
    /// cleared only when this list becomes empty.
    /// </summary>
    private List<Collider> m_collisions = new List<Collider>();

    private RuntimeAnimatorController droneController;
    private RuntimeAnimatorController personController;

    /// <summary>
    /// Seat collider object chosen by the sit double-click; standing up reads its SitPointCtrl for
    /// the exit position and then sets this back to null.
    /// </summary>
    [NonSerialized]
    public GameObject currSitPointObj = null;

    /// <summary>
    /// Instantiated by IECreateStandHintObj; Update turns it toward the main camera every frame
    /// while it exists.
    /// </summary>
    [NonSerialized]
    public GameObject standHintObj;

    private GameObject particaleBoiling;

    /// <summary>
    /// Set when the teleport probe is released; FixedUpdate then counts currdropDetectTime up to
    /// maxdropDetectTime (0.5 s) before choosing where to move the player.
    /// </summary>
    private bool isStartDropDetect = false;
    private GameObject dropDetectObj = null;
    private float currdropDetectTime = 0;
    private float maxdropDetectTime = 0.5f;
    /// <summary>
    /// Probe height at release; a fall of more than 0.3 by the timeout makes FixedUpdate use
    /// distIntervalPos instead of the clicked point.
    /// </summary>
    private float startDropDetectHeight = 0;

    /// <summary>
    /// Height above the player that the camera aims at after a teleport: 1.3 units.
    /// </summary>
    private Vector3 lookAtOffset;
    /// <summary>
    /// Helper object with a "Child Point" child. The root is placed on the player and the child on
    /// the camera, then the root is moved to the destination, so the child becomes a camera target
    /// with the same offset from the player as before.
    /// </summary>
    private GameObject toolPointObj;
    private float currRayTimeInterval;

    /// <summary>
    /// Surface point hit by the teleport double-click raycast.
    /// </summary>
    private Vector3 hitPointPos = Vector3.zero;
    /// <summary>
    /// Point distIntervalOffset (2) units back from the hit point toward the player; for a player
    /// at (0,0,10) and a hit at (0,0,0) it is (0,0,2).
    /// </summary>
    private Vector3 distIntervalPos = Vector3.zero;
    private float distIntervalOffset = 2f;
    private Vector3 targetPos = Vector3.zero;

    //判断的时间间隔
    private float timeInterval = 0.2f;
    //允许最大的射线检测时间
    private float maxRayTimeInterval = 1f;

    /// <summary>
    /// Caches the Rigidbody before the physics and update callbacks use it.
    /// </summary>
    private void Awake()
    {
        // 自身的rigidBody组件
        m_rigidBody = GetComponent<Rigidbody>();
    }


    /// <summary>
    /// Runs each time the component is enabled, including when IEDelayMoveToTargetPos re-enables it
    /// after a teleport, so control resumes with no stale contacts or latched jump.
    /// </summary>
    private void OnEnable()
    {
        //在Enable的时候初始化
        Reset();

    }

    /// <summary>
    /// Clears contact tracking and input latches; grounding comes back through OnCollisionStay on
    /// the next physics step if the player is still touching ground.
    /// </summary>
    public void Reset()
    {
        //让碰撞容器清空
        m_collisions.Clear();
        m_isGrounded = false;
        m_jumpInput = false;
        isSpaceKeyInput = false;
        isUserInputStart = false;
        isExecuteDefault = true;
    }

    void Start()
    {
    }

    //进入碰撞
    private void OnCollisionEnter(Collision collision)
    {
        // In the WATER scene only "Groud"-tagged colliders count as ground, and touching one also
        // clears the Drop animator bool and spawns a bubble particle; in every other scene any
        // collider with an upward contact counts.
        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                m_animator.SetBool("Drop", false);

                LoadBubble();

                //检测每个碰撞点  每个碰撞点是否是向上
                foreach (ContactPoint contact in collision.contacts)
                {
                    //进入碰撞的时候，判断是否向上，不向上不算作检测点
                    //此处的物体碰撞法线并非世界坐标系的  而是人物物体的碰撞法线 人向下的时候碰撞到物体法线和世界的法线0度，人物倾斜的时候法线有些倾斜
                    if (Vector3.Dot(contact.normal, Vector3.up) > 0.5f /*Degree值*/)
                    {
                        // 如果碰撞容器没有记录这次碰撞的Collider则添加
                        if (!m_collisions.Contains(collision.collider))
                        {
                            // The Contains check keeps each collider in the list once, so a single
                            // exit or non-upward Stay removes it completely.
                            m_collisions.Add(collision.collider);
                        }
                        // 设置为在地面上
                        m_isGrounded = true;
                    }
                }
            }
        }
        else
        {
            //检测每个碰撞点  每个碰撞点是否是向上
            foreach (ContactPoint contact in collision.contacts)
            {
                //进入碰撞的时候，判断是否向上，不向上不算作检测点
                //此处的物体碰撞法线并非世界坐标系的  而是人物物体的碰撞法线 人向下的时候碰撞到物体法线和世界的法线0度，人物倾斜的时候法线有些倾斜
                if (Vector3.Dot(contact.normal, Vector3.up) > 0.5f /*Degree值*/)
                {
                    // 如果碰撞容器没有记录这次碰撞的Collider则添加
                    if (!m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Add(collision.collider);
                    }
                    // 设置为在地面上
                    m_isGrounded = true;
                }
            }
        }


        // Touching a "Water"-tagged object opens the water-area panel unless the player is flying;
        // OnCollisionExit closes it again.
        if (MathCalc.currPlayerState != "Fly")
        {
            if (collision.gameObject.tag == "Water")
            {
                MS.SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIEnterWaterArea);
            }
        }
    }

    /// <summary>
    /// Spawns the bubble particle at the player's current position; it is called on each new
    /// "Groud" contact in the WATER scene.
    /// </summary>
    private void LoadBubble()
    {
        string assetName = "Particle jiggly bubble boiling mobile";

        AssetMgr.Ins.LoadParticle(assetName, null, this.transform.position, Vector3.one * 0.5f, true, 2f);

    }

    //碰撞停留
    private void OnCollisionStay(Collision collision)
    {
        // Re-checks every physics step while touching, so a collider whose contacts no longer
        // point upward (for example a wall reached after sliding) is dropped from the ground list.
        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                bool isContact = false;
                //遍历碰撞体
                foreach (ContactPoint contact in collision.contacts)
                {
                    // A dot product with up above 0.5 means the contact normal is within 60
                    // degrees of vertical; steeper surfaces do not count as ground.
                    if (Vector3.Dot(contact.normal, Vector3.up) > 0.5f /*Degree值*/)
                    {
                        isContact = true;
                        break;
                    }
                }

                //是否有碰撞 
                if (isContact)
                {
                    m_isGrounded = true;
                    if (!m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Add(collision.collider);
                    }
                }
                else
                {
                    //没有碰撞  就去除碰撞到的体  说明没碰撞到 失去连接

                    if (m_collisions.Contains(collision.collider))
                    {
                        m_collisions.Remove(collision.collider);
                    }
                    //判断是否还有连接体  如果没有直接判断设置为脱离了碰撞
                    if (m_collisions.Count == 0)
                    {
                        // Grounded is cleared only when no other collider is still holding the
                        // player up.
                        m_isGrounded = false;
                    }
                }
            }
        }
        else
        {
            //遍历碰撞体
            bool isContact = false;
            //遍历碰撞体
            foreach (ContactPoint contact in collision.contacts)
            {
                if (Vector3.Dot(contact.normal, Vector3.up) > 0.5f /*Degree值*/)
                {
                    isContact = true;
                    break;
                }
            }

            //是否有碰撞 
            if (isContact)
            {
                m_isGrounded = true;
                if (!m_collisions.Contains(collision.collider))
                {
                    m_collisions.Add(collision.collider);
                }
            }
            else
            {
                //没有碰撞  就去除碰撞到的体  说明没碰撞到 失去连接

                if (m_collisions.Contains(collision.collider))
                {
                    m_collisions.Remove(collision.collider);
                }
                //判断是否还有连接体  如果没有直接判断设置为脱离了碰撞
                if (m_collisions.Count == 0)
                {
                    m_isGrounded = false;
                }
            }
        }
    }

    //退出碰撞
    private void OnCollisionExit(Collision collision)
    {
        // Mirrors OnCollisionEnter: in WATER only "Groud" exits are tracked, elsewhere every exit
        // is.
        if (LocalData.currSceneName == "WATER")
        {
            if (collision.gameObject.tag == "Groud")
            {
                //退出碰撞移除碰撞的体
                if (m_collisions.Contains(collision.collider))
                {
                    m_collisions.Remove(collision.collider);
                }
                //判断是否还有连接体  如果没有直接判断设置为脱离了碰撞
                if (m_collisions.Count == 0)
                {
                    m_isGrounded = false;
                }
            }
        }
        else
        {
            //退出碰撞移除碰撞的体
            if (m_collisions.Contains(collision.collider))
            {
                m_collisions.Remove(collision.collider);
            }
            //判断是否还有连接体  如果没有直接判断设置为脱离了碰撞
            if (m_collisions.Count == 0)
            {
                m_isGrounded = false;
            }
        }

        // Leaving a "Water"-tagged object closes the panel that OnCollisionEnter opened, with the
        // same non-Fly condition.
        if (MathCalc.currPlayerState != "Fly")
        {
            //判断退出的时候碰撞体是水
            if (collision.gameObject.tag == "Water")
            {
                MS.SingletonMono<UIMgr>.Ins.Close(UIType.UIEnterWaterArea);
            }
        }

        // Reset empties the whole list and clears m_isGrounded even if other ground colliders are
        // still touching; OnCollisionStay on those colliders sets grounding again on the next
        // step.
        Reset();
    }


    /// <summary>
    /// 坦克控制方式方法
    /// </summary>
    void TankUpdate(float v, float h, PlayerCMD cmd)
    {
        // Command-driven tank movement: the Walk command plays the role that LeftShift has in the
        // keyboard overload.
        bool walk = false;

        if (cmd == PlayerCMD.Walk)
        {
            walk = true;
        }

        // Example: v = -1 becomes -0.16 when walking and -0.66 when running; forward v = 1 becomes
        // 0.6 when walking and stays 1 when running.
        if (v < 0)
        {
            if (walk)
            {
                v *= m_backwardsWalkScale;
            }
            else
            {
                v *= m_backwardRunScale;
            }
        }
        else if (walk)
        {
            v *= m_walkScale;
        }

        // 插值运算，当前实际速度=原速度和新速度的插值
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        //改变位置
        transform.position += transform.forward * m_currentV * m_moveSpeed * Time.deltaTime;
        // Yaw speed is the smoothed horizontal axis times 120 degrees per second; the tank mode
        // never strafes.
        transform.Rotate(0, m_currentH * m_turnSpeed * Time.deltaTime, 0);

        //改变动画状态
        m_animator.SetFloat("MoveSpeed", m_currentV);



        // The Stand command fires the Land trigger in addition to the transition triggers in
        // JumpingAndLanding.
        if (cmd == PlayerCMD.Stand)
        {
            m_animator.SetTrigger("Land");
        }

        JumpingAndLanding();
    }

    /// <summary>
    /// 镜头方向基准控制方式方法
    /// </summary>
    void DirectUpdate(float v, float h, PlayerCMD cmd)
    {
        // 镜头的transform
        Transform cameraTransform = Camera.main.transform;
        // 镜头前方为角色前进方向
        Vector3 direction = cameraTransform.forward * m_currentV + cameraTransform.right * m_currentH;

        // Flattens the camera-relative vector but keeps its length, so looking down does not slow
        // the player. Example: camera forward (0,-0.6,0.8) with full forward input gives length 1,
        // then (0,0,0.8) normalized back to (0,0,1).
        float directionLength = direction.magnitude;
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // 角色移动和转向
        if (direction != Vector3.zero)
        {
            // Slerp turns and scales the movement vector gradually, so the character rotates
            // smoothly toward the new direction instead of snapping.
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;

            // MoveSpeed receives the length of the flattened direction, before the Slerp, so the
            // animation reacts faster than the movement itself.
            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }

        JumpingAndLanding();
    }

    /// <summary>
    /// Command-driven camera-relative movement used by CustomUpdate; position is a colon-separated
    /// "x:y:z" string that is used only when currentUserId differs from the local user.
    /// </summary>
    void DirectUpdateNew(float v, float h, string currentUserId, string position, PlayerCMD cmd)
    {
        // 镜头的transform
        Transform cameraTransform = Camera.main.transform;

        bool walk = false;
        if (cmd == PlayerCMD.Walk)
        {
            walk = true;
        }
        else
        {
            walk = false;
        }

        if (walk)
        {
            // Unlike the tank path, walking scales both axes by 0.6, so strafing slows as well.
            v *= m_walkScale;
            h *= m_walkScale;
        }

        // 插值运算，当前实际速度=原速度和新速度的插值
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        // 镜头前方为角色前进方向
        Vector3 direction = cameraTransform.forward * m_currentV + cameraTransform.right * m_currentH;

        float directionLength = direction.magnitude;
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // 角色移动和转向
        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);
            transform.rotation = Quaternion.LookRotation(m_currentDirection);



            //是同一用户控制 位置不用改变
            if (GameStart.CurrentUserId.Equals(currentUserId))
            {
                // The local user's avatar integrates its own motion; other users' avatars are
                // snapped to the received position instead.
                transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime;
            }
            else
            {
                //非本地查找位置位置赋值
                string[] positionItem = position.Split(":");

                // Example: "1.5:0:-3" splits into three parts and becomes (1.5, 0, -3); fewer than
                // three parts or non-numeric text throws.
                transform.position = new Vector3(float.Parse(positionItem[0]), float.Parse(positionItem[1]), float.Parse(positionItem[2]));
            }

            m_animator.SetFloat("MoveSpeed", direction.magnitude);

        }

        JumpingAndLanding();


        if (cmd == PlayerCMD.Stand)
        {

            // Standing forces MoveSpeed to 0 after the movement block, overriding any value set
            // above.
            m_animator.SetFloat("MoveSpeed", 0f);

        }

        // Each dance command fires its own trigger; isExecuteDefault stays false only for the call
        // that carries a dance command.
        isExecuteDefault = true;
        if (cmd == PlayerCMD.Dance1)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("Bryce - Hip Hop Dancing");
        }

        if (cmd == PlayerCMD.Dance2)
        {
            m_animator.SetTrigger("BellyDancing");
            isExecuteDefault = false;
        }

        if (cmd == PlayerCMD.Dance3)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("MacarenaDancing");
        }

        if (cmd == PlayerCMD.Dance4)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("RumbaDancing");
        }

        if (cmd == PlayerCMD.Dance6)
        {
            isExecuteDefault = false;
            m_animator.SetTrigger("Bryce - Flair");
        }

        // On the water layer the RumbaDancing trigger fires on every call, whatever the command
        // is.
        if (CommonFunction.IsOnWaterLayer(transform))
        {
            m_animator.SetTrigger("RumbaDancing");
        }
    }

    /// <summary>
    /// Flying movement for CustomUpdate. The local user flies camera-relative, and every other user
    /// is snapped to the received position.
    /// </summary>
    void FlyUpdate(float v, float h, string currentUserId, string position, PlayerCMD cmd)     //骑着无人机
    {
        if (GameStart.CurrentUserId.Equals(currentUserId))
        {
            // 镜头的transform
            Transform cameraTransform = Camera.main.transform;

            // 插值运算，当前实际速度=原速度和新速度的插值
            m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
            m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

            // 镜头前方为角色前进方向
            Vector3 direction = cameraTransform.forward * m_currentV + cameraTransform.right * m_currentH;

            float directionLength = direction.magnitude;
            direction.y = 0;
            direction = direction.normalized * directionLength;

            // 角色移动和转向
            if (direction != Vector3.zero)
            {
                m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

                // Vertical flight replaces the horizontal vector: Up works only below y = 150 and
                // Down only above y = 5. Both require some horizontal input, because they sit
                // inside the non-zero direction check.
                if (cmd == PlayerCMD.Up && transform.position.y < 150)
                {
                    m_currentDirection = Vector3.up;
                }
                else if (cmd == PlayerCMD.Down && transform.position.y > 5)
                {
                    m_currentDirection = Vector3.down;
                }

                // Holding LeftShift multiplies flight speed by 20 instead of 10; with m_moveSpeed
                // 3 that is 60 versus 30 units per second at full input.
                if (Input.GetKey(KeyCode.LeftShift))
                {
                    //是同一用户控制 位置不用改变
                    if (GameStart.CurrentUserId.Equals(currentUserId))
                    {
                        transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 20;
                    }
                    else
                    {
                        //非本地查找位置位置赋值
                        string[] positionItem = position.Split(":");

                        transform.position = new Vector3(float.Parse(positionItem[0]), float.Parse(positionItem[1]), float.Parse(positionItem[2]));
                    }
                }
                else
                {
                    //是同一用户控制 位置不用改变
                    if (GameStart.CurrentUserId.Equals(currentUserId))
                    {
                        transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 10;

                    }
                    else
                    {
                        //非本地查找位置位置赋值
                        string[] positionItem = position.Split(":");

                        transform.position = new Vector3(float.Parse(positionItem[0]), float.Parse(positionItem[1]), float.Parse(positionItem[2]));
                    }
                }
            }
        }
        else
        {

            // Remote flyers follow only the received "x:y:z" position; no rotation or animation is
            // applied to them here.
            string[] positionItem = position.Split(":");

            transform.position = new Vector3(float.Parse(positionItem[0]), float.Parse(positionItem[1]), float.Parse(positionItem[2]));
        }

    }

    /// <summary>
    /// Per-frame input handling; the movement itself runs in FixedUpdate.
    /// </summary>
    void Update()
    {
        if (m_rigidBody == null)
        {
            m_rigidBody = GetComponent<Rigidbody>();
        }

        if (standHintObj != null)
        {
            standHintObj.transform.LookAt(Camera.main.transform.position);
        }

        // Jump is latched only while the player has control and is not flying; FixedUpdate
        // consumes the latch.
        if (!LocalData.isOtherInterac && LocalData.isCanCtrlUser)
        {
            // 移动
            if (MathCalc.currPlayerState != "Fly")
            {
                if (m_jumpInput == false && Input.GetKey(KeyCode.Space))
                {
                    m_jumpInput = true;
                }
            }
        }

        //wasd方向移动打断人物坐下操作
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.D)
            || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.DownArrow) || Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.RightArrow)
            || Input.GetKeyDown(KeyCode.Space))
        {
            // While the player is being moved to a seat, movement keys are ignored and the rest of
            // Update, including double-click handling, is skipped for this frame.
            if (LocalData.isPlayerMoveToSitPoint)
            {
                return;
            }
            // Standing up: the sit animation stops and the camera controllers are disabled until
            // the camera tween finishes.
            if (LocalData.isSitDown == true)
            {
                LocalData.isSitDown = false;

                StopSitAnim();

                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;

                Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                // The helper is created once and reused for later sit and teleport moves.
                if (toolPointObj == null)
                {
                    toolPointObj = new GameObject("Tool Point");
                    toolPointObj.transform.parent = null;
                    if (toolPointObj.transform.childCount == 0)
                    {
                        GameObject childGo = new GameObject("Child Point");
                        childGo.transform.parent = toolPointObj.transform;
                        childGo.transform.localScale = Vector3.one;
                        childGo.transform.localPosition = Vector3.zero;
                        childGo.transform.localEulerAngles = Vector3.zero;
                    }
                }

                toolPointObj.transform.position = Camera.main.transform.position;
                toolPointObj.transform.eulerAngles = Camera.main.transform.eulerAngles;

                // Root on the player, child on the camera, which records the current camera
                // offset.
                toolPointObj.transform.position = transform.position;
                toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;
                // The player and the helper root both move to the seat's stand position, which
                // carries the child to the camera's new target.
                transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                toolPointObj.transform.position = currSitPointObj.GetComponent<SitPointCtrl>().GetPlayerStandTargetPos();
                var lookAtOffset = Vector3.up * 1.55f;
                // The camera moves for 0.4 s and looks for 0.5 s; control comes back only in the
                // look tween's completion callback.
                Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 0.4f);
                Camera.main.transform.DODynamicLookAt(this.transform.position + lookAtOffset, 0.5f).OnComplete(() =>
                {
                    // Undoes the sit setup: physics and collision come back, control flags are
                    // restored and the smoothed axes are zeroed so the player does not drift.
                    GetComponent<Rigidbody>().isKinematic = false;
                    GetComponent<Collider>().enabled = true;
                    currSitPointObj = null;

                    LocalData.isOtherInterac = false;
                    LocalData.isCanCtrlUser = true;

                    m_currentH = 0;
                    m_currentV = 0;

                    EditorSpaceMgr.Ins.runtimeSceneInput.enabled = true;

                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;

                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                });
            }
        }

        //鼠标双击左键
        if (Input.GetMouseButtonDown(0) && MathCalc.currPlayerState != "Fly" && LocalData.isCanDoubleClick)
        {
            //判断是否满足双击条件
            if (Time.realtimeSinceStartup - lastClickTime < timeInterval)
            {
                // Reached only when two left presses fall within timeInterval (0.2 s) of each
                // other, e.g. presses at 3.00 and 3.15 s. lastClickTime is updated after each
                // qualifying press, except when a branch below returns early.
                Debugger.Log("Double click");
                //是否选中UI
                if (ToolMgr.Ins.WhetherSelectedUI())
                {
                    return;
                }
                if (LocalData.isPlayerMoveToSitPoint)
                {
                    return;
                }

                Ray currRay = Camera.main.ScreenPointToRay(Input.mousePosition);
                // The mask selects only layer 21, and the collider must also be tagged "Sit"; a
                // seat hit takes priority over teleport, so the two never happen together.
                LayerMask sitMask = 1 << 21;

                //优先射线检测坐下 坐下与移动只能存在一个
                if (Physics.Raycast(currRay, out RaycastHit sitCheckRayHit, Mathf.Infinity, sitMask) && sitCheckRayHit.collider.tag == "Sit")
                {
                    //命中坐下标签
                    LocalData.isPlayerMoveToSitPoint = true;

                    //玩家正在移动 检测空间物体选中 移动与旋转
                    if (LocalData.currSelectedObj != null)
                    {
                        LocalData.currSelectedObj = null;
                    }

                    if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null && UIMgr.Ins.GetUI<UISetSpaceInfo>().gameObject.activeSelf)
                    {
                        UIMgr.Ins.Close(UIType.UISetSpaceInfo);
                    }

                    // If the seat's parent has an ObjectCtrl, its ExposeToEditor component is
                    // destroyed and a new one added; a parent without ObjectCtrl is left as is.
                    Transform parentObj = sitCheckRayHit.collider.transform.parent;
                    if (parentObj.GetComponent<ObjectCtrl>() != null)
                    {
                        if (parentObj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() != null)
                        {
                            Destroy(parentObj.GetComponent<Battlehub.RTCommon.ExposeToEditor>());
                        }
                        parentObj.gameObject.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                    }

                    // Further double-clicks and scene input stay blocked until the sit tween
                    // completes.
                    LocalData.isCanDoubleClick = false;

                    EditorSpaceMgr.Ins.runtimeSceneInput.enabled = false;

                    currSitPointObj = sitCheckRayHit.collider.gameObject;

                    // A kinematic body with its collider disabled keeps physics from pushing the
                    // seated player off the seat.
                    GetComponent<Rigidbody>().isKinematic = true;
                    GetComponent<Collider>().enabled = false;

                    Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;

                    Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

                    LocalData.isOtherInterac = true;
                    LocalData.isCanCtrlUser = false;
                    LocalData.isSitDown = true;

                    // The player takes the seat's full rotation before being moved onto it.
                    transform.eulerAngles = currSitPointObj.transform.eulerAngles;

                    if (toolPointObj == null)
                    {
                        toolPointObj = new GameObject("Tool Point");
                        toolPointObj.transform.parent = null;
                        if (toolPointObj.transform.childCount == 0)
                        {
                            GameObject childGo = new GameObject("Child Point");
                            childGo.transform.parent = toolPointObj.transform;
                            childGo.transform.localScale = Vector3.one;
                            childGo.transform.localPosition = Vector3.zero;
                            childGo.transform.localEulerAngles = Vector3.zero;
                        }
                    }


                    // Same offset trick as standing up: the camera's target keeps its offset from
                    // the player, moved to the seat.
                    toolPointObj.transform.position = transform.position;
                    toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;
                    transform.position = currSitPointObj.transform.position;
                    toolPointObj.transform.position = currSitPointObj.transform.position;

                    PlaySitAnim();

                    var lookAtOffset = Vector3.up * 1.55f;
                    // The camera move takes 1 s with InOutCubic easing and the look-at takes 1.2
                    // s; the look tween's completion re-enables input.
                    Camera.main.transform.DOMove(toolPointObj.transform.Find("Child Point").position, 1f).SetEase(Ease.InOutCubic);
                    Camera.main.transform.DODynamicLookAt(this.transform.position + lookAtOffset, 1.2f).OnComplete(() =>
                    {
                        Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
                        Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;
                        LocalData.isCanDoubleClick = true;
                        LocalData.isPlayerMoveToSitPoint = false;
                        // Snaps the player onto the seat again once the camera arrives.
                        this.transform.position = currSitPointObj.transform.position;

                        Transform sitParentObj = sitCheckRayHit.collider.transform.parent;
                        if (sitParentObj.GetComponent<ObjectCtrl>() != null)
                        {
                            if (sitParentObj.GetComponent<Battlehub.RTCommon.ExposeToEditor>() == null)
                            {
                                sitParentObj.gameObject.AddComponent<Battlehub.RTCommon.ExposeToEditor>();
                            }
                        }
                    });
                    // Returning here skips the lastClickTime update for this press.
                    return;
                }
                else
                {
                    Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                    // The teleport raycast accepts only layers 3, 17, 18 and 23.
                    LayerMask mask = 1 << 3 | 1 << 17 | 1 << 18 | 1 << 23;

                    if (Physics.Raycast(ray, out RaycastHit mouseHit, Mathf.Infinity, mask))
                    {
                        Debugger.Log($"Double click {mouseHit.collider.name}");
                        hitPointPos = mouseHit.point;
                        // Hits more than 5000 units away are ignored, and control is left
                        // untouched.
                        if (Vector3.Distance(transform.position, hitPointPos) > 5000f)
                        {
                            return;
                        }

                        //位置改变 上一状态 不是空 重置
                        ResetSitState();

                        LocalData.isCanDoubleClick = false;
                        LocalData.isOtherInterac = true;
                        LocalData.isCanCtrlUser = false;

                        // The player stays kinematic until IEDelayMoveToTargetPos's camera tween
                        // completes.
                        m_rigidBody.isKinematic = true;

                        UIMgr.Ins.SetActiveInputFields(false);


                        string assetName = "DropDetect";
                        // The probe is instantiated once from the preloaded asset dictionary. On
                        // later uses it is made kinematic while it is repositioned, so it does not
                        // fall in the meantime.
                        if (dropDetectObj == null)
                        {
                            dropDetectObj = GameObject.Instantiate(AssetMgr.Ins.assetObjsDict[assetName] as GameObject);
                            dropDetectObj.name = assetName;
                        }
                        else
                        {
                            dropDetectObj.GetComponent<Rigidbody>().isKinematic = true;
                        }

                        float heightOffset = 0.1f;
                        Vector3 currDist = (transform.position - mouseHit.point).normalized;

                        // The probe starts 0.1 units from the hit point toward the player, just
                        // off the surface. Example: player at (0,0,10) and hit at (0,0,0) give
                        // (0,0,0.1).
                        Vector3 tempPos = new Vector3(mouseHit.point.x + currDist.x * heightOffset, mouseHit.point.y + currDist.y * heightOffset, mouseHit.point.z + currDist.z * heightOffset);

                        distIntervalPos = new Vector3(mouseHit.point.x + currDist.x * distIntervalOffset,
                            mouseHit.point.y + currDist.y * distIntervalOffset, mouseHit.point.z + currDist.z * distIntervalOffset);

                        dropDetectObj.transform.position = tempPos;

                        startDropDetectHeight = tempPos.y;

                        // Releasing the probe lets gravity act; whether it has fallen more than
                        // 0.3 after 0.5 s decides between the clicked point and the backed-off
                        // point.
                        dropDetectObj.GetComponent<Rigidbody>().isKinematic = false;

                        isStartDropDetect = true;
                    }
                }
            }

            lastClickTime = Time.realtimeSinceStartup;
        }

    }

    /// <summary>
    /// Stands the player up without any camera tween; used when a teleport starts while seated.
    /// </summary>
    public void ResetSitState()
    {
        if (LocalData.isSitDown == true)
        {
            GetComponent<Collider>().enabled = true;
            LocalData.isSitDown = false;

            StopSitAnim();

            currSitPointObj = null;
        }
    }

    /// <summary>
    /// Time of the last left press that passed the state checks, used for the double-click window.
    /// </summary>
    double lastClickTime = 0;

    //外部触发跳跃
    public void PlayerJump()
    {
        // Same latch as the Space key in Update, for callers such as UI buttons; it is ignored
        // while control is blocked or while flying.
        if (!LocalData.isOtherInterac && LocalData.isCanCtrlUser)
        {
            // 移动
            if (MathCalc.currPlayerState != "Fly")
            {
                if (m_jumpInput == false)
                {
                    m_jumpInput = true;
                }
            }
        }
    }

    /// <summary>
    /// Uses the cached "StandHint" asset if AssetMgr already has it. Otherwise it loads the asset
    /// with YooAssets, waits for the handle, caches it and then instantiates it.
    /// </summary>
    IEnumerator IECreateStandHintObj()
    {
        string assetName = "StandHint";

        Dictionary<string, UnityEngine.Object> dict = AssetMgr.Ins.assetObjsDict;
        if (dict.ContainsKey(assetName))
        {
            standHintObj = GameObject.Instantiate(dict[assetName] as GameObject);
            standHintObj.name = assetName;
        }
        else
        {
            AssetHandle handle;
            handle = YooAssets.LoadAssetAsync<GameObject>(assetName);
            // Yielding the handle suspends the coroutine until the asynchronous load finishes.
            yield return handle;

            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
            }

            standHintObj = GameObject.Instantiate(handle.AssetObject as GameObject);
            standHintObj.name = handle.AssetObject.name; ;

        }

        // The hint is parented to the player 1.6 units above its origin, so it follows the player.
        standHintObj.transform.parent = this.transform;
        standHintObj.transform.localPosition = Vector3.zero + Vector3.up * 1.6f;
        standHintObj.transform.localEulerAngles = Vector3.zero;
        standHintObj.transform.localScale = Vector3.one * 1f;
    }

    IEnumerator IEDelaySetPlayerOnSitPoint()
    {
        yield return new WaitForSeconds(0.1f);
    }

    public void PlaySitAnim()
    {
        // Root motion is turned off while sitting so the sitting animation cannot move the
        // transform off the seat; StopSitAnim turns it back on.
        m_animator.applyRootMotion = false;
        m_animator.SetBool("Sitting Idle", true);
    }

    public void StopSitAnim()
    {
        m_animator.applyRootMotion = true;
        m_animator.SetBool("Sitting Idle", false);
    }

    /// <summary>
    /// Multiplier set per scene and grounded state in keyboard DirectUpdate; it keeps its last
    /// value in any scene not listed there.
    /// </summary>
    float moveRate = 1f;
    /// <summary>
    /// Physics-step loop for local keyboard control, animator decay while control is held
    /// elsewhere, and the teleport probe timer.
    /// </summary>
    void FixedUpdate()
    {
        if (LocalData.currSceneName == "WATER")
        {
            // In the WATER scene height is clamped to between -20 and 500 every physics step.
            float heightY = Mathf.Clamp(transform.position.y, -20, 500);

            transform.position = new Vector3(transform.position.x, heightY, transform.position.z);
        }

        if (!LocalData.isOtherInterac)
        {
            if (LocalData.isCanCtrlUser)
            {
                // 移动
                if (MathCalc.currPlayerState != "Fly")
                {
                    // Keeps the animator's Grounded bool in step with the collision-based state
                    // before movement and jump handling.
                    m_animator.SetBool("Grounded", m_isGrounded);

                    switch (m_controlMode)
                    {
                        case ControlMode.Tank:

                            TankUpdate();
                            break;
                        case ControlMode.Direct:
                            DirectUpdate();
                            break;

                        default:
                            Debugger.LogError("Unsupported state");
                            break;
                    }

                    // Stores this step's state for transition detection and consumes the jump
                    // latch.
                    m_wasGrounded = m_isGrounded;
                    m_jumpInput = false;
                }
            }
        }
        else
        {
            if (MathCalc.currPlayerState != "Fly")
            {
                // While another interaction holds control, MoveSpeed decays toward 0 with a factor
                // of Time.deltaTime * 2, i.e. 4% per 0.02 s step.
                float moveSpeed = Mathf.Lerp(m_animator.GetFloat("MoveSpeed"), 0, Time.deltaTime * 2);

                m_animator.SetFloat("MoveSpeed", moveSpeed);

            }
        }


        #region  固定帧率刷新突出点记录探测停下的时间
        if (isStartDropDetect)
        {
            currdropDetectTime += Time.deltaTime;
            if (currdropDetectTime >= maxdropDetectTime)
            {
                targetPos = Vector3.zero;
                // Example: a probe released at y 1.1 that sits at y 0.5 after 0.5 s has fallen
                // 0.6, so the clicked point counts as an edge and the point 2 units back toward
                // the player is used.
                if (startDropDetectHeight - dropDetectObj.transform.position.y > 0.3f)
                {
                    targetPos = distIntervalPos;
                }
                else
                {
                    targetPos = hitPointPos;
                }

                isStartDropDetect = false;
                currdropDetectTime = 0;


                // The probe state is cleared before the move starts, so the target is chosen only
                // once per double-click.
                StartCoroutine(IEDelayMoveToTargetPos(targetPos));


            }
        }
        #endregion
    }

    public DG.Tweening.Ease easeType = Ease.InOutCubic;

    /// <summary>
    /// The parameter has the same name as the hitPointPos field, so inside this coroutine
    /// hitPointPos is the chosen target, not the raw hit.
    /// </summary>
    IEnumerator IEDelayMoveToTargetPos(Vector3 hitPointPos)
    {
        Transform currTargetTrans = null;

        //第一人称参考值0.7 第三人称参考值0.3
        lookAtOffset = Vector3.up * 1.3f;

        // Targets 200 or more units away get a hop: the player faces the target, rises 5 units
        // over 0.5 s, waits 0.5 s and lands 5 units above it. Nearer targets are placed 0.3 units
        // above without a hop.
        if (Vector3.Distance(this.transform.position, hitPointPos) >= 200)
        {
            targetPos = hitPointPos + Vector3.up * 5f;
            this.transform.LookAt(targetPos);
            // Keeps only the yaw from LookAt so the player stays upright.
            this.transform.localEulerAngles = new Vector3(0f, this.transform.localEulerAngles.y, 0f);

            if (toolPointObj == null)
            {
                toolPointObj = new GameObject("Tool Point");
                toolPointObj.transform.parent = null;
                if (toolPointObj.transform.childCount == 0)
                {
                    GameObject childGo = new GameObject("Child Point");
                    childGo.transform.parent = toolPointObj.transform;
                    childGo.transform.localScale = Vector3.one;
                    childGo.transform.localPosition = Vector3.zero;
                    childGo.transform.localEulerAngles = Vector3.zero;
                }
            }

            toolPointObj.transform.position = this.transform.position;
            toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;

            // Disabling this component stops FixedUpdate movement during the move; re-enabling it
            // in the completion callback runs OnEnable and therefore Reset.
            GetComponent<LocalPlayerControl>().enabled = false;

            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;
            toolPointObj.transform.position = targetPos;

            m_animator.SetBool("Grounded", false);

            this.transform.DOLocalMoveY(this.transform.localPosition.y + 5, 0.5f).OnComplete(() =>
            {
                Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;
            });
            yield return new WaitForSeconds(0.3f);


            yield return new WaitForSeconds(0.1f);
            yield return new WaitForSeconds(0.1f);
        }
        else
        {
            targetPos = hitPointPos + Vector3.up * 0.3f;

            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = false;

            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = false;

            GetComponent<LocalPlayerControl>().enabled = false;

            m_animator.SetBool("Grounded", false);
        }




        currTargetTrans = this.transform;

        if (toolPointObj == null)
        {
            toolPointObj = new GameObject("Tool Point");
            toolPointObj.transform.parent = null;
            if (toolPointObj.transform.childCount == 0)
            {
                GameObject childGo = new GameObject("Child Point");
                childGo.transform.parent = toolPointObj.transform;
                childGo.transform.localScale = Vector3.one;
                childGo.transform.localPosition = Vector3.zero;
                childGo.transform.localEulerAngles = Vector3.zero;
            }
        }

        // Records the camera offset from the player, then moves the player and the helper root to
        // the target, carrying the camera's target with them.
        toolPointObj.transform.position = this.transform.position;
        toolPointObj.transform.Find("Child Point").transform.position = Camera.main.transform.position;
        transform.position = targetPos;
        toolPointObj.transform.position = targetPos;



        Tweener t1 = null;
        Tweener t2 = null;

        if (t1 != null)
        {
            t1.Kill(false);
        }

        if (t2 != null)
        {
            t2.Kill(false);
        }


        Vector3 finalPos = Vector3.zero;
        finalPos = toolPointObj.transform.Find("Child Point").position;
        t1 = Camera.main.transform.DOMove(finalPos, 1f).SetEase(easeType);

        // Completion of the 1.2 s look-at tween hands control back: camera controllers, this
        // component, double-click, input flags, physics and input fields are all restored.
        t2 = Camera.main.transform.DODynamicLookAt(currTargetTrans.position + lookAtOffset, 1.2f).OnComplete(() =>
        {
            Camera.main.GetComponent<ThirdPersonCamera.CameraController>().enabled = true;
            Camera.main.GetComponent<ThirdPersonCamera.FreeForm>().enabled = true;

            GetComponent<LocalPlayerControl>().enabled = true;

            LocalData.isCanDoubleClick = true;
            LocalData.isOtherInterac = false;
            LocalData.isCanCtrlUser = true;
            m_rigidBody.isKinematic = false;

            UIMgr.Ins.SetActiveInputFields(true);

        });
    }


    //坦克让一辆坦克前后移动然后左右旋转（所有人物的方式）
    void TankUpdate()
    {
        // 键盘上下用以传入v，Vertical律动范围-1~1
        float v = Input.GetAxis("Vertical");
        // 键盘左右用以传入h，Horizontal律动范围-1~1
        float h = Input.GetAxis("Horizontal");

        // LeftShift means walk in the keyboard tank mode, which reduces the speed through the
        // scale factors below.
        bool walk = Input.GetKey(KeyCode.LeftShift);

        if (v < 0)
        {
            if (walk)
            {
                v *= m_backwardsWalkScale;
            }
            else
            {
                v *= m_backwardRunScale;
            }
        }
        else if (walk)
        {
            v *= m_walkScale;
        }



        // 插值运算，当前实际速度=原速度和新速度的插值
        m_currentV = Mathf.Lerp(m_currentV, v, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, h, Time.deltaTime * m_interpolation);

        //改变位置
        transform.position += transform.forward * m_currentV * m_moveSpeed * Time.deltaTime;
        //改变旋转值
        transform.Rotate(0, m_currentH * m_turnSpeed * Time.deltaTime, 0);

        //改变动画状态
        m_animator.SetFloat("MoveSpeed", m_currentV);

        JumpingAndLanding();
    }
    float vRate = 0f;
    float hRate = 0f;
    Vector3 direction;
    /// <summary>
    /// Keyboard camera-relative movement, the default control mode.
    /// </summary>
    void DirectUpdate()
    {
        // 键盘上下用以传入v，Vertical律动范围-1~1
        vRate = Input.GetAxis("Vertical");
        // 键盘左右用以传入h，Horizontal律动范围-1~1
        hRate = Input.GetAxis("Horizontal");

        // Airborne movement is boosted per scene: WATER 0.7 grounded and 5 airborne, GROUND 1 and
        // 2.5, EDITORSPACE 1 and 8.
        if (LocalData.currSceneName == "WATER")
        {
            if (m_isGrounded)
            {
                moveRate = 0.7f;
            }
            else
            {
                moveRate = 5f;
            }
        }

        if (LocalData.currSceneName == "GROUND")
        {
            if (m_isGrounded)
            {
                moveRate = 1f;
            }
            else
            {
                moveRate = 2.5f;
            }
        }

        if (LocalData.currSceneName == "EDITORSPACE")
        {
            if (m_isGrounded)
            {
                moveRate = 1f;
            }
            else
            {
                moveRate = 8f;
            }
        }

        vRate *= moveRate;
        hRate *= moveRate;

        // 镜头的transform
        Transform cameraTransform = Camera.main.transform;

        // Holding LeftShift divides by 0.6, which speeds movement up; full input on GROUND while
        // grounded goes from 1 to about 1.67.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            vRate /= m_walkScale;
            hRate /= m_walkScale;
        }

        // 插值运算，当前实际速度=原速度和新速度的插值
        m_currentV = Mathf.Lerp(m_currentV, vRate, Time.deltaTime * m_interpolation);
        m_currentH = Mathf.Lerp(m_currentH, hRate, Time.deltaTime * m_interpolation);

        // 镜头前方为角色前进方向
        direction = cameraTransform.forward * m_currentV + cameraTransform.right * m_currentH;

        float directionLength = direction.magnitude;
        direction.y = 0;
        direction = direction.normalized * directionLength;

        // 角色移动和转向
        if (direction != Vector3.zero)
        {
            m_currentDirection = Vector3.Slerp(m_currentDirection, direction, Time.deltaTime * m_interpolation);

            transform.rotation = Quaternion.LookRotation(m_currentDirection);
            // The 0.4 factor gives 3 × 0.4 = 1.2 units per second for full grounded input on
            // GROUND, or about 2 with LeftShift.
            transform.position += m_currentDirection * m_moveSpeed * Time.deltaTime * 0.4f;

            m_animator.SetFloat("MoveSpeed", direction.magnitude);
        }

        JumpingAndLanding();
    }

    /// <summary>
    /// 按下空格跳起、落地结束跳起
    /// </summary>
    private void JumpingAndLanding()
    {
        //判断是否满足下次跳起条件
        bool jumpCooldownOver = (Time.time - m_jumpTimeStamp) >= m_minJumpInterval;

        // In WATER a jump needs only the cooldown and the latch, not ground contact, and uses 1.5
        // times the force; elsewhere the player must also be grounded.
        if (LocalData.currSceneName == "WATER")
        {
            if (jumpCooldownOver && m_jumpInput)
            {
                m_jumpTimeStamp = Time.time;
                m_rigidBody.AddForce(Vector3.up * m_jumpForce * 1.5f, ForceMode.Impulse);

            }
        }
        else
        {
            if (jumpCooldownOver && m_isGrounded && m_jumpInput)
            {
                m_jumpTimeStamp = Time.time;
                m_rigidBody.AddForce(Vector3.up * m_jumpForce, ForceMode.Impulse);
            }
        }

        // Transition from airborne to grounded fires the landing trigger; the scene picks the
        // swimming or the normal variant.
        if (!m_wasGrounded && m_isGrounded)
        {
            //落地
            if (LocalData.currSceneName == "WATER")
            {
                m_animator.SetTrigger("SwimmingLand");
            }
            else
            {
                m_animator.SetTrigger("Land");
            }


        }

        // Leaving the ground for any reason, not only a jump, fires the jump trigger.
        if (!m_isGrounded && m_wasGrounded)
        {
            //在水下跳跃
            if (LocalData.currSceneName == "WATER")
            {
                m_animator.SetTrigger("SwimmingJump");
            }
            else
            {
                m_animator.SetTrigger("Jump");
            }

        }


    }

    /*******************↑↑↑↑↑↑以上方法需要外部触发↑↑↑↑↑↑***********************/

    //1、骑乘飞机的飞行
    //2、在陆地上的移动
    //3、加载动画播放
    public void CustomUpdate(float curV, float curH, string currentUserId, string position, PlayerCMD cmd)
    {
        // The Fly and Run checks are independent; in any other player state this call does
        // nothing.
        if (MathCalc.currPlayerState == "Fly")
        {
            FlyUpdate(curV, curH, currentUserId, position, cmd);
        }

        if (MathCalc.currPlayerState == "Run")
        {
            // Lazily fills the animator and rigidbody references, since this path can run before
            // they are set.
            if (m_animator == null)
            {
                m_animator = gameObject.GetComponent<Animator>();
            }
            if (m_rigidBody == null)
            {
                m_rigidBody = gameObject.GetComponent<Rigidbody>();
            }

            isUserInputStart = true;

            if (m_rigidBody != null)
            {
                m_rigidBody.isKinematic = false;
            }

            // Falling below -12 puts the player back at height 5; gravity is switched off around
            // the position change.
            if (this.transform.localPosition.y < -12 && m_rigidBody != null)
            {
                m_rigidBody.useGravity = false;
                this.transform.position = new Vector3(this.transform.localPosition.x, 5, this.transform.position.z);
                m_rigidBody.useGravity = true;
            }


            if (cmd == PlayerCMD.Jump)
            {
                isSpaceKeyInput = true;
            }
            else
            {
                isSpaceKeyInput = false;
            }

            //播放动画代码
            if (m_animator.isInitialized)
            {
                // The Grounded bool is set only once the animator has initialized.
                m_animator.SetBool("Grounded", m_isGrounded);
            }

            switch (m_controlMode)
            {
                case ControlMode.Tank:
                    TankUpdate(curV, curH, cmd);
                    break;
                case ControlMode.Direct:
                    DirectUpdateNew(curV, curH, currentUserId, position, cmd);
                    break;

                default:
                    Debugger.LogError("Unsupported state");
                    break;
            }

            // As in FixedUpdate, the grounded state is stored for the next transition check and
            // the jump latch is consumed.
            m_wasGrounded = m_isGrounded;
            m_jumpInput = false;
        }



    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "NPC")
        {
            // The first SphereCollider on the NPC is treated as the interaction range, so the NPC
            // must have at least one; whether the quest is already answered decides which panel
            // opens.
            if (other == other.GetComponents<SphereCollider>()[0])
            {
                if (!LocalData.isCompleteAnswerQuest)
                {
                    MS.SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnswerQuestion);

                }
                else
                {
                    MS.SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITeleportTreaHunt);
                }
            }
        }

        if (other.tag == "Treasure")
        {
            if (other == other.GetComponents<SphereCollider>()[0])
            {
                if (MathCalc.currPlayerState != "Fly")
                {

                    // An empty notBoughtLandHint opens tool selection; otherwise a tip panel shows
                    // that text.
                    if (string.IsNullOrEmpty(NetData.notBoughtLandHint))
                    {
                        MS.SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISelectTool);
                    }
                    else
                    {
                        MS.SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, new object[] { NetData.notBoughtLandHint });

                    }


                }
            }

            //射线检测当前触碰的宝箱下方的碰撞体
            if (other == other.GetComponents<SphereCollider>()[1])
            {
                // A ray cast straight down from y 10000 above the chest's x,z finds what lies
                // under it; this needs a second SphereCollider on the chest.
                Ray golRay = new Ray(new Vector3(other.gameObject.transform.position.x, 10000, other.gameObject.transform.position.z), -Vector3.up);

                // The mask casts against every layer except 8, 9, 11 and 13.
                LayerMask golMask = ~((1 << 8) | (1 << 9) | (1 << 11) | (1 << 13));

                if (Physics.Raycast(golRay, out RaycastHit hitInfo, Mathf.Infinity, golMask))
                {
                    if (hitInfo.collider.tag != "Groud")
                    {
                        Vector3 newBornPos = other.gameObject.transform.position;
                        // If the first surface under the chest is not "Groud", the chest's current
                        // position is passed to SetTrigDetecPos.
                        other.GetComponent<MS.SetBornPos>().SetTrigDetecPos(newBornPos);
                        Debugger.Log("<color=yellow>The treasure chest is not on the ground===========" + hitInfo.collider.tag + "</color>");
                    }
                    else
                    {
                        Debugger.Log("<color=yellow>The treasure chest is on the ground===========" + hitInfo.collider.tag + "</color>");
                    }
                }
            }

        }

        //金币进入碰撞
        if (other.tag == "Coin")
        {
            AudioMgr.Ins.PlaySpecificAudio_VolumeAnim("GetCoin");
            TreasureMgr.Ins.AddPlayerCoinsNumber();
            // Untagging and disabling the coin's collider keeps it from being counted again while
            // CoinItem moves it to the player.
            other.tag = "Untagged";
            other.enabled = false;
            other.GetComponent<CoinItem>().StartMoveToPlayer(this.transform);
        }

        //电梯附近
        if (other.tag == "Elevetor")
        {
            // Remembers the elevator being entered so the elevator panel can use it; the reference
            // is cleared on exit.
            LocalData.currEnterElevetorObj = other.gameObject;
            MS.SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIElevatorControl);
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "NPC")
        {

        }
    }

    /// <summary>
    /// Closes whatever OnTriggerEnter opened; which panel closes depends on the quest and land-hint
    /// flags at exit time.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.tag == "NPC")
        {
            if (other == other.GetComponents<SphereCollider>()[0])
            {
                if (!LocalData.isCompleteAnswerQuest)
                {
                    MS.SingletonMono<UIMgr>.Ins.Close(UIType.UIAnswerQuestion);
                }
                else
                {

                    MS.SingletonMono<UIMgr>.Ins.Close(UIType.UITeleportTreaHunt);
                }
            }

        }
        if (other.tag == "Treasure")
        {
            if (other == other.GetComponents<SphereCollider>()[0])
            {
                if (MathCalc.currPlayerState != "Fly")
                {
                    //宝藏离开碰撞 选择道具隐藏
                    if (string.IsNullOrEmpty(NetData.notBoughtLandHint))
                    {
                        MS.SingletonMono<UIMgr>.Ins.Close(UIType.UISelectTool);
                    }
                    else
                    {
                        MS.SingletonMono<UIMgr>.Ins.Close(UIType.UIStaticTip2D);
                    }

                }
            }
        }

        //退出电梯
        if (other.tag == "Elevetor")
        {
            // Leaving the elevator closes its panel and forgets the stored elevator object.
            MS.SingletonMono<UIMgr>.Ins.Close(UIType.UIElevatorControl);
            LocalData.currEnterElevetorObj = null;
        }

    }
}
