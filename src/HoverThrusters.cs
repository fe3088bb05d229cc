using UnityEngine;

/// <summary>
/// Hover drive of the car on the player's root. While enabled it keeps the body hoverAltitude above
/// the ground under it, pushes it forward or back with W/S (or the arrows), turns it with A/D, and
/// leans the car model (carModel) into the motion. Only the local player's input drives it.
/// </summary>
public class HoverThrusters : MonoBehaviour
{
    [System.NonSerialized]
    public GameObject carModel;

    public float hoverAltitude = 2f;
    public float maxSpeed = 30f;
    public float acceleration = 2f;
    public float turnSpeed = 60f;
    public float altitudeDamping = 3f;
    public float maxLeanAngle = 10f;
    /// <summary>Layers the ground ray ignores: the players (8) and their parts (9).</summary>
    public LayerMask groundMask = ~((1 << 8) | (1 << 9));

    private Rigidbody body;
    private MirrorPlayer mirrorPlayer;
    private float currSpeed;
    private float currTurn;

    void Awake()
    {
        body = GetComponent<Rigidbody>();
        mirrorPlayer = GetComponent<MirrorPlayer>();
    }

    void OnDisable()
    {
        currSpeed = 0;
        currTurn = 0;
        if (body != null)
        {
            body.velocity = Vector3.zero;
        }
    }

    void FixedUpdate()
    {
        // The thrusters carry the local player only, and only while the car is its current body;
        // other players' copies follow the network.
        if (mirrorPlayer != null && (!mirrorPlayer.isLocalPlayer || mirrorPlayer.currentDriveCar == null || !mirrorPlayer.currentDriveCar.activeSelf))
        {
            return;
        }
        float dt = Time.fixedDeltaTime;
        float v = 0;
        float h = 0;
        if (CanReadInput())
        {
            v = Input.GetAxis("Vertical");
            h = Input.GetAxis("Horizontal");
        }

        currSpeed = Mathf.Lerp(currSpeed, v * maxSpeed, Mathf.Clamp01(acceleration * dt));
        currTurn = Mathf.Lerp(currTurn, h, Mathf.Clamp01(acceleration * 2 * dt));
        transform.Rotate(0, currTurn * turnSpeed * dt, 0);

        Vector3 oldPos = transform.position;
        Vector3 newPos = oldPos + Flat(transform.forward) * currSpeed * dt;

        // Altitude is held over the nearest surface below the body, its own colliders aside.
        if (FindGround(newPos, out float groundY))
        {
            float wantedY = groundY + hoverAltitude;
            newPos.y = Mathf.Lerp(newPos.y, wantedY, Mathf.Clamp01(altitudeDamping * dt));
        }

        if (body != null)
        {
            body.velocity = dt > 0 ? (newPos - oldPos) / dt : Vector3.zero;
            body.MovePosition(newPos);
        }
        else
        {
            transform.position = newPos;
        }

        if (carModel != null)
        {
            float pitch = -maxLeanAngle * (maxSpeed > 0 ? currSpeed / maxSpeed : 0) * 0.5f;
            float roll = -maxLeanAngle * currTurn;
            carModel.transform.localEulerAngles = new Vector3(pitch, 0, roll);
        }
    }

    bool FindGround(Vector3 pos, out float groundY)
    {
        groundY = 0;
        bool found = false;
        float nearest = float.MaxValue;
        RaycastHit[] hits = Physics.RaycastAll(new Ray(pos + Vector3.up, Vector3.down), Mathf.Infinity, groundMask);
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i].collider == null || hits[i].collider.isTrigger || hits[i].collider.transform.root == transform.root)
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

    bool CanReadInput()
    {
        return LocalData.isCanCtrlUser && !LocalData.isOtherInterac;
    }

    static Vector3 Flat(Vector3 v)
    {
        v.y = 0;
        return v.sqrMagnitude > 0.0001f ? v.normalized : Vector3.zero;
    }
}
