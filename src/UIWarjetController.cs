using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Warjet flight panel: shows the speed of the jet the local player flies.
/// </summary>
public class UIWarjetController : UIBase
{
    public Text txtSpeed;

    protected override void Update()
    {
        base.Update();
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        MirrorPlayer mirrorPlayer = player != null ? player.GetComponent<MirrorPlayer>() : null;
        if (mirrorPlayer == null || mirrorPlayer.currentDriveWarjet == null)
        {
            return;
        }
        DriveWarjet jet = mirrorPlayer.currentDriveWarjet.GetComponent<DriveWarjet>();
        if (jet != null)
        {
            txtSpeed.text = jet.airplaneSpeed.ToString("0");
        }
    }
}
