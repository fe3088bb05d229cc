// Stand-in for the drone controller asset (DroneCamera, DroneMovement, DronePropelers): a flying player moved by
// the movement keys and a camera that follows the picked drone.
using UnityEngine;

/// <summary>Follows ourDrone while pickedMyDrone: behind it by positionBehindDrone (plus the scroll offsets), pitched by currDroneCamRotateX.</summary>
public class DroneCamera : MonoBehaviour
{
    public GameObject ourDrone;
    public bool pickedMyDrone;
    public Vector3 positionBehindDrone = new Vector3(0f, 2f, -4f);
    public float currDroneCamRotateX = 10f;
    public float zScrollValue;
    public float yScrollValue;

    void LateUpdate()
    {
        if (!pickedMyDrone || ourDrone == null)
        {
            return;
        }
        Transform drone = ourDrone.transform;
        Vector3 flatForward = new Vector3(drone.forward.x, 0f, drone.forward.z);
        flatForward = flatForward.sqrMagnitude > 1e-6f ? flatForward.normalized : Vector3.forward;
        transform.position = drone.position + flatForward * (positionBehindDrone.z + zScrollValue) + Vector3.up * (positionBehindDrone.y + yScrollValue);
        transform.eulerAngles = new Vector3(currDroneCamRotateX, drone.eulerAngles.y, 0f);
    }
}

/// <summary>
/// Flies its GameObject: W/S forward and back, A/D sideways, I/K up and down, J/L turn. The yaw eases from
/// currentYRotation toward wantedYRotation; the tilt values only settle back to zero.
/// </summary>
public class DroneMovement : MonoBehaviour
{
    public float movementForwardSpeed = 20f;
    public float sideMovementAmount = 10f;
    public float upForce = 10f;
    public float rotateAmountByKeys = 90f;

    public float currentYRotation;
    public float wantedYRotation;
    public float tiltAmountForward;
    public float tiltVelocityForward;
    public float tiltAmountSideways;
    public float tiltVelocitySideways;

    void Awake()
    {
        currentYRotation = wantedYRotation = transform.eulerAngles.y;
    }

    void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;
        float forward = Input.GetAxis("Vertical");
        float side = Input.GetAxis("Horizontal");
        float lift = (Input.GetKey(KeyCode.I) ? 1f : 0f) - (Input.GetKey(KeyCode.K) ? 1f : 0f);
        float turn = (Input.GetKey(KeyCode.L) ? 1f : 0f) - (Input.GetKey(KeyCode.J) ? 1f : 0f);

        wantedYRotation += turn * rotateAmountByKeys * dt;
        currentYRotation = Mathf.LerpAngle(currentYRotation, wantedYRotation, Mathf.Clamp01(dt * 10f));
        tiltAmountForward = Mathf.Lerp(tiltAmountForward, 0f, Mathf.Clamp01(dt * 5f));
        tiltAmountSideways = Mathf.Lerp(tiltAmountSideways, 0f, Mathf.Clamp01(dt * 5f));
        transform.rotation = Quaternion.Euler(0f, currentYRotation, 0f);

        Vector3 move = transform.forward * forward * movementForwardSpeed + transform.right * side * sideMovementAmount + Vector3.up * lift * upForce;
        transform.position += move * dt;
    }
}

/// <summary>Spins the propellers while enabled; nothing is drawn.</summary>
public class DronePropelers : MonoBehaviour
{
}
