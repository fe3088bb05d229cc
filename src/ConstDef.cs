/*
 * Holds program-wide settings in one class: string constants for server bases, relative API paths,
 * full endpoint URLs, object names and mode keys. It also holds a few mutable static fields that
 * act as shared runtime state. The relative paths begin with a slash, so callers must join them to
 * a base. The endpoints in the global-object and treasure regions are already complete. The static
 * fields can be written from anywhere, so each holds whatever value some caller last assigned.
 */
using Mapbox.Json;
using UniFramework.Machine;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ConstDef
{
    /// <summary>
    /// 资源服务器地址
    /// </summary>
    public const string ResourceServerUrl = "https://www.geoverse.example";

    //recorder server
    public const string ZoomTokenServer = "http://media-relay.example:4000";

    public const string WebSocketServerAddr = "ws://127.0.0.1:9527/";

    /// <summary>
    /// A relative path, not a full URL; a caller must prefix it with a server base before sending a
    /// request.
    /// </summary>
    public const string ModleQueryAPI = "/api/v1/upload3d/publish";

    public const string ImageQueryAPI = "/api/v1/upload/image/query";

    public const string ModleDownloadAPI = "/api/v1/upload3d/publish/download";

    public const string ImageDownloadAPI = "/api/v1/upload/image";

    //作为游戏资源服务器地址
    public const string AssetServerUrl = "https://game.geoverse.example:19528/game";

    public const string FlyModeGameObjetName = "PlayerFly";

    public const string RunModeGameObjetName = "PlayerRun";

    //用于AI舞台商用
    public const string AITrainAPI = "/api/v1/game/ai/train";
    public const string AISearchAPI = "/api/v1/game/ai/prompt";
    //用于AI获取知识文件接口
    public const string AIGetFiles = "/api/v1/game/ai/docs";
    /// <summary>
    /// Computed on every read rather than stored, so it always reflects Unity's persistent data
    /// folder for the current platform.
    /// </summary>
    public static string DownloadTempFilePath
    {
        get { return Application.persistentDataPath; }
    }

    public const string SaveCustomTiles = "/api/v1/game/tile";

    public const string ZoomMeetingAPI = "/api/v1/game/meeting/zoom";
   
    /// <summary>
    /// Shared zoom level. CustomSingleBuilding casts it to int when it derives a tile id, so a
    /// fraction is truncated: for example, 15.7 becomes zoom 15. With the default 1f, tile ids are
    /// computed at zoom 1 until something changes this value.
    /// </summary>
    public static float CurrentZoom = 1f;
    public static bool IsDestroyMode = false;

    /// <summary>
    /// Mutable static, so every reader sees the login type that was assigned most recently, not a
    /// per-instance value.
    /// </summary>
    public static LoginType loginType = LoginType.PlatformLogin;

    public const string Fly = "Fly";

    public const string Run = "Run";

    //用户是否注销判断
    public const string AICallCheck = "/api/v1/game/editor/space/callcheck";
    //用户只保留三个魔盒搭建
    public const string AICallAdd = "/api/v1/game/editor/space/calladd";
    //每次分块都延长的距离
    public const float ExtendValue = 30f;

    //谷歌地图API密钥
    public const string GoogleAPIKey = @"YOUR_GOOGLE_API_KEY";

    public const string ChatgptKey = @"YOUR_OPENAI_API_KEY";

    public const int MiniBoundsX = 10;
    public const int MiniBoundsZ = 10;

    /// <summary>
    /// These flags are process-wide static state. Setting one affects every reader until it is
    /// reset, and nothing here resets them.
    /// </summary>
    public static bool IsEnterFortuneWheelSpace = false;
    public static bool IsEnterFortuneWheelSpaceWalkMode = false;

    /// <summary>
    /// A single comma-separated string of three numbers, so any reader must split and parse it
    /// itself.
    /// </summary>
    public const string FortuneWheelSpaceValue = "36.066135,120.38401,9.995888";

    public static bool IsRaceMode = false;

    #region 全局物体
    /// <summary>
    /// A complete URL. GlobalObjectInWorldManager.InitCheck appends userId and sessionId query
    /// parameters to it. It shares its name with that manager's private float field, which receives
    /// the range the server returns.
    /// </summary>
    public const string PlayerScanRange_GlobalObjects = "https://www.geoverse.example/api/v1/game/editor/material/materialRangeMeters";
    #region 全局物体写数据

    //全局物体增加物体信息接口(本地发送给中心服务器，用于同步)
    public const string AddObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/addInfo";
    //全局物体删除物体信息接口（本地发送给中心服务器，用于同步)
    public const string DeleteObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/deleteInfo";
    //全局物体更新物体信息接口(本地发送给中心服务器，用于同步)
    public const string UpdateObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/updateInfo";
    #endregion

    #region 全局物体读数据
    //获取全局物体的接口（玩家扫描范围内）（客户端获取中心服务器）
    public const string GetSrvPlayerNearbyGlobals = "https://www.geoverse.example/api/v1/game/editor/material/searchInfo";
    //获取当前用户全局物体信息接口
    public const string GetMyDeployedGlobals = "https://www.geoverse.example/api/v1/game/editor/material/searchUserInfo";
    //获取所有用户全局物体信息接口
    public const string GetAllPlayersDeployedGlobals = "https://www.geoverse.example/api/v1/game/editor/material/searchAllUsersInfo";

    //获取所有玩家已部署的全局物体接口（中心服务器获取数据库）
    public const string AllUserUpdateObjectInWorldUrl = "https://www.geoverse.example/api/v1/game/editor/material/updateMaterialAllUser";

    #endregion
    #endregion

    #region 宝箱
    public const string SaveCoinUrl = "https://www.geoverse.example/api/v1/game/treasure/coin";

    public const string GenerateChestUrl = "https://www.geoverse.example/api/v1/space/treasure/into";

    public const string OpenChestUrl = "https://www.geoverse.example/api/v1/space/treasure/open";

    public const string TreasureListUrl = "https://www.geoverse.example/api/v1/space/treasure/bag";

    public const string SpacePartyUrl = "https://www.geoverse.example/api/v1/space/treasure/intoParty";

    #endregion
}
