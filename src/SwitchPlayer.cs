using MS;
using UnityEngine;

/// <summary>
/// Switches the local player between movement modes from outside the player, e.g. back to walking
/// when a game forbids flying.
/// </summary>
public class SwitchPlayer : SingletonMono<SwitchPlayer>
{
    public void CmdSwitchToRun()
    {
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
        if (mirrorPlayer != null)
        {
            mirrorPlayer.SwitchToWalkMode();
        }
    }
}
