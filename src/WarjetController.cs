using Mirror;
using UnityEngine;

/// <summary>
/// Weapons of the player's warjet: where its guns fire from and where its flame bombs drop from
/// (both set from the warjet model when one is loaded), and the missile lock: the player this one
/// has locked on (lockedPlayer), and whether this player is itself locked (isLocked).
/// </summary>
public class WarjetController : NetworkBehaviour
{
    [System.NonSerialized]
    public Transform shootPoint;

    [System.NonSerialized]
    public Transform hotFlameBombPoint;

    [SyncVar]
    [System.NonSerialized]
    public GameObject lockedPlayer;

    [System.NonSerialized]
    public bool isLocked;

    public void ResetShootPoint(Transform point)
    {
        shootPoint = point;
    }

    public void ResetHotFlameBombPoint(Transform point)
    {
        hotFlameBombPoint = point;
    }

    /// <summary>
    /// Locks the missile on target, or releases the lock with null. The old target is told it is
    /// free and the new one that it is locked.
    /// </summary>
    [Command(requiresAuthority = false)]
    public void CmdSetMissileLockedPlayer(GameObject target)
    {
        GameObject previous = lockedPlayer;
        lockedPlayer = target;
        RpcSetMissileLockedPlayer(previous, target);
    }

    [ClientRpc]
    void RpcSetMissileLockedPlayer(GameObject previous, GameObject target)
    {
        lockedPlayer = target;
        if (previous != null && previous != target && previous.GetComponent<WarjetController>() != null)
        {
            previous.GetComponent<WarjetController>().isLocked = false;
        }
        if (target != null && target.GetComponent<WarjetController>() != null)
        {
            target.GetComponent<WarjetController>().isLocked = true;
        }
    }
}
