using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Helicopter flight panel: shows the speed of the helicopter the local player flies.
/// </summary>
public class UIHelicopterController : UIBase
{
    public Text txtSpeed;

    protected override void Update()
    {
        base.Update();
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        MirrorPlayer mirrorPlayer = player != null ? player.GetComponent<MirrorPlayer>() : null;
        if (mirrorPlayer == null || mirrorPlayer.currentDriveHelicopter == null)
        {
            return;
        }
        DriveHelicopter heli = mirrorPlayer.currentDriveHelicopter.GetComponent<DriveHelicopter>();
        if (heli != null)
        {
            txtSpeed.text = heli.airplaneSpeed.ToString("0");
        }
    }
}
