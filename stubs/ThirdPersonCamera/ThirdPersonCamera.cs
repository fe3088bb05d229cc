// Stand-in for the third-person camera asset (namespace ThirdPersonCamera): a camera that follows a target and
// its free-form wheel zoom.
using UnityEngine;

namespace ThirdPersonCamera
{
    /// <summary>Keeps its camera desiredDistance behind the target's point (target + offsetVector), looking at it.</summary>
    public class CameraController : MonoBehaviour
    {
        public Transform target;
        public Vector3 offsetVector = new Vector3(0f, 1f, 0f);
        public float desiredDistance = 5f;

        /// <summary>Follows a new target from the camera's current heading.</summary>
        public void InitFromTarget(Transform newTarget)
        {
            target = newTarget;
            LateUpdate();
        }

        void LateUpdate()
        {
            if (target == null)
            {
                return;
            }
            Vector3 focus = target.position + offsetVector;
            transform.position = focus - transform.forward * desiredDistance;
            transform.LookAt(focus);
        }
    }

    /// <summary>The mouse wheel moves CameraController.desiredDistance between minDistance and maxDistance.</summary>
    public class FreeForm : MonoBehaviour
    {
        public float minDistance = 1f;
        public float maxDistance = 10f;
        /// <summary>The zoom a fresh camera starts at.</summary>
        public float mediumDistance = 5f;
        public float zoomSpeed = 2f;

        void Update()
        {
            float scroll = Input.GetAxis("Mouse ScrollWheel");
            CameraController controller = GetComponent<CameraController>();
            if (scroll == 0f || controller == null)
            {
                return;
            }
            controller.desiredDistance = Mathf.Clamp(controller.desiredDistance - scroll * zoomSpeed, minDistance, maxDistance);
        }
    }
}
