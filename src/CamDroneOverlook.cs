using MS;
using UnityEngine;

/// <summary>
/// Camera mode that looks straight down on the local player from above. While it runs, the drone
/// follow camera is paused; it is handed back when the overlook is switched off.
/// </summary>
public class CamDroneOverlook : MonoBehaviour
{
    // Height of the camera above the player while overlooking.
    public float height = 80f;

    private DroneCamera pausedDroneCamera;

    void OnEnable()
    {
        DroneCamera droneCamera = GetComponent<DroneCamera>();
        if (droneCamera != null && droneCamera.enabled)
        {
            droneCamera.enabled = false;
            pausedDroneCamera = droneCamera;
        }
    }

    void OnDisable()
    {
        if (pausedDroneCamera != null)
        {
            pausedDroneCamera.enabled = true;
            pausedDroneCamera = null;
        }
    }

    void LateUpdate()
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        transform.position = player.position + Vector3.up * height;
        transform.eulerAngles = new Vector3(90f, player.eulerAngles.y, 0f);
    }
}
