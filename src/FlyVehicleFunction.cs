using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Flight controls of the mobile panel: the speed slider sets the speed of the helicopter or jet
/// the local player is flying (the code sets the slider's range from that vehicle).
/// </summary>
public class FlyVehicleFunction : MonoBehaviour
{
    public Slider sliderAdjustSpeed;

    void Awake()
    {
        sliderAdjustSpeed.onValueChanged.AddListener(SetSpeed);
    }

    private void SetSpeed(float speed)
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        MirrorPlayer mirrorPlayer = player != null ? player.GetComponent<MirrorPlayer>() : null;
        if (mirrorPlayer == null)
        {
            return;
        }
        if (mirrorPlayer.currentDriveHelicopter != null && mirrorPlayer.currentDriveHelicopter.activeSelf)
        {
            mirrorPlayer.currentDriveHelicopter.GetComponent<DriveHelicopter>().airplaneSpeed = speed;
        }
        else if (mirrorPlayer.currentDriveWarjet != null && mirrorPlayer.currentDriveWarjet.activeSelf)
        {
            mirrorPlayer.currentDriveWarjet.GetComponent<DriveWarjet>().airplaneSpeed = speed;
        }
    }
}
