/*
 * Part of the networked player that builds a jet body and a space scene, hides seat markers and
 * toggles seat and flight animations. Space creation is a chain of calls. IEDelayCreateSpace
 * requests the space data. GetInitSpaceDataCallBack passes it to IECreateSpace, which instantiates
 * the template prefab and hands it to SetSpaceData. SetSpaceData then dresses the scene, creates
 * its likes-and-views widget, a playlist and the space objects. Prefabs and materials share the
 * AssetMgr.Ins.assetObjsDict cache, and results are published through static LocalData fields.
 * Mirror Commands relay to ClientRpcs so that sit points and music reach every client.
 */
using Battlehub.RTCommon;
using Battlehub.UIControls;
using cpjy2;
using MS;
using Mirror;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TriLibCore;
using UnityEngine;
using UnityEngine.UI;
using YooAsset;
using static RootMotion.FinalIK.AimPoser;
using static UnityEngine.GraphicsBuffer;
public partial class MirrorPlayer : NetworkBehaviour
{
    /// <summary>
    /// 准备战机
    /// </summary>
    IEnumerator IECreateAirplane(string airplaneName)
    {
        // A zero-second wait still suspends the coroutine, so the rest of the body runs on a later
        // frame rather than inside the caller's frame.
        yield return new WaitForSeconds(0);

        var dic = AssetMgr.Ins.assetObjsDict;
        GameObject airplaneObj = null;
        // Every loader here follows the same pattern: instantiate from the shared cache if the key
        // is present, otherwise load by the same key through YooAsset and cache the asset.
        if (dic.ContainsKey(airplaneName))
        {
            airplaneObj = Instantiate(dic[airplaneName] as GameObject);
            // Instantiate appends "(Clone)" to the instance name, so the name is reset to the
            // asset's own name.
            airplaneObj.name = dic[airplaneName].name;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(airplaneName);
            yield return handle;
            // The key is checked again after the yield because another coroutine may have loaded
            // and cached the same asset while this one waited, and Dictionary.Add would throw on
            // the duplicate.
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(airplaneName))
            {
                AssetMgr.Ins.assetObjsDict.Add(airplaneName, handle.AssetObject);
            }
            airplaneObj = Instantiate(handle.AssetObject as GameObject);
            airplaneObj.name = handle.AssetObject.name;
        }

