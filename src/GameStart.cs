/*
 * Keeps one persistent GameStart across scene loads and holds process-wide session settings as
 * static fields, with defaults that Awake can replace from an ampersand-separated string of
 * key=value pairs. Static accessors reach the network controller, the asset bundles and the drone
 * object through INSTANCE, so an Awake must have run first. Loading coroutines wait on a counter
 * and on fields that callbacks fill, then change scene. GotoNextLevel requests missing glTF bytes
 * for custom models and waits for one finished-download event per building before loading ZoomMap.
 * NextLevelAfterWait shows the loading UI and then loads PlayerMaps.
 */
using Cysharp.Threading.Tasks;
using Mapbox.Map;
using Mapbox.Utils;
using Mirror;
using MS;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStart : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake; later copies destroy their own GameObject, and every static accessor
    /// below reads through this field.
    /// </summary>
    public static GameStart INSTANCE;
    #region S<-->C变量
    /// <summary>
    /// These defaults stay in force unless Awake's parameter parsing replaces them.
    /// </summary>
    public static string CurrentSpaceId = "1";
    public static string CurrentUserId = "1";
    public static string SessionId = "1";
    public static string CurrrentPlayerModleName = "DefaultAvatar_Male";
    public static string CustomeVisibleRange = "8";
    public static string CustomeDisposeRange = "8";
    public static string InitCoordinate = "40.701036223513285,-74.04574479515452";
    public static string AvatarSkin = "";
    public static string  DroneUrl = "http://10.0.0.36:8001/flying_drone.glb";
    public static string username = "Hello";
    public static string password = "Hello";
    public static string googleMapKey = "";
    public static string googleMapKeyUrl = "";
    public static string photonMeetingKey = "";
    public static string longitude = "";
    public static string latitude = "";
    public static string height = "";
    public static string rotat_y = "0";
    public static string GptKey = "";
    public static bool isAdmin = false;
    public static string skin = "";
    public static string skinType = ""; 
    public static string ComeInState = "person11";
    public static string AvatarUrl = "https://models.readyplayer.me/65e6e1042358d3c3bd864abf.glb";
    /// <summary>
    /// Awake appends two ground model names to this shared list each time it runs.
    /// </summary>
    public static List<string> GroundModelNames = new List<string>();
    public static System.Net.Http.HttpClient HttpClientForDownload = new System.Net.Http.HttpClient();
    #endregion

    private BestHttpController networking;

    public Text InfoText;
    private int downloadCount = 0;
    private ServerResRequester srvRequester;

    private AssetBundle abNetPlayer;
    private AssetBundle abCityPart;
    GameObject PlayerDrone;

    public static string serverAddress;
    /// <summary>
    /// Base address of the game's web API; the start sets it.
    /// </summary>
    public static string BaseURI = "http://127.0.0.1:5080";


    public static string integral; // 积分
    public static string grade; // 等级
    public static string level; // 级别
    public static string exp; // 经验
    public static string propportion; // 道具倍率
    public static bool isMapbox; //地图来源
    public static string email;

    //加入德州扑克
    public bool isTrue;

    async void Awake()
    {
        //模拟数据
        CurrentUserId = CommonFunction.GetRandomNumber(1, 1000).ToString();
        DroneUrl = "https://downloads.example:19528/game/flying_drone.glb";
        // The default is copied before the parameters are parsed, so CustomLatLng keeps it even
        // when an InitCoordinate pair is given.
        LocalINIReader.CustomLatLng = InitCoordinate;
        string urlPara = "";
        Debugger.Log("urlPara=" + urlPara);
        if (!string.IsNullOrEmpty(urlPara))
        {
            // Each pair is matched by substring, and the first matching check wins because of
            // continue. The value is the text between the first and second '=', so 'SessionId=abc'
            // gives 'abc'. A pair without '=' changes nothing.
            string[] ParaGroup = urlPara.Split('&');
            for (int i = 0; i < ParaGroup.Length; i++)
            {
                string para = ParaGroup[i];
                if (para.Contains("CurrentUserId"))
                {
                    if (para.Contains("="))
                    {
                        CurrentUserId = para.Split("=")[1];
                        Debugger.Log("CurrentUserId = " + CurrentUserId);

                    }
                    continue;
                }
                if (para.Contains("SessionId"))
                {
                    if (para.Contains("="))
                    {
                        SessionId = para.Split("=")[1];
                        Debugger.Log("SessionId = " + SessionId);

                    }
                    continue;
                }
                if (para.Contains("InitCoordinate"))
                {
                    if (para.Contains("="))
                    {
                        InitCoordinate = para.Split("=")[1];
                        Debugger.Log("InitCoordinate = " + InitCoordinate);
                        // Latitude comes first, so '40.7,-74.0' gives latitude '40.7' and
                        // longitude '-74.0'; a value without a comma throws
                        // IndexOutOfRangeException on the next lines.
                        string[] LatLng = InitCoordinate.Split(',');
                        latitude = LatLng[0];
                        longitude = LatLng[1];
                    }
                    continue;
                }
                if (para.Contains("CurrrentPlayerModleName"))
                {
                    if (para.Contains("="))
                    {
                        // An empty model name keeps the default, but AvatarSkin is rebuilt either
                        // way from the user id parsed so far; a CurrentUserId pair later in the
                        // string does not reach it.
                        if (!string.IsNullOrEmpty(para.Split("=")[1]))
                        {
                            CurrrentPlayerModleName = para.Split("=")[1];
                            Debugger.Log("CurrrentPlayerModleName = " + CurrrentPlayerModleName);
                        }
                        AvatarSkin = CurrentUserId + ";" + CurrrentPlayerModleName;
                    }
                    continue;
                }
                if (para.Contains("username"))
                {
                    if (para.Contains("="))
                    {
                        username = para.Split("=")[1];
                        Debugger.Log("username = " + username);
                    }
                    continue;
                }

                if (para.Contains("password"))
                {
                    if (para.Contains("="))
                    {
                        password = para.Split("=")[1];
                        Debugger.Log("password = ***");
                    }
                    continue;
                }

                if (para.Contains("ComeInState"))
                {
                    if (para.Contains("="))
                    {
                        ComeInState = para.Split("=")[1];
                        Debugger.Log("ComeInState = " + ComeInState);
                    }
                    continue;

                }
            }
            if (InfoText != null)
                Debugger.Log(InfoText.text);
        }

        //模拟数据

        if (INSTANCE != null)
        {
            // A second GameStart removes itself so only the first survives scene loads; the rest
            // of Awake still runs for it.
            Destroy(this.gameObject);
        }
        else
        {
            INSTANCE = this;
            DontDestroyOnLoad(this.gameObject);
        }
        GroundModelNames.Add("00018-Countryside Slope");
        GroundModelNames.Add("00019-City Slope");
    }

    #region S<-->C方法
    public static BestHttpController getNetworkingController()
    {
        // The controller is created on first request, and SetNetWorkingInstance can replace it.
        // Both methods dereference INSTANCE, so they throw if no GameStart has run Awake yet.
        if (INSTANCE.networking == null)
        {
            INSTANCE.networking = new BestHttpController();
        }
        return INSTANCE.networking;
    }
    public static void SetNetWorkingInstance(BestHttpController bestHttpController)
    {
        INSTANCE.networking = bestHttpController;
    }

    public static AssetBundle getPlayerAB()
    {
        if (INSTANCE.abNetPlayer == null)
        {
            return null;
        }
        return INSTANCE.abNetPlayer;
    }

    public static AssetBundle getCityPartAB()
    {
        if (INSTANCE.abCityPart == null)
        {
            return null;
        }
        return INSTANCE.abCityPart;
    }


    public static bool IsGetABResourceDone()
    {
        // This is true only when both the player bundle and the city-part bundle have been
        // received.
        if (INSTANCE.abNetPlayer == null || INSTANCE.abCityPart == null)
        {
            return false;
        }
        return true;
    }

    public static GameObject getPlayerDrone()
    {
        if (INSTANCE.PlayerDrone == null)
        {
            return null;
        }
        return INSTANCE.PlayerDrone;
    }

    /// <summary>
    /// Each finished download raises downloadCount, which IsAllCustomBuildingDone waits on; the
    /// info text, when assigned, lists it.
    /// </summary>
    private void SrvRequester_VisitSrvResouceEnd(object sender, InfomationEventArgs e)
    {
        if (InfoText != null)
        {
            InfoText.text += e.Information + "\r\n";
        }
        downloadCount += 1;
    }

    /// <summary>
    /// The parameter, not the isTrue field, picks the state. Scale zero hides the object, while the
    /// object and its scripts stay active.
    /// </summary>
    public void LoadJoinTexasHoldemPoker(bool isTrue = false)
    {
        if (!isTrue)
        {
            transform.localScale = Vector3.zero;
        }
        else
        {
            transform.localScale = Vector3.one;
        }
    }
    #endregion
    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// ReceiveAB and ReceiveCityPart store the bundles that the getters and the Is...Done checks
    /// read.
    /// </summary>
    void ReceiveAB(AssetBundle ab)
    {
        abNetPlayer = ab;
    }

    void ReceiveCityPart(AssetBundle ab)
    {
        abCityPart = ab;
    }

    bool IsGetCustomBuildingList()
    {
        if (ServerResProcesser.CustomSingleBuildings.Count == 0)
        {
            return false;
        }
        return true;
    }

    bool IsAllCustomBuildingDone()
    {
        // With 3 custom buildings this stays false at 2 finished downloads and turns true at 3;
        // with no buildings it is true at once.
        if (downloadCount < ServerResProcesser.CustomSingleBuildings.Count)
        {
            return false;
        }
        return true;
    }
    public bool IsPlayerABDone()
    {
        if (abNetPlayer == null)
        {
            return false;
        }
        return true;
    }

    public bool IsABResourceDone()
    {
        if (abCityPart == null)
        {
            return false;
        }
        return true;
    }

    bool IsPlayerPlayerDroneDone()
    {
        if (PlayerDrone == null)
        {
            return false;
        }
        return true;
    }
    IEnumerator GotoNextLevel()//Coroutine
    {
        // When model data is absent, this waits until CustomSingleBuildings has at least one
        // entry.
        if (ServerResProcesser.CustomModles.data == null)
        {
            yield return new WaitUntil(IsGetCustomBuildingList);
        }
        MathCalc.IsResRequestFinish = false;
        //requesing the Custom building gltf Resource
        foreach (CustomModle csb in ServerResProcesser.CustomModles.data)
        {
            // Only models without glTF bytes are requested. Each request runs as its own
            // coroutine, so all of them are in flight together. The callback writes onto its own
            // model because a foreach variable is a fresh one per iteration.
            if (csb.GltfBytes == null)
            {
                StartCoroutine(srvRequester.LoadModelGltf(csb, (CustomModle value) =>
                {
                    csb.GltfBytes = value.GltfBytes;
                }));
            }
        }
        // Completion is counted by download events, not by the callbacks above; two more seconds
        // pass before ZoomMap loads.
        yield return new WaitUntil(IsAllCustomBuildingDone);

        yield return new WaitForSeconds(2.0f);

        SceneMgr.Ins.LoadScene("ZoomMap");
    }

    IEnumerator NextLevelAfterWait()//Coroutine
    {
        // Two seconds pass before the loading UI opens and LocalData.isLoading is set, and two
        // more pass before the scene change.
        yield return new WaitForSeconds(2.0f);
        UIMgr.Ins.Open2DUI(UIType.UILoading, null);
        LocalData.isLoading = true;

        yield return new WaitForSeconds(2.0f);
        // PlayerMaps is loaded directly through SceneManager, and the load is skipped when
        // SceneMgr reports PlayerMaps is already current.
        if (SceneMgr.Ins.GetCurrSceneName() != "PlayerMaps")
            SceneManager.LoadScene("PlayerMaps");
        if (InfoText != null)
            InfoText.text += "Welcome...\r\n";
    }

    // Update is called once per frame
    void Update()
    {
    }
}
