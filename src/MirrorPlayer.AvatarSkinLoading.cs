/*
 * Attaches an avatar model to this networked player as its walking body named "PlayerRun", then
 * builds hidden or seated copies of it for the drone, car and helicopter. A model arrives by one
 * of three paths: a web download that TriLib loads (Wait, then OnProgress, with OnError falling
 * back to an AssetBundle), an AssetBundle load that ends in LoadAssetCallBack, or the shared
 * ReadyPlayer loader in GetReadyPlayerAvatar, whose callback can be AddReadyPlayerAvatar. Each
 * path wires the model's Animator into NetPlayerControl and NetworkAnimator, then restores
 * animation from the saved playerCurrState and playerAnimState. The paths share the fields
 * currentRunPlayer, clonePlayerObj and playerNameTf. The file also lifts the player onto the
 * ground after a fly-to event, switches the active child when the state changes, and shows or
 * hides the name label under the mouse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using Cysharp.Threading.Tasks;
using Mirror;
using TriLibCore;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;
using Object = UnityEngine.Object;
using UnityEngine.UI;
using System.Linq;
using Debug = UnityEngine.Debug;
using System.Runtime.CompilerServices;
using CesiumForUnity;

public partial class MirrorPlayer : NetworkBehaviour
{
    #region Setter and Getter

    #region 切换皮肤
    /// <summary>
    /// 使用TriLib进行皮肤加载
    /// </summary>
    /// <param name="assetLoaderContext"></param>
    private void OnProgress(AssetLoaderContext assetLoaderContext, float progress)
    {
        Debugger.Log($"OnProgress   Loading Model. Progress: {progress:P}");

        var rootTransform = transform;
        // TriLib calls this many times while loading; nothing is built until progress reaches 1
        // (100%).
        if (progress >= 1f)
        {
            // loadIndex counts full-progress reports, so only the first one builds the avatar. A
            // second report at 100% makes loadIndex 2, and this method then does nothing.
            loadIndex = loadIndex + 1;
            if (loadIndex == 1)
            {
                Debugger.Log("Load complate");
                //从ctx上下文中获得玩家GLB对象
                var playerGLBObj = assetLoaderContext.RootGameObject;

                #region LOD设置

                // _lod is always 0, so the first skinned renderer gets the suffix "_LOD0"; for
                // example "Body" becomes "Body_LOD0". The root's "_LOD" suffix is replaced by
                // "PlayerRun" further down.
                int _lod = 0;
                playerGLBObj.name += "_LOD";
                if (playerGLBObj.transform.childCount > 0)
                {
                    // Only the first SkinnedMeshRenderer found under the root is renamed and
                    // enabled here.
                    var cacheRender =
                        playerGLBObj.GetComponentInChildren<SkinnedMeshRenderer>(); //取得GLB对象的用于渲染的renderer                
                    cacheRender.gameObject.name += $"_LOD{_lod}";
                    cacheRender.enabled = true;
                }

                #endregion

                if (playerGLBObj != null)
                {                  
                    playerGLBObj.transform.SetParent(rootTransform);
                    playerGLBObj.transform.localPosition = Vector3.zero;
                    // "PlayerRun" is the name that the child scan below and SyncPlayerCurrState
                    // match against, so it must not change.
                    playerGLBObj.name = "PlayerRun";
                    //将皮肤加入玩家化身NetAvatar的子物体中
                    if (isLocalPlayer)
                    {
                        Debugger.Log("ChangeSkin============" + GameStart.AvatarSkin);
                        // The skin id and this player's netId are joined with ';', e.g.
                        // "skinA;12".
                        ChangeSkin(GameStart.AvatarSkin + ";" + netId);
                    }
                    currentRunPlayer = playerGLBObj;

                    // The root and every skinned renderer go to layer 8, while the first child of
                    // the name label goes to layer 25.
                    playerGLBObj.layer = 8;
                    var ren = playerGLBObj.GetComponentsInChildren<SkinnedMeshRenderer>();
                    if (ren.Length > 0)
                    {
                        for (int i = 0; i < ren.Length; i++)
                        {
                            // Reading .material gives each renderer its own material instance, so
                            // changing its shader does not touch the shared asset.
                            ren[i].material.shader = Shader.Find("CScape/CSAdvertising");
                            ren[i].gameObject.layer = 8;
                        }
                    }
                    playerNameTf.transform.GetChild(0).gameObject.layer = 25;

                    //添加单个角色支持
                    PlayerRoles _player = new PlayerRoles();
                    //将NetAvatar玩家化身的Animator传递给NetPlayerControl动作控制脚本
                    Animator anim = playerGLBObj.GetComponent<Animator>();
                    // An existing Animator is reused, or one is added, so NetPlayerControl always
                    // receives a component to drive.
                    if (anim == null)
                    {
                        anim = playerGLBObj.AddComponent<Animator>();
                    }

                    // The SetBool calls further down go through this m_animator, so it has to
                    // point at the new model before they run.
                    rootTransform.GetComponent<NetPlayerControl>().m_animator = anim;
                    anim.runtimeAnimatorController = runPlayerAnimatorCtrl;
                    anim.enabled = true;
                    // Root motion is off, so the clips animate the body without moving the model's
                    // transform.
                    anim.applyRootMotion = false;

                    //给模型添加玩家信息
                    PlayerInfo playerInfo = playerGLBObj.GetComponent<PlayerInfo>();
                    if (playerInfo == null)
                    {
                        playerInfo = playerGLBObj.AddComponent<PlayerInfo>();
                    }

                    // The label is offset 1.1 units up from the model.
                    playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun",
                        Vector3.up * 1.1f); //若名称不为空,则设置名称
                    // LocalData.currPlayer and the "Player" tag are set whether or not this is the
                    // local player.
                    LocalData.currPlayer = playerGLBObj.transform;
                    playerGLBObj.tag = "Player";

                    #region 根据保存的玩家状态激活对应的模型
                    //根据玩家保存的状态，激活对应的步行模型或飞行模型
                    if (playerCurrState == "PlayerRun")
                    {
                        // Only the walking state shows the model now. The name label moves onto it
                        // at 2.05 units up, and NetworkAnimator is pointed at its Animator so
                        // animation is synced from this body. In any other state the model stays
                        // hidden until SyncPlayerCurrState activates it.
                        playerGLBObj.SetActive(true);
                        playerNameTf.transform.parent = playerGLBObj.transform;
                        GetComponent<Animator>().runtimeAnimatorController = this.runPlayerAnimatorCtrl;
                        playerNameTf.localPosition = Vector3.up * 2.05f;
                        GetComponent<NetworkAnimator>().animator = playerGLBObj.GetComponentInChildren<Animator>();

                        #region 动画播放
                        // "Grounded" is set first in every case. "Sit" then sets "Sitting Idle"
                        // and clears m_isGrounded. Any other value except "Stand" is used directly
                        // as a bool parameter name; for example "Dance" runs SetBool("Dance",
                        // true) and sets isPlayDanceAnim. "Stand" only marks the player grounded.
                        rootTransform.GetComponent<NetPlayerControl>().m_animator
                            .SetBool("Grounded", true); //待机动画一直播放
                        if (playerAnimState == "Sit") //坐下动作,受控制于是否坐下的标识
                        {
                            rootTransform.GetComponent<NetPlayerControl>().m_animator.SetBool("Sitting Idle", true);
                            rootTransform.GetComponent<NetPlayerControl>().m_isGrounded = false;
                        }
                        else if (playerAnimState != "Stand")
                        {
                            //坐下之外的动作播放
                            rootTransform.GetComponent<NetPlayerControl>().m_animator
                                .SetBool(
                                    playerAnimState,
                                    true);
                            rootTransform.GetComponent<NetPlayerControl>().isPlayDanceAnim =
                                true; //控制玩家受到外力影响后的动作强制切换
                            rootTransform.GetComponent<NetPlayerControl>().m_isGrounded = true;

                        }
                        else if (playerAnimState == "Stand")
                        {
                            rootTransform.GetComponent<NetPlayerControl>().m_isGrounded = true;
                        }
                        #endregion
                    }
                    else
                    {
                        playerGLBObj.SetActive(false);
                    }
                    #endregion


                    _player.IsPlayerMe = true;

                    // Only direct children are scanned, and each one named "PlayerRun" runs this
                    // block, so one car clone and one helicopter clone are made per match.
                    for (int i = 0; i < transform.childCount; i++)
                    {
                        if (transform.GetChild(i).name == "PlayerRun")
                        {
                            PlayerRolesMaster.Ins.playerRun = playerGLBObj.gameObject;
                            // The clones below are copied from the matched child, which becomes
                            // currentRunPlayer.
                            currentRunPlayer = transform.GetChild(i).gameObject;
                            //创建Pdrone克隆体
                            if (clonePlayerObj == null)
                            {
                                // The drone clone is made only while clonePlayerObj is null, so
                                // later skin loads keep the first copy. It starts inactive at the
                                // local origin, with a ClonePlayer component and the clone
                                // controller.
                                clonePlayerObj = Instantiate(currentRunPlayer);
                                clonePlayerObj.name = "ClonePlayer";
                                clonePlayerObj.transform.parent = this.transform;
                                clonePlayerObj.transform.localPosition = Vector3.zero;
                                clonePlayerObj.transform.localEulerAngles = Vector3.zero;
                                clonePlayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
                                clonePlayerObj.SetActive(false);
                                if (clonePlayerObj.GetComponent<ClonePlayer>() == null)
                                {
                                    clonePlayerObj.AddComponent<ClonePlayer>();
                                }
                                clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;
                            }

                            //创建汽车射击克隆对象
                            var CarClone = Instantiate(currentRunPlayer);
                            CarClone.name = "CarClonePlayer";
                            CarClone.transform.parent = currentDriveCar.transform;
                            CarClone.transform.localPosition = new Vector3(-0.448f, -0.361f, +0.642f);
                            CarClone.transform.localEulerAngles = new Vector3(-30, 0, 0);
                            CarClone.transform.localScale = new Vector3(1f, 0.85f, 1f);
                            CarClone.SetActive(true);
                            CarClone.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;

                            currentDriveCar.GetComponent<DriveCar>().clonePlayerObj =
                                CarClone;
                            CarClone.GetComponent<Animator>()
                                .SetBool("Drive", true);

                            //创建直升机飞行克隆对象
                            var HelicopterClone = Instantiate(currentRunPlayer);
                            HelicopterClone.name = "HelicopterClonePlayer";

                            // In this path the helicopter clone hangs from the helicopter's first
                            // child, uses the clone controller and gets the "DriveHelicopter"
                            // bool.
                            var fieldDrive = currentDriveHelicopter.transform.GetChild(0);
                            HelicopterClone.transform.parent = fieldDrive;
                            HelicopterClone.transform.localPosition = new Vector3(-0.449f, -0.916f, +2.879f);

                            HelicopterClone.transform.localEulerAngles = new Vector3(0, 0, 0);
                            HelicopterClone.transform.localScale = new Vector3(1f, 0.85f, 1f);
                            HelicopterClone.SetActive(true);
                            HelicopterClone.GetComponent<Animator>().runtimeAnimatorController =
                                clonePlayerAnimatorCtrl;


                            currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj =
                                HelicopterClone;

                            currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj.GetComponent<Animator>()
                                .SetBool("DriveHelicopter", true);
                        }
                    }
                    if (isLocalPlayer)
                    {
                        // Only the local player hands its own object to the main camera's
                        // DroneCamera.
                        Camera.main.GetComponent<DroneCamera>().ourDrone = this.gameObject;
                        Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
                    }
                }
                // The root scale is reset to one after the model is attached.
                transform.localScale = Vector3.one;
            }
        }
    }
    /// <summary>
    /// 使用网络模型皮肤预览时加载皮肤出错
    /// </summary>
    /// <param name="obj"></param>
    private void OnError(IContextualizedError obj)
    {
        // When TriLib fails, the skin named by currSkinName is loaded from an AssetBundle instead,
        // and LoadAssetCallBack finishes the setup.
        string skinName = MS.GameMgr.Ins.currSkinName;
        MS.AssetMgr.Ins.LoadAsset<GameObject>(skinName, LoadAssetCallBack);
        Debugger.LogError($"OnError   An error occurred while loading your Model: {obj.GetInnerException()}");
    }
    /// <summary>
    /// Coroutine that downloads a model from url and gives its bytes to TriLib; skin is passed as
    /// the file name.
    /// </summary>
    IEnumerator Wait(string url, string skin)
    {
        UnityWebRequest request = UnityWebRequest.Get(url);
        yield return request.SendWebRequest();
        // A failed request loads the skin named by currSkinName from an AssetBundle instead.
        if (request.result == UnityWebRequest.Result.Success)
        {
            byte[] modelData = request.downloadHandler.data;
            // The bytes are wrapped in a MemoryStream and the "glb" extension is given explicitly,
            // so the format does not depend on the url. TriLib then reports back through
            // OnProgress and OnError.
            MemoryStream stream = new MemoryStream(modelData);
            var assetLoaderOptions = ToolMgr.Ins.GetAssetLoaderOptions();
            AssetLoader.LoadModelFromStream(stream, skin, "glb", OnLoad, null, OnProgress, OnError, null, assetLoaderOptions);
        }
        else
        {
            Debugger.LogError($"Wait   Model download failed: {request.error}");
            MS.AssetMgr.Ins.LoadAsset<GameObject>(MS.GameMgr.Ins.currSkinName, LoadAssetCallBack);
        }
    }
    /// <summary>
    /// 使用AssetBundle加载场景皮肤
    /// </summary>
    /// <param name="obj"></param>
    private void LoadAssetCallBack(Object obj)
    {
        // AssetBundle path. It follows the same steps as OnProgress with these differences: only
        // the first skinned renderer changes layer, a disabled PlayerFly is attached, the drone
        // clone sits far below the player, the helicopter clone hangs from the helicopter root,
        // and remote players are anchored to lonLatPos.
        var parent = transform;
        // obj is cast to GameObject and copied; the loaded asset itself is never parented.
        GameObject playerIns = Instantiate((obj as GameObject));

        int _lod = 0;
        playerIns.name += "_LOD";
        if (playerIns.transform.childCount > 0)
        {
            var cacheRender =
                playerIns.GetComponentInChildren<SkinnedMeshRenderer>(); //取得GLB对象的用于渲染的renderer                
            cacheRender.gameObject.name += $"_LOD{_lod}";
            cacheRender.enabled = true;
        }
        Debugger.LogError("LoadAssetCallBack========="+playerIns.name);
        playerIns.transform.SetParent(parent);
        playerIns.transform.localPosition = Vector3.zero;
        playerIns.name = "PlayerRun";
        //将皮肤加入玩家化身NetAvatar的子物体中
        if (isLocalPlayer)
        {
            Debugger.Log("ChangeSkin============" + GameStart.AvatarSkin);
            ChangeSkin(GameStart.AvatarSkin + ";" + netId);
        }
        currentRunPlayer = playerIns;

        playerIns.layer = 8;
        // Only the first skinned renderer moves to layer 8, and no shader is replaced in this
        // path.
        playerIns.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = 8;
        playerNameTf.transform.GetChild(0).gameObject.layer = 25;

        //添加单个角色支持
        PlayerRoles _player = new PlayerRoles();
        //将NetAvatar玩家化身的Animator传递给NetPlayerControl动作控制脚本
        Animator anim = playerIns.GetComponent<Animator>();
        if (anim == null)
        {
            anim = playerIns.AddComponent<Animator>();
        }

        parent.GetComponent<NetPlayerControl>().m_animator = anim;
        anim.runtimeAnimatorController = runPlayerAnimatorCtrl;
        anim.enabled = true;
        anim.applyRootMotion = false;

        //给模型添加玩家信息
        PlayerInfo playerInfo = playerIns.GetComponent<PlayerInfo>();
        if (playerInfo == null)
        {
            playerInfo = playerIns.AddComponent<PlayerInfo>();
        }

        // PlayerFly is given this root and the animator but starts disabled, so the walking setup
        // stays in control.
        PlayerFly playerFly= playerIns.GetComponent<PlayerFly>();
        if (playerFly == null)
        {
            playerFly = playerIns.AddComponent<PlayerFly>();
        }
        playerFly.SetTargetAndAnim(transform, anim);
        playerFly.enabled = false;
        playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun",
            Vector3.up * 1.1f); //若名称不为空,则设置名称
        LocalData.currPlayer = playerIns.transform;
        playerIns.tag = "Player";

        #region 根据保存的玩家状态激活对应的模型
        //根据玩家保存的状态，激活对应的步行模型或飞行模型
        if (playerCurrState == "PlayerRun")
        {
            playerIns.SetActive(true);
            playerNameTf.transform.parent = playerIns.transform;
            GetComponent<Animator>().runtimeAnimatorController = this.runPlayerAnimatorCtrl;
            playerNameTf.localPosition = Vector3.up * 2.05f;
            GetComponent<NetworkAnimator>().animator = playerIns.GetComponentInChildren<Animator>();

            #region 动画播放
            parent.GetComponent<NetPlayerControl>().m_animator
                .SetBool("Grounded", true); //待机动画一直播放
            if (playerAnimState == "Sit") //坐下动作,受控制于是否坐下的标识
            {
                parent.GetComponent<NetPlayerControl>().m_animator.SetBool("Sitting Idle", true);
                parent.GetComponent<NetPlayerControl>().m_isGrounded = false;
            }
            else if (playerAnimState != "Stand")
            {
                //坐下之外的动作播放
                parent.GetComponent<NetPlayerControl>().m_animator
                    .SetBool(
                        playerAnimState,
                        true);
                parent.GetComponent<NetPlayerControl>().isPlayDanceAnim =
                    true; //控制玩家受到外力影响后的动作强制切换
                parent.GetComponent<NetPlayerControl>().m_isGrounded = true;

            }
            else if (playerAnimState == "Stand")
            {
                parent.GetComponent<NetPlayerControl>().m_isGrounded = true;
            }
            #endregion
        }
        else
        {
            playerIns.SetActive(false);
        }
        #endregion


        _player.IsPlayerMe = true;

        for (int i = 0; i < transform.childCount; i++)
        {
            if (transform.GetChild(i).name == "PlayerRun")
            {
                PlayerRolesMaster.Ins.playerRun = playerIns.gameObject;
                currentRunPlayer = transform.GetChild(i).gameObject;
                //创建Pdrone克隆体
                if (clonePlayerObj == null)
                {
                    clonePlayerObj = Instantiate(currentRunPlayer);
                    clonePlayerObj.name = "ClonePlayer";
                    clonePlayerObj.transform.parent = this.transform;
                    // The drone clone is parked 10000 units below the player's local origin while
                    // inactive.
                    clonePlayerObj.transform.localPosition = Vector3.zero + Vector3.up * -10000f;
                    clonePlayerObj.transform.localEulerAngles = Vector3.zero;
                    clonePlayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
                    clonePlayerObj.SetActive(false);
                    if (clonePlayerObj.GetComponent<ClonePlayer>() == null)
                    {
                        clonePlayerObj.AddComponent<ClonePlayer>();
                    }
                    clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;
                }

                //创建汽车射击克隆对象
                var CarClone = Instantiate(currentRunPlayer);
                CarClone.name = "CarClonePlayer";
                CarClone.transform.parent = currentDriveCar.transform;
                CarClone.transform.localPosition = new Vector3(-0.448f, -0.361f, +0.642f);
                CarClone.transform.localEulerAngles = new Vector3(-30, 0, 0);
                CarClone.transform.localScale = new Vector3(1f, 0.85f, 1f);
                CarClone.SetActive(true);
                CarClone.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;

                currentDriveCar.GetComponent<DriveCar>().clonePlayerObj =
                    CarClone;
                CarClone.GetComponent<Animator>()
                    .SetBool("Drive", true);

                //创建直升机飞行克隆对象
                var HelicopterClone = Instantiate(currentRunPlayer);
                HelicopterClone.name = "HelicopterClonePlayer";

                // Here the helicopter clone is parented to the helicopter root and uses
                // helicopterPlayerAnimatorCtrl, with no drive bool set.
                HelicopterClone.transform.parent = currentDriveHelicopter.transform;
                HelicopterClone.transform.localPosition = new Vector3(-0.449f, -0.916f, +2.879f);

                HelicopterClone.transform.localEulerAngles = new Vector3(0, 0, 0);
                HelicopterClone.transform.localScale = new Vector3(1f, 0.85f, 1f);
                HelicopterClone.SetActive(true);
                HelicopterClone.GetComponent<Animator>().runtimeAnimatorController =
                    helicopterPlayerAnimatorCtrl;


                currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj =
                    HelicopterClone;
            }
        }
        if (isLocalPlayer)
        {
            Camera.main.GetComponent<DroneCamera>().ourDrone = this.gameObject;
            Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
        }
        else if (playerLonLatPointObj != null)
        {
            playerLonLatPointObj.transform.localPosition = Vector3.zero;
            playerLonLatPointObj.transform.localScale = Vector3.one;
            playerLonLatPointObj.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight = lonLatPos;
            transform.position = playerLonLatPointObj.transform.position;
        }
        transform.localScale = Vector3.one;
    }
    #endregion
    /// <summary>
    /// 查找玩家名字对象
    /// </summary>
    private Transform FindChildByName(Transform parent, string name)
    {
        // Returns the first transform whose trimmed name equals name or starts with "PlayerRun",
        // whichever comes first in the returned order, or null if none matches. For example, with
        // children "PlayerRun_LOD" and then "NameTag", searching for "NameTag" returns
        // "PlayerRun_LOD".
        Transform[] tfs = parent.GetComponentsInRealChildren<Transform>(true);

        foreach (var child in tfs)
        {
            if (child.name.Trim().Equals(name) || child.name.Trim().StartsWith("PlayerRun"))
            {
                return child;
            }
        }

        return null;
    }
    /// <summary>
    /// 加载玩家模型
    /// </summary>
    /// <param name="url"></param>
    /// <param name="parent"></param>
    /// <param name="id"></param>
    /// <param name="taskCompletedCallBack"></param>
    /// <returns></returns>
    public async UniTask GetReadyPlayerAvatar(string url, Transform parent, string id,
                              System.Action<GameObject, Transform, string> taskCompletedCallBack)
    {
        // The loader is shared through PlayerRolesMaster, and the result is read from its
        // mainAvatar field after each await.
        ReadyPlayerAvatarLoader rpLoader = PlayerRolesMaster.Ins.avatarLoader;

        await rpLoader.LoadLodAvatar(url);
        Debugger.Log("MirrorPlayer GetReadyPlayerAvatar first time end.");
        // If the first load leaves mainAvatar null, the load is tried once more. If it is still
        // null, the callback and ChangeSkin are skipped and the method returns.
        if (rpLoader.mainAvatar == null)
        {
            Debugger.Log("MirrorPlayer GetReadyPlayerAvatar again.");
            await rpLoader.LoadLodAvatar(url);
        }
        if (rpLoader.mainAvatar != null)
        {
            // The loaded avatar is copied and the loader's own object is destroyed, so only the
            // copy given to the callback remains.
            GameObject mainAvatarIns = Instantiate(rpLoader.mainAvatar);
            if (rpLoader.mainAvatar != null)
            {
                Destroy(rpLoader.mainAvatar);
            }

            // The url is passed as the third argument, which fits the signature of
            // AddReadyPlayerAvatar. ChangeSkin runs only after the callback has attached the
            // model.
            taskCompletedCallBack(mainAvatarIns, parent, url);
            if (isLocalPlayer)
            {

                Debugger.Log("ChangeSkin============" + GameStart.AvatarSkin);
                ChangeSkin(GameStart.AvatarSkin + ";" + netId);
            }
        }

    }

    /// <summary>
    /// 添加玩家化身
    /// </summary>
    /// <param name="newPlayer"></param>
    /// <param name="parent"></param>
    /// <param name="gameObjectName"></param>
    private void AddReadyPlayerAvatar(GameObject newPlayer, Transform parent, string gameObjectName)
    {
        // With a null newPlayer, only the root scale is reset.
        if (newPlayer != null)
        {
            newPlayer.transform.parent = parent;
            newPlayer.transform.localPosition = Vector3.zero;
            newPlayer.name = "PlayerRun";
            currentRunPlayer = newPlayer;
            newPlayer.layer = 8;
            newPlayer.GetComponentInChildren<SkinnedMeshRenderer>().gameObject.layer = 8;
            playerNameTf.transform.GetChild(0).gameObject.layer = 25;
            //添加单个角色支持
            PlayerRoles _player = new PlayerRoles();
            //将NetAvatar玩家化身的Animator传递给NetPlayerControl动作控制脚本
            Animator anim = newPlayer.GetComponent<Animator>();
            if (anim == null)
            {
                anim = newPlayer.AddComponent<Animator>();
            }

            // The animator goes to parent's NetPlayerControl, but the SetBool calls below use this
            // object's NetPlayerControl, so they reach the new animator only when parent is this
            // transform.
            parent.GetComponent<NetPlayerControl>().m_animator = anim;
            anim.runtimeAnimatorController = runPlayerAnimatorCtrl;
            anim.enabled = true;
            anim.applyRootMotion = false;

            //给模型添加玩家信息
            PlayerInfo playerInfo = newPlayer.GetComponent<PlayerInfo>();
            if (playerInfo == null)
            {
                playerInfo = newPlayer.AddComponent<PlayerInfo>();
            }

            playerInfo.SetPlayerInfo(GameStart.username, "PlayerRun",
                Vector3.up * 1.1f); //若名称不为空,则设置名称
            LocalData.currPlayer = newPlayer.transform;
            newPlayer.tag = "Player";

            #region 根据保存的玩家状态激活对应的模型
            //根据玩家保存的状态，激活对应的步行模型或飞行模型
            if (playerCurrState == "PlayerRun")
            {
                newPlayer.SetActive(true);
                playerNameTf.transform.parent = newPlayer.transform;
                GetComponent<Animator>().runtimeAnimatorController = this.runPlayerAnimatorCtrl;
                playerNameTf.localPosition = Vector3.up * 2.05f;
                GetComponent<NetworkAnimator>().animator = newPlayer.GetComponentInChildren<Animator>();

                #region 动画播放
                // Same state restore as the other paths: "Grounded" always, "Sit" to "Sitting
                // Idle", "Stand" only grounded, and any other name used as a bool parameter.
                GetComponent<NetPlayerControl>().m_animator
                    .SetBool("Grounded", true); //待机动画一直播放
                if (playerAnimState == "Sit") //坐下动作,受控制于是否坐下的标识
                {
                    GetComponent<NetPlayerControl>().m_animator.SetBool("Sitting Idle", true);
                    GetComponent<NetPlayerControl>().m_isGrounded = false;
                }
                else if (playerAnimState != "Stand")
                {
                    //坐下之外的动作播放
                    GetComponent<NetPlayerControl>().m_animator
                        .SetBool(
                            playerAnimState,
                            true);
                    GetComponent<NetPlayerControl>().isPlayDanceAnim =
                        true; //控制玩家受到外力影响后的动作强制切换
                    GetComponent<NetPlayerControl>().m_isGrounded = true;

                }
                else if (playerAnimState == "Stand")
                {
                    GetComponent<NetPlayerControl>().m_isGrounded = true;
                }
                #endregion
            }
            else
            {
                newPlayer.SetActive(false);
            }
            #endregion


            _player.IsPlayerMe = true;

            for (int i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).name == "PlayerRun")
                {
                    PlayerRolesMaster.Ins.playerRun = newPlayer.gameObject;
                    currentRunPlayer = transform.GetChild(i).gameObject;
                    //创建Pdrone克隆体
                    if (clonePlayerObj == null)
                    {
                        // Drone clone created once, inactive at the local origin, as in the TriLib
                        // path.
                        clonePlayerObj = Instantiate(currentRunPlayer);
                        clonePlayerObj.name = "ClonePlayer";
                        clonePlayerObj.transform.parent = this.transform;
                        clonePlayerObj.transform.localPosition = Vector3.zero;
                        clonePlayerObj.transform.localEulerAngles = Vector3.zero;
                        clonePlayerObj.transform.localScale = new Vector3(1f, 1f, 1f);
                        clonePlayerObj.transform.parent = transform;
                        clonePlayerObj.SetActive(false);
                        if (clonePlayerObj.GetComponent<ClonePlayer>() == null)
                        {
                            clonePlayerObj.AddComponent<ClonePlayer>();
                        }
                        clonePlayerObj.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;
                    }

                    //创建汽车射击克隆对象
                    var CarClone = Instantiate(currentRunPlayer);
                    CarClone.name = "CarClonePlayer";
                    CarClone.transform.parent = currentDriveCar.transform;
                    CarClone.transform.localPosition = new Vector3(-0.448f, -0.361f, +0.642f);
                    CarClone.transform.localEulerAngles = new Vector3(-30, 0, 0);
                    CarClone.transform.localScale = new Vector3(1f, 0.85f, 1f);
                    CarClone.SetActive(true);
                    CarClone.GetComponent<Animator>().runtimeAnimatorController = clonePlayerAnimatorCtrl;

                    currentDriveCar.GetComponent<DriveCar>().clonePlayerObj =
                        CarClone;
                    CarClone.GetComponent<Animator>()
                        .SetBool("Drive", true);

                    //创建直升机飞行克隆对象
                    var HelicopterClone = Instantiate(currentRunPlayer);
                    HelicopterClone.name = "HelicopterClonePlayer";

                    // The helicopter clone is placed under the helicopter's first child, like the
                    // TriLib path, but it gets the "Drive" bool rather than "DriveHelicopter".
                    var fieldDrive = currentDriveHelicopter.transform.GetChild(0);
                    HelicopterClone.transform.parent = fieldDrive;
                    HelicopterClone.transform.localPosition = new Vector3(-0.449f, -0.916f, +2.879f);

                    HelicopterClone.transform.localEulerAngles = new Vector3(0, 0, 0);
                    HelicopterClone.transform.localScale = new Vector3(1f, 0.85f, 1f);
                    HelicopterClone.SetActive(true);
                    HelicopterClone.GetComponent<Animator>().runtimeAnimatorController =
                        clonePlayerAnimatorCtrl;


                    currentDriveHelicopter.GetComponent<DriveHelicopter>().clonePlayerObj =
                        HelicopterClone;
                    HelicopterClone.GetComponent<Animator>()
                        .SetBool("Drive", true);

                }
            }
            if (isLocalPlayer)
            {
                Camera.main.GetComponent<DroneCamera>().ourDrone = this.gameObject;
                Camera.main.GetComponent<DroneCamera>().pickedMyDrone = true;
            }
        }
        // The root scale is reset whether or not a model was given.
        transform.localScale = Vector3.one;
    }


    /// <summary>
    /// 场景完成初始化后启用其他玩家相关的组件
    /// </summary>
    private void DelayInitOtherPlayer()
    {
    }


    #endregion
    private void Ins_FlyToPlaceEvent(object sender, double3 e)
    {
        // Starts a coroutine that drops the player onto the ground after a fly-to request carrying
        // the target coordinates e.
        StartCoroutine(GoToEarthSurface(e));
    }
    bool IsMapInitielized()
    {
        // WaitUntil polls this predicate once per frame. It returns true only when a raycast finds
        // a collider whose transform is within 5000 units of y = 0, and it records the result in
        // the shared fields hitinfo and isUnderGround.
        bool flag = false;
        //获得原点坐标点高度
        if (!GameStart.isMapbox)
            PlayerCoordinates.Ins.georeference.TransformEarthCenteredEarthFixedPositionToUnity(location);
        else
            new double3(Mapbox.Unity.Map.AbstractMap.Instance.CenterLatitudeLongitude.y,
                        Mapbox.Unity.Map.AbstractMap.Instance.CenterLatitudeLongitude.x, 0);

        // The ray is cast downward first. A hit means the ground is below, so isUnderGround is
        // false; otherwise an upward hit means the player is below the surface, so isUnderGround
        // is true. On a miss hitinfo has no collider and the predicate stays false.
        Physics.Raycast(transform.position, Vector3.down, out hitinfo);
        if (hitinfo.collider != null)
        {
            Debugger.Log("hitGround down:" + hitinfo.transform.position);
            flag = true;
            isUnderGround = false;
        }
        else
        {
            Physics.Raycast(transform.position, Vector3.up, out hitinfo);
            if (hitinfo.collider != null)
            {
                Debugger.Log("hitGround up:" + hitinfo.transform.position);
                flag = true;
                isUnderGround = true;
            }
        }

        // The check uses the hit collider's transform height, not the hit point. For example, a
        // tile whose transform is at y = -6000 is rejected, and polling continues.
        if (hitinfo.collider != null && Math.Abs(hitinfo.transform.position.y) > 5000)
        {
            flag = false;
        }

        return flag;
    }
    IEnumerator GoToEarthSurface(double3 toLoacation)
    {
        // The player is lifted 200 units, then one second passes before ground polling starts.
        transform.position = transform.position + new Vector3(0, 200f, 0);
        yield return new WaitForSeconds(1f);
        yield return new WaitUntil(IsMapInitielized);
        // When ground was found above, the player is placed 100 units over the hit point;
        // otherwise 50 units over it.
        if (isUnderGround)
        {
            transform.position = hitinfo.point + new Vector3(0, 100f, 0);
        }
        else
        {
            transform.position = hitinfo.point + new Vector3(0, 50f, 0);
        }
    }

    #region Net Rpc方法
    /// <summary>
    /// 设置玩家状态
    /// </summary>
    public void SyncPlayerCurrState(string oldState, string newState)
    {
        // Takes the old and new state names and enumerates the root's direct children. The child
        // named exactly newState is activated and every other child is deactivated, including any
        // "ClonePlayer" child. For example, "PlayerRun" shows the walking model and hides the
        // others.
        foreach (Transform child in transform.GetComponent<Transform>())
        {
            if (child.gameObject.name.Equals(newState))
            {
                child.gameObject.SetActive(true);
                playerNameTf.transform.parent = child;
                playerNameTf.transform.localScale = Vector3.one;
                // A "Fly" state raises the model 0.7 units, widens the capsule to 0.8 and puts the
                // label 0.9 units up. A "Run" state uses offset 0, radius 0.5 and a label at 2.05.
                // A name containing both gets the Run values, because that check runs last.
                if (newState.Contains("Fly"))
                {
                    child.transform.localPosition = Vector3.up * 0.7f;
                    capsuleCollider.radius = 0.8f;
                    GetComponent<Animator>().runtimeAnimatorController = this.flyPlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 0.9f;
                }
                if (newState.Contains("Run"))
                {
                    child.transform.localPosition = Vector3.zero;
                    capsuleCollider.radius = 0.5f;
                    GetComponent<Animator>().runtimeAnimatorController = this.runPlayerAnimatorCtrl;
                    playerNameTf.transform.localPosition = Vector3.up * 2.05f;
                }
                // NetworkAnimator is retargeted to the newly active model so animation sync
                // follows it.
                GetComponent<NetworkAnimator>().animator = child.GetComponentInChildren<Animator>();
            }
            else
            {
                child.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Net Cmd方法
    #endregion

    #region 显示和隐藏玩家姓名
    /// <summary>
    /// 显示或隐藏玩家姓名称
    /// </summary>
    private void ShowOrHidePlayerNameObj()
    {
        // Exits early when there is no name label, since every branch below toggles it.
        if (playerNameTf == null)
            return;

        // The ray runs from the mouse position with unlimited distance and no layer mask.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        LayerMask mask = 1 << 8; //射线忽略3D UI对象                                              

        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, Mathf.Infinity))
        {
            // This instance's own label is shown only when the hovered collider is tagged
            // "NetPlayer" and carries a MirrorPlayer that is the local player. A miss, any other
            // tag, or a non-local player hides it.
            if (hit.collider.tag == "NetPlayer")
            {
                if (hit.collider.GetComponent<MirrorPlayer>() != null)
                {
                    if (hit.collider.GetComponent<MirrorPlayer>().isLocalPlayer)
                    {
                        playerNameTf.gameObject.SetActive(true);
                    }
                    else
                    {
                        playerNameTf.gameObject.SetActive(false);
                    }
                }
                else
                {
                    playerNameTf.gameObject.SetActive(false);
                }

            }
            else
            {
                playerNameTf.gameObject.SetActive(false);
            }
        }
        else
        {
            playerNameTf.gameObject.SetActive(false);
        }
    }
    #endregion
}
