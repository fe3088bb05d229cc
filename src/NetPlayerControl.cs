using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Walking control of the player's avatar (the run mode). For the local player it reads the move
/// keys relative to the camera, walks (Shift held) or runs, turns the body toward the move, jumps on
/// Space from the ground, falls under gravity onto the ground below, and drives the avatar's
/// Animator ("MoveSpeed", "Grounded", "Jump", "Land"). Moving stops a dance.
/// </summary>
public class NetPlayerControl : MonoBehaviour
{
    public Animator m_animator;

    public float m_moveSpeed = 3f;
    public float m_turnSpeed = 720f;
    public float m_jumpForce = 4f;
    public float m_walkScale = 0.5f;
    public float m_gravity = 9.81f;

    [System.NonSerialized] public float m_currentV;
    [System.NonSerialized] public float m_currentH;
    [System.NonSerialized] public bool m_isGrounded;
    [System.NonSerialized] public bool isPlayDanceAnim;
    [System.NonSerialized] public GameObject currSitPointObj;

    private float m_interpolation = 10f;
    private bool m_jumpInput;
    private bool m_wasGrounded;
    private float m_verticalSpeed;
    private float m_jumpTimeStamp;
    private float m_minJumpInterval = 0.25f;
    private readonly List<Collider> m_collisions = new List<Collider>();
    private MirrorPlayer mirrorPlayer;

    void Awake()
    {
        mirrorPlayer = GetComponent<MirrorPlayer>();
    }

    void OnEnable()
    {
        Reset();
    }

    /// <summary>
    /// Forgets ground contacts and pending jump input; the ground is found again on the next step.
    /// </summary>
    public void Reset()
    {
        m_collisions.Clear();
        m_isGrounded = false;
        m_jumpInput = false;
        m_verticalSpeed = 0;
    }

    /// <summary>
    /// Switches the dance: the last dance's flag goes off and the new one's on. An empty new name
    /// ends dancing.
    /// </summary>
    public void PlayDanceAnim(string lastAnimName, string newAnimName)
    {
        if (m_animator != null && !string.IsNullOrEmpty(lastAnimName))
        {
            m_animator.SetBool(lastAnimName, false);
        }
        if (m_animator != null && !string.IsNullOrEmpty(newAnimName))
        {
            m_animator.SetBool(newAnimName, true);
            isPlayDanceAnim = true;
        }
        else
        {
            isPlayDanceAnim = false;
        }
    }

    bool IsControlled()
    {
        if (mirrorPlayer != null && !mirrorPlayer.isLocalPlayer)
        {
            return false;
        }
        return LocalData.isCanCtrlUser && !LocalData.isOtherInterac && !LocalData.isSitDown;
    }

    void Update()
    {
        if (IsControlled() && !m_jumpInput && Input.GetKey(KeyCode.Space))
        {
            m_jumpInput = true;
        }
    }

    void FixedUpdate()
    {
        // Walking moves the local player only, and only while the avatar is its current body; other
        // players' copies follow the network.
        if (mirrorPlayer != null && (!mirrorPlayer.isLocalPlayer || mirrorPlayer.currentRunPlayer == null || !mirrorPlayer.currentRunPlayer.activeSelf))
        {
            return;
        }
        float dt = Time.fixedDeltaTime;
        float v = 0;
        float h = 0;
        bool walk = false;
        if (IsControlled())
        {
            v = Input.GetAxis("Vertical");
            h = Input.GetAxis("Horizontal");
            walk = Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift);
        }
        if (walk)
        {
            v *= m_walkScale;
            h *= m_walkScale;
        }

        m_currentV = Mathf.Lerp(m_currentV, v, Mathf.Clamp01(dt * m_interpolation));
        m_currentH = Mathf.Lerp(m_currentH, h, Mathf.Clamp01(dt * m_interpolation));

