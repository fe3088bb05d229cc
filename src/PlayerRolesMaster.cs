using MS;
using UnityEngine;

/// <summary>
/// Keeps the local player's roles: the networked root (localPlayer), its walking avatar (playerRun)
/// and its flying body (playerFly), plus the loader for avatar models.
/// </summary>
public class PlayerRolesMaster : SingletonMono<PlayerRolesMaster>
{
    public ReadyPlayerAvatarLoader avatarLoader;

    [System.NonSerialized]
    public GameObject playerRun;

    [System.NonSerialized]
    public GameObject playerFly;

    private Transform localPlayerTf;

    /// <summary>
    /// The local player's root. The root is also the flying body, so playerFly follows it.
    /// </summary>
    public Transform localPlayer
    {
        get { return localPlayerTf; }
        set
        {
            localPlayerTf = value;
            playerFly = value != null ? value.gameObject : null;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        if (avatarLoader == null)
        {
            avatarLoader = GetComponent<ReadyPlayerAvatarLoader>();
            if (avatarLoader == null)
            {
                avatarLoader = gameObject.AddComponent<ReadyPlayerAvatarLoader>();
            }
        }
    }

    /// <summary>
    /// Shows or hides the renderers of the walking avatar; the avatar object itself stays as it is.
    /// </summary>
    public void SetPlayerRunSkin(bool isShow)
    {
        if (playerRun == null)
        {
            return;
        }
        Renderer[] renderers = playerRun.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = isShow;
        }
    }

    /// <summary>
    /// Gives control of the local player back or takes it away: the flag every controller checks,
    /// and the controller of the current mode (drone or walking).
    /// </summary>
    public void WhetherCanCtrlPlayer(bool canCtrl)
    {
        LocalData.isCanCtrlUser = canCtrl;
        if (localPlayer == null)
        {
            return;
        }
        if (MathCalc.currPlayerState == "Fly")
        {
            DroneMovement movement = localPlayer.GetComponent<DroneMovement>();
            if (movement != null)
            {
                movement.enabled = canCtrl;
            }
        }
        else if (MathCalc.currPlayerState == "Run")
        {
            NetPlayerControl control = localPlayer.GetComponent<NetPlayerControl>();
            if (control != null)
            {
                control.enabled = canCtrl;
            }
        }
    }
}
