/*
 * Attaches server-supplied item data to a scene object and builds the companion objects that
 * follow it: an info panel under the 3D UI container, a likes-and-views widget for asset bundle
 * items in the PlayerMaps scene, and an invisible camera-detection cube that tracks the object.
 * The setter methods copy data into the public fields and then, depending on objectType, start
 * creating these companions. Each creation first looks in the shared MS.AssetMgr.Ins.assetObjsDict
 * cache and otherwise loads through YooAsset and stores the result there for later callers. Unity
 * lifecycle methods keep the companions in step: OnEnable refreshes the panel and starts a
 * repeating pose reset, Update rotates photo booths, keeps videos playing and requests missing
 * detection cubes, and OnDestroy removes every companion and its entries in the GameMgr
 * registries.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using CesiumForUnity;
using UnityEngine.Events;
using System;
using System.IO;
using System.Diagnostics;
using Mirror;
using TMPro;
using Battlehub.RTCommon;
using Debug = UnityEngine.Debug;
using StarterAssets;
using System.Threading.Tasks;
using Unity.Mathematics;
using YooAsset;
/// <summary>
/// 场景里的物品上可能会挂载这个脚本
/// 移动端主世界场景里的物品上可能会挂载这个脚本
/// </summary>
public class ObjectCtrl : MonoBehaviour
{
    //场景里的每一个UI实例ID，一样的ID才不会有问题
    public string objInWorldId;
    public string spaceId;
    public string userID;
    public string fileID;
    public string spaceObjID;
    public string spaceObjName;
    /// <summary>
    /// Drives which companions the setters create, what Update does each frame, and whether
    /// OnDestroy clears the likes-and-views and load-effect registries.
    /// </summary>
    public ObjectType objectType;
    //用于场景里的物品交互
    public Light spaceLight;
    //描述说明
    public string describe;
    //url地址
    public string url;
    public string seo;
    /// <summary>
    /// Assigned only by SetObjNFTPictInfo in this class.
    /// </summary>
    public string imgURL = "";                      //链接图片URL地【RTB新增】
    public string productPrice;//价格
    public string openSeaURL = "";                 //opensea 链接【RTB新增】
                                                    //拍安图专用描述
    public string photoBoothDescribe;
    //拍安图专用引入描述
    public string photoBoothIntroduct;
    /// <summary>
    /// The info panel instance. CreateUIInfojObj creates it, OnEnable and DelayCreateUIInfojObj
    /// reparent it and refresh its text, OnDisable hides it, and OnDestroy destroys it.
    /// </summary>
    public GameObject uIInfoObj;
    [HideInInspector]
    public RenderTexture videoRenderTexture;
    /// <summary>
    /// 艺术馆广场用于方块开门的门3d图片的信息UI
    /// </summary>
    public List<GameObject> uIInfoObjList = new List<GameObject>();
    /// <summary>
    /// Captured by the first UpdateObjectPos_Euler call; Vector3.zero doubles as the "not captured
    /// yet" marker, so an object whose local position really is zero is recaptured on every call.
    /// </summary>
    private Vector3 StartPos;
    private Vector3 StartEuler;
    /// <summary>
    /// touch to act
    /// </summary>
    public GameObject touchArtCtrlObj;
    public Transform artRootPar;
    public List<ArtCtrl> artCtrlsList = new List<ArtCtrl>();
    public List<TextCtrl> textCtrlsList = new List<TextCtrl>();
    public string authorID;
    /// <summary>
    /// Degrees per second used by Update's Y-axis rotation; the photo booth setters set it to 10
    /// when isAutoRotate is on.
    /// </summary>
    public float rotateSpeed = 200f;
    //当前物品上是摄像机能碰到的不可见体积
    public GameObject camViewDetectCubeObj;
    /// <summary>
    /// Non-null once created; the setters check it so the widget is only created for an item that
    /// has none yet.
    /// </summary>
    public GameObject ABObjLikesAndViewsObj;
    public string textType = "3DText";
    public float TMPWidth = 16;
    public float TMPHeight = 21;
    public bool isAutoRotate;
    public bool isRotate;
    //点赞量
    public int likes;
    //观看量
    public int views;
    // 场景里的物品配置信息，用于保存操作
    public ObjectItem objectItem;
    /// <summary>
    /// Chooses which GameMgr list, deployed or undeployed, the detection cube is registered in.
    /// </summary>
    public bool isDeployed;
    public int drawBoardIndex;
    public int artCtrlIndex;
    public string artCtrlPointTag;
    private float objLength = 10;
    /// <summary>
    /// When assigned, SetPhotoBoothInfo forwards the describe and introduction text to it.
    /// </summary>
    public PhotoBoothDescribe photBootDescribe;
    /// <summary>
    /// 是否允许上传
    /// </summary>
    public bool isAllowUploadMedia;
    /// <summary>
    /// For photo booths, chooses between raw collider size and collider size times scale when
    /// sizing the detection cube, and makes the cube read the wall length from the first child.
    /// </summary>
    public bool isCanSetObjLength;
    /// <summary>
    /// 文件数据列表
    /// </summary>
    public List<FileData> fileDataList = new List<FileData>();
    /// <summary>
    /// Rebuilt by SetSpaceObjInfo_Qi with duplicate ids dropped.
    /// </summary>
    public List<string> fileDataIdsList = new List<string>();//Ab包系列文件列表，其中存的是每一个文件的ID
    public string uuid;
    public string allUrl;

    ExposeToEditor exposeToEditor;

    ObjectCtrl objectCtrl;
    Transform player;
    MirrorPlayer mirrorPlayer;
    /// <summary>
    /// Photo booth scale from SetPhotoBoothInfo; multiplies the collider size for the detection
    /// cube when isCanSetObjLength is false.
    /// </summary>
    public float scale = 1;
    /// <summary>文件名字</summary>
    public string fileName;
    /// <summary>文件大小</summary>
    public ulong fileSize;//【RTB新增】
    public Sprite itemIcon;
    /// <summary>
    /// 创建才设置数据
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="id"></param>
    /// <param name="userId"></param>
    /// <param name="name"></param>
    /// <param name="describe"></param>
    /// <param name="url"></param>
    /// <param name="seo"></param>
    /// <param name="objectType"></param>
    public void SetSpaceObjInfo(string spaceId, string id, string userId, string name, string describe, string url,string seo, ObjectType objectType)
    {
        // Copies the data, then creates companions by type. Here only CustomImg gets an info
        // panel; the Picture and Painting cases fall through to nothing. productPrice is left as
        // it was.
        this.spaceId = spaceId;
        this.fileID = id;
        this.userID = userId;
        this.spaceObjName = name;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo= seo;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        switch (objectType)
        {
            case ObjectType.Picture:

                break;
            case ObjectType.Painting:

                break;
            case ObjectType.CustomImg:

                CreateUIInfojObj();
                break;
            default:
                break;
        }
        // The likes widget is created only once per item and only in the PlayerMaps scene.
        if (objectType == ObjectType.AssetBundle && ABObjLikesAndViewsObj == null)
        {
            if (MS.SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
            {
                CreateABObjLikesAndViewsObj();
            }
        }

    }
    /// <summary>
    /// 主世界场景里的物品专用的
    /// </summary>
    /// <param name="spaceId"></param>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="describe"></param>
    /// <param name="url"></param>
    /// <param name="seo"></param>
    /// <param name="objectType"></param>
    /// <param name="productPrice"></param>
    public void SetSpaceObjInfo(string spaceId, string id, string name, string describe, string url, string seo, ObjectType objectType,string productPrice = "")
    {
        // Main-world variant. It stores the price before any panel is created, so the panel's
        // SetUIInfo receives it, and it covers more picture-like and e-book types than the other
        // setters.
        Debugger.Log("SetSpaceObjInfo productPrice==============" + productPrice);
        this.spaceId = spaceId;
        this.fileID = id;
        this.spaceObjName = name;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.productPrice = productPrice;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
            case ObjectType.EBook:
            case ObjectType.EDescription:
            case ObjectType.ArtEBook:
                CreateUIInfojObj();
                break;

            default:
                break;
        }
        if (objectType == ObjectType.AssetBundle && ABObjLikesAndViewsObj == null)
        {
            if (MS.SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
            {
                //如果这个物品上没有以下两个属性，则暂时不初始化这个3D点赞和文本信息
                //场景3D编辑界面的物品不会初始化这个信息 
                CreateABObjLikesAndViewsObj();
            }
        }
        // A photo booth set here starts spinning at 10 degrees per second if auto-rotate is on,
        // but unlike SetPhotoBoothInfo it gets no detection cube.
        if (objectType == ObjectType.PhotoBooth)
        {
            if (isAutoRotate)
            {
                isRotate = true;
                rotateSpeed = 10f;
            }
        }
    }
    /// <summary>
    /// 场景3d库物品专用的
    /// </summary>
    /// <param name="objInWorldId"></param>
    /// <param name="userId"></param>
    /// <param name="spaceId"></param>
    /// <param name="id"></param>
    /// <param name="fileName"></param>
    /// <param name="fileSize"></param>
    /// <param name="objName"></param>
    /// <param name="describe"></param>
    /// <param name="url"></param>
    /// <param name="seo"></param>
    /// <param name="objectType"></param>
    public void SetThreeDLibraryInfo(string objInWorldId, string userId, string spaceId, string id, string fileName, string fileSize, string objName, string describe, string url, string seo, ObjectType objectType)
    {
        // Same flow as SetSpaceObjInfo, plus the world instance id, file name and parsed file
        // size.
        this.objInWorldId = objInWorldId;
        this.spaceId = spaceId;
        this.fileID = id;
        this.fileName = fileName;
        // If parsing throws, the id and name fields assigned above are already changed while type
        // and text keep their old values; for example "1048576" parses to 1048576 bytes.
        this.fileSize = UInt64.Parse(fileSize);
        this.spaceObjName = objName;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfojObj();

                break;
            default:
                break;
        }
        if (objectType == ObjectType.AssetBundle && ABObjLikesAndViewsObj == null)
        {
            if (MS.SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
            {
                //如果这个物品上没有以下两个属性，则暂时不初始化这个3D点赞和文本信息
                //场景3D编辑界面的物品不会初始化这个信息 
                CreateABObjLikesAndViewsObj();
            }
        }
        
    }

    /// <summary>
    /// Same flow as SetThreeDLibraryInfo. Video types get no panel here; OnEnable's delayed
    /// DelayCreateUIInfojObj supplies one five seconds after the object is enabled.
    /// </summary>
    public void SetArtVideoInfo(string objInWorldId, string spaceId, string id, string fileName, string fileSize, string objName, string describe, string url, string seo, ObjectType objectType)
    {
        this.objInWorldId = objInWorldId;
        this.spaceId = spaceId;
        this.fileID = id;
        this.fileName = fileName;
        this.fileSize =UInt64.Parse( fileSize);
        this.spaceObjName = objName;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfojObj();

                break;
            default:
                break;
        }
        if (objectType == ObjectType.AssetBundle && ABObjLikesAndViewsObj == null)
        {
            if (MS.SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
            {
                //如果这个物品上没有以下两个属性，则暂时不初始化这个3D点赞和文本信息
                //场景3D编辑界面的物品不会初始化这个信息 
                CreateABObjLikesAndViewsObj();
            }
        }
    }
    /// <summary>
    /// 拍照框专用信息
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="objInWorldId"></param>
    /// <param name="spaceId"></param>
    /// <param name="id"></param>
    /// <param name="fileName"></param>
    /// <param name="fileSize"></param>
    /// <param name="objName"></param>
    /// <param name="describe"></param>
    /// <param name="scale"></param>
    /// <param name="url"></param>
    /// <param name="seo"></param>
    /// <param name="photoBoothDescribe"></param>
    /// <param name="photoBoothIntroduct"></param>
    /// <param name="objectType"></param>
    public void SetPhotoBoothInfo(string userID, string objInWorldId, string spaceId, string id, string fileName, string fileSize, string objName, string describe,float scale, string url, string seo, string photoBoothDescribe,string photoBoothIntroduct,ObjectType objectType)
    {
        // The same id is stored as both userID and authorID.
        this.userID = userID;
        this.authorID = userID;
        this.objInWorldId = objInWorldId;
        this.spaceId = spaceId;
        this.fileID = id;
        this.fileName = fileName;
        this.fileSize = UInt64.Parse(fileSize);
        this.spaceObjName = objName;
        this.objectType = objectType;
        this.describe = describe;
        this.url = url;
        this.seo = seo;
        this.photoBoothDescribe = photoBoothDescribe;
        this.photoBoothIntroduct = photoBoothIntroduct;
        // When no photo-booth-specific text is given, the general describe is shown instead; for
        // example an empty photoBoothDescribe with describe "Lamp" shows "Lamp".
        if(photBootDescribe != null)
        {
            if(string.IsNullOrEmpty(photoBoothDescribe))
            {
                //如果除了Describle属性以外的信息都为空的话，则传递出来object名字，没有价格，还有分享二维码
                photBootDescribe.SetPhotoBoothDescribeInfo(describe, photoBoothIntroduct);
            }
            else
            {
                photBootDescribe.SetPhotoBoothDescribeInfo(photoBoothDescribe, photoBoothIntroduct);
            }
        }
       
        // Must be set before CreateCamViewDetectCube below, because the cube sizing reads scale,
        // and it runs synchronously when the asset is already cached.
        this.scale = scale;
        Debugger.Log("Description: " + describe);
        Debugger.Log("View: " + url);
        Debugger.Log("SEO URL: " + seo);
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:

                CreateUIInfojObj();

                break;
            default:
                break;
        }
        // Photo booths always request a detection cube, and they also start rotating when
        // isAutoRotate is on.
        if (objectType == ObjectType.PhotoBooth )
        {
            if (isAutoRotate)
            {
                isRotate = true;
                rotateSpeed = 10f;
            }
            CreateCamViewDetectCube();
        }
        if (objectType == ObjectType.AssetBundle && ABObjLikesAndViewsObj == null)
        {
            if (MS.SceneMgr.Ins.GetCurrSceneName() == "PlayerMaps")
            {
                //如果这个物品上没有以下两个属性，则暂时不初始化这个3D点赞和文本信息
                //场景3D编辑界面的物品不会初始化这个信息 
                CreateABObjLikesAndViewsObj();
            }
        }
    }
    /// <summary>
    /// 根据指定的RT图片宽高自定义创建一个RT图片
    /// </summary>
    /// <param name="width"></param>
    /// <param name="height"></param>
    /// <returns></returns>
    public RenderTexture CreateVideoRenText(int width, int height)
    {
        // Replaces any previous texture so only one is held at a time; it uses a 16-bit depth
        // buffer and ARGB32 color. The returned texture stays owned by this component and is
        // released again in OnDestroy.
        Debugger.Log("width========="+width);
        Debugger.Log("height========="+height);
        if (videoRenderTexture != null)
        {
            videoRenderTexture.Release();
            videoRenderTexture = null;
        }
        videoRenderTexture = new RenderTexture(width, height, 16, RenderTextureFormat.ARGB32);
        videoRenderTexture.Create();
        return videoRenderTexture;
    }
    /// <summary>
    /// Runs only while no cube exists. The cached path completes in the same call; otherwise it
    /// resumes after the YooAsset load, so the cube appears on a later frame.
    /// </summary>
    public async void CreateCamViewDetectCube()
    {
        if (camViewDetectCubeObj == null)
        {
            string assetName = "CamViewDetectCube";
            Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
            if (dict.ContainsKey(assetName))
            {
                UnityEngine.Object assetObj = dict[assetName];
                LoadAssetCompletedCallBack(assetObj);
            }
            else
            {
                var handle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(assetName);
                await handle.Task;
                // Another loader may have filled the cache during the await, and Dictionary.Add
                // would throw on the duplicate key.
                if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
                {
                    MS.AssetMgr.Ins.assetObjsDict.Add(assetName, handle.AssetObject);
                }

                LoadAssetCompletedCallBack(handle.AssetObject);
            }
        }
    }

    /// <summary>
    /// Shared completion path for CreateCamViewDetectCube and Update's AssetMgr request. It copies
    /// the object's world pose onto the new cube under the PlayerCoordinates root, sizes it from
    /// the first BoxCollider found on this object or its children, and falls back to unit scale
    /// without one.
    /// </summary>
    void LoadAssetCompletedCallBack(UnityEngine.Object obj)
    {
        camViewDetectCubeObj = Instantiate(obj as GameObject);
        camViewDetectCubeObj.name = obj.name;
        camViewDetectCubeObj.transform.parent = PlayerCoordinates.Ins.camViewDetectCubeRoot;
        camViewDetectCubeObj.transform.position = transform.position;
        camViewDetectCubeObj.transform.eulerAngles = transform.eulerAngles;
        Vector3 defaultScale = transform.localScale;
        BoxCollider boxCollider = GetComponentInChildren<BoxCollider>();

        // Sizing rules: a photo booth with settable length uses the raw collider size, another
        // photo booth uses size times scale, and any other type uses size times localScale.x. For
        // example, size (2,3,1) with scale 1.5 gives (3,4.5,1.5).
        if (objectType == ObjectType.PhotoBooth)
        {
            
            if (isCanSetObjLength)
            {
                if (boxCollider != null)
                {
                    camViewDetectCubeObj.transform.localScale = new Vector3(boxCollider.size.x, boxCollider.size.y, boxCollider.size.z);
                }
                else
                {
                    camViewDetectCubeObj.transform.localScale = Vector3.one;
                }
            }
            else
            {
                if (boxCollider != null)
                {
                    camViewDetectCubeObj.transform.localScale = boxCollider.size * scale;
                }
                else
                {
                    camViewDetectCubeObj.transform.localScale = Vector3.one;
                }
            }
        }
        else
        {
            if (boxCollider != null)
            {
                camViewDetectCubeObj.transform.localScale = boxCollider.size * defaultScale.x;
            }
            else
            {
                camViewDetectCubeObj.transform.localScale = Vector3.one;
            }
        }
        Vector3 defaultBoxScale = camViewDetectCubeObj.transform.localScale;
        var mTmpwCtrl = camViewDetectCubeObj.GetComponent<CamViewDetectCube>();
        if (gameObject.GetComponent<ObjectCtrl>() != null)
        {
            // Only globe-anchored objects hand the cube a tracking target; without an anchor the
            // object itself is deactivated here.
            if (gameObject.GetComponent<CesiumGlobeAnchor>() != null)
            {
                Vector3 localPos = Vector3.zero;
                if (objectType == ObjectType.AssetBundle)
                {
                    if (boxCollider != null)
                    {
                        Bounds originBounds = camViewDetectCubeObj.GetComponent<MeshFilter>().mesh.bounds;
                        float cubeehight = camViewDetectCubeObj.transform.localScale.y;
                        // Offsets the cube from the collider center down by half its scaled mesh
                        // height, then widens x and z by 1/1.3 of themselves. For example, center
                        // (0,1,0), scale y 2 and mesh height 1 give offset (0,0,0), and an x of 2
                        // becomes about 3.54.
                        localPos = boxCollider.center + -Vector3.up * ((cubeehight * originBounds.size.y) / 2);
                        defaultBoxScale = defaultBoxScale + new Vector3(defaultBoxScale.x / 1.3f, 0, defaultBoxScale.z / 1.3f);
                    }
                    else
                    {
                        localPos = Vector3.zero;
                    }
                }
                else
                {
                    localPos = Vector3.zero;
                }
                double3 defaultDouble3 = gameObject.GetComponent<CesiumGlobeAnchor>().longitudeLatitudeHeight;
                if (objectType == ObjectType.PhotoBooth && isCanSetObjLength)
                {
                    // Needs at least one child, since GetChild(0) throws otherwise; that child's x
                    // scale is passed as the wall width.
                    Transform train = transform.GetChild(0);
                    Debugger.Log("wallTf==========" + train.localScale.x);
                    mTmpwCtrl.wallScaleX = train.localScale.x;
                }
                mTmpwCtrl.SetTargetAndOffsetPos(gameObject, localPos, defaultDouble3, defaultBoxScale);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }
        else
        {
            gameObject.SetActive(false);
        }
        // Each cube goes into exactly one of the two GameMgr lists, without duplicates; OnDestroy
        // removes it from both.
        if (isDeployed)
        {
            if (!MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                MS.GameMgr.Ins.deployedCamViewDetectCubesList.Add(camViewDetectCubeObj);
            }
        }
        else
        {
            if (!MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Add(camViewDetectCubeObj);
            }
        }
        // Runs after the activation choice above, so an object with a world instance id is shown
        // or hidden purely by whether the cube's renderer is in the main camera view. This can
        // reactivate an object deactivated earlier.
        if (!string.IsNullOrEmpty(objInWorldId))
        {
            Renderer ri = mTmpwCtrl.GetComponent<Renderer>();
            if (ToolMgr.Ins.IsModelInView(Camera.main, ri))
            {
                gameObject.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
        }

    }
    void Awake()
    {
        // Clears the reference when it points at an object named ArtPrefab, so OnDisable will not
        // reactivate that object.
        if (touchArtCtrlObj != null)
        {
            if (touchArtCtrlObj.gameObject.name == "ArtPrefab") //如果挂载了artprefab交互脚本的话，则关闭
            {
                touchArtCtrlObj = null;
            }
        }
    }


    /// <summary>
    /// Started by name, so it can also be stopped by name. Unity refuses to start coroutines on an
    /// inactive object, so this object must be active.
    /// </summary>
    public void CreateABObjLikesAndViewsObj()
    {
        StartCoroutine("IECreateABObjLikesAndViewsObj");
    }
    /// <summary>
    /// 同步位置ABObj3D文本和点赞
    /// </summary>
    /// <returns></returns>
    IEnumerator IECreateABObjLikesAndViewsObj()
    {
        // Uses the same cache-then-YooAsset pattern as the other creators, and the cache key is
        // checked again after the yield.
        Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
        string assetName = "ABObjLikesAndViews";
        if (dict.ContainsKey(assetName))
        {
            ABObjLikesAndViewsObj = Instantiate(dict[assetName] as GameObject);
            ABObjLikesAndViewsObj.name = dict[assetName].name;
        }
        else
        {
            var assetHandle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(assetName);
            yield return assetHandle;
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(assetName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(assetName, assetHandle.AssetObject);
            }
            ABObjLikesAndViewsObj = Instantiate(assetHandle.AssetObject as GameObject);
            ABObjLikesAndViewsObj.name = assetHandle.AssetObject.name;
        }
        Debugger.Log("IECreateABObjLikesAndViewsObj");
        ABObjLikesAndViewsObj.transform.SetParent(MS.UIMgr.Ins.GetUI<UIMain>().likeAndViewsPar.transform, false);
        ABObjLikesAndViewsObj.transform.localPosition = Vector3.zero;
        ABObjLikesAndViewsObj.transform.GetChild(0).transform.localPosition = Vector3.up * 10000;//头顶的点赞不要了，使用自定义A交互的菜单栏
        ABObjLikesAndViewsObj.transform.localScale = Vector3.one * 1.2f;
        var mABObjLikesAndViews = ABObjLikesAndViewsObj.GetComponent<ABObjLikesAndViews>();
        // This local hides the player field and holds the local player's transform at the time the
        // widget is created.
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        // Falls back to the GlobalObjectItem id and writes it into objInWorldId, so OnDestroy
        // later computes the same registry key.
        if (string.IsNullOrEmpty(objInWorldId))
        {
            if (GetComponent<GlobalObjectItem>() != null)
            {
                GlobalObjectItem mgoi = GetComponent<GlobalObjectItem>();
                objInWorldId = mgoi.ID;
            }
        }
        string lonStr = "";
        string latStr = "";
        string hightStr = "";
        // Only the x component is sent, so a uniform scale is assumed.
        string scaleStr = transform.localScale.x.ToString();
        // With an anchor the three strings are longitude, latitude and height; without one they
        // are world x, y and z, so their meaning depends on the anchor.
        if (GetComponent<CesiumGlobeAnchor>() != null)
        {
            CesiumGlobeAnchor mCesiumGlobeAnchor = GetComponent<CesiumGlobeAnchor>();
            lonStr = mCesiumGlobeAnchor.longitudeLatitudeHeight.x.ToString();
            latStr = mCesiumGlobeAnchor.longitudeLatitudeHeight.y.ToString();
            hightStr = mCesiumGlobeAnchor.longitudeLatitudeHeight.z.ToString();
        }
        else
        {
            Vector3 originPos = transform.position;
            lonStr = originPos.x.ToString();
            latStr = originPos.y.ToString();
            hightStr = originPos.z.ToString();
        }
        mABObjLikesAndViews.SetABObjLikesAndViewsInfo(gameObject, player.gameObject, objInWorldId, fileID, spaceObjName, describe, url, seo, lonStr, latStr, hightStr,scaleStr, likes, views);
        // Registry key: the world instance id, or the file id when that is empty.
        string uiID = objInWorldId;
        if (string.IsNullOrEmpty(objInWorldId))
        {
            uiID = fileID;
        }
        // Keeps one widget per key by destroying the widget previously registered under it, and
        // removing it first also keeps Add from throwing.
        if (MS.GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey(uiID))
        {
            GameObject delObj = MS.GameMgr.Ins.ABObjLikesAndViewsObjsDict[uiID];
            if (delObj != null)
            {
                Destroy(delObj);
            }
            MS.GameMgr.Ins.ABObjLikesAndViewsObjsDict.Remove(uiID);
        }
        MS.GameMgr.Ins.ABObjLikesAndViewsObjsDict.Add(uiID, ABObjLikesAndViewsObj);

    }
    /// <summary>
    /// Re-parents an existing panel under the 3D UI container and refreshes it with the current
    /// field values, since setters may have changed them while the object was disabled.
    /// </summary>
    private void OnEnable()
    {
        if (uIInfoObj != null)
        {
            uIInfoObj.SetActive(true);
            Transform trans = null;
            trans = MS.UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
            uIInfoObj.transform.SetParent(trans, false);
            uIInfoObj.transform.localScale = Vector3.one;
            uIInfoObj.transform.localPosition = Vector3.zero;
            var mObjUIInfo = uIInfoObj.GetComponent<ObjUIInfo>();
            mObjUIInfo.targetObj = gameObject;
            Debugger.Log("OnEnable productPrice==============" + productPrice);
            Debugger.Log("OnEnable objectType==============" + objectType.ToString());
            mObjUIInfo.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
        }
        // Picture and video types get a panel refresh or creation five seconds after enabling;
        // OnDisable cancels it if the object is disabled earlier.
        if (objectType == ObjectType.Picture || objectType == ObjectType.Video ||
            objectType == ObjectType.Painting || objectType == ObjectType.CustomImg || objectType == ObjectType.YoutubeVideo)
        {
            Invoke("DelayCreateUIInfojObj", 5f);
        }
        //每次开启显示都刷新下3D物品的位置
        InvokeRepeating("UpdateObjectPos_Euler", 0.2f, 0.5f);
    }
    /// <summary>
    /// ShowOrHideAddObjs
    /// </summary>
    public void ShowOrHideAddTextObjs(bool isShow)
    {
        // Only entries with no description toggle their add-text placeholder; entries that already
        // have text are left alone.
        if (textCtrlsList.Count>0)
        {
            for (int i = 0; i < textCtrlsList.Count; i++)
            {
                if (string.IsNullOrEmpty(textCtrlsList[i].describe))
                {
                    textCtrlsList[i].addTextObj.SetActive(isShow);
                }
            }
        }
        
    }
    /// <summary>
    /// 定时把画作、视频等物品恢复到初始位置和角度
    /// </summary>
    private void UpdateObjectPos_Euler()
    {

        // For these types, every 0.5 seconds the object is put back to the first local pose
        // captured, which undoes any move or rotation in between.
        if (objectType == ObjectType.Painting || objectType == ObjectType.ArtNFTPict||
            objectType == ObjectType.Video || objectType == ObjectType.YoutubeVideo||objectType==ObjectType.ArtEBook)
        {
            if (StartPos == Vector3.zero)
            {
                StartPos = transform.localPosition;
                StartEuler = transform.localEulerAngles;
            }
            transform.localPosition = StartPos;
            transform.localEulerAngles = StartEuler;
        }
    }
    /// <summary>
    /// Besides hiding the panel, it reactivates the touch interaction object that may have been
    /// hidden while the item was active.
    /// </summary>
    private void OnDisable()
    {
        CancelInvoke("DelayCreateUIInfojObj");
        if (touchArtCtrlObj != null)
        {
            touchArtCtrlObj.SetActive(true);
        }
        if (uIInfoObj != null)
        {
            uIInfoObj.SetActive(false);
        }
    }

    /// <summary>
    /// If a panel exists (the list is non-empty), it only refreshes it with the current fields, for
    /// example a price set after creation; otherwise it creates one. A non-empty list is assumed to
    /// mean uIInfoObj is set.
    /// </summary>
    void DelayCreateUIInfojObj()
    {
        Debugger.Log("DelayCreateUIInfojObj objectType==============" + objectType.ToString());
        if (uIInfoObjList.Count > 0)
        {
            uIInfoObj.SetActive(true);
            Debugger.Log("DelayCreateUIInfojObj productPrice==============" + productPrice);
            Transform trans = null;
            trans = MS.UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
            uIInfoObj.transform.SetParent(trans, false);
            uIInfoObj.transform.localScale = Vector3.one;
            uIInfoObj.transform.localPosition = Vector3.zero;
            var mObjUIInfo = uIInfoObj.GetComponent<ObjUIInfo>();
            mObjUIInfo.targetObj = gameObject;
            mObjUIInfo.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice, fileID);
        }
        else
        {
            CreateUIInfojObj();
        }

    }
    /// <summary>
    /// uIInfoObjList acts as the "panel exists" flag: an empty list means create. A cached prefab
    /// is used at once; otherwise creation happens in the YooAsset completion callback.
    /// </summary>
    public void CreateUIInfojObj()
    {
        Debugger.Log("uIInfoObjList.Count====="+uIInfoObjList.Count);
        if (uIInfoObjList.Count > 0)
        {
            uIInfoObj.SetActive(true);
        }
        else
        {
            string objUIInfoAssetName = "ObjUIInfo";
            Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
            if (dict.ContainsKey(objUIInfoAssetName))
            {
                uIInfoObj = Instantiate(dict[objUIInfoAssetName] as GameObject);
                uIInfoObj.name = objUIInfoAssetName;
                Transform trans = null;
                trans = MS.UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
                uIInfoObj.transform.SetParent(trans, false);
                uIInfoObj.transform.localScale = Vector3.one;
                uIInfoObj.transform.localPosition = Vector3.zero;
                var mObjUIInfo = uIInfoObj.GetComponent<ObjUIInfo>();
                mObjUIInfo.targetObj = gameObject;
                Debugger.Log("CreateUIInfojObj===productPrice==="+productPrice);
                mObjUIInfo.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice,fileID);
                uIInfoObjList.Add(uIInfoObj);
            }
            else
            {
                var assetHandle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(objUIInfoAssetName);
                // Fields are read when the load completes, so data set after this call but before
                // completion still reaches the panel.
                assetHandle.Completed += (AssetHandle a) =>
                {
                    if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(objUIInfoAssetName))
                    {
                        MS.AssetMgr.Ins.assetObjsDict.Add(objUIInfoAssetName, assetHandle.AssetObject);
                    }
                    uIInfoObj = Instantiate(assetHandle.AssetObject as GameObject);
                    uIInfoObj.name = objUIInfoAssetName;
                    Transform trans = null;
                    trans = MS.UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
                    uIInfoObj.transform.SetParent(trans, false);
                    uIInfoObj.transform.localScale = Vector3.one;
                    uIInfoObj.transform.localPosition = Vector3.zero;
                    var mObjUIInfo = uIInfoObj.GetComponent<ObjUIInfo>();
                    mObjUIInfo.targetObj = gameObject;
                    Debugger.Log("CreateUIInfojObj    productPrice===" + productPrice);
                    mObjUIInfo.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice,fileID);
                    uIInfoObjList.Add(uIInfoObj);
                };
            }
        }
    }

    /// <summary>
    /// Coroutine form of the panel creation. Unlike CreateUIInfojObj, it neither checks nor adds to
    /// uIInfoObjList.
    /// </summary>
    private IEnumerator IECreateUIInfojObj()
    {
        string objUIInfoAssetName = "ObjUIInfo";
        Dictionary<string, UnityEngine.Object> dict = MS.AssetMgr.Ins.assetObjsDict;
        if (dict.ContainsKey(objUIInfoAssetName))
        {
            uIInfoObj = Instantiate(dict[objUIInfoAssetName] as GameObject);
        }
        else
        {
            var assetHandle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(objUIInfoAssetName);
            yield return assetHandle;
            if (!MS.AssetMgr.Ins.assetObjsDict.ContainsKey(objUIInfoAssetName))
            {
                MS.AssetMgr.Ins.assetObjsDict.Add(objUIInfoAssetName, assetHandle.AssetObject);
            }
            uIInfoObj = Instantiate(assetHandle.AssetObject as GameObject);
        }
        uIInfoObj.name = objUIInfoAssetName;
        string currSceneName = MS.SceneMgr.Ins.GetCurrSceneName();
        Transform trans = null;
        trans = MS.UIMgr.Ins.GetUI<UIContainer3D>().additionalUIPar;
        uIInfoObj.transform.SetParent(trans, false);
        uIInfoObj.transform.localScale = Vector3.one;
        uIInfoObj.transform.localPosition = Vector3.zero;
        var mObjUIInfo = uIInfoObj.GetComponent<ObjUIInfo>();
        mObjUIInfo.targetObj = gameObject;
        Debugger.Log("IECreateUIInfojObj === productPrice==="+productPrice);
        mObjUIInfo.SetUIInfo(spaceId, objectType, describe, url, seo, productPrice,fileID);
    }

    /// <summary>
    /// 文件需要上传
    /// </summary>
    /// <param name="id"></param>
    /// <param name="name"></param>
    /// <param name="objectType"></param>
    /// <param name="imgURL"></param>
    /// <param name="openSeaURL"></param>
    public void SetObjNFTPictInfo(string id, string name, ObjectType objectType, string imgURL, string openSeaURL)
    {
        // Stores the NFT picture fields and creates no companions.
        this.fileID = id;
        this.spaceObjName = name;
        this.objectType = objectType;
        this.imgURL = imgURL;
        this.openSeaURL = openSeaURL;
    }
    /// <summary>
    /// Undoes what the creators registered: it releases the render texture, removes the cube from
    /// both GameMgr lists and destroys it, destroys the panel and empties the list that marks it as
    /// created.
    /// </summary>
    private void OnDestroy()
    {
        if (videoRenderTexture != null)
        {
            videoRenderTexture.Release();
            videoRenderTexture = null;
        }

        if (camViewDetectCubeObj != null)
        {
            if (MS.GameMgr.Ins.deployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                MS.GameMgr.Ins.deployedCamViewDetectCubesList.Remove(camViewDetectCubeObj);
            }
            if (MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Contains(camViewDetectCubeObj))
            {
                MS.GameMgr.Ins.undeployedCamViewDetectCubesList.Remove(camViewDetectCubeObj);
            }
            Destroy(camViewDetectCubeObj);
        }
      
        if (uIInfoObj != null)
        {
            Destroy(uIInfoObj);
            uIInfoObj = null;
            uIInfoObjList.Clear();
        }
                    
        // Only asset bundle items own a likes widget and load effects. The widget is destroyed
        // only when its key is still registered, and the load effects are looked up by world
        // instance id alone.
        if(objectType== ObjectType.AssetBundle)
        {
            string uiID = objInWorldId;
            if (string.IsNullOrEmpty(objInWorldId))
            {
                uiID = fileID;
            }
            if (ABObjLikesAndViewsObj != null && uiID != null)
            {
                if (MS.GameMgr.Ins.ABObjLikesAndViewsObjsDict.ContainsKey(uiID))
                {
                    MS.GameMgr.Ins.ABObjLikesAndViewsObjsDict.Remove(uiID);
                    Destroy(ABObjLikesAndViewsObj);
                }
            }
            if (MS.GameMgr.Ins.ABPoints_LoadEfectsDict.ContainsKey(objInWorldId))
            {
                List<GameObject> currObjLoadEffectsObjsList = MS.GameMgr.Ins.ABPoints_LoadEfectsDict[objInWorldId];
                if (currObjLoadEffectsObjsList.Count>0)
                {
                    for (int i = 0; i < currObjLoadEffectsObjsList.Count; i++)
                    {
                        Destroy(currObjLoadEffectsObjsList[i]);
                    }
                }
                MS.GameMgr.Ins.ABPoints_LoadEfectsDict.Remove(objInWorldId);
            }
        }
        
    }

    void Start()
    {
        exposeToEditor = GetComponent<ExposeToEditor>();
        objectCtrl = GetComponent<ObjectCtrl>();
    }

    private void OnMouseDown()
    {
    }

    #region 艺术馆的推荐位置的EBook上会挂载这个方法
    /// <summary>
    /// EBook专用ObjectCtrl设置物体信息
    /// </summary>
    /// <param name="fileDataList_P">文件数据列表</param>
    /// <param name="spaceId">空间ID</param>
    /// <param name="fileID">文件ID</param>
    /// <param name="objName">对象名称</param>
    /// <param name="fileName">文件名称</param>
    /// <param name="fileSize">文件大小</param>
    /// <param name="url">访问URL</param>
    /// <param name="seo">SEO URL地址</param>
    /// <param name="objectType">对象类型</param>
    public void SetSpaceObjInfo_EBook(List<FileData> fileDataList_P, string spaceId, string fileID, string objName, string fileName, UInt64 fileSize, string describe, string url, string seo, ObjectType objectType,string allUrl)
    {
        //设置新数据
        fileDataList = fileDataList_P;
        // The caller's list is stored by reference, not copied, so later changes by the caller
        // show here. E-book types match no case below, so no panel is created.
        if (fileDataList != null)
        {
            Debugger.Log($"传递进来的文件数据量：{fileDataList.Count}");
        }
        this.spaceId = spaceId;
        this.fileID = fileID;
        this.spaceObjName = objName;
        this.fileName = fileName;
        this.fileSize = fileSize;
        this.objectType = objectType;
        this.describe = describe;//说明
        this.url = url;
        this.seo = seo;
        this.allUrl = allUrl;
        Debugger.Log("SetSpaceObjInfo_EBook================" + objectType.ToString());
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:
                CreateUIInfojObj();
                break;
            default:
                break;
        }
    }
    #endregion


    #region AB包是系列地址的时候
    /// <summary>
    /// 主要用于系列AB包ObjectCtrl设置物体信息
    /// </summary>
    /// <param name="fileDataList_P">文件数据列表</param>
    /// <param name="spaceId">空间ID</param>
    /// <param name="fileID">文件ID</param>
    /// <param name="objName">对象名称</param>
    /// <param name="fileName">文件名称</param>
    /// <param name="fileSize">文件大小</param>
    /// <param name="url">访问URL</param>
    /// <param name="seo">SEO URL地址</param>
    /// <param name="objectType">对象类型</param>
    public void SetSpaceObjInfo_Qi(List<FileData> fileDataList_P, string spaceId, string fileID, string objName, string fileName, UInt64 fileSize, string describe, string url, string seo, ObjectType objectType)
    {
        // Clear runs on the list held from the previous call before the new one is stored, so
        // passing the same list instance again empties it before its ids are read.
        fileDataList.Clear();
        fileDataIdsList.Clear();
        fileDataList = fileDataList_P;
        if (fileDataList_P != null && fileDataList_P.Count > 0)
        {
            for (int i = 0; i < fileDataList_P.Count; i++)
            {
                // Drops repeated ids while keeping first-seen order; for example ids a, b, a give
                // [a, b].
                if (!fileDataIdsList.Contains(fileDataList_P[i].id))
                {
                    fileDataIdsList.Add(fileDataList_P[i].id);
                }
            }
        }
        if (fileDataList != null)
        {
            Debugger.Log($"ab包系列数据量：{fileDataList.Count}");
        }
        this.spaceId = spaceId;
        this.fileID = fileID;
        this.spaceObjName = objName;
        this.fileName = fileName;
        this.fileSize = fileSize;
        this.objectType = objectType;
        this.describe = describe;//说明
        this.url = url;
        this.seo = seo;
        Debugger.Log("SetSpaceObjInfo================" + objectType.ToString());
        switch (objectType)
        {
            case ObjectType.Picture:
            case ObjectType.Painting:
            case ObjectType.CustomImg:

                CreateUIInfojObj();
                break;
            default:
                break;
        }
        // These furniture-like types get a detection cube; other types set through this method do
        // not.
        if (objectType == ObjectType.Stuff|| objectType == ObjectType.Furniture || objectType == ObjectType.Chair)
        {
            CreateCamViewDetectCube();
        }
    }
    #endregion

    void Update()
    {
        // Requests a cube every frame while the field is null; it stops once
        // LoadAssetCompletedCallBack assigns it.
        if (objectType == ObjectType.AssetBundle && camViewDetectCubeObj == null)
        {
            string assetName = "CamViewDetectCube";
            MS.AssetMgr.Ins.LoadAsset<GameObject>(assetName, LoadAssetCompletedCallBack);
            
        }
        if (objectType == ObjectType.PhotoBooth)
        {
            if (isAutoRotate)
            {
                if(isRotate)
                {
                    //如果这个拍照框不放到场景里作为UI使用的，则开启这个自动旋转功能，音响也使用这个
                    transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.Self);
                }
               
            }

        }
        // Needs a VideoPlayer on this object or a child. Any player with a URL that is not playing
        // is restarted on the next frame, so a pause made elsewhere does not last.
        if (objectType == ObjectType.Video || objectType == ObjectType.YoutubeVideo)
        {
            var player = GetComponentInChildren<VideoPlayer>();
            if (!string.IsNullOrEmpty(player.url) && !player.isPlaying)
            {
                player.Play();
            }
        }
    }
}
