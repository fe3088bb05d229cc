/*
 * Refreshes the set of nearby space models around the player from a list of space ids sent by the
 * server. Ids already in LocalData.allAroundSpacesDict are reused: their camera-view detection
 * cube is shown again and their data is copied into GameMgr.Ins.currAroundSpacesDataDict. Unknown
 * ids are fetched one at a time from the space endpoint and decoded into NewSpaceData, whose
 * detail arrives as Base64 JSON. Each is instantiated from a cached or YooAsset-loaded template
 * prefab, placed by a Cesium globe anchor or by Mapbox world coordinates, and handed to
 * SpaceTemplate and further coroutines to fill in its content. Spaces whose ids are not in the
 * list are then hidden (Cesium) or destroyed and forgotten (Mapbox), the nearby-spaces UI is
 * refreshed, and the list is kept as lastAroundSpacesIdList.
 */
using System;
using System.Globalization;
using System.Collections;
using System.Collections.Generic;
using Battlehub.RTCommon;
using BestHTTP.JSON.LitJson;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using EPOOutline;
using MS;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Mirror;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Photon.Pun;
using RenderHeads.Media.AVProVideo;
using TriLibCore;
using TriLibCore.General;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using WebGLSupport;
using YooAsset;
using CesiumForUnity;
using Unity.Mathematics;
using UnityEngine.AI;
using Siccity.GLTFUtility;
using System.Collections.Concurrent;
using SimpleJSON;

public partial class MirrorPlayer : NetworkBehaviour
{
   
