/*
 * Networked player actions built on Mirror. Client RPCs run on every client's copy of this player:
 * they swap the child model under the current car, helicopter or warjet rig and then start a
 * creation coroutine, set animator flags on the rig's clone player object, and hide or restore the
 * sit point under a seated remote player. The commands have requiresAuthority = false, so any
 * client may call them on the server. They assign ownership of a space object, store a space id
 * and push it to clients, start a fireball coroutine, or forward a player state change.
 */
using Mirror;
using UnityEngine;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region Scene Use Car
    [ClientRpc]
    private void RpcCreateCar(string carName)
    {
        DriveCar driveCar = currentDriveCar.GetComponent<DriveCar>();

        // A child already named carName means this car is already built, so a repeated RPC does
        // nothing.
        if (driveCar.transform.Find(carName) != null) return;

        CarCtrl[] carCtrls = currentDriveCar.GetComponentsInChildren<CarCtrl>();
        if (carCtrls.Length > 0)
        {
            for (int i = 0; i < carCtrls.Length; i++)
            {
                // Removes every existing CarCtrl object so only the newly created car remains
                // under the rig.
                Destroy(carCtrls[i].gameObject);
            }
        }

        if (driveCar.bodyObj != null)
        {
            // Only the reference is cleared here; the airplane path destroys its bodyObj instead.
            driveCar.bodyObj = null;
        }

        //设置位置
        driveCar.SetCarPlayerPosAndRotate(carName);

        //销毁小车以后改变玩家重力
        rigidbody.useGravity = false;

        //销毁自身碰到账户后的脚本
        if (rCCP_CarController != null)
        {
            Destroy(rCCP_CarController);
        }

        rCCP_CarController = null;
        // Runs after the old controls and the controller component are removed, so the coroutine
        // starts from an empty rig.
        StartCoroutine(IECreateCar(carName));
    }
    [ClientRpc]
    private void RpcCreateHelicopter(string helicopterName)
    {
        DriveHelicopter driveHelicopter = currentDriveHelicopter.GetComponent<DriveHelicopter>();

        if (driveHelicopter.transform.Find(helicopterName) != null) return;

        HelicopterCtrl[] helicopterCtrls = currentDriveHelicopter.GetComponentsInChildren<HelicopterCtrl>();

        if (helicopterCtrls.Length > 0)
        {
            for (int i = 0; i < helicopterCtrls.Length; i++)
            {
                Destroy(helicopterCtrls[i].gameObject);
            }
        }

        // The helicopter path clears only HelicopterCtrl children and leaves body and physics
        // untouched.
        StartCoroutine(IECreateHelicopter(helicopterName));
    }
    [ClientRpc]
    private void RpcPlayDriveCarAnim()
    {
        currentDriveCar.GetComponent<DriveCar>().clonePlayerObj.GetComponent<Animator>().SetBool("Drive", true);
    }
    [ClientRpc]
    private void RpcPlayStartupHelicopterAnim()
    {
        currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj.GetComponent<Animator>().SetBool("StartupHelicopter", true);
    }
    [ClientRpc]
    private void RpcPlayDriveHelicopterAnim()
    {
        // Clearing the StartupHelicopter flag is what moves the clone out of the startup
        // animation.
        currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj.GetComponent<Animator>().SetBool("StartupHelicopter", false);
    }
    [ClientRpc]
    private void RpcCreateAirplane(string airplaneName)
    {
        DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();

        if (driveWarjet.transform.Find(airplaneName) != null) return;


        if (driveWarjet.bodyObj != null)
        {
            Destroy(driveWarjet.bodyObj);
        }
        StartCoroutine(IECreateAirplane(airplaneName));

    }
    [ClientRpc]
    private void RpcShowOrHideCurrSitPoint(bool isShow)
    {
        if (raySitPointObj != null)
        {
            // Any previously hidden sit point is restored first on every client, so at most one
            // stays hidden per player.
            raySitPointObj.transform.localScale = Vector3.one;
        }

        // Only remote copies hide sit points; the local player's own view is left alone.
        if (!isLocalPlayer)
        {
            if (isShow == false)
            {
                if (playerAnimState == "Sit")
                {
                    //透射
                    Ray ray = new Ray(new Vector3(playerSitPos.x, 10000, playerSitPos.z), -Vector3.up);
                    // The ray starts at height 10000 above the stored sit position and points
                    // straight down. Mask 1 << 21 hits layer 21 only.
                    if (Physics.Raycast(ray, out RaycastHit hit, float.PositiveInfinity, 1 << 21))
                    {

                        if (hit.collider.tag == "Sit")
                        {
                            raySitPointObj = hit.collider.gameObject;
                            // The sit object is hidden by shrinking it to zero scale rather than
                            // deactivating it, and it is kept so it can be restored later.
                            raySitPointObj.transform.localScale = Vector3.zero;
                        }

                    }

                }

            }
            else
            {
                if (playerAnimState == "Stand")
                {
                    if (raySitPointObj != null)
                    {
                        raySitPointObj.transform.localScale = Vector3.one;
                    }
                }
            }
        }

        // Runs on all clients, local player included: the player's collider is off while the sit
        // point is hidden.
        GetComponent<Collider>().enabled = isShow;
    }

    //CanvasSit
    [Command(requiresAuthority = false)]
    public void CmdHideSitPointObj()
    {
        // The server applies the change itself, then mirrors it to all clients.
        HideSitPointObj();
        RpcHideSitPointObj();
    }

    #endregion

    #region space download 

    [Command(requiresAuthority = false)]
    public void CmdSetSpaceAuthority(NetworkIdentity networkIdentity, NetworkConnectionToClient networkConnectionToClient)
    {
        if (networkIdentity == null || networkConnectionToClient == null) return;
        // Ownership is only handed out when the object has no owning connection, so an owned space
        // cannot be taken over.
        if (networkIdentity.connectionToClient != null) return;
        networkIdentity.RemoveClientAuthority();
        networkIdentity.AssignClientAuthority(networkConnectionToClient);
    }
    [ClientRpc] private void RpcSetMusicClips() { LocalData.currSpaceMusicAudioClipsDict = dict; }

    //update space id

    [Command(requiresAuthority = false)] public void CmdUpdateSpaceId(string spaceId) { NetworkspaceId = spaceId; }

    [Command(requiresAuthority = false)]
    void CmdSpaceId(GameObject space, string spaceId)
    {
        NetworkspaceId = spaceId;
        Debugger.Log("CmdSetLikeAndViewsInfo====spaceId==="+ spaceId);
        // Clients receive the space as a GameObject reference and fill in its likes and views
        // component.
        RpcUpdateSpaceLikesAndViewsInfo(space, spaceId); 
    }

    [ClientRpc]
    void RpcUpdateSpaceLikesAndViewsInfo(GameObject space, string spaceId)
    {
        // The space can arrive null on a client that does not have the object, and then nothing is
        // updated.
        if (space != null)
        {
            space.GetComponent<SpaceTemplate>().spaceId = spaceId;
            SpaceLikesAndViews spaceLikesAndViews = space.GetComponent<SpaceTemplate>().spaceLikesAndViews;
            spaceLikesAndViews.spaceId = spaceId;
            spaceLikesAndViews.selfSpaceObj = space;
            // The player used for likes is the global flying player, not this networked player.
            spaceLikesAndViews.playerObj = PlayerRolesMaster.Ins.playerFly;
            spaceLikesAndViews.UpdateSpaceLikeOrNoLike(spaceId);
        }
    }

    #endregion

    #region Fireball Attack

    /// <summary>
    /// Runs on the server and starts the coroutine with 0.45f and the hit point.
    /// </summary>
    [Command(requiresAuthority = false)] public void FireballAttack(Vector3 hitInfoPoint) { StartCoroutine(ClientFireballAttack(0.45f, hitInfoPoint)); }

    #endregion


    [Command(requiresAuthority = false)]
    public void SwitchPlayerState(string playerStateName)
    {
        Debugger.Log("SwitchPlayerState:" + playerStateName);
        SendPlayerStateToClient(playerStateName);
    }
}
