/*
 * Every member is static, so any code reads or changes these values without an instance, and they
 * stay in place across scene loads for as long as the process runs. Most entries are plain fields
 * with starting values. A few compute on use: currSceneName reads the active scene on every
 * access. GlobalObjectInWorldManagerCom finds or makes its manager on the first read and keeps it.
 * GetSourcePath builds a per-user folder path and makes sure the folder exists.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The client's shared state for the whole run: the selection, the current space and template,
/// the mode flags, the PlayerPrefs keys, the roots made for a space and the prefab caches.
/// </summary>
public static class LocalData
{
    #region Network mode
    /// <summary>The one-process run is a host: server and local client together.</summary>
    public static bool isHost = true;
    public static bool isServer = false;
    public static bool isClient = false;
    #endregion

    #region PlayerPrefs keys
    /// <summary>
    /// Being const, each string is copied into the code that uses it; changing the text of one
    /// makes it a different key.
    /// </summary>
    public const string currPlayerStatePre = "CurrPlayerState";
    public const string currCarNamePre = "CurrCarName";
    public const string currHelicopterNamePre = "CurrHelicopterName";
    public const string currAirplaneNamePre = "CurrAirplaneName";
    public const string currLongitudePre = "CurrLongitude";
    public const string currLatitudePre = "CurrLatitude";
    public const string currHeightPre = "CurrHeight";
    public const string currBrandNamePre = "CurrBrandName";
    public const string currBrandNameSizePre = "CurrBrandNameSize";
    public const string currBrandNameColorHtmlPre = "CurrBrandNameColorHtml";
    #endregion

    #region Selection and interaction
    /// <summary>
    /// Nothing here keeps these two in step; code that changes the selection has to set
    /// lastSelectedObj itself.
    /// </summary>
    public static GameObject currSelectedObj;
    public static GameObject lastSelectedObj;
    public static GameObject currSelectAddImgFrame;
    public static Material currSelectedVideoMat;
    public static PictDescribeAndUrlData currPictDescribeAndUrlData;
    public static string currSelectedArtPictType = "";
    public static ListSortType currArtListSortType = ListSortType.None;
    public static string currUpdateABId = "";

    /// <summary>
    /// isCanCtrlUser, isCanDoubleClick and isShowOrHideInfoPanel start true, and the other flags in
    /// this region start false.
    /// </summary>
    public static bool isCanCtrlUser = true;
    public static bool isCanDoubleClick = true;
    public static bool isOtherInterac = false;
    public static bool isClickObject = false;
    public static bool isPlayerMoveToSitPoint = false;
    public static bool isSitDown = false;
    public static bool isPlayDanceAnim = false;
    public static bool isShowOrHideInfoPanel = true;
    public static bool isFullScreen = false;
    public static bool isActiveMapBoxInputField = false;
    public static bool isSearchVideoSuccessed = false;
    public static bool isTouchOtherSpace = false;
    #endregion

    #region Player
    public static Transform currPlayer;
    public static PlayMapsMode currPlayMode = PlayMapsMode.Run;
    public static GameObject currEnterElevetorObj;
    public static string currLocationAddress = "";
    public static int currBGMsIndex = 0;

    public static bool isAllowUseFlyMode = false;
    public static bool isAutoSwitchPlayerState = false;
    public static bool isCanSwitchPlayerState = false;
    public static bool isStartDetectPlayerPos = false;
    public static bool isCanUpdateAroundSpaces_Objs = false;
    public static bool isGoogleMapsTeleport = false;
    public static bool isFirstLoadPlayerMapsScene = false;
    public static bool isLoadComplete = false;
    public static bool isRaySetDropPos = false;
    public static bool isLoading = false;

    public static bool isLookForNPC_WiseMan = false;
    public static bool isStartGroundTreasHunt = false;
    public static bool isOpenTreasure = false;
    public static bool isStartAnswerQuest = false;
    public static bool isCompleteAnswerQuest = false;

    /// <summary>The active scene's name in capitals ("EDITORSPACE" for EditorSpace).</summary>
    public static string currSceneName => SceneManager.GetActiveScene().name.ToUpperInvariant();
    #endregion

    #region Spaces
    public static string currSpaceId = "";
    public static int gameType = 0;
    /// <summary>
    /// The template and new-space data start as empty objects rather than null, so reading their
    /// fields before any space is chosen does not hit null; the re-edit data starts null.
    /// </summary>
    public static TemplateData currTemplateData = new TemplateData();
    public static NewSpaceData currNewSpaceData = new NewSpaceData();
    public static NewSpaceData currReEditNewSpaceData;
    public static Vector3 spaceCreatePos = Vector3.zero;
    public static GameObject currCreatedSpaceObj;
    public static GameObject currEnterSpaceObj;
    public static bool isEnterSpace = false;
    public static bool isEndDragSpace = false;
    public static bool isNeedCreateSpace = false;
    public static bool isCurrSpaceAdministrators = false;

    public static bool isSupportPlayMusic = false;
    public static bool isSupportRadioStation = false;
    public static bool isSupportVoiceConference = false;
    public static bool isSupportTips = false;
    public static bool isSupportDonation = false;
    public static bool isSupportTicket = false;

    public static string defaultBrandName = "";
    public static int defaultBrandNameSize = 1;
    public static string defaultBrandNameColorHtml = "";

    /// <summary>Roots made under the created space for its boards, pictures, objects, lights, custom images and AI.</summary>
    public static GameObject drawBoardsRoot;
    /// <summary>
    /// These references stay assigned after their space is destroyed, and Unity's equality check
    /// then reports them as null.
    /// </summary>
    public static GameObject picturesRoot;
    public static GameObject spaceObjsRoot;
    public static GameObject spaceLightRoot;
    public static GameObject customImgRoot;
    public static GameObject AIManagerRoot;

    /// <summary>Spaces around the player by space id, and the ids found by the last search.</summary>
    public static Dictionary<string, GameObject> allAroundSpacesDict = new Dictionary<string, GameObject>();
    /// <summary>
    /// Each collection is created once here and shared; a caller that assigns a new one replaces it
    /// for every other reader.
    /// </summary>
    public static List<string> currAroundSpacesIdList = new List<string>();
    public static Dictionary<string, GameObject> currUndeployedSpacesIdDict = new Dictionary<string, GameObject>();
    public static Dictionary<string, GameObject> currNewDeployedSpacesIdDict = new Dictionary<string, GameObject>();

    /// <summary>The space's tracks by music id.</summary>
    public static Dictionary<string, AudioClip> currSpaceMusicAudioClipsDict = new Dictionary<string, AudioClip>();

    /// <summary>Asset names of the pictures and videos listed before the user's own.</summary>
    public static string[] defaultSpritesNames = new string[0];
    public static string[] defaultVideoNames = new string[0];
    #endregion

    #region Objects in the world
    /// <summary>
    /// Backing field for the property below, filled on its first read.
    /// </summary>
    private static GlobalObjectInWorldManager globalObjectInWorldManager;

    /// <summary>The scene's GlobalObjectInWorldManager, made on its own object when there is none.</summary>
    public static GlobalObjectInWorldManager GlobalObjectInWorldManagerCom
    {
        get
        {
            // Unity's == treats a destroyed manager as null, so a manager lost with its scene is
            // looked up or made again on the next read.
            if (globalObjectInWorldManager == null)
            {
                // FindObjectOfType without arguments skips inactive objects, so an inactive
                // manager in the scene is not found here and a new one is made.
                globalObjectInWorldManager = Object.FindObjectOfType<GlobalObjectInWorldManager>();
                if (globalObjectInWorldManager == null)
                {
                    // The new object is not kept across scene loads, so it is destroyed with the
                    // current scene and the null check above replaces it later.
                    globalObjectInWorldManager = new GameObject("GlobalObjectInWorldManager").AddComponent<GlobalObjectInWorldManager>();
                }
            }
            return globalObjectInWorldManager;
        }
    }

    /// <summary>
    /// readonly fixes which pool instance is shared; the pools' contents can still change.
    /// </summary>
    public static readonly ModelPrefabsCachePool modelPrefabsCachePool = new ModelPrefabsCachePool();
    public static readonly AssetBundlePrefabsCachePool assetBundlePrefabsCachePool = new AssetBundlePrefabsCachePool();

    /// <summary>Folder (ending in "/") where the full quality files of world objects are kept.</summary>
    public static string GetSourcePath()
    {
        // For user id 42 this is DownloadTempFilePath + "/UserCahceData/42/Source/"; the id is
        // read on every call, so another user gets another folder.
        string path = ConstDef.DownloadTempFilePath + "/UserCahceData/" + GameStart.CurrentUserId + "/Source/";
        // CreateDirectory makes any missing parent folders and does nothing when the folder
        // already exists, so calling this on every request is fine.
        Directory.CreateDirectory(path);
        return path;
    }

    /// <summary>File extension of the asset bundles built for this platform.</summary>
    public static string GetPlatformAbExtension()
    {
        // One fixed value whatever the platform, so callers building bundle file names get the
        // same extension everywhere.
        return ".ab";
    }
    #endregion
}