    /// <summary>
    /// Coroutine that takes the server's list of nearby space ids. Every request and asset load is
    /// awaited inside the loop, so unknown ids are fetched one after another: a list with five
    /// unknown ids means five round trips before the cleanup pass at the end runs.
    /// </summary>
    private IEnumerator IECreatePlayerAroundSpaceObjs(AroundSpacesId aroundSpacesId)
    {
        // Waits one short delay before touching shared state; WaitForSeconds is scaled by
        // Time.timeScale.
        yield return new WaitForSeconds(0.01f);
        // The current-id list is rebuilt from scratch on each call, so ids the server no longer
        // sends drop out of it and are treated as stale by the cleanup pass.
        LocalData.currAroundSpacesIdList.Clear();
        List<string> spaceIds = aroundSpacesId.data;
        List<string> currAroundSpacesIdList = new List<string>();
        // Maps each Mapbox-placed model to its position as (latitude, longitude), built from
        // (posY, posX).
        Dictionary<GameObject, Vector2d> aroundSpaceGameObj_LatLon = new Dictionary<GameObject, Vector2d>();
        Transform parentWithSpecifiedName = null;
        // Under Mapbox, models are reparented under the scene object named SpaceParent, so that
        // object must exist when isMapbox is set.
        if (GameStart.isMapbox)
            parentWithSpecifiedName = GameObject.Find("SpaceParent").transform; 
        // Cleared so that it ends up holding data only for the ids in this call's list, whether
        // they were reused or fetched.
        GameMgr.Ins.currAroundSpacesDataDict.Clear();
        // With an empty list nothing is fetched or cleaned up: existing models stay as they are,
        // and only the two cleared collections, the UI refresh and lastAroundSpacesIdList change.
        if(aroundSpacesId.data.Count>0){    
            for (int i = 0; i < spaceIds.Count; i++)  
            {
                // Known ids are not requested again; they are only marked as current and, if a
                // model exists, reactivated in the detection lists.
                if (LocalData.allAroundSpacesDict.ContainsKey(spaceIds[i]))
                {  
                    currAroundSpacesIdList.Add(spaceIds[i]);
                    // The Contains check stops an id that appears twice in the server list from
                    // being added twice.
                    if (!LocalData.currAroundSpacesIdList.Contains(spaceIds[i]))
                    {
                        LocalData.currAroundSpacesIdList.Add(spaceIds[i]);
                    }
                    // The entry is null while an earlier fetch for this id has not produced a model
                    // yet. In that case only the id lists are updated.
                    if (LocalData.allAroundSpacesDict[spaceIds[i]] != null)
                    {
                        // Assumes every stored model carries a SpaceTemplate component.
                        SpaceTemplate existSpaceTemplate = LocalData.allAroundSpacesDict[spaceIds[i]].GetComponent<SpaceTemplate>();
                        // Shows again the detection cube that the cleanup pass hid when this space
                        // left the nearby set, and puts it back into the deployed list without
                        // adding it twice.
                        if (existSpaceTemplate.camViewDetectCubeObj != null)
                        {
                            CamViewDetectCube cube = existSpaceTemplate.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                            cube.GetComponent<Renderer>().enabled = true;
                            cube.enabled = true;
                            if (!GameMgr.Ins.deployedCamViewDetectCubesList.Contains(existSpaceTemplate.camViewDetectCubeObj))
                            {
                                GameMgr.Ins.deployedCamViewDetectCubesList.Add(existSpaceTemplate.camViewDetectCubeObj);
                            }
                        }
                        // The guard matters when the same id appears twice in the list, since
                        // Dictionary.Add throws on a duplicate key.
                        if (!GameMgr.Ins.currAroundSpacesDataDict.ContainsKey(spaceIds[i]))
                        {
                            GameMgr.Ins.currAroundSpacesDataDict.Add(spaceIds[i], existSpaceTemplate.newSpaceData);
                        }
                    }
                }
                else
                {
                    if (!LocalData.allAroundSpacesDict.ContainsKey(spaceIds[i]))
                    {
                        // The id is registered before the request is sent, so a later pass treats
                        // it as already known and does not fetch it again. The entry is replaced
                        // with the instantiated model further down; until then it holds null.
                        LocalData.allAroundSpacesDict.Add(spaceIds[i], null);
                    }
                    if (!LocalData.currAroundSpacesIdList.Contains(spaceIds[i]))
                    {
                        LocalData.currAroundSpacesIdList.Add(spaceIds[i]);
                    }

                    // The query carries the current user id, the session id and the id of the
                    // space being fetched.
                    string getSpaceUrl = "https://api.example/api/v1/game/editor/space?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceIds[i]; ;
                    Debugger.Log("IECreatePlayerAroundSpaceObjs:" + spaceIds[i]);
                    using (UnityWebRequest getSpaceInfoRequest = UnityWebRequest.Get(getSpaceUrl))
                    {
                        // Each request sends this fixed set of headers, a JSON content type, and a
                        // value from CommonFunction.RSAEncrypt in the custom auth header.
                        getSpaceInfoRequest.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE"); 
                        getSpaceInfoRequest.SetRequestHeader("Access-Control-Max-Age", "3600");
                        getSpaceInfoRequest.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        getSpaceInfoRequest.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        getSpaceInfoRequest.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        getSpaceInfoRequest.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        getSpaceInfoRequest.SetRequestHeader("content-type", "application/json");
                        getSpaceInfoRequest.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        // Turns off the Expect: 100-continue handshake for this request.
                        getSpaceInfoRequest.useHttpContinue = false;
                        // Yielding the request suspends the coroutine until the response arrives;
                        // the using block disposes the request only after the whole branch below
                        // has run, including its later yields.
                        yield return getSpaceInfoRequest.SendWebRequest();
                        if (getSpaceInfoRequest.result == UnityWebRequest.Result.Success)
                        {
                            string respText = getSpaceInfoRequest.downloadHandler.text;
                            Debugger.Log("<color=cyan>IECreatePlayerAroundSpaceObjs==========respText" + respText + "============</color>");
                            // Success is judged by text search in the body. A body starting
                            // {"status":2001 also contains {"status":200, so the second test is
                            // what rejects it; a body with {"status":200, passes both.
                            if (respText.Contains("{\"status\":200") && !respText.Contains("{\"status\":2001"))
                            {
                                // The body is read twice: Newtonsoft first fills NewSpaceData from
                                // the top-level keys, then each field is copied explicitly from
                                // the data object, overwriting what that first pass set.
                                JObject rootObj = JObject.Parse(respText);
                                NewSpaceData newSpaceData = JsonConvert.DeserializeObject<NewSpaceData>(respText);
                                string dataStr = rootObj["data"].ToString();
                                JObject jObject = JObject.Parse(dataStr);
                                // These int, long and bool parses throw on a missing or malformed
                                // field, and no handler in this method catches that exception.
                                newSpaceData.id = int.Parse(jObject["id"].ToString());
                                newSpaceData.spaceId = jObject["spaceId"].ToString();
                                newSpaceData.userId = long.Parse(jObject["userId"].ToString());
                                newSpaceData.templateId = int.Parse(jObject["templateId"].ToString());
                                newSpaceData.name = jObject["name"].ToString();
                                newSpaceData.posX = jObject["posX"].ToString();
                                newSpaceData.posY = jObject["posY"].ToString();
                                newSpaceData.posZ = jObject["posZ"].ToString();
                                newSpaceData.scale = jObject["scale"].ToString();
                                newSpaceData.rotaY = jObject["rotaY"].ToString();
                                newSpaceData.status = jObject["status"].ToString();
                                newSpaceData.createTime = jObject["createTime"].ToString();
                                newSpaceData.likes = jObject["likes"].ToString();
                                newSpaceData.views = jObject["views"].ToString();
                                newSpaceData.thumbnail = jObject["thumbnail"].ToString();
                                // JToken.ToString of a JSON boolean gives "True" or "False", which
                                // bool.Parse accepts.
                                newSpaceData.spaceDeploy = bool.Parse(jObject["spaceDeploy"].ToString());
                                newSpaceData.spaceInit = bool.Parse(jObject["spaceInit"].ToString());
                                newSpaceData.country = jObject["country"].ToString();
                                newSpaceData.address = jObject["address"].ToString();
                                // detail holds the template JSON as Base64; the bytes are turned
                                // into text with Encoding.Default and then deserialized into
                                // TemplateData.
                                byte[] bytes = Convert.FromBase64String(jObject["detail"].ToString());
                                string newDetail = System.Text.Encoding.Default.GetString(bytes);
                                Debugger.Log("newDetail:" + newDetail);
                                TemplateData templateData = JsonConvert.DeserializeObject<TemplateData>(newDetail);
                                newSpaceData.detail = templateData;

                                // Temporary object at the space's geographic position, used only
                                // to place the loading effect; it is destroyed once the real model
                                // has been positioned.
                                GameObject totalSpacePosGo = new GameObject("SpacePoint_" + newSpaceData.id);
                                totalSpacePosGo.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                                totalSpacePosGo.transform.position = Vector3.zero;
                                totalSpacePosGo.transform.eulerAngles = Vector3.zero;
                                totalSpacePosGo.transform.localScale = Vector3.one;
                                // posX, posY and posZ are read with the invariant culture as
                                // longitude, latitude and height, so a value such as "121.47"
                                // parses the same on every locale.
                                totalSpacePosGo.AddComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight = new double3(double.Parse(
                                    newSpaceData.posX, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posZ, CultureInfo.InvariantCulture));

                                // The data is registered before the model loads, so it is already
                                // listed while the prefab and effect are being fetched.
                                if (!GameMgr.Ins.currAroundSpacesDataDict.ContainsKey(newSpaceData.spaceId))
                                {
                                    GameMgr.Ins.currAroundSpacesDataDict.Add(newSpaceData.spaceId, newSpaceData);
                                }

                                // assetObjsDict acts as a cache of loaded assets keyed by name;
                                // each asset used below is either taken from it or loaded through
                                // YooAssets and then added to it.
                                Dictionary<string, UnityEngine.Object> currAssetObjsDicts = AssetMgr.Ins.assetObjsDict;
                                string objLoadEffectName = "ObjLoadEffect";
                                GameObject objLoadEffectObj = null;
                                // Effect instances get the space's numeric id as a suffix, so for
                                // id 42 the name is the asset's name followed by _42.
                                if (currAssetObjsDicts.ContainsKey(objLoadEffectName))
                                {
                                    objLoadEffectObj = Instantiate(currAssetObjsDicts[objLoadEffectName] as GameObject);
                                    objLoadEffectObj.name = currAssetObjsDicts[objLoadEffectName].name + "_" + newSpaceData.id.ToString();
                                }
                                else
                                {
                                    AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(objLoadEffectName);
                                    // Yielding the handle waits for the load to finish; the
                                    // ContainsKey check covers the key having been added while
                                    // waiting, since Add would throw on a duplicate.
                                    yield return assetHandle;
                                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(objLoadEffectName))
                                    {
                                        AssetMgr.Ins.assetObjsDict.Add(objLoadEffectName, assetHandle.AssetObject);
                                    }
                                    objLoadEffectObj = Instantiate(assetHandle.AssetObject as GameObject);
                                    objLoadEffectObj.name = assetHandle.AssetObject.name + "_" + newSpaceData.id.ToString();
                                    assetHandle = null;
                                }

                                Transform addObjPar = null;
                                // The effect is placed under the 3D UI container's extra parent at
                                // a fifth of its scale, then moved to the anchor's world position.
                                addObjPar = SingletonMono<UIMgr>.Ins.GetUI<UIContainer3D>().additionalUIPar;

                                objLoadEffectObj.transform.SetParent(addObjPar, false);
                                objLoadEffectObj.transform.localScale = Vector3.one * 0.2f;
                                objLoadEffectObj.transform.position = totalSpacePosGo.transform.position;
                                // The prefab name is the padded template id, a dash and the
                                // template name, in the form of the names matched below, such as
                                // 00022-CubeMediaWall.
                                string loadTemplateNameStr = ToolMgr.Ins.SetLongInt(int.Parse(templateData.templateID)) + "-" + templateData.templateName;
                                // These checks map template names stored in space data to the
                                // prefab names they load from. They run in order, so both
                                // 00025-Art Studio and 00026-Art Studio(edit art) end up as
                                // 00026-Art Studio.
                                if (loadTemplateNameStr == "00002-Painter photographer studio")
                                {
                                    loadTemplateNameStr = "00002-Painter Photographer Studio";
                                }
                                if (loadTemplateNameStr == "00022-CubeMediaWall")
                                {
                                    loadTemplateNameStr = "00022-Media Cube";
                                }
                                if (loadTemplateNameStr == "00023-CubeMediaWall1" || loadTemplateNameStr == "00023-Media Cube1")
                                {
                                    loadTemplateNameStr = "00023-Media Cube(no base)";
                                }
                                if (loadTemplateNameStr == "00025-Art Studio")
                                {
                                    loadTemplateNameStr = "00026-Art Studio";
                                }
                                if (loadTemplateNameStr == "00026-Art Studio(edit art)")
                                {
                                    loadTemplateNameStr = "00026-Art Studio";
                                }
                                if (loadTemplateNameStr == "00003-Exhibition Hall")
                                {
                                    loadTemplateNameStr = "00003-Office Building";
                                }
                                if (loadTemplateNameStr == "00027-Your Studio Template")
                                {
                                    loadTemplateNameStr = "00027-Studio";
                                }                           
                                // spaceObj is a member field rather than a local, so it is shared
                                // with the rest of the class and is overwritten for every id that
                                // gets fetched.
                                spaceObj = null; 
                                if (currAssetObjsDicts.ContainsKey(loadTemplateNameStr))
                                {  
                                    // On the cached path the instance takes the asset's name,
                                    // which drops the (Clone) suffix Unity adds.
                                    spaceObj = Instantiate(currAssetObjsDicts[loadTemplateNameStr] as GameObject);
                                    spaceObj.name = currAssetObjsDicts[loadTemplateNameStr].name;
                                }
                                else
                                {                               
                                    AssetHandle assetHandle = YooAssets.LoadAssetAsync<GameObject>(loadTemplateNameStr);
                                    yield return assetHandle;
                                    if (!AssetMgr.Ins.assetObjsDict.ContainsKey(loadTemplateNameStr))
                                    {
                                        AssetMgr.Ins.assetObjsDict.Add(loadTemplateNameStr, assetHandle.AssetObject);
                                    }
                                    spaceObj = Instantiate(assetHandle.AssetObject as GameObject);
                                    spaceObj.name = assetHandle.AssetObject.name;
                                    assetHandle = null;
                                }

                                // Spaces that support tickets get solid colliders, but the owner's
                                // own space does not: the flag is cleared when the space's userId
                                // matches the current user id.
                                bool isHasTicket = false;
                                // Any exception while reading the flags is logged and leaves
                                // isHasTicket false.
                                try{ 
                                    Debugger.Log("IECreatePlayerAroundSpaceObjs isSupportTicket:" + templateData.isSupportTicket + " spaceId:" + jObject["spaceId"].ToString());
                                    Debugger.Log("IECreatePlayerAroundSpaceObjs isSupportTips:" + templateData.isSupportTips + " spaceId:" + jObject["spaceId"].ToString());
                                    Debugger.Log("IECreatePlayerAroundSpaceObjs  isSupportDonation:" + templateData.isSupportDonation + " spaceId:" + jObject["spaceId"].ToString());

                                    isHasTicket= (templateData.isSupportTicket);
                                    if (jObject["userId"].ToString().Equals(GameStart.CurrentUserId))
                                    {
                                        isHasTicket = false;
                                    }
                                }catch(Exception e)
                                {
                                    Debugger.Log("IECreatePlayerAroundSpaceObjs set isSupportTicket error !" + e.ToString());
                                }
                                // Only colliders on the model's root are changed. They are enabled
                                // and made non-trigger so they block movement instead of only
                                // reporting contact, and each is in its own try block so a failure
                                // on the box collider still lets the sphere collider be set.
                                if (isHasTicket)
                                {
                                    try
                                    {
                                        Debugger.Log("IECreatePlayerAroundSpaceObjs set collider get BoxCollider 1.0 ");
                                        BoxCollider boxCollider = spaceObj.GetComponent<BoxCollider>();
                                        if (boxCollider != null)
                                        {
                                            Debugger.Log("IECreatePlayerAroundSpaceObjs set collider set BoxCollider 1.1 collider.enabled");
                                            boxCollider.enabled = true;
                                            Debugger.Log("IECreatePlayerAroundSpaceObjs set collider set BoxCollider  1.2 collider.isTrigger");
                                            boxCollider.isTrigger = false;

                                            Debugger.Log("IECreatePlayerAroundSpaceObjs set collider BoxCollider end 1.3 ");
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Debugger.Log("IECreatePlayerAroundSpaceObjs set collider  BoxCollider error !" + e.ToString());
                                    }

                                    try
                                    {
                                        Debugger.Log("IECreatePlayerAroundSpaceObjs set collider get SphereCollider 2.0 ");
                                        SphereCollider sphereCollider = spaceObj.GetComponent<SphereCollider>();
                                        Debugger.Log("IECreatePlayerAroundSpaceObjs set collider set SphereCollider 2.1 collider.enabled");
                                        if (sphereCollider != null)
                                        {
                                            
                                            sphereCollider.enabled = true;
                                            Debugger.Log("IECreatePlayerAroundSpaceObjs set collider set SphereCollider  2.2 collider.isTrigger");
                                            sphereCollider.isTrigger = false;

                                            Debugger.Log("IECreatePlayerAroundSpaceObjs set collider SphereCollider end 2.3 ");
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        Debugger.Log("IECreatePlayerAroundSpaceObjs set collider  SphereCollider error !" + e.ToString());
                                    }
                                }  

                                // gameType is optional: a missing key, an empty value or
                                // non-numeric text leaves newSpaceData.gameType as the first
                                // deserialization set it.
                                try
                                {
                                    if (!string.IsNullOrEmpty(jObject["gameType"].ToString()))
                                    {
                                        newSpaceData.gameType = int.Parse(jObject["gameType"].ToString());
                                    }                               
                                }
                                catch
                                {

                                }


                                // Replaces the null placeholder with the built model, so later
                                // calls take the known-id path for this id.
                                if (LocalData.allAroundSpacesDict.ContainsKey(spaceIds[i]))
                                {
                                    LocalData.allAroundSpacesDict[spaceIds[i]] = spaceObj;
                                }


                                // Position is reset before placement. Under Cesium the model is
                                // placed by an anchor under the georeference; under Mapbox it is
                                // converted from (latitude, longitude) to world space and raised
                                // 0.3 units above the map.
                                spaceObj.transform.position = Vector3.zero;
                                if (!GameStart.isMapbox)
                                {

                                    // The anchor is added and the model reparented before the
                                    // longitude, latitude and height are set, so it ends at the
                                    // same place the temporary anchor used.
                                    CesiumGlobeAnchor cesiumGlobeAnchor = spaceObj.AddComponent<CesiumGlobeAnchor>();
                                    spaceObj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
                                    Debugger.Log("newSpaceData.spaceId ++++++++++++++++++" + newSpaceData.spaceId + "newSpaceData.rotaY=====================" + newSpaceData.rotaY);
                                    cesiumGlobeAnchor.longitudeLatitudeHeight = new double3(double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posZ, CultureInfo.InvariantCulture));
                                }
                                else
                                {
                                    // Vector2d takes latitude first here, so posY comes before
                                    // posX, the reverse of the Cesium order.
                                    Vector3 pos = AbstractMap.Instance.GeoToWorldPosition(new Vector2d(double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture)), true);
                                    spaceObj.transform.position = pos + Vector3.up * 0.3f;
                                    // SetParent keeps the world position just computed.
                                    if (parentWithSpecifiedName != null)
                                    {
                                        spaceObj.transform.SetParent(parentWithSpecifiedName);
                                    }

                                    // Reuses an existing SpaceMapPosPage or adds one, then passes
                                    // it the two coordinate strings with posY first.
                                    SpaceMapPosPage spaceMapPosPage = spaceObj.GetComponent<SpaceMapPosPage>();
                                    if (spaceMapPosPage == null)
                                    {
                                        spaceMapPosPage = spaceObj.AddComponent<SpaceMapPosPage>();
                                    }
                                    spaceMapPosPage.SetLonLat(newSpaceData.posY, newSpaceData.posX, spaceId);
                                    Debugger.Log(newSpaceData.posX + "       " + newSpaceData.posY);
                                    Debugger.Log("<color=green>添加Space物体," + "byXYZ" + "    位置为 = " + pos + " </color>");
                                    // The ContainsKey branch keeps the entry current if the same
                                    // model object is met again.
                                    if (!aroundSpaceGameObj_LatLon.ContainsKey(spaceObj))
                                    {
                                        aroundSpaceGameObj_LatLon.Add(spaceObj, new Vector2d(double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture)));
                                    }
                                    else
                                    {
                                        aroundSpaceGameObj_LatLon[spaceObj] = new Vector2d(double.Parse(newSpaceData.posY, CultureInfo.InvariantCulture), double.Parse(newSpaceData.posX, CultureInfo.InvariantCulture));
                                    }
                                }
                                // rotaY and scale are parsed with the current culture, unlike the
                                // coordinates; a scale of "1.5" gives a uniform local scale of
                                // 1.5.
                                spaceObj.transform.localEulerAngles = new Vector3(0, float.Parse(newSpaceData.rotaY), 0);
                                spaceObj.transform.localScale= Vector3.one * float.Parse(newSpaceData.scale);
                                // Both temporary objects are removed once the model is placed;
                                // Destroy takes effect at the end of the frame.
                                if(totalSpacePosGo != null)
                                {
                                    Destroy(totalSpacePosGo); 
                                }    
                                if(objLoadEffectObj != null)
                                {
                                    Destroy(objLoadEffectObj);
                                }    
                                 
                                // The template is marked deployed before any of its content is
                                // filled in.
                                SpaceTemplate spaceTemplate = spaceObj.GetComponent<SpaceTemplate>();   
                                       
                                spaceTemplate.isDeployed = true;

                                // The foundation gets the named base material, or Sand (Beach)
                                // when the detail names none. Templates flagged
                                // isCanSetTransparentBase keep their own material and only get a
                                // fixed, partly transparent white colour, set through the
                                // renderer's own material instance.
                                GameObject foundation = spaceTemplate.foundationObj;
                                if (foundation != null)
                                {
                                    string baseMatName = newSpaceData.detail.spaceBaseMaterialName;
                                    Debugger.Log("baseMatName==========="+ baseMatName);
                                    if(string.IsNullOrEmpty(baseMatName))
                                    {
                                        baseMatName = "Sand (Beach)";
                                    }
                                    Dictionary<string, UnityEngine.Object> assetObjsDicts = AssetMgr.Ins.assetObjsDict;
                                    Material baseMat = null;
                                    if (assetObjsDicts.ContainsKey(baseMatName))
                                    {
                                        baseMat = assetObjsDicts[baseMatName] as Material;
                                        // Setting the name here renames the cached material asset
                                        // itself.
                                        baseMat.name = baseMatName;

                                        if (spaceTemplate.isCanSetTransparentBase)
                                        {
                                            foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.11764705882352941176470588235294f);
                                        }  
                                        else
                                        {
                                            foundation.GetComponent<MeshRenderer>().material = baseMat;
                                        }    
                                    }
                                    else
                                    {
                                        // An uncached material is applied in the Completed
                                        // callback, so the coroutine goes on without waiting and
                                        // the foundation keeps its prefab material until the load
                                        // ends; the callback also adds the material to the cache.
                                        AssetHandle assetHandle = YooAssets.LoadAssetAsync<Material>(baseMatName);
                                        assetHandle.Completed += (AssetHandle handle) =>
                                        {
                                            baseMat = handle.AssetObject as Material;

                                            if (spaceTemplate.isCanSetTransparentBase)
                                            {
                                                foundation.GetComponent<MeshRenderer>().material.color = new Color(1, 1, 1, 0.11764705882352941176470588235294f);
                                            }
                                            else
                                            {
                                                foundation.GetComponent<MeshRenderer>().material = baseMat;
                                            }

                                            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(baseMatName))
                                            {
                                                AssetMgr.Ins.assetObjsDict.Add(baseMatName, handle.AssetObject);
                                            }
                                        };
                                    }

                                }
                                // Art and text controls inside the model lose their ExposeToEditor
                                // component, and art controls are also told not to create their
                                // add-art object.
                                ArtCtrl[] artCtrls = spaceObj.GetComponentsInChildren<ArtCtrl>();

                                if(artCtrls.Length > 0)
                                {
                                    for (int j = 0; j < artCtrls.Length; j++)
                                    {
                                        if (artCtrls[j].GetComponent<ExposeToEditor>() != null)
                                        {
                                            GameObject.Destroy(artCtrls[j].GetComponent<ExposeToEditor>());
                                        }
                                        artCtrls[j].isNeedCreateAddArtObj = false;
                                    }
                                }
                               
                                TextCtrl[] textCtrls = spaceObj.GetComponentsInChildren<TextCtrl>();
                                if (textCtrls.Length > 0)
                                {
                                    for (int j = 0; j < textCtrls.Length; j++)
                                    {
                                        if (textCtrls[j].GetComponent<ExposeToEditor>() != null)
                                        {
                                            GameObject.Destroy(textCtrls[j].GetComponent<ExposeToEditor>());
                                        }
                                    }
                                }

                                // The display name falls back to the template name when the space
                                // has no name of its own.
                                string spaceName = "";
                                if (!string.IsNullOrEmpty(newSpaceData.detail.spaceName))
                                {
                                    spaceName = newSpaceData.detail.spaceName;
                                }
                                else
                                {
                                    spaceName = newSpaceData.detail.templateName;
                                }

                                // Six empty roots are created at the model's origin with identity
                                // local transforms and passed to SetSpaceTemplateInfo along with
                                // the detail flags and data.
                                GameObject DrawBoardsRootObj = new GameObject("DrawBoardsRoot");
                                DrawBoardsRootObj.transform.parent = spaceObj.transform;
                                DrawBoardsRootObj.transform.localPosition = Vector3.zero;
                                DrawBoardsRootObj.transform.localEulerAngles = Vector3.zero;
                                DrawBoardsRootObj.transform.localScale = Vector3.one;

                                GameObject PicturesRootObj = new GameObject("PicturesRoot");
                                PicturesRootObj.transform.parent = spaceObj.transform;
                                PicturesRootObj.transform.localPosition = Vector3.zero;
                                PicturesRootObj.transform.localEulerAngles = Vector3.zero;
                                PicturesRootObj.transform.localScale = Vector3.one;

                                GameObject ObjectsRootObj = new GameObject("ObjectsRoot");
                                ObjectsRootObj.transform.parent = spaceObj.transform;
                                ObjectsRootObj.transform.localPosition = Vector3.zero;
                                ObjectsRootObj.transform.localEulerAngles = Vector3.zero;
                                ObjectsRootObj.transform.localScale = Vector3.one;

                                GameObject SpaceLightRootObj = new GameObject("SpaceLightRoot");
                                SpaceLightRootObj.transform.parent = spaceObj.transform;
                                SpaceLightRootObj.transform.localPosition = Vector3.zero;
                                SpaceLightRootObj.transform.localEulerAngles = Vector3.zero;
                                SpaceLightRootObj.transform.localScale = Vector3.one;

                                GameObject CustomImgRootObj = new GameObject("CustomImgRoot");
                                CustomImgRootObj.transform.parent = spaceObj.transform;
                                CustomImgRootObj.transform.localPosition = Vector3.zero;
                                CustomImgRootObj.transform.localEulerAngles = Vector3.zero;
                                CustomImgRootObj.transform.localScale = Vector3.one;

                                GameObject AIManagerRootObj = new GameObject("AIManagerRoot");
                                AIManagerRootObj.transform.parent = spaceObj.transform;
                                AIManagerRootObj.transform.localPosition = Vector3.zero;
                                AIManagerRootObj.transform.localEulerAngles = Vector3.zero;
                                AIManagerRootObj.transform.localScale = Vector3.one;

                                Debugger.Log("LocalData.gameType==================" + LocalData.gameType);

                                // Called first; userId is set next and InitDetailFunction runs
                                // after both.
                                spaceTemplate.SetSpaceTemplateInfo(spaceName, newSpaceData.detail.spaceColorHtml, newSpaceData.detail.isSupportPlayMusic,
                                                                    newSpaceData.detail.isSupportRadioStation,
                                                                    newSpaceData.detail.isSupportVoiceConference, newSpaceData.detail.isSupportTips,
                                                                    newSpaceData.detail.isSupportDonation, newSpaceData.detail.isSupportTicket,
                                                                    DrawBoardsRootObj, PicturesRootObj, ObjectsRootObj, SpaceLightRootObj,
                                                                    CustomImgRootObj, AIManagerRootObj, newSpaceData.detail, newSpaceData, newSpaceData.gameType, newSpaceData.spaceId);
                                spaceTemplate.userId = newSpaceData.userId.ToString();
                                spaceTemplate.InitDetailFunction();

                                // Art boards start hidden and rotation is turned on for the newly
                                // placed template.
                                spaceTemplate.ShowOrHideArtBoards(false);                          
                                spaceTemplate.isRotate = true;

                                // The likes-and-views display is created by a separate coroutine
                                // only when the template does not have one yet.
                                if (spaceObj.GetComponent<SpaceTemplate>().spaceLikesAndViews == null)
                                {
                                    StartCoroutine(IECreateAroundSpaceLikesAndViews(newSpaceData, spaceObj));
                                }

                                if (newSpaceData.detail.isSupportPlayMusic)
                                {
                                    // With music enabled, a playlist is created from the detail's
                                    // music models and its resulting id is bound to this space,
                                    // with SpaceBindPlayListCallBack handling the reply.
                                    ToolMgr.Ins.CreatePlaylist(newSpaceData.detail.musicModels, id => ToolMgr.Ins.SpaceBindPlayList(newSpaceData.spaceId, id, SpaceBindPlayListCallBack));
                                }


                                // The space's content is built by IECreateSpaceAllObjs in its own
                                // coroutine, so this loop moves on to the next id without waiting
                                // for it.
                                StartCoroutine(IECreateSpaceAllObjs(spaceObj, newSpaceData.detail));
                            }
                            else
                            {
                                // A rejected body removes the null placeholder, so the id is
                                // requested again on a later call; an entry that already holds a
                                // model is kept.
                                Debugger.Log(respText);
                                if (LocalData.allAroundSpacesDict.ContainsKey(spaceIds[i]) && LocalData.allAroundSpacesDict[spaceIds[i]] == null)
                                {
                                    LocalData.allAroundSpacesDict.Remove(spaceIds[i]);
                                }
                            }
                        }
                        else
                        {
                            // A failed request is handled the same way: only a null placeholder is
                            // removed, so the id can be fetched again later.
                            Debugger.Log("GetSpaceData Error========" + getSpaceInfoRequest.error);
                            if (LocalData.allAroundSpacesDict.ContainsKey(spaceIds[i]) && LocalData.allAroundSpacesDict[spaceIds[i]] == null)
                            {
                                LocalData.allAroundSpacesDict.Remove(spaceIds[i]);
                            }
                        }
                    }
                }
            }

            // Cleanup pass over every stored model whose id is not in this call's list. Null
            // placeholders are skipped; other models lose their detection cube and are then hidden
            // or removed depending on the map mode.
            if (LocalData.allAroundSpacesDict.Count > 0)
            {
                // Removal is put off to a second dictionary because removing from
                // allAroundSpacesDict while enumerating it would throw.
                Dictionary<string, GameObject> notInspaceIdGoDic = new Dictionary<string, GameObject>();
                foreach (KeyValuePair<string, GameObject> keyValue in LocalData.allAroundSpacesDict)
                {
                    if (LocalData.currAroundSpacesIdList.Count > 0)
                    {
                        if (!LocalData.currAroundSpacesIdList.Contains(keyValue.Key) && keyValue.Value != null)
                        {
                            SpaceTemplate spaceTemplate = keyValue.Value.GetComponent<SpaceTemplate>();
                            if (spaceTemplate.camViewDetectCubeObj != null)
                            {
                                Debugger.Log("spaceTemplate.spaceId=========" + spaceTemplate.spaceId);
                                if (GameMgr.Ins.deployedCamViewDetectCubesList.Contains(spaceTemplate.camViewDetectCubeObj))
                                {
                                    GameMgr.Ins.deployedCamViewDetectCubesList.Remove(spaceTemplate.camViewDetectCubeObj);
                                }
                                CamViewDetectCube cube = spaceTemplate.camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
                                cube.GetComponent<Renderer>().enabled = false;
                                cube.enabled = false;
                            }
                            // Hidden Cesium models stay in the dictionary, so an id that comes
                            // back is not requested again.
                            if (!GameStart.isMapbox)
                            {
                                Debugger.LogError("space关闭?????");
                                keyValue.Value.SetActive(false);
                            }
                            else
                            {
                                if (!notInspaceIdGoDic.ContainsKey(keyValue.Key))
                                {
                                    notInspaceIdGoDic.Add(keyValue.Key, keyValue.Value);
                                }
                                else
                                {
                                    notInspaceIdGoDic[keyValue.Key] = keyValue.Value;
                                }
                            }
                        }
                    }
                }

                // Mapbox models are taken out of the dictionary and destroyed, so an id that comes
                // back is fetched and built anew.
                foreach (KeyValuePair<string, GameObject> keyValue in notInspaceIdGoDic)
                {
                    if (LocalData.allAroundSpacesDict.ContainsKey(keyValue.Key))
                    {
                        LocalData.allAroundSpacesDict.Remove(keyValue.Key);
                        Destroy(keyValue.Value);
                    }

                }
            }
        }
        Debugger.Log("GameMgr.Ins.currAroundSpacesDataDict.Count=========" + GameMgr.Ins.currAroundSpacesDataDict.Count + "        aroundSpacesId.data.Count======" + aroundSpacesId.data.Count);
        // The nearby list is refreshed only when the UIMySpaces panel exists and its nearby
        // content is active.
        if(SingletonMono<UIMgr>.Ins.GetUI<UIMySpaces>() != null)
        {
            UIMySpaces uiMySpaces = SingletonMono<UIMgr>.Ins.GetUI<UIMySpaces>();
            if (uiMySpaces.nearbySpacesContent.gameObject.activeSelf)
            {
                uiMySpaces.nearbySpacesContent.RefreshUINearbySpacesItems();
            }
        }

        // Stores the same list instance the call received, not a copy.
        lastAroundSpacesIdList = spaceIds;
    }
}
