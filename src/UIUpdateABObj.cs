/*
 * Shows the current user's uploaded AssetBundle models as a paged list of selectable items for the
 * ObjectCtrl passed to Open. Open waits briefly and claims the panel's fixed child items.
 * GetUserAssetBundleData then clears shared state, and its coroutine fetches the material list,
 * keeping AssetBundle files whose name carries this runtime's platform tag.
 * OnGetUserAssetBundleDataEnd computes pages and calls RefreshCurrentPage_AssetBundle, which
 * clears old items and starts SpawnAssetBundleUIItem. That coroutine fetches again, picks the
 * page's files, loads thumbnails and bundles from the per-user cache folder or the server, builds
 * or reuses one UpdateABObjItem per file, then fills the prefab pool and thumbnail cache. Page
 * positions are counted in spaceFiles_AssetBundle.data, whose first entries are null placeholders,
 * one per fixed item.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Mapbox.Json;
using System.Threading.Tasks;
using Siccity.GLTFUtility;
using MS;
using Dorsalin;
using Battlehub.RTCommon;
using AYellowpaper.SerializedCollections;
using UnityEngine.Networking;
using Cysharp.Threading.Tasks;

/// <summary>
/// Relies on UIBase's Open/Close lifecycle; Awake must run before Open so that userCahceDataPath is
/// set when the first page is built.
/// </summary>
public class UIUpdateABObj : UIBase
{
    /// <summary>
    /// Passed unchanged into every SetABInfo, SetSpaceObjInfo_Qi and SpaceObj_Life_Qi.Init call
    /// made by this panel.
    /// </summary>
    [HideInInspector]
    public ObjectType objectType = ObjectType.AssetBundle;
    private bool openAssetBundlePageNeedServerData = true;//第一次打开资源库or删除and添加，true重新获取数据；false不需要重新获取服务器数据
    /// <summary>
    /// One-based; NextPage/LastPage wrap it at the ends, and OnGetUserAssetBundleDataEnd clamps it
    /// after a delete or moves it to the last page after an add.
    /// </summary>
    private int currentPageIndex_AssetBundle = 1;//当前页数，第一次打开默认是第一页
    /// <summary>
    /// The list pages are cut from: GetUserAssetBundleData resets it to one null per fixed system
    /// item, then this platform's AssetBundle files are appended in server order. Indices therefore
    /// count the placeholders: with 2 fixed items the first server file sits at index 2.
    /// </summary>
    private SpaceFiles spaceFiles_AssetBundle = new SpaceFiles();
    /// <summary>
    /// File id to the fetched files whose name contains that file's base name (last underscore
    /// segment, no extension). Cleared only by GetUserAssetBundleData, so paging keeps the lists
    /// from the first fetch and only adds missing ids. The list is handed to
    /// ObjectCtrl.SetSpaceObjInfo_Qi.
    /// </summary>
    private Dictionary<string, List<FileData>> fileDataDic_AssetBundle = new Dictionary<string, List<FileData>>();
    /// <summary>
    /// Direct children of this panel other than the first, captured once in
    /// OnEnableHandler_AssetBundle; a page refresh only hides them and never destroys them.
    /// </summary>
    private List<GameObject> assetBundle_SystemUIItem = new List<GameObject>();
    /// <summary>
    /// File id to spawned item GameObject. SpawnAssetBundleUIItem uses it to reuse an item instead
    /// of instantiating one, and InitCurrObjectCtrl uses it to reach every item.
    /// RefreshCurrentPage_AssetBundle removes an entry when it destroys the object.
    /// </summary>
    public SerializedDictionary<string, GameObject> updateABObjItemsDict = new SerializedDictionary<string, GameObject>();

    #region 按钮和公用属性
    [Header("Buttons and PublicPart")]
    public Button btnClose;
    /// <summary>
    /// Only plays the click sound; a reload is wired through listHelper_CreateSpace.OpenRefeshPanel
    /// in OnGetUserAssetBundleDataEnd instead.
    /// </summary>
    public Button btnRefresh;
    /// <summary>
    /// Grid object that GetUserAssetBundleData moves under contentTf at zero scale; the first item
    /// of each page then takes it as a child and restores scale one.
    /// </summary>
    public Transform gridsTf;
    public Transform contentTf;
    public ToggleGroup toggleGroup;
    private int currDownloadFilesCount = 0;//当前下载文件数量
    private int totalDownloadFilesCount = 0;//总下载文件数量

    /// <summary>
    /// Provides the flip-page buttons, the page label and the refresh panel used by this list.
    /// </summary>
    public ListHelper_CreateSpace listHelper_CreateSpace;
    /// <summary>
    /// Hidden when a list fetch ends and again when a page finishes spawning.
    /// </summary>
    public GameObject refreshObj;
    #endregion

    #region assetBundle
    [Header("assetBundle")]
    //翻页和刷新时，只需要操作当页的ObjItem
    private bool paging_AssetBundle = false;
    /// <summary>
    /// Page p covers indices (p-1)*23 to p*23-1 of spaceFiles_AssetBundle.data, placeholders
    /// included.
    /// </summary>
    private const int quantityPerPage_AssetBundle = 23;//当前页数量
    /// <summary>
    /// Taken from spaceFiles_AssetBundle.data.Count, so it includes the null placeholders.
    /// </summary>
    private int assetBundleTotalCount = 0;
    private int assetBundlePageCount = 0;
    /// <summary>
    /// Scratch value for NextPage/LastPage; the spawn code reads only currentPageIndex_AssetBundle.
    /// </summary>
    private int targetPageIndex_AssetBundle = 0;
    /// <summary>
    /// Written by both fetch coroutines. The list is still rebuilt when this is false, because
    /// OnGetUserAssetBundleDataEnd runs from a finally block.
    /// </summary>
    public bool result_GetUserAssetBundleData = false;//获取用户作品数据是否成功
    /// <summary>
    /// First direct child of the panel. It is kept out of the system items and is never destroyed
    /// by a refresh.
    /// </summary>
    private GameObject assetBundle_AddUIItem;
    private int addOrDelete_AssetBundle = 0;  //0不是删除 - 1代表删除   2代表添加
    /// <summary>
    /// Id evicted from LocalData.assetBundlePrefabsCachePool once a delete (operation 1) refetch
    /// completes.
    /// </summary>
    private string willDeleteAssetBundleId;

    /// <summary>
    /// Set in Awake to DownloadTempFilePath/UserCahceData/&lt;user id&gt;/AssetBundle. This user's
    /// thumbnails and bundle files are read from and written here.
    /// </summary>
    private string userCahceDataPath;//用户缓存数据位置
    #endregion

    //资源库默认Sprite
    [Header("默认贴图")]
    public Sprite objDefaultSprite;
    //当前选中ObjectCtrl信息
    public ObjectCtrl currObjectCtrl;

    [Header("人物")]
    //玩家
    public Transform player;
    //控制人物脚本
    public MirrorPlayer mirrorPlayer;

    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        btnRefresh.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Click");
        });

        // The folder is per user, so cached bundles and thumbnails are found only for the user who
        // fetched them. Creating it up front lets File.WriteAllBytes and the downloads write into
        // it without a missing-directory error.
        userCahceDataPath = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/AssetBundle";
        if (!Directory.Exists(userCahceDataPath))
        {
            Directory.CreateDirectory(userCahceDataPath);
        }
    }

    /// <summary>
    /// args must hold at least one element. An argument that is not an ObjectCtrl leaves
    /// currObjectCtrl null, so no item is pre-selected. The coroutine is started by its name
    /// string, so StopCoroutine with the same string can halt it.
    /// </summary>
    public override void Open(params object[] args)
    {
        base.Open(args);
        currObjectCtrl = args[0] as ObjectCtrl;
        StartCoroutine("IECreateUIUpdateABObjItems");
    }

    private IEnumerator IECreateUIUpdateABObjItems()
    {
        //等待0.1s，确保Title切换操作界面可以关闭
        yield return new WaitForSeconds(.1f);
        OnEnableHandler_AssetBundle();
    }

    /// <summary>
    /// Capture runs only while assetBundle_SystemUIItem is empty: the first direct child becomes
    /// the add item and the rest become fixed items. With exactly one child the list ends up empty
    /// again, so the capture repeats on the next open.
    /// </summary>
    private void OnEnableHandler_AssetBundle()
    {
        if (assetBundle_SystemUIItem.Count == 0 && transform.childCount > 0)
        {
            for (int i = 0; i < transform.childCount; i++)
            {
                assetBundle_SystemUIItem.Add(transform.GetChild(i).gameObject);
            }
            assetBundle_SystemUIItem.Remove(gameObject);
            assetBundle_AddUIItem = assetBundle_SystemUIItem[0];
            assetBundle_SystemUIItem.RemoveAt(0);
        }

        // Previous maps to LastPage_AssetBundle and next to NextPage_AssetBundle. Both buttons
        // stay disabled until SpawnAssetBundleUIItem sets their state for the loaded page count.
        listHelper_CreateSpace.OpenFlipPage(() => LastPage_AssetBundle(), () => NextPage_AssetBundle());
        listHelper_CreateSpace.SetFlipPageButtonState(false, false);
        // Operation 0 is a plain load that leaves the current page index as it is.
        GetUserAssetBundleData(0, "");
    }

    /// <summary>
    /// Called from Close to put away the flip controls and refresh panel that this list opened.
    /// </summary>
    private void OnDisableHandler_AssetBundle()
    {
        listHelper_CreateSpace.CloseFlipPage();
        listHelper_CreateSpace.CloseRefeshPanel();
    }

    /// <summary>
    /// Advances one page and wraps to page 1 past the last. With 3 pages, 3 goes to 1 and 1 goes to
    /// 2. Wrapping always triggers a refresh, even on a single-page list that stays on page 1.
    /// </summary>
    private void NextPage_AssetBundle()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_AssetBundle = currentPageIndex_AssetBundle + 1;
        if (targetPageIndex_AssetBundle > assetBundlePageCount)
        {
            targetPageIndex_AssetBundle = 1;
            currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
            RefreshCurrentPage_AssetBundle();
        }
        else
        {
            // Skips the refresh when the target equals the page already shown.
            if (currentPageIndex_AssetBundle != targetPageIndex_AssetBundle)
            {
                currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
                RefreshCurrentPage_AssetBundle();
            }
        }
    }

    /// <summary>
    /// Goes back one page and wraps from page 1 to assetBundlePageCount. With 3 pages, 1 goes to 3
    /// and 2 goes to 1.
    /// </summary>
    private void LastPage_AssetBundle()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        targetPageIndex_AssetBundle = currentPageIndex_AssetBundle - 1;
        if (targetPageIndex_AssetBundle < 1)
        {
            targetPageIndex_AssetBundle = assetBundlePageCount;
            currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
            RefreshCurrentPage_AssetBundle();
        }
        else
        {
            if (currentPageIndex_AssetBundle != targetPageIndex_AssetBundle)
            {
                currentPageIndex_AssetBundle = targetPageIndex_AssetBundle;
                RefreshCurrentPage_AssetBundle();
            }
        }
    }

    /// <summary>
    /// Removes the sessionId parameter from a URL before it is logged. It finds the first
    /// '&amp;sessionId=' and cuts up to the next '&amp;', keeping the rest.
    /// 'x?userId=5&amp;sessionId=abc&amp;id=7' becomes 'x?userId=5&amp;id=7', and
    /// 'x?userId=5&amp;sessionId=abc' becomes 'x?userId=5'.
    /// </summary>
    private static string HideSessionId(string url)
    {
        int start = url.IndexOf("&sessionId=", StringComparison.Ordinal);
        if (start < 0)
        {
            return url;
        }
        // Searching from start + 1 steps past the '&' that begins the match itself.
        int end = url.IndexOf('&', start + 1);
        return end < 0 ? url.Substring(0, start) : url.Substring(0, start) + url.Substring(end);
    }

    /// <summary>
    /// Both paths go through Path.GetFullPath, so '..' segments are resolved before the prefix
    /// test. The separator appended to the base stops a sibling such as /c/AssetBundleX from
    /// passing as inside /c/AssetBundle. For example, /c/AssetBundle/../x.ab resolves to /c/x.ab
    /// and returns false. The comparison is ordinal and therefore case-sensitive.
    /// </summary>
    private bool IsInsideCacheFolder(string path)
    {
        string baseFull = Path.GetFullPath(userCahceDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        string full = Path.GetFullPath(path);
        return full.StartsWith(baseFull, StringComparison.Ordinal);
    }

    #region AssetBundle
    //获取自己資料庫里的AssetBundle元素数量，开启FlipPage等————此方法暂时只请求所有数据（因为此API接口不能请求资源库指定数据）
    public void GetUserAssetBundleData(int operationType, string willDeleteAssetBundleId_P = "")
    {
        // Resets the shared SpaceFiles object in place rather than replacing it.
        spaceFiles_AssetBundle.status = 0;
        spaceFiles_AssetBundle.message = "";
        spaceFiles_AssetBundle.timestamp = default(long);
        spaceFiles_AssetBundle.data.Clear();
        fileDataDic_AssetBundle.Clear();
        // Reseeds the list with one null per fixed item, so that real files are indexed after
        // them.
        for (int i = 0; i < assetBundle_SystemUIItem.Count; i++)
        {
            spaceFiles_AssetBundle.data.Add(null);
        }
        assetBundleTotalCount = 0;
        assetBundlePageCount = 0;
        addOrDelete_AssetBundle = operationType;
        willDeleteAssetBundleId = willDeleteAssetBundleId_P;

        // Hides every child of contentTf, spawned items included, while data loads.
        // SpawnAssetBundleUIItem shows reused items again.
        if (transform.childCount > 0)
        {
            for (int j = 0; j < contentTf.childCount; j++)
            {
                contentTf.GetChild(j).gameObject.SetActive(false);
            }

        }
        // gridsTf goes back under contentTf at zero scale, so it stays invisible until the page's
        // first item takes it as a child and restores its scale.
        gridsTf.transform.parent = contentTf;
        gridsTf.transform.localScale = Vector3.zero;
        gridsTf.gameObject.SetActive(true);
        // Started by name; its result is handled in OnGetUserAssetBundleDataEnd.
        StartCoroutine("GetUserAssetBundleData_IE");
    }

    /// <summary>
    /// Fetches the user's full material list and appends this runtime's AssetBundle files to
    /// spaceFiles_AssetBundle.data. The finally block always disposes the request, closes the wait
    /// hint and calls OnGetUserAssetBundleDataEnd. The page is therefore rebuilt after a network
    /// error, an error status or an exception, using the placeholders and whatever was appended
    /// before the failure.
    /// </summary>
    private IEnumerator GetUserAssetBundleData_IE()
    {
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        // Three frame ends pass before the request is built, so the wait hint is drawn first.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        string url = "https://www.platform.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log(HideSessionId(url));
        // The query carries the user id and the session id; only the HideSessionId form is logged.
        UnityWebRequest certificateAndAuth = UnityWebRequest.Get(url);
        certificateAndAuth.certificateHandler = new WebRequestCertHandle();
        // The same header set is built for every request in this class. The last header carries
        // the RSAEncrypt result of NetData.rsaKey and NetData.rsaKeyValue.
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        certificateAndAuth.SetRequestHeader("Access-Control-Max-Age", "3600");
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Origin", "*");
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        certificateAndAuth.SetRequestHeader("Access-Control-Expose-Headers", "*");
        certificateAndAuth.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        // Yielding the request suspends the coroutine until a response or a network error arrives.
        yield return certificateAndAuth.SendWebRequest();
        try
        {
            if (certificateAndAuth.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("获取用户资源库AssetBundle列表数据时与服务器通信出错：" + certificateAndAuth.error);
                result_GetUserAssetBundleData = false;
            }
            else
            {
                string resultMsg = certificateAndAuth.downloadHandler.text;
                // A substring test on the raw text. The body must contain '{"status":200' exactly,
                // with no space after the colon; otherwise it is treated as a server error and
                // logged in full.
                if (resultMsg.Contains("{\"status\":200"))
                {
                    // Deserialized into the same SpaceFiles shape that spaceFiles_AssetBundle
                    // holds.
                    SpaceFiles spaceFilesJson = JsonConvert.DeserializeObject<SpaceFiles>(resultMsg);
                    List<FileData> fileDatas = spaceFilesJson.data;
                    Debugger.Log(string.Format("当前用户上传文件总数：{0}", fileDatas.Count));
                    // The enum member name is compared with each file's fileType string.
                    string fileTypeAssetBundle = FileType.AssetBundle.ToString();
                    string platform = string.Empty;
                    // Maps the running platform to the tag used in file names. Each editor shares
                    // its player's tag, and any other runtime leaves the tag empty.
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                            platform = "macos"; break;
                        case RuntimePlatform.OSXPlayer:
                            platform = "macos"; break;
                        case RuntimePlatform.WindowsPlayer:
                            platform = "windows"; break;
                        case RuntimePlatform.WindowsEditor:
                            platform = "windows"; break;
                        case RuntimePlatform.IPhonePlayer:
                            platform = "ios"; break;
                        case RuntimePlatform.Android:
                            platform = "android"; break;
                        case RuntimePlatform.WebGLPlayer:
                            platform = "webgl"; break;
                    }
                    Debugger.Log(222);
                    if (fileDatas.Count > 0)
                    {
                        for (int i = 0; i < fileDatas.Count; i++)
                        {
                            if (fileDatas[i].fileType == fileTypeAssetBundle)
                            {
                                // Names are '<platform>_<name>' or '<prefix>_<platform>_<name>',
                                // so the tag is checked in both the first and second segment. On
                                // Windows, 'windows_chair.ab' and 'm_windows_chair.ab' are kept
                                // and 'android_chair.ab' is not. A name without an underscore
                                // whose first segment does not match throws on [1], and the catch
                                // records a failed fetch.
                                if (fileDatas[i].fileName.Split('_')[0] == platform || (fileDatas[i].fileName.Split('_')[1] == platform))
                                {
                                    Debug.Log("fileDatas[i].id=======" + fileDatas[i].id + "       fileTypeAssetBundle=======" + fileTypeAssetBundle + "       platform=========" + platform + "       " + i);
                                    // Status, message and timestamp are copied only when at least
                                    // one file matches; otherwise they keep the reset values.
                                    spaceFiles_AssetBundle.status = spaceFilesJson.status;
                                    spaceFiles_AssetBundle.message = spaceFilesJson.message;
                                    spaceFiles_AssetBundle.timestamp = spaceFilesJson.timestamp;
                                    // Keeps the same entry from being appended twice.
                                    if (!spaceFiles_AssetBundle.data.Contains(fileDatas[i]))
                                    {
                                        spaceFiles_AssetBundle.data.Add(fileDatas[i]);
                                    }
                                }
                            }
                        }
                        Debugger.Log(333);
                        Debug.Log("spaceFiles_AssetBundle.data.Count========" + spaceFiles_AssetBundle.data.Count);
                        // For each kept file, collects every fetched file whose name contains its
                        // base name. For example, 'windows_chair.ab' has base 'chair' and collects
                        // 'windows_chair.ab', 'macos_chair.ab' and any other name containing
                        // 'chair', since the test is a substring test.
                        foreach (FileData item in spaceFiles_AssetBundle.data)
                        {
                            Debugger.Log("333--1");
                            string id_temp = item.id;
                            Debug.Log("id_temp========" + item.id);
                            Debugger.Log("333--2");
                            // GetFileNameWithoutExtension drops folders and the last extension,
                            // then Last() keeps the text after the final underscore.
                            string fileName_Temp = Path.GetFileNameWithoutExtension(item.fileName).Split('_').Last();
                            Debug.Log("fileName_Temp========" + fileName_Temp);
                            Debugger.Log("333--3");
                            List<FileData> temp_SpaceObjInfos = new List<FileData>();
                            Debugger.Log("333--4");
                            foreach (var item_temp in fileDatas)
                            {
                                Debugger.Log("333--5");
                                if (item_temp.fileName.Contains(fileName_Temp))
                                {
                                    temp_SpaceObjInfos.Add(item_temp);
                                    Debug.Log(item_temp.fileName);
                                }
                                Debugger.Log("333--6");
                            }
                            // The first id wins; a later duplicate keeps the earlier list.
                            if (!fileDataDic_AssetBundle.ContainsKey(id_temp))
                            {
                                fileDataDic_AssetBundle.Add(id_temp, temp_SpaceObjInfos);
                            }
                            Debug.Log(string.Format("同名的AB包数量：{0}", temp_SpaceObjInfos.Count));
                            Debugger.Log("333--7");
                        }
                    }
                    Debugger.Log(444);
                    // Subtracting the placeholder count gives the number of real files kept.
                    Debug.Log(string.Format("当前用户上传AssetBundle文件总数：{0}", spaceFiles_AssetBundle.data.Count - assetBundle_SystemUIItem.Count));
                    result_GetUserAssetBundleData = true;
                }
                else
                {
                    Debugger.Log("获取用户资源库AssetBundle列表数据服务器返回错误信息：" + resultMsg);
                    result_GetUserAssetBundleData = false;
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("获取用户资源库AssetBundle列表数据出错：" + e.Message);
            result_GetUserAssetBundleData = false;
        }
        finally
        {
            certificateAndAuth.Dispose();
            UIMgr.Ins.Close(UIType.UIOperateWaitHint);//防卡界面
            refreshObj.SetActive(false);
            OnGetUserAssetBundleDataEnd();
        }
    }

    /// <summary>
    /// Runs once per fetch, whether it succeeded or failed. It counts pages over the whole list
    /// including placeholders, applies the pending operation and resets it to 0. It then rebuilds
    /// the current page and opens the refresh panel, whose button reloads with operation 0 and
    /// plays the click sound.
    /// </summary>
    private void OnGetUserAssetBundleDataEnd()
    {
        Debugger.Log("获取AssetBundle数据成功啦！");
        assetBundleTotalCount = spaceFiles_AssetBundle.data.Count;
        // Receives the total including placeholders, together with the page size of 23.
        assetBundlePageCount = ToolMgr.Ins.CalculateTotalPages(assetBundleTotalCount, quantityPerPage_AssetBundle);
        switch (addOrDelete_AssetBundle)
        {
            // After a delete the list may have lost a page: if page 3 was shown and the count
            // drops to 2, the view moves to page 2. The deleted id's prefab is also evicted from
            // the shared cache pool.
            case 1:
                if (currentPageIndex_AssetBundle > assetBundlePageCount)
                {
                    currentPageIndex_AssetBundle = assetBundlePageCount;
                }
                if (LocalData.assetBundlePrefabsCachePool.Contains(willDeleteAssetBundleId))
                {
                    LocalData.assetBundlePrefabsCachePool.RemoveAssetBundlePrefab(willDeleteAssetBundleId);
                }
                break;
            // After an add the new file is appended at the end, so the view jumps to the last
            // page.
            case 2:
                currentPageIndex_AssetBundle = assetBundlePageCount;
                break;
            case 0:
                break;
        }
        Debugger.Log(string.Format("资源库AssetBundle元素总数：{0}  AssetBundle页数：{1}  当前页数：{2}", assetBundleTotalCount, assetBundlePageCount, currentPageIndex_AssetBundle));
        // Reset so that a later plain refresh does not repeat the page jump or the eviction.
        addOrDelete_AssetBundle = 0;
        openAssetBundlePageNeedServerData = false;
        RefreshCurrentPage_AssetBundle();
        listHelper_CreateSpace.OpenRefeshPanel(() =>
        {
            GetUserAssetBundleData(0, "");
            AudioMgr.Ins.PlayClickAudio("Click");
        });
    }

    /// <summary>
    /// Clears the previous page before spawning. Among this panel's direct children, the add item
    /// and the fixed system items are only hidden. Every other child is destroyed along with its
    /// icon sprite and its entry in updateABObjItemsDict, so each such child must carry an
    /// UpdateABObjItem. Destroy takes effect at the end of the frame.
    /// </summary>
    private void RefreshCurrentPage_AssetBundle()
    {
        Debugger.Log(string.Format("前往第{0}页", currentPageIndex_AssetBundle));
        // Stays true until SpawnAssetBundleUIItem finishes the page.
        paging_AssetBundle = true;
        List<GameObject> objInfos = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            objInfos.Add(transform.GetChild(i).gameObject);
        }
        //SpaceAssetBundle_UIItem[0] = base.gameObject；SpaceAssetBundle_UIItem[1] = add物体UI Item
        objInfos.Remove(base.gameObject);
        objInfos.Remove(assetBundle_AddUIItem);
        //删除原来存在UIItem
        if (assetBundle_SystemUIItem.Count > 0)
        {
            foreach (var item in assetBundle_SystemUIItem)
            {
                if (item != null)
                {
                    //先不要全删掉，或者先隐藏
                    item.SetActive(false);
                    objInfos.Remove(item);
                }
            }
        }
        if (objInfos.Count > 0)
        {
            for (int i = 0; i < objInfos.Count; i++)
            {
                UpdateABObjItem item = objInfos[i].GetComponent<UpdateABObjItem>();
                Sprite itemSprite = item.imgObjectIcon.sprite;
                if (itemSprite != null)
                {
                    Destroy(itemSprite);
                }
                Destroy(objInfos[i]);
                if (updateABObjItemsDict.ContainsKey(item.fileId))
                {
                    updateABObjItemsDict.Remove(item.fileId);
                }
            }
        }
        // Started by name; it rebuilds whichever page currentPageIndex_AssetBundle points to.
        StartCoroutine("SpawnAssetBundleUIItem");
    }

    /// <summary>
    /// Rebuilds one page. It refetches the full list, sorts every file into per-platform maps by
    /// the tag in its name, appends new matches to spaceFiles_AssetBundle.data, and keeps in
    /// fileDatas only those whose index there lands on the current page. For each page file it
    /// gathers sibling builds for five platforms, loads a thumbnail and a prefab, and builds or
    /// reuses an item. Finally it pools new prefabs, writes new thumbnails, and sets the flip
    /// buttons and page label.
    /// </summary>
    private IEnumerator SpawnAssetBundleUIItem()
    {
        UIMgr.Ins.Close(UIType.UIAnimTip2D);
        UIMgr.Ins.Open2DUI(UIType.UIOperateWaitHint, "Refreshing Page .....");
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        // Only the current page's files, in server order.
        List<FileData> fileDatas = new List<FileData>();
        // Per-platform maps from file id to file, filled from every fetched file whatever its
        // fileType. They are used to find a page file's builds for other platforms.
        Dictionary<string, FileData> winPlatformFileIds = new Dictionary<string, FileData>();
        Dictionary<string, FileData> macosPlatformFileIds = new Dictionary<string, FileData>();
        Dictionary<string, FileData> androidPlatformFileIds = new Dictionary<string, FileData>();
        Dictionary<string, FileData> iosPlatformFileIds = new Dictionary<string, FileData>();
        Dictionary<string, FileData> webglPlatformFileIds = new Dictionary<string, FileData>();
        // Indices into spaceFiles_AssetBundle.data that this page shows. For page 2 with 30
        // entries, j runs 1 to 23 and itemIndex runs 23 to 45. Only 23 to 29 exist, so 7 indices
        // are kept.
        List<int> quantityCurrentPage = new List<int>();
        for (int j = 1; j <= quantityPerPage_AssetBundle; j++)
        {
            int thisPageTotalCount_AssetBundle = (currentPageIndex_AssetBundle - 1) * quantityPerPage_AssetBundle;
            int itemIndex = thisPageTotalCount_AssetBundle + j;
            itemIndex = itemIndex - 1;
            if (itemIndex < spaceFiles_AssetBundle.data.Count)
            {
                quantityCurrentPage.Add(itemIndex);
            }
        }

        // The list is fetched again here instead of reused, and new matches are appended to the
        // shared list.
        string url = "https://www.platform.example/api/v1/game/editor/material?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
        Debugger.Log(HideSessionId(url));
        UnityWebRequest certificateAndAuth = UnityWebRequest.Get(url);
        certificateAndAuth.certificateHandler = new WebRequestCertHandle();
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
        certificateAndAuth.SetRequestHeader("Access-Control-Max-Age", "3600");
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Origin", "*");
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
        certificateAndAuth.SetRequestHeader("Access-Control-Allow-Credentials", "true");
        certificateAndAuth.SetRequestHeader("Access-Control-Expose-Headers", "*");
        certificateAndAuth.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return certificateAndAuth.SendWebRequest();
        try
        {
            if (certificateAndAuth.result != UnityWebRequest.Result.Success)
            {
                Debugger.Log("获取用户资源库AssetBundle列表数据时与服务器通信出错：" + certificateAndAuth.error);
                result_GetUserAssetBundleData = false;
            }
            else
            {
                string resultMsg = certificateAndAuth.downloadHandler.text;
                if (resultMsg.Contains("{\"status\":200"))
                {
                    SpaceFiles spaceFilesJson = JsonConvert.DeserializeObject<SpaceFiles>(resultMsg);
                    Debugger.Log(string.Format("当前用户上传文件总数：{0}", fileDatas.Count));
                    string fileTypeAssetBundle = FileType.AssetBundle.ToString();
                    string platform = string.Empty;
                    switch (Application.platform)
                    {
                        case RuntimePlatform.OSXEditor:
                            platform = "macos"; break;
                        case RuntimePlatform.OSXPlayer:
                            platform = "macos"; break;
                        case RuntimePlatform.WindowsPlayer:
                            platform = "windows"; break;
                        case RuntimePlatform.WindowsEditor:
                            platform = "windows"; break;
                        case RuntimePlatform.IPhonePlayer:
                            platform = "ios"; break;
                        case RuntimePlatform.Android:
                            platform = "android"; break;
                        case RuntimePlatform.WebGLPlayer:
                            platform = "webgl"; break;
                    }
                    Debugger.Log(222);
                    if (spaceFilesJson.data.Count > 0)
                    {
                        for (int i = 0; i < spaceFilesJson.data.Count; i++)
                        {
                            // Two-segment names carry the platform first ('windows_chair.ab'),
                            // three-segment names carry it second ('m_windows_chair.ab'). Names
                            // with any other segment count go into no platform map.
                            string[] fileNameSplitStr = spaceFilesJson.data[i].fileName.Split('_');
                            if (fileNameSplitStr.Length == 2)
                            {
                                if (spaceFilesJson.data[i].fileName.Split('_')[0] == "windows")
                                {
                                    // Keyed by id, so a repeated id is stored only once.
                                    if (!winPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        winPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[0] == "macos")
                                {
                                    if (!macosPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        macosPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[0] == "android")
                                {
                                    if (!androidPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        androidPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[0] == "ios")
                                {
                                    if (!iosPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        iosPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[0] == "webgl")
                                {
                                    if (!webglPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        webglPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                            }
                            if (fileNameSplitStr.Length == 3)
                            {
                                if (spaceFilesJson.data[i].fileName.Split('_')[1] == "windows")
                                {
                                    if (!winPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        winPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[1] == "macos")
                                {
                                    if (!macosPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        macosPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[1] == "android")
                                {
                                    if (!androidPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        androidPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[1] == "ios")
                                {
                                    if (!iosPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        iosPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                                if (spaceFilesJson.data[i].fileName.Split('_')[1] == "webgl")
                                {
                                    if (!webglPlatformFileIds.ContainsKey(spaceFilesJson.data[i].id))
                                    {
                                        webglPlatformFileIds.Add(spaceFilesJson.data[i].id, spaceFilesJson.data[i]);
                                    }
                                }
                            }

                            // Applies the same platform filter as GetUserAssetBundleData_IE, file
                            // by file, while the platform maps fill.
                            if (spaceFilesJson.data[i].fileType == fileTypeAssetBundle)
                            {
                                if (spaceFilesJson.data[i].fileName.Split('_')[0] == platform || (spaceFilesJson.data[i].fileName.Split('_')[1] == platform))
                                {
                                    Debug.Log("fileDatas[i].id=======" + spaceFilesJson.data[i].id + "       fileTypeAssetBundle=======" + fileTypeAssetBundle + "       platform=========" + platform + "       " + i);
                                    spaceFiles_AssetBundle.status = spaceFilesJson.status;
                                    spaceFiles_AssetBundle.message = spaceFilesJson.message;
                                    spaceFiles_AssetBundle.timestamp = spaceFilesJson.timestamp;
                                    // When paging, the list already holds entries from the earlier
                                    // fetch; only those Contains does not find are appended.
                                    if (!spaceFiles_AssetBundle.data.Contains(spaceFilesJson.data[i]))
                                    {
                                        spaceFiles_AssetBundle.data.Add(spaceFilesJson.data[i]);
                                    }
                                    // Only the current page's files, by their place in the list that
                                    // the page count came from.
                                    if (!(fileDatas.Contains(spaceFilesJson.data[i])) && quantityCurrentPage.Contains(spaceFiles_AssetBundle.data.FindIndex(f => f != null && f.id == spaceFilesJson.data[i].id)))
                                    {
                                        // fileDatas.Contains keeps a file from being listed twice
                                        // on the same page.
                                        fileDatas.Add(spaceFilesJson.data[i]);
                                    }
                                }
                            }
                        }
                        Debugger.Log(333);
                        Debug.Log("spaceFiles_AssetBundle.data.Count========" + spaceFiles_AssetBundle.data.Count);
                        // Adds fileDataDic_AssetBundle entries only for ids not yet present. After
                        // the first fetch, the stored lists stay as they are; a new id gets a list
                        // built only from this page's files.
                        foreach (FileData item in spaceFiles_AssetBundle.data)
                        {
                            Debugger.Log("333--1");
                            string id_temp = item.id;
                            Debug.Log("id_temp========" + item.id);
                            Debugger.Log("333--2");
                            string fileName_Temp = Path.GetFileNameWithoutExtension(item.fileName).Split('_').Last();
                            Debug.Log("fileName_Temp========" + fileName_Temp);
                            Debugger.Log("333--3");
                            List<FileData> temp_SpaceObjInfos = new List<FileData>();
                            Debugger.Log("333--4");
                            foreach (var item_temp in fileDatas)
                            {
                                Debugger.Log("333--5");
                                if (item_temp.fileName.Contains(fileName_Temp))
                                {
                                    temp_SpaceObjInfos.Add(item_temp);
                                    Debug.Log(item_temp.fileName);
                                }
                                Debugger.Log("333--6");
                            }
                            if (!fileDataDic_AssetBundle.ContainsKey(id_temp))
                            {
                                fileDataDic_AssetBundle.Add(id_temp, temp_SpaceObjInfos);
                            }
                            Debug.Log(string.Format("同名的AB包数量：{0}", temp_SpaceObjInfos.Count));
                            Debugger.Log("333--7");
                        }
                    }
                    Debugger.Log(444);
                    Debug.Log(string.Format("当前用户上传AssetBundle文件总数：{0}", spaceFiles_AssetBundle.data.Count - assetBundle_SystemUIItem.Count));
                    result_GetUserAssetBundleData = true;
                }
                else
                {
                    Debugger.Log("获取用户资源库AssetBundle列表数据服务器返回错误信息：" + resultMsg);
                    result_GetUserAssetBundleData = false;
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("获取用户资源库AssetBundle列表数据出错：" + e.Message);
            result_GetUserAssetBundleData = false;
        }
        finally
        {
            // Unlike the first fetch, this finally block only disposes the request. The page is
            // still built below after a failure, from an empty fileDatas, which leaves just the
            // buttons and label to set.
            certificateAndAuth.Dispose();
        }

        // Per-file arrays indexed like fileDatas. downAssetBundleThumbnails gains one entry per
        // processed file, so its indices line up as well.
        Sprite[] sprites = new Sprite[fileDatas.Count];
        bool[] hasSprite = new bool[fileDatas.Count];
        List<byte[]> downAssetBundleThumbnails = new List<byte[]>();
        GameObject[] assetBundlePrefabs = new GameObject[fileDatas.Count];
        AssetBundle[] assetBundles = new AssetBundle[fileDatas.Count];
        ulong[] assetBundlesSize = new ulong[fileDatas.Count];
        // Value 2 means the prefab came from the pool or a complete cache file. Value 1 means the
        // file was missing, incomplete or failed to load; a download is started only when the file
        // is missing. Value 0 means no sprite was prepared.
        int[] hasAssetBundleCache = new int[fileDatas.Count];
        Debug.Log("fileDatas.Count=========" + fileDatas.Count);
        //查找资源表里是否已经有预制体Cache
        Dictionary<string, UnityEngine.Object> assetObjsDict = AssetMgr.Ins.assetObjsDict;
        if (fileDatas.Count > 0)
        {
            Debug.Log("winPlatformFileIds.Count=========" + winPlatformFileIds.Count);
            Debug.Log("macosPlatformFileIds.Count=========" + macosPlatformFileIds.Count);
            Debug.Log("androidPlatformFileIds.Count=========" + androidPlatformFileIds.Count);
            Debug.Log("iosPlatformFileIds.Count=========" + iosPlatformFileIds.Count);
            Debug.Log("webglPlatformFileIds.Count=========" + webglPlatformFileIds.Count);
            for (int i = 0; i < fileDatas.Count; i++)
            {
                // platformData maps sibling file ids to names, and platformFileDatas holds the
                // same files in windows, macos, android, ios, webgl order. Both are passed to
                // SetABInfo.
                SerializedDictionary<string, string> platformData = new SerializedDictionary<string, string>();
                List<FileData> platformFileDatas = new List<FileData>();
                string[] abName_Split = fileDatas[i].fileName.Split('_');
                // For 'windows_chair.ab' the siblings sought are 'windows_chair.ab',
                // 'macos_chair.ab', 'android_chair.ab' and so on, the page file itself included.
                // Names must match exactly.
                if (abName_Split.Length == 2)
                {
                    foreach (var item in winPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("windows_" + abName_Split[1]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in macosPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("macos_" + abName_Split[1]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in androidPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("android_" + abName_Split[1]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in iosPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("ios_" + abName_Split[1]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in webglPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("webgl_" + abName_Split[1]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                }
                // Three-segment names look only for 'm_<platform>_' siblings: 'm_ios_chair.ab'
                // finds 'm_windows_chair.ab' but never 'windows_chair.ab'.
                if (abName_Split.Length == 3)
                {
                    foreach (var item in winPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("m_windows_" + abName_Split[2]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in macosPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("m_macos_" + abName_Split[2]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in androidPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("m_android_" + abName_Split[2]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in iosPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("m_ios_" + abName_Split[2]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                    foreach (var item in webglPlatformFileIds)
                    {
                        string dicPlatformFileName = item.Value.fileName;
                        if (dicPlatformFileName.Equals("m_webgl_" + abName_Split[2]))
                        {
                            string id_temp = item.Key;
                            if (!platformData.ContainsKey(id_temp))
                            {
                                platformData.Add(id_temp, dicPlatformFileName);
                                platformFileDatas.Add(item.Value);
                            }
                        }
                    }
                }
                Debug.Log("fileDatas.id=========" + fileDatas[i].id);

                if (fileDatas[i] == null)
                {
                    Debug.Log("fileDatas[i] == null");
                    sprites[i] = null;
                    downAssetBundleThumbnails.Add(null);
                    hasSprite[i] = false;
                }
                else
                {
                    // Thumbnails are cached by base name, so 'windows_chair.ab' and
                    // 'macos_chair.ab' share 'chair.png'.
                    string thumbnailsPath = userCahceDataPath + "/" + Path.GetFileNameWithoutExtension(fileDatas[i].fileName).Split('_').Last() + ".png";
                    byte[] thumbnailsBytes = null;
                    if (File.Exists(thumbnailsPath))
                    {
                        Debug.Log("thumbnailsPath=========" + thumbnailsPath);
                        thumbnailsBytes = File.ReadAllBytes(thumbnailsPath); //转成Byte[]再转成图片
                    }
                    else
                    {
                        Debug.Log("thumbnailsPath=========" + "null");
                        // thumbnail=true requests the image; LoadServerABFile sends false to get
                        // the bundle itself.
                        var postUrl = "https://www.platform.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileDatas[i].id + "&thumbnail=" + true;
                        Debug.Log("postUrl=========" + HideSessionId(postUrl));

                        UnityWebRequest certificateAndAuth_1 = UnityWebRequest.Get(postUrl);
                        certificateAndAuth_1.certificateHandler = new WebRequestCertHandle();
                        certificateAndAuth_1.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                        certificateAndAuth_1.SetRequestHeader("Access-Control-Max-Age", "3600");
                        certificateAndAuth_1.SetRequestHeader("Access-Control-Allow-Origin", "*");
                        certificateAndAuth_1.SetRequestHeader("Access-Control-Allow-Headers", "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                        certificateAndAuth_1.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                        certificateAndAuth_1.SetRequestHeader("Access-Control-Expose-Headers", "*");
                        certificateAndAuth_1.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                        yield return certificateAndAuth_1.SendWebRequest();
                        try
                        {
                            if (certificateAndAuth_1.result != UnityWebRequest.Result.Success)
                            {
                                Debugger.Log("下载资源库AssetBundle缩略图出错：" + certificateAndAuth_1.error);
                                break;
                            }
                            else
                            {
                                Debugger.Log("成功下载资源库AssetBundle缩略图");
                                // The bytes stay in memory and are written to the cache only after
                                // every item has been built.
                                thumbnailsBytes = certificateAndAuth_1.downloadHandler.data;
                            }
                        }
                        catch (Exception e)
                        {
                            Debugger.Log("下载资源库AssetBundle缩略图异常：" + e.Message);
                            break;
                        }
                        finally
                        {
                            certificateAndAuth_1.Dispose();
                        }
                    }

                    // LoadImage replaces the 150x150 size with the decoded image's size. The
                    // sprite covers the whole texture, with a centred pivot.
                    Texture2D texture = new Texture2D(150, 150);
                    Sprite sprite = null;
                    if (thumbnailsBytes != null)
                    {
                        texture.LoadImage(thumbnailsBytes);
                        sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        downAssetBundleThumbnails.Add(thumbnailsBytes);
                    }
                    else
                    {
                        // A missing or failed thumbnail falls back to objDefaultSprite. The null
                        // entry keeps the thumbnail list aligned and marks nothing to write.
                        sprite = objDefaultSprite;
                        downAssetBundleThumbnails.Add(null);
                    }
                    sprites[i] = sprite;
                    // Set in both branches, so every file that gets this far moves on to the
                    // bundle step.
                    hasSprite[i] = true;
                }
                //下载ABPrefab
                if (hasSprite[i])
                {
                    string assetBundleFilePath = userCahceDataPath + "/" + fileDatas[i].fileName;
                    Debug.Log("assetBundleFilePath=====111111111" + assetBundleFilePath);
                    // The path must resolve inside the user cache folder before the file is
                    // opened. A name that escapes the folder takes the missing-file branch.
                    if (IsInsideCacheFolder(assetBundleFilePath) && File.Exists(assetBundleFilePath))   //通过查找文件名判断目前需要的AB包是否存在
                    {
                        Debug.Log("assetBundleFilePath=====33333333" + assetBundleFilePath);
                        bool success = false;
                        ulong size = FileHelper.GetFileSize(assetBundleFilePath, out success);
                        // A cache file counts only if its size equals the server's fileSize, so a
                        // partial file is not opened.
                        if (success && size == fileDatas[i].fileSize)
                        {
                            //从资源库LocalData.ABPrefabCaches获取数据
                            if (LocalData.assetBundlePrefabsCachePool.Contains(fileDatas[i].id))
                            {
                                // The pool already holds this id's prefab, so the bundle file is
                                // not opened again.
                                assetBundlesSize[i] = size;
                                assetBundlePrefabs[i] = LocalData.assetBundlePrefabsCachePool.GetAssetBundlePrefab(fileDatas[i].id);
                                Debug.Log("fileDatas[i].id=====" + fileDatas[i].id);
                                hasAssetBundleCache[i] = 2;
                            }
                            else
                            {
                                //解压AssetBundle获取预制件并生成一个PrefabCache到缓存池LocalData.ABPrefabCaches中
                                hasAssetBundleCache[i] = 2;
                                assetBundlesSize[i] = size;

                                bool creationResult = false;
                                AssetBundle assetBundle = null;
                                // The asset inside the bundle is named after the base name, for
                                // example 'chair' for 'windows_chair.ab'.
                                string ABResourceName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last();
                                Debug.Log("ABResourceName=====" + ABResourceName);
                                // GameMgr.Ins.assetBundlesDict holds already-open bundles keyed by
                                // file name. Unity will not load the same bundle file a second
                                // time while it is loaded, so an open bundle is reused.
                                if (!GameMgr.Ins.assetBundlesDict.ContainsKey(fileDatas[i].fileName))
                                {
                                    AssetBundleCreateRequest createRequest = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                                    // ToUniTask lets the coroutine wait on the request. The bundle
                                    // is registered only after a GameObject asset has been found
                                    // in it.
                                    yield return createRequest.ToUniTask();
                                    assetBundle = createRequest.assetBundle;
                                    if (assetBundle != null)
                                    {
                                        Debugger.Log("获取ab包成功！");
                                        AssetBundleRequest assetBundleRequest = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                                        yield return assetBundleRequest.ToUniTask();
                                        if (assetBundleRequest.asset is GameObject temp_GO)
                                        {
                                            Debugger.Log("从ab包生成游戏物体成功" + temp_GO.name);
                                            creationResult = true;
                                            assetBundlePrefabs[i] = temp_GO;
                                            GameMgr.Ins.assetBundlesDict.Add(fileDatas[i].fileName, assetBundle);
                                            assetBundles[i] = assetBundle;
                                        }
                                        assetBundleRequest = null;
                                    }
                                    else
                                    {
                                        Debugger.Log("获取ab包不成功！");
                                    }
                                    createRequest = null;
                                }
                                else
                                {
                                    assetBundle = GameMgr.Ins.assetBundlesDict[fileDatas[i].fileName] as AssetBundle;
                                    if (assetBundle != null)
                                    {
                                        Debugger.Log("获取ab包成功！");
                                        AssetBundleRequest assetBundleRequest = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                                        yield return assetBundleRequest.ToUniTask();
                                        if (assetBundleRequest.asset is GameObject temp_GO)
                                        {
                                            Debugger.Log("从ab包生成游戏物体成功" + temp_GO.name);
                                            creationResult = true;
                                            assetBundlePrefabs[i] = temp_GO;
                                            assetBundles[i] = assetBundle;
                                        }
                                        assetBundleRequest = null;
                                    }
                                    else
                                    {
                                        Debugger.Log("获取ab包不成功！");
                                    }
                                }

                                // On success the prefab asset itself is changed: it is renamed to
                                // the display name, gets an ObjectCtrl filled from
                                // fileDataDic_AssetBundle if it has none, and gets ExposeToEditor.
                                if (creationResult)
                                {
                                    assetBundlePrefabs[i].name = fileDatas[i].name;
                                    if (assetBundlePrefabs[i].GetComponent<ObjectCtrl>() == null)
                                    {
                                        assetBundlePrefabs[i].AddComponent<ObjectCtrl>().SetSpaceObjInfo_Qi(fileDataDic_AssetBundle[fileDatas[i].id], "", fileDatas[i].id, fileDatas[i].name, fileDatas[i].fileName, fileDatas[i].fileSize, fileDatas[i].description, fileDatas[i].url, fileDatas[i].seo, objectType);
                                    }
                                    assetBundlePrefabs[i].AddComponent<ExposeToEditor>();//Battlehub防止物体被选中出现红色框颜色较为突出（可以去编辑器SceneMgr脚本172行查看）
                                    yield return new WaitForEndOfFrame();
                                    ToolMgr.Ins.AddEnclosingBoxCollider(assetBundlePrefabs[i]);
                                }
                                else
                                {
                                    // A load failure is reported as state 1, like a missing file,
                                    // but no download is started.
                                    hasAssetBundleCache[i] = 1;
                                    assetBundlePrefabs[i] = null;
                                    assetBundles[i] = null;
                                }

                                assetBundle = null;
                                ABResourceName = null;
                            }
                        }
                        else
                        {
                            Debug.Log("本AB包模型已在本地拥有缓存文件，但是不完整，错误文件！");
                            // On a size mismatch the file stays on disk and state 1 is reported;
                            // LoadServerABFile is not called from this branch.
                            hasAssetBundleCache[i] = 1;
                            assetBundlePrefabs[i] = null;
                            assetBundles[i] = null;
                        }
                    }
                    else//没缓存重新下载缓存ABPrefab
                    {
                        // Not awaited: the download continues while this coroutine moves on, so
                        // the item is built with no prefab and state 1.
                        LoadServerABFile(fileDatas[i]);
                        Debug.Log("没缓存无需加载模型到内存========                " + i);
                        hasAssetBundleCache[i] = 1;
                        assetBundlePrefabs[i] = null;
                        assetBundles[i] = null;
                    }
                    //生成物体
                    GameObject gameObject = null;
                    UpdateABObjItem updateABObjItem = null;
                    //获取含有UpdateABObjItem脚本的一个预制体
                    string itemAssetKey = "UpdateABObjItem";
                    Debug.Log("sprites.Length=============        " + i);
                    // An id already in updateABObjItemsDict reuses its item. Otherwise a new item
                    // is instantiated from the 'UpdateABObjItem' prefab, which is loaded through
                    // YooAsset and stored in AssetMgr.Ins.assetObjsDict the first time.
                    if (!updateABObjItemsDict.ContainsKey(fileDatas[i].id))
                    {
                        Debug.Log("hasSprite[i]=============" + hasSprite[i] + "        " + i);
                        if (hasSprite[i])
                        {
                            Debug.Log("hasAssetBundleCache[i] == 2========" + i);
                            // 查找并返回指定资源key的子物体
                            if (assetObjsDict.ContainsKey(itemAssetKey))
                            {
                                gameObject = Instantiate(assetObjsDict[itemAssetKey] as GameObject);
                                gameObject.name = itemAssetKey;
                            }
                            else
                            {
                                //如果资源不存在，直接从资源服务器加载
                                YooAsset.AssetHandle assetHandle = YooAsset.YooAssets.LoadAssetAsync<GameObject>(itemAssetKey);
                                yield return assetHandle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(itemAssetKey))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(itemAssetKey, assetHandle.AssetObject);
                                }
                                gameObject = Instantiate(assetHandle.AssetObject as GameObject);
                                gameObject.name = assetHandle.AssetObject.name;
                                assetHandle = null;
                            }
                            // New items go under contentTf in page order and keep unit scale.
                            gameObject.transform.SetParent(contentTf);
                            gameObject.transform.localScale = Vector3.one;
                            // The page's first item hosts gridsTf as its first child, centred and
                            // restored to scale one.
                            if (i == 0)
                            {
                                gridsTf.transform.parent = gameObject.transform;
                                gridsTf.SetAsFirstSibling();
                                RectTransform gridsTfRectTransform = gridsTf.GetComponent<RectTransform>();
                                //设置锚点为中心
                                gridsTfRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                                gridsTfRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                                // 设置位置为中心
                                gridsTfRectTransform.localPosition = new Vector3(0, 0, 0);
                                gridsTfRectTransform.localScale = Vector3.one;
                            }
                            updateABObjItem = gameObject.GetComponent<UpdateABObjItem>();
                            //hasSprite为true,hasAssetBundleCache[i]为2或1
                            updateABObjItem.SetABInfo(sprites[i], fileDatas[i].name, objectType, fileDatas[i], fileDatas[i].id, assetBundlePrefabs[i], hasAssetBundleCache[i], platformData, platformFileDatas, toggleGroup, currObjectCtrl);
                            // Pre-selects the item whose id matches the fileID of the ObjectCtrl
                            // given to Open or InitCurrObjectCtrl; the toggles share toggleGroup.
                            if (currObjectCtrl != null)
                            {
                                if (!string.IsNullOrEmpty(currObjectCtrl.fileID) && currObjectCtrl.fileID.Equals(fileDatas[i].id))
                                {
                                    updateABObjItem.toggle.isOn = true;
                                }
                            }
                            // Dictionary.Add throws on a duplicate key; the ContainsKey check
                            // above rules that out.
                            updateABObjItemsDict.Add(fileDatas[i].id, gameObject);
                        }
                        else
                        {
                            GameObject updateABObjItem_Sprite = assetBundle_SystemUIItem[quantityCurrentPage[i]];
                            if (updateABObjItem_Sprite != null)
                            {
                                updateABObjItem_Sprite.SetActive(true);
                                updateABObjItem_Sprite.GetComponent<UpdateABObjItem>().hasABCache = hasAssetBundleCache[i];
                            }
                        }
                    }
                    else
                    {
                        // A reused item is shown again after GetUserAssetBundleData hid it, and
                        // its data is refreshed with this pass's sprite, prefab and state.
                        if (updateABObjItemsDict[fileDatas[i].id] != null)
                        {
                            gameObject = updateABObjItemsDict[fileDatas[i].id];
                            gameObject.SetActive(true);
                            if (i == 0)
                            {
                                gridsTf.transform.parent = gameObject.transform;
                                gridsTf.SetAsFirstSibling();
                                RectTransform gridsTfRectTransform = gridsTf.GetComponent<RectTransform>();
                                //设置锚点为中心
                                gridsTfRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
                                gridsTfRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
                                // 设置位置为中心
                                gridsTfRectTransform.localPosition = new Vector3(0, 0, 0);
                                gridsTfRectTransform.localScale = Vector3.one;
                            }

                            updateABObjItem = gameObject.GetComponent<UpdateABObjItem>();
                            updateABObjItem.SetABInfo(sprites[i], fileDatas[i].name, objectType, fileDatas[i], fileDatas[i].id, assetBundlePrefabs[i], hasAssetBundleCache[i], platformData, platformFileDatas, toggleGroup, currObjectCtrl);
                            if (currObjectCtrl != null)
                            {
                                if (!string.IsNullOrEmpty(currObjectCtrl.fileID) && currObjectCtrl.fileID.Equals(fileDatas[i].id))
                                {
                                    updateABObjItem.toggle.isOn = true;
                                }
                            }
                        }
                    }
                    gameObject = null;
                    itemAssetKey = null;
                }
                else
                {
                    Debug.Log("系统资源拥有预制体，无需加载模型是，设置为空========                " + i);
                    hasAssetBundleCache[i] = 0;
                    assetBundlePrefabs[i] = null;
                    assetBundles[i] = null;
                }
                platformData = null;
                platformFileDatas = null;
            }
        }

        //缓存AB包资源
        for (int i = 0; i < fileDatas.Count; i++)
        {
            // Prefabs taken from the pool are skipped by this check. Each newly loaded one is
            // pooled with its bundle, file size and the current time.
            if (!LocalData.assetBundlePrefabsCachePool.Contains(fileDatas[i].id))
            {
                if (assetBundlePrefabs[i] != null)
                {
                    var abpd = new AssetBundlePrefabData()
                    {
                        id = fileDatas[i].id,
                        size = assetBundlesSize[i],
                        creationTime = DateTime.Now,
                        prefab = assetBundlePrefabs[i],
                        AB = assetBundles[i],
                    };
                    LocalData.assetBundlePrefabsCachePool.AddAssetBundlePrefab(abpd);
                    //添加卸载脚本
                    assetBundlePrefabs[i].AddComponent<SpaceObj_Life_Qi>().Init(fileDatas[i].id, objectType);
                }
            }
        }
        //缓存AB缩略图
        for (int i = 0; i < downAssetBundleThumbnails.Count; i++)
        {
            // Each file has its own try, so a failed write shows the tip and the loop goes on to
            // the next file.
            try
            {
                if (hasSprite[i])
                {
                    //缓存资料库AssetBundle缩略图
                    string thumbnailsPath = userCahceDataPath + "/" + Path.GetFileNameWithoutExtension(fileDatas[i].fileName).Split('_').Last() + ".png";
                    // Thumbnails read from disk are in the list too; this existence check keeps
                    // them from being written back.
                    if (!File.Exists(thumbnailsPath))
                    {
                        if (downAssetBundleThumbnails[i] != null)
                        {
                            File.WriteAllBytes(thumbnailsPath, downAssetBundleThumbnails[i]);
                        }
                    }

                }
            }
            catch (Exception e)
            {
                Debugger.Log("缓存AssetBundle缩略图出错：" + e.Message);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Cache thumbnail error !");
            }
        }

        // With one page both flip buttons are disabled. Otherwise both are enabled whatever the
        // current page, since Next and Last wrap at the ends.
        if (assetBundlePageCount == 1)
        {
            listHelper_CreateSpace.SetFlipPageButtonState(false, false);
        }
        else
        {
            if (currentPageIndex_AssetBundle == 1)
            {
                listHelper_CreateSpace.SetFlipPageButtonState(true, true);
            }
            else if (currentPageIndex_AssetBundle == assetBundlePageCount)
            {
                listHelper_CreateSpace.SetFlipPageButtonState(true, true);
            }
            else
            {
                listHelper_CreateSpace.SetFlipPageButtonState(true, true);
            }
        }
        // Closes the hint opened at the start of this coroutine and clears paging_AssetBundle.
        UIMgr.Ins.Close(UIType.UIOperateWaitHint);
        refreshObj.SetActive(false);
        paging_AssetBundle = false;
        // The label reads '<current>/<total>', for example '2/3'.
        listHelper_CreateSpace.SetPageInfo(string.Format("{0}/{1}", currentPageIndex_AssetBundle, assetBundlePageCount));
    }
    #endregion

    /// <summary>
    /// Downloads a bundle file into the user cache folder and, in the download's completion
    /// callback, opens it and picks out its GameObject. It first resolves the local player and its
    /// MirrorPlayer when they are unset. A file name that resolves outside the cache folder is
    /// logged and nothing is downloaded. The loading happens in the callback, not in this method's
    /// body.
    /// </summary>
    private async Task LoadServerABFile(FileData fileData)
    {
        //获取玩家
        if (player == null)
        {
            // Falls back to PlayerRolesMaster.Ins.localPlayer when no player was assigned in the
            // inspector.
            player = PlayerRolesMaster.Ins.localPlayer;
        }
        if (mirrorPlayer == null)
        {
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
        }


        bool dowloadResult = false;
        GameObject prefab_Qi = null;

        string assetBundleFilePath = userCahceDataPath + "/" + fileData.fileName;
        if (!IsInsideCacheFolder(assetBundleFilePath))
        {
            Debugger.Log("AB文件名无效：" + fileData.fileName);
            return;
        }
        // thumbnail=false requests the bundle file rather than its image.
        string url = "https://www.platform.example/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&id=" + fileData.id + "&thumbnail=" + false;

        Debugger.Log("888 低清存储地址 " + assetBundleFilePath + "  " + DateTime.Now.ToString() + "！");
        Debugger.Log("999 低清下载地址 " + HideSessionId(url) + "  " + DateTime.Now.ToString() + "！");

        // Deleting first means an older or partial file at this path is gone before the new
        // download writes there.
        if (File.Exists(assetBundleFilePath))
        {
            File.Delete(assetBundleFilePath);
        }

        string ABResourceName = Path.GetFileNameWithoutExtension(assetBundleFilePath).Split('_').Last() as string;

        DownloadFile downloadFile = new DownloadFile(url, assetBundleFilePath);
        downloadFile.Load();
        // Registered by file name; when a download under that name is already registered, the new
        // one is not added.
        if (!GameMgr.Ins.loadingFilesDict.ContainsKey(fileData.fileName))
        {
            GameMgr.Ins.loadingFilesDict.Add(fileData.fileName, downloadFile);
        }
        dowloadResult = true;

        // The callback waits 100 ms, then opens the bundle unless one of that name is already
        // open. A newly opened bundle has all its assets loaded, and the first must be a
        // GameObject; only then is the bundle stored in GameMgr.Ins.assetBundlesDict. An
        // already-open bundle is asked for the asset named after the base name.
        downloadFile.completeCallback = async (file) =>
        {
            if (dowloadResult)
            {
                await Task.Delay(100);
                Debugger.Log("下载低清文件到本地磁盘成功 " + DateTime.Now.ToString() + "！");
                if (!GameMgr.Ins.assetBundlesDict.ContainsKey(fileData.fileName))
                {
                    var createRequest = AssetBundle.LoadFromFileAsync(assetBundleFilePath);
                    await createRequest;
                    AssetBundle assetBundle = createRequest.assetBundle;
                    if (assetBundle != null)
                    {
                        Debugger.Log("获取低清ab包成功");

                        AssetBundleRequest assetBundleRequest = assetBundle.LoadAllAssetsAsync();
                        await assetBundleRequest;
                        if (assetBundleRequest.allAssets[0] is GameObject temp_GO)
                        {
                            Debugger.Log("从低清ab包生成游戏物体成功");
                            prefab_Qi = temp_GO;
                            GameMgr.Ins.assetBundlesDict.Add(fileData.fileName, assetBundle);
                            Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                        }
                        else
                        {
                            Debugger.Log("从内低清AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                        }

                    }
                    else
                    {
                        Debugger.Log("从内存流中加载低清AB文件失败   " + DateTime.Now.ToString() + "！");
                    }
                }
                else
                {
                    var assetBundle = GameMgr.Ins.assetBundlesDict[fileData.fileName] as AssetBundle;
                    if (assetBundle != null)
                    {
                        Debugger.Log("获取低清ab包成功");

                        AssetBundleRequest assetBundleRequest = assetBundle.LoadAssetAsync<GameObject>(ABResourceName);
                        await assetBundleRequest;
                        if (assetBundleRequest.allAssets[0] is GameObject temp_GO)
                        {
                            Debugger.Log("从低清ab包生成游戏物体成功");
                            prefab_Qi = temp_GO;
                            Debugger.Log("解压低清AB文件并加载到内存中生成物体成功   " + DateTime.Now.ToString() + "！");
                        }
                        else
                        {
                            Debugger.Log("从内低清AB包中生成对应物体失败   " + DateTime.Now.ToString() + "！");
                        }

                    }
                    else
                    {
                        Debugger.Log("从内存流中加载低清AB文件失败   " + DateTime.Now.ToString() + "！");
                    }
                }

            }
        };

    }

    /// <summary>
    /// Replaces the selected ObjectCtrl here and on every spawned item, each of which must carry an
    /// UpdateABObjItem. Toggles are not changed, so the highlighted item stays until the next page
    /// build.
    /// </summary>
    public void InitCurrObjectCtrl(ObjectCtrl objectCtrl)
    {
        currObjectCtrl = objectCtrl;
        if (updateABObjItemsDict.Count > 0)
        {
            foreach (var item in updateABObjItemsDict)
            {
                item.Value.GetComponent<UpdateABObjItem>().currObjectCtrl = objectCtrl;
            }
        }
    }

    /// <summary>
    /// Base close runs first, then the flip controls and refresh panel are put away.
    /// </summary>
    public override void Close()
    {
        base.Close();
        OnDisableHandler_AssetBundle();
        Debugger.Log("关闭assetBundle界面");
    }
}