        // Removes any flight controller, Rigidbody and EnemyCtrl that the prefab carries, so the
        // model has no physics or control of its own and only follows its parent. Destroy is
        // deferred to the end of the frame.
        if (airplaneObj.GetComponent<IFly.IFly2>() != null)
        {
            Destroy(airplaneObj.GetComponent<IFly.IFly2>());
        }
        if (airplaneObj.GetComponent<Rigidbody>() != null)
        {
            Destroy(airplaneObj.GetComponent<Rigidbody>());
        }
        if (airplaneObj.GetComponent<EnemyCtrl>() != null)
        {
            Destroy(airplaneObj.GetComponent<EnemyCtrl>());
        }
        // The new body is attached to the current drive object and registered with DriveWarjet and
        // WarjetController.
        DriveWarjet driveWarjet = currentDriveWarjet.GetComponent<DriveWarjet>();
        driveWarjet.bodyObj = airplaneObj;
        // The prefab must have at least two children in this order: child 0 becomes the shoot
        // point and child 1 the hot flame bomb point. GetChild throws if either is missing.
        var wajetShootPoint = airplaneObj.transform.GetChild(0);
        GetComponent<WarjetController>().ResetShootPoint(wajetShootPoint);
        var wajetHotFlameBombPoint = airplaneObj.transform.GetChild(1);
        GetComponent<WarjetController>().ResetHotFlameBombPoint(wajetHotFlameBombPoint);
        // The zero local position and rotation and the unit scale make the model sit exactly on
        // the drive object's origin, whatever its prefab transform was.
        airplaneObj.transform.parent = driveWarjet.transform;
        airplaneObj.transform.localPosition = Vector3.zero;
        airplaneObj.transform.localEulerAngles = Vector3.zero;
        airplaneObj.transform.localScale = Vector3.one;
    }

    public void InitHelicopter(string helicopterName)
    {
        // Any child named "Helicopter-01" is destroyed first. A new helicopter is loaded only when
        // no child with the requested name exists, so repeated calls with the same name do not
        // stack copies.
        DriveHelicopter driveHelicopter = currentDriveHelicopter.GetComponent<DriveHelicopter>();

        if (driveHelicopter.transform.Find("Helicopter-01") != null)
        {
            Destroy(driveHelicopter.transform.Find("Helicopter-01").gameObject);
        }
        if (driveHelicopter.transform.Find(helicopterName) == null)
        {
            StartCoroutine(IECreateHelicopter(helicopterName));
        }
    }

    /// <summary>
    /// Runs on the server and forwards the flag to every client through RpcShowOrHideCurrSitPoint.
    /// </summary>
    [Command]
    void CmdShowOrHideCurrSitPoint(bool isShow)
    {
        RpcShowOrHideCurrSitPoint(isShow);
    }

    /// <summary>
    /// Each client hides the sit point under this player's playerSitPos in its own scene.
    /// </summary>
    [ClientRpc]
    void RpcHideSitPointObj()
    {
        HideSitPointObj();
    }

    /// <summary>
    /// A ray is cast straight down from a fixed height above the sit position and only hits
    /// colliders on the sit-point layer. A hit is used only if its tag is "Sit", and nothing
    /// happens on a miss.
    /// </summary>
    void HideSitPointObj()
    {
        Vector3 sitPointPos = playerSitPos;
        Debugger.Log("sitPointPos=============================+" + playerSitPos);
        // Only x and z of playerSitPos are used. For example, a seat at (5, 0, 3) gives a ray
        // starting at (5, 10000, 3) and pointing down, so any sit point below that height is
        // found.
        Ray ray_sitPoint = new Ray(new Vector3(sitPointPos.x, 10000, sitPointPos.z), -Vector3.up);
        RaycastHit hitInfo_sitPoint;
        //SitPoint 层级 21
        LayerMask layerMask_sitPoint = 1 << 21;
        if (Physics.Raycast(ray_sitPoint, out hitInfo_sitPoint, Mathf.Infinity, layerMask_sitPoint))
        {
            if (hitInfo_sitPoint.collider.tag == "Sit")
            {
                raySitPointObj = hitInfo_sitPoint.collider.gameObject;
                // The hit object is kept in raySitPointObj and shrunk to zero scale, which makes
                // it invisible without deactivating it.
                raySitPointObj.transform.localScale = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// 播放坐姿动画
    /// </summary>
    public void PlaySitAnim()
    {
        // Root motion is turned off while sitting so the sitting animation cannot move the player
        // away from the seat. StopSitAnim turns it back on.
        GetComponent<NetworkAnimator>().animator.applyRootMotion = false;
        GetComponent<NetworkAnimator>().animator.SetBool("Sitting Idle", true);
    }

    /// <summary>
    /// 停止坐姿动画
    /// </summary>
    public void StopSitAnim()
    {
        GetComponent<NetworkAnimator>().animator.applyRootMotion = true;
        GetComponent<NetworkAnimator>().animator.SetBool("Sitting Idle", false);
    }

    public void PlayFlyingAnim()
    {
        // Flying follows the same pattern as sitting, with root motion off while the "Flying" bool
        // is set and back on when it is cleared.
        GetComponent<NetworkAnimator>().animator.applyRootMotion = false;
        GetComponent<NetworkAnimator>().animator.SetBool("Flying", true);
    }

    public void StopFlyingAnim()
    {
        GetComponent<NetworkAnimator>().animator.applyRootMotion = true;
        GetComponent<NetworkAnimator>().animator.SetBool("Flying", false);
    }

   
    IEnumerator IEDelayCreateSpace()
    {

        // The two short waits come before the space id is copied and before spaceId is read for
        // the data request.
        yield return new WaitForSeconds(0.2f);
        NetworkspaceId = LocalData.currSpaceId;
        yield return new WaitForSeconds(0.1f);
        // The result arrives in GetInitSpaceDataCallBack, which starts building the scene.
        ToolMgr.Ins.GetSpaceData(spaceId, GetInitSpaceDataCallBack, null);

        // These flags are reset right after the request is sent, without waiting for its callback.
        LocalData.isEndDragSpace = false;
        CmdSetEndDragSpaceBool(false);
        LocalData.isNeedCreateSpace = false;
    }


    private void GetInitSpaceDataCallBack(NewSpaceData newSpaceData)
    {
        // The data is stored globally before building, because later steps such as
        // IECreateSpaceLikesAndViews read LocalData.currNewSpaceData rather than a parameter.
        LocalData.currNewSpaceData = newSpaceData;
        CreateSpace(LocalData.spaceCreatePos, LocalData.currTemplateData, newSpaceData);
    }



    void CreateSpace(Vector3 spaceBornPos,TemplateData templateData,NewSpaceData newSpaceData)
    {
        StartCoroutine(IECreateSpace(spaceBornPos, templateData, newSpaceData));
    }

    /// <summary>
    /// 加载场景
    /// </summary>
    IEnumerator IECreateSpace(Vector3 spaceBornPos,TemplateData templateData,NewSpaceData newSpaceData)
    {

        // The cache key and the YooAsset address are the formatted template ID, a hyphen and the
        // template name. int.Parse throws if templateID is not an integer string.
        string spaceName = ToolMgr.Ins.SetLongInt(int.Parse(templateData.templateID)) + "-" + templateData.templateName;
        Debugger.Log("IECreateSpace  TemplateData isSupportDonation:" + templateData.isSupportDonation + " isSupportTips:" + templateData.isSupportTips);
        Debugger.Log("radioUrl==================" + templateData.radioUrl);
        Debugger.Log("eBookData.Coun==================:" + templateData.eBookData.Count);
        spaceObj = null;
        var dic = AssetMgr.Ins.assetObjsDict;
        if (dic.ContainsKey(spaceName))
        {
            spaceObj = Instantiate(dic[spaceName] as GameObject, spaceBornPos, Quaternion.identity);
            spaceObj.name = dic[spaceName].name;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(spaceName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceName))
            {
                AssetMgr.Ins.assetObjsDict.Add(spaceName, handle.AssetObject);
            }
            spaceObj = Instantiate(handle.AssetObject as GameObject, spaceBornPos, Quaternion.identity);
            spaceObj.name = handle.AssetObject.name;
        }

        // The template is instantiated at spaceBornPos with no rotation and then forced to unit
        // scale.
        spaceObj.transform.localScale = Vector3.one;
        try
        {
            if (CesiumBoxExcluder.Instance != null)
            {
                Debugger.Log(spaceObj.gameObject.name + " Set bounds");
                // The instance name was already reset to the asset name, so Replace only matters
                // if a "(Clone)" suffix remains. Only templates listed as ground models get a tile
                // exclusion box.
                if (GameStart.GroundModelNames.Contains(spaceObj.gameObject.name.Replace("(Clone)", "")))
                {
                    Bounds bounds = MathCalc.GetObjectBounds(spaceObj.transform, newSpaceData.detail.RemoveTileCalcPara);
                    if (bounds.size != Vector3.zero)
                    {
                        Debugger.Log(spaceObj.gameObject.name + " Set bounds:" + bounds);
                        // The box is centred on LocalData.spaceCreatePos and keeps the model's x
                        // and z extent with a fixed height of 1000. For example, model bounds of
                        // size (40, 12, 60) give a box of size (40, 1000, 60).
                        Bounds newCustomBounds = new Bounds(LocalData.spaceCreatePos, new Vector3(bounds.size.x, 1000, bounds.size.z));
                        CesiumBoxExcluder.Instance.CustomBounds = newCustomBounds;
                        // The box is recorded by spaceId. If that id is already present, Add
                        // throws after the excluder has already been updated. The catch logs the
                        // error and creation continues.
                        MathCalc.customTileBounds.Add(newSpaceData.spaceId, newCustomBounds);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log(e.ToString());
        }

        // This runs even if the bounds step failed, so a space is always dressed once its prefab
        // has been instantiated.
        SetSpaceData(spaceObj, templateData, newSpaceData);
    }

    private void GetSpaceAuthority(GameObject space)
    {
        // The space prefab must carry a NetworkIdentity, which is sent with this player's
        // connection to the server.
        NetworkIdentity networkIdentity = space.GetComponent<NetworkIdentity>();
        CmdSetSpaceAuthority(networkIdentity, connectionToClient);
    }

    private void RemoveSpaceAuthority(GameObject space)
    {
        NetworkIdentity networkIdentity = space.GetComponent<NetworkIdentity>();
        CmdRemoveSpaceAuthority(networkIdentity, connectionToClient);
    }

    /// <summary>
    /// requiresAuthority = false lets this command be sent for an object the caller does not own.
    /// The server then strips client authority from the given identity.
    /// </summary>
    [Command(requiresAuthority = false)]
    private void CmdRemoveSpaceAuthority(NetworkIdentity networkIdentity, NetworkConnectionToClient networkConnectionToClient)
    {
        networkIdentity.RemoveClientAuthority();
    }
    public void SetSpaceData(GameObject space, TemplateData templateData, NewSpaceData newSpaceData)
    {
        // Only the local player's copy gets ExposeToEditor, which makes the space root visible to
        // the Battlehub runtime editor.
        if (isLocalPlayer)
        {
            if (space.GetComponent<ExposeToEditor>() == null)
            {
                space.AddComponent<ExposeToEditor>();
            }
        }
        // The space is parented under the georeference object, which moves it into that object's
        // coordinate space.
        space.transform.parent = PlayerCoordinates.Ins.georeference.transform;

        var spaceTemplate = space.GetComponent<SpaceTemplate>();
        var foundation = spaceTemplate.foundationObj;
        if (foundation != null)
        {

            string baseMatName = templateData.spaceBaseMaterialName;
            Debugger.Log("baseMatName===========" + baseMatName);
            // An empty material name falls back to the "Sand (Beach)" material.
            if (string.IsNullOrEmpty(baseMatName))
            {
                baseMatName = "Sand (Beach)";
            }
            var dic = AssetMgr.Ins.assetObjsDict;
            Material baseMat = null;
            if (dic.ContainsKey(baseMatName))
            {
                baseMat = dic[baseMatName] as Material;
                baseMat.name = baseMatName;
                // Templates that allow a transparent base keep their existing material and only
                // tint it white with a low alpha. Other templates get the loaded material instead.
                if (spaceTemplate.isCanSetTransparentBase)
                {
                    foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.117647f);
                }
                else
                {
                    foundation.GetComponent<MeshRenderer>().material = baseMat;
                }
            }
            else
            {
                // When the material is not cached, it is applied in the Completed callback. That
                // callback runs after SetSpaceData has returned, so the foundation may keep its
                // old material for some frames.
                var handle = YooAssets.LoadAssetAsync<Material>(baseMatName);
                handle.Completed += value =>
                {
                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
                    {
                        AssetMgr.Ins.assetObjsDict.Add(baseMatName, handle.AssetObject);
                    }
                    baseMat = value.AssetObject as Material;
                    baseMat.name = value.AssetObject.name;
                    if (spaceTemplate.isCanSetTransparentBase)
                    {
                        foundation.GetComponent<MeshRenderer>().material.color = new Color(1,1,1,0.117647f);
                    }
                    else
                    {
                        foundation.GetComponent<MeshRenderer>().material = baseMat;
                    }
                };
            }
        }




        // ExposeToEditor is removed from every ArtCtrl and TextCtrl under the space, so the
        // runtime editor sees only the root.
        var artCtrls = space.GetComponentsInChildren<ArtCtrl>();
        if (artCtrls.Length > 0)
        {
            for (int i = 0; i < artCtrls.Length; i++)
            {
                if (artCtrls[i].GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(artCtrls[i].GetComponent<ExposeToEditor>());
                }
                artCtrls[i].isNeedCreateAddArtObj = false;
            }
        }
        var textCtrls= space.GetComponentsInChildren<TextCtrl>();
        if (textCtrls.Length > 0)
        {
            for (int i = 0; i < textCtrls.Length; i++)
            {
                if (textCtrls[i].GetComponent<ExposeToEditor>() != null)
                {
                    Destroy(textCtrls[i].GetComponent<ExposeToEditor>());
                }
            }
        }

        string spaceName = "";
        // The display name is the space's own name when it has one, otherwise the template name.
        if (!string.IsNullOrEmpty(templateData.spaceName))
        {
            spaceName = templateData.spaceName;
        }
        else
        {
            spaceName = templateData.templateName;
        }

        Debugger.Log("LocalData.currSpaceId==================" + LocalData.currSpaceId);
        // The widget is created only while the template has none. IECreateSpaceLikesAndViews
        // stores the new one on the template, so later calls skip this step.
        if (space.GetComponent<SpaceTemplate>().spaceLikesAndViews == null)
        {
            StartCoroutine(IECreateSpaceLikesAndViews(space));
        }

        LocalData.currCreatedSpaceObj = space;


        // The nested transform initializer sets the parent and local transform of each new root.
        // Every root sits at the space origin with identity rotation and unit scale. The LocalData
        // fields are overwritten on each call, so they always point at the most recently built
        // space.
        LocalData.drawBoardsRoot = new GameObject("DrawBoardsRoot")
        {
            transform = {
                parent = space.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one
            }
        };


        LocalData.picturesRoot = new GameObject("PicturesRoot")
        {
            transform = {
                parent = space.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one
            }
        };
        LocalData.spaceObjsRoot = new GameObject("ObjectsRoot")
        {
            transform = {
                parent = space.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one
            }
        };
        LocalData.spaceLightRoot = new GameObject("SpaceLightRoot")
        {
            transform = {
                parent = space.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one
            }
        };
        LocalData.customImgRoot = new GameObject("CustomImgRoot")
        {
            transform = {
                parent = space.transform,
                localPosition = Vector3.zero,
                localEulerAngles = Vector3.zero,
                localScale = Vector3.one
            }
        };
        // Built with separate statements, but it ends up with the same transform setup as the
        // roots above.
        GameObject AIManagerRoot = new GameObject("AIManagerRoot");
        AIManagerRoot.transform.parent = space.transform;
        AIManagerRoot.transform.localPosition = Vector3.zero;
        AIManagerRoot.transform.localEulerAngles = Vector3.zero;
        AIManagerRoot.transform.localScale = Vector3.one;
        LocalData.AIManagerRoot = AIManagerRoot;
       
        Debugger.Log("LocalData.gameType==================" + LocalData.gameType);

        // Receives the template flags, every root created above, both data objects, the game type
        // and spaceId. It is called only after all the roots exist.
        spaceTemplate.SetSpaceTemplateInfo(spaceName, templateData.spaceColorHtml, templateData.isSupportPlayMusic, templateData.isSupportRadioStation, templateData.isSupportVoiceConference, templateData.isSupportTips, templateData.isSupportDonation, templateData.isSupportTicket, LocalData.drawBoardsRoot, LocalData.picturesRoot, LocalData.spaceObjsRoot, LocalData.spaceLightRoot, LocalData.customImgRoot, AIManagerRoot, templateData, newSpaceData, LocalData.gameType, spaceId);
        spaceTemplate.userId = GameStart.CurrentUserId;
        spaceTemplate.InitDetailFunction();
        spaceTemplate.ShowOrHideArtBoards(false);
        spaceTemplate.isRotate = true;
        Debugger.Log("LocalData.isSupport---------------------------Tips-----------------------------------------" + LocalData.isSupportTips);
        Debugger.Log("LocalData.isSupport---------------------------Donation-----------------------------------------" + LocalData.isSupportDonation);
        Debugger.Log("LocalData.isSupport---------------------------Ticket-----------------------------------------" + LocalData.isSupportTicket);
        // The music branch reads LocalData.currTemplateData, not the templateData argument. When
        // the call comes from GetInitSpaceDataCallBack, both refer to the same object.
        if (LocalData.currTemplateData.isSupportPlayMusic)
        {
            if (LocalData.currTemplateData.musicModels.Count > 0)
            {
                for (int i = 0; i < LocalData.currTemplateData.musicModels.Count; i++)
                {
                    Debugger.Log("MusicId=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicId);
                    Debugger.Log("MusicName=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicName);
                    Debugger.Log("MusicLength=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicLength);
                }
            }

            // The playlist id comes back in CreatePlaylistCallBack, which then binds it to
            // spaceId.
            ToolMgr.Ins.CreatePlaylist(LocalData.currTemplateData.musicModels, CreatePlaylistCallBack);
        }
        //空间创建模型
        CreateSpaceAllObjs(space, LocalData.currTemplateData);



    }

    /// <summary>
    /// Object creation itself runs in the IECreateSpaceAllObjs coroutine, so this returns before
    /// any object exists.
    /// </summary>
    private void CreateSpaceAllObjs(GameObject space,TemplateData data)
    {
        Debugger.Log("SetSpaceObjInfo productPrice==============");
        StartCoroutine(IECreateSpaceAllObjs(space, data));

    }

    /// <summary>
    /// Runs the same object creation on every client for the given space.
    /// </summary>
    [ClientRpc]
    private void RpcCreateSpaceAllObjs(GameObject space, TemplateData data)
    {
        Debugger.Log("RpcCreateSpaceAllObjs====================");

        StartCoroutine(IECreateSpaceAllObjs(space, data));
    }

    void CreatePlaylistCallBack(string playListId)
    {
        Debugger.Log("CreatePlaylistCallBack success!");
        Debugger.Log("spaceId=========" + spaceId);
        ToolMgr.Ins.SpaceBindPlayList(spaceId, playListId, SpaceBindPlayListCallBack);
    }

    void SpaceBindPlayListCallBack()
    {
        Debugger.Log("game space bind playList success!");
    }


    /// <summary>
    /// Runs on the server, so the music list and space id come from the server's own LocalData.
    /// </summary>
    [Command]
    void CmdDownloadSpaceAllMusics()
    {

        DownloadSpaceAllMusics();
    }



    void DownloadSpaceAllMusics()
    {
        if (LocalData.currTemplateData.musicModels.Count > 0)
        {
            for (int i = 0; i < LocalData.currTemplateData.musicModels.Count; i++)
            {
                Debugger.Log("MusicId=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicId);
                Debugger.Log("MusicName=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicName);
                Debugger.Log("MusicLength=============++++++++" + LocalData.currTemplateData.musicModels[i].MusicLength);
            }
        }
        // When the download finishes, the callback receives a dictionary of clips keyed by string
        // and stores it both on this player and in LocalData.
        ToolMgr.Ins.DownloadSpaceAllMusics(LocalData.currTemplateData.musicModels, LocalData.currSpaceId, DownloadSpaceAllMusicsCallBack);
    }



    void DownloadSpaceAllMusicsCallBack(Dictionary<string, AudioClip> musicAudioClipsDict)
    {
        Debugger.Log("Download all musics success!");
        this.dict = musicAudioClipsDict;
        LocalData.currSpaceMusicAudioClipsDict = musicAudioClipsDict;
    }


    /// <summary>
    /// Runs on the server and forwards to RpcSetMusicClips on all clients.
    /// </summary>
    [Command]
    private void CmdSetMusicClips()
    {
        RpcSetMusicClips();
    }


    /// <summary>
    /// The widget prefab is loaded by a fixed name with the same cache pattern as the other
    /// loaders.
    /// </summary>
    IEnumerator IECreateSpaceLikesAndViews(GameObject space)
    {
        var dic = AssetMgr.Ins.assetObjsDict;
        string spaceLikesAndViewsName = "SpaceLikesAndViews";
        GameObject spaceLikesAndViewsObj = null;
        if (dic.ContainsKey(spaceLikesAndViewsName))
        {
            spaceLikesAndViewsObj = Instantiate(dic[spaceLikesAndViewsName] as GameObject);
            spaceLikesAndViewsObj.name = dic[spaceLikesAndViewsName].name;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(spaceLikesAndViewsName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceLikesAndViewsName))
            {
                AssetMgr.Ins.assetObjsDict.Add(spaceLikesAndViewsName, handle.AssetObject);
            }
            spaceLikesAndViewsObj = Instantiate(handle.AssetObject as GameObject);
            spaceLikesAndViewsObj.name = handle.AssetObject.name;
        }

        // Passing false to SetParent makes the widget take its local transform under the UI
        // container instead of keeping its world position. Child 0 is then moved 10000 units up in
        // local space, and the whole widget is scaled by 1.2.
        spaceLikesAndViewsObj.transform.SetParent(UIMgr.Ins.GetUI<UIMain>().likeAndViewsPar.transform, false);
        spaceLikesAndViewsObj.transform.localPosition = Vector3.zero;
        spaceLikesAndViewsObj.transform.GetChild(0).transform.localPosition = Vector3.up * 10000;
        spaceLikesAndViewsObj.transform.localScale = Vector3.one * 1.2f;


        SpaceLikesAndViews spaceLikesAndViews = spaceLikesAndViewsObj.GetComponent<SpaceLikesAndViews>();
        // The widget is given the current space data, the space and this player. The reference
        // stored on SpaceTemplate is what stops a second widget being made for the same space.
        spaceLikesAndViews.SetSpaceLikesAndViewsInfo(LocalData.currNewSpaceData, space, this.gameObject);
        space.GetComponent<SpaceTemplate>().spaceLikesAndViews = spaceLikesAndViews;
        // Afterwards, the space object and LocalData.currSpaceId are sent to the server.
        CmdSpaceId(space, LocalData.currSpaceId);
    }

    /// <summary>
    /// Same steps as IECreateSpaceLikesAndViews, but it takes the space data as a parameter and
    /// sends no command. This lets it set up widgets for spaces other than the current one.
    /// </summary>
    IEnumerator IECreateAroundSpaceLikesAndViews(NewSpaceData newSpaceData,GameObject space)
    {
        var dic = AssetMgr.Ins.assetObjsDict;
        string spaceLikesAndViewsName = "SpaceLikesAndViews";
        GameObject spaceLikesAndViewsObj = null;
        if (dic.ContainsKey(spaceLikesAndViewsName))
        {
            spaceLikesAndViewsObj = Instantiate(dic[spaceLikesAndViewsName] as GameObject);
            spaceLikesAndViewsObj.name = dic[spaceLikesAndViewsName].name;
        }
        else
        {
            var handle = YooAssets.LoadAssetAsync<GameObject>(spaceLikesAndViewsName);
            yield return handle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(spaceLikesAndViewsName))
            {
                AssetMgr.Ins.assetObjsDict.Add(spaceLikesAndViewsName, handle.AssetObject);
            }
            spaceLikesAndViewsObj = Instantiate(handle.AssetObject as GameObject);
            spaceLikesAndViewsObj.name = handle.AssetObject.name;
        }

        Transform likeAndViewsParTransfrom = UIMgr.Ins.GetUI<UIMain>().likeAndViewsPar.transform;

        spaceLikesAndViewsObj.transform.SetParent(likeAndViewsParTransfrom, false);
        spaceLikesAndViewsObj.transform.localPosition = Vector3.zero;
        spaceLikesAndViewsObj.transform.GetChild(0).transform.localPosition = Vector3.up * 10000;
        spaceLikesAndViewsObj.transform.localScale = Vector3.one * 1.2f;

        SpaceLikesAndViews spaceLikesAndViews = spaceLikesAndViewsObj.GetComponent<SpaceLikesAndViews>();
        spaceLikesAndViews.SetSpaceLikesAndViewsInfo(newSpaceData, space, this.gameObject);
        space.GetComponent<SpaceTemplate>().spaceLikesAndViews = spaceLikesAndViews;
    }
    public void SyncSpaceId(string oldSpaceId, string newSpaceId)
    {
    }



    public void SyncSpacePos(Vector3 oldScale, Vector3 newScale)
    {

    }
}