        // The camera's facing decides where forward is.
        Transform cam = Camera.main != null ? Camera.main.transform : transform;
        Vector3 forward = cam.forward;
        forward.y = 0;
        forward = forward.sqrMagnitude > 0.0001f ? forward.normalized : transform.forward;
        Vector3 right = cam.right;
        right.y = 0;
        right = right.sqrMagnitude > 0.0001f ? right.normalized : transform.right;
        Vector3 direction = forward * m_currentV + right * m_currentH;
        float amount = Mathf.Min(direction.magnitude, 1f);

        if (amount > 0.01f)
        {
            if (isPlayDanceAnim && (v != 0 || h != 0))
            {
                PlayDanceAnim(CurrentDanceName(), "");
            }
            Quaternion wanted = Quaternion.LookRotation(direction.normalized);
            transform.rotation = Quaternion.RotateTowards(transform.rotation, wanted, m_turnSpeed * dt);
        }

        Vector3 pos = transform.position + direction.normalized * amount * m_moveSpeed * dt;
        pos = Fall(pos, dt);
        transform.position = pos;

        if (m_animator != null)
        {
            m_animator.SetFloat("MoveSpeed", amount);
            m_animator.SetBool("Grounded", m_isGrounded);
            if (m_isGrounded && !m_wasGrounded)
            {
                m_animator.SetTrigger("Land");
            }
        }
        m_wasGrounded = m_isGrounded;
    }

    /// <summary>
    /// Jump and gravity: the body stands on the nearest surface under its feet, leaves it when it
    /// jumps, and falls onto it otherwise.
    /// </summary>
    Vector3 Fall(Vector3 pos, float dt)
    {
        bool hasGround = FindGround(pos, out float groundY);
        if (!hasGround && m_collisions.Count == 0 && m_verticalSpeed <= 0)
        {
            // Nothing solid below: the body keeps its height as if it stood there.
            m_isGrounded = true;
            m_verticalSpeed = 0;
            m_jumpInput = false;
            return pos;
        }

        if (m_isGrounded && m_jumpInput && Time.time - m_jumpTimeStamp >= m_minJumpInterval)
        {
            m_jumpTimeStamp = Time.time;
            m_verticalSpeed = m_jumpForce;
            m_isGrounded = false;
            if (m_animator != null)
            {
                m_animator.SetTrigger("Jump");
            }
        }
        m_jumpInput = false;

        if (m_isGrounded && hasGround && m_verticalSpeed <= 0 && pos.y - groundY < 0.3f)
        {
            pos.y = groundY;
            return pos;
        }

        m_verticalSpeed -= m_gravity * dt;
        pos.y += m_verticalSpeed * dt;
        if (hasGround && m_verticalSpeed <= 0 && pos.y <= groundY)
        {
            pos.y = groundY;
            m_verticalSpeed = 0;
            m_isGrounded = true;
        }
        else
        {
            m_isGrounded = false;
        }
        return pos;
    }

    bool FindGround(Vector3 pos, out float groundY)
    {
        groundY = 0;
        bool found = false;
        float nearest = float.MaxValue;
        RaycastHit[] hits = Physics.RaycastAll(new Ray(pos + Vector3.up, Vector3.down), Mathf.Infinity);
        for (int i = 0; i < hits.Length; i++)
        {
            Collider c = hits[i].collider;
            if (c == null || c.isTrigger || c.transform.root == transform.root)
            {
                continue;
            }
            if (hits[i].distance < nearest)
            {
                nearest = hits[i].distance;
                groundY = hits[i].point.y;
                found = true;
            }
        }
        return found;
    }

    string CurrentDanceName()
    {
        UIPlayDanceAnim dancePanel = MS.UIMgr.Ins.GetUI<UIPlayDanceAnim>();
        return dancePanel != null ? dancePanel.lastDanceAnimName : "";
    }

    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider != null && !m_collisions.Contains(collision.collider))
        {
            m_collisions.Add(collision.collider);
        }
    }

    void OnCollisionExit(Collision collision)
    {
        m_collisions.Remove(collision.collider);
    }
}
