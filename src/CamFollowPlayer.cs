using UnityEngine;

/// <summary>
/// Follow camera for vehicles and the dragon: it stays currDistance behind the target and height
/// above it, looks at the target raised by offsetPos, and eases toward that pose each LateUpdate.
/// The mouse wheel steps the distance between minDistance and maxDistance.
/// </summary>
public class CamFollowPlayer : MonoBehaviour
{
    public Transform target;
    public float height = 3f;
    public Vector3 offsetPos = Vector3.up * 2f;

    public float minDistance = 4f;
    public float mediumDistance = 8f;
    public float maxDistance = 16f;
    public float currDistance = 8f;

    public float zoomStep = 1f;
    public float positionDamping = 5f;
    public float rotationDamping = 5f;

    void LateUpdate()
    {
        if (target == null)
        {
            return;
        }

        float scroll = Input.mouseScrollDelta.y;
        if (scroll != 0)
        {
            currDistance = Mathf.Clamp(currDistance - scroll * zoomStep, minDistance, maxDistance);
        }

        // Behind the target along its facing, flattened so pitching vehicles don't swing the camera.
        Vector3 back = -target.forward;
        back.y = 0;
        if (back.sqrMagnitude < 0.0001f)
        {
            back = -Vector3.forward;
        }
        back.Normalize();

        Vector3 wantedPos = target.position + back * currDistance + Vector3.up * height;
        float t = Mathf.Clamp01(positionDamping * Time.deltaTime);
        transform.position = Vector3.Lerp(transform.position, wantedPos, t);

        Vector3 lookPoint = target.position + offsetPos;
        Vector3 dir = lookPoint - transform.position;
        if (dir.sqrMagnitude > 0.0001f)
        {
            Quaternion wantedRot = Quaternion.LookRotation(dir);
            transform.rotation = Quaternion.Slerp(transform.rotation, wantedRot, Mathf.Clamp01(rotationDamping * Time.deltaTime));
        }
    }
}
