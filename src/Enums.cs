/// <summary>
/// Kind of a placed object. Every ArtType name is also a member here, because callers map an
/// ArtType onto ObjectType with Enum.Parse of its name.
/// </summary>
public enum ObjectType
{
    None,

    // Names shared with ArtType
    Painting,
    Video,
    YoutubeVideo,
    ArtNFTPict,
    ArtEBook,
    Text,
    PhotoBooth,

    // Art on a wall, as a group
    Art,

    // Models and bundles
    Stuff,
    Furniture,
    Chair,
    AssetBundle,
    AddAssetBundle,
    ThreeDLibrary,
    Event,

    // Pictures and documents
    Picture,
    ObjNFTPict,
    CustomImg,
    EBook,
    EPPT,
    EDescription,

    // Lights, AI and meetings
    SpotLight,
    PointLight,
    AIManager,
    ZoomVideoMeeting,
}

/// <summary>
/// Kind of an art piece (a wall picture, video, text, ...). Each name exists in ObjectType too.
/// </summary>
public enum ArtType
{
    None,
    Painting,
    Video,
    YoutubeVideo,
    ArtNFTPict,
    ArtEBook,
    Text,
    PhotoBooth,
}

/// <summary>
/// Kind of an uploaded file. The server's fileType field carries these names as text.
/// </summary>
public enum FileType
{
    None,
    Picture,
    Video,
    YoutubeVideo,
    Model3D_Stuff,
    Model3D_Furniture,
    Model3D_Chair,
    AssetBundle,
    EBook,
}

/// <summary>
/// What an upload is for.
/// </summary>
public enum UploadFileType
{
    Art,
}

/// <summary>
/// Panels that UIMgr opens and closes; each name is the panel's class name.
/// </summary>
public enum UIType
{
    // Opened or closed by name in the code
    UIABObjMessageBoard,
    UIAddCustomImg,
    UIAnimTip2D,
    UIAnswerQuestion,
    UICarController,
    UICarryChips,
    UIChat,
    UIContainer3D,
    UIDirectTip,
    UIDonation,
    UIEBookControl,
    UIElevatorControl,
    UIEnterWaterArea,
    UIFreedomCam,
    UIHelicopterController,
    UIJoinOrCreateGame,
    UILeaveEditedSpace,
    UILoading,
    UILogin,
    UILottery,
    UIMain,
    UIMySpaces,
    UINoUseFlyMode,
    UIObjectModule,
    UIOpenAI,
    UIOperateWaitHint,
    UIPhotoBoothDescribe,
    UIPhotoBoothMessageBoard,
    UIPlayChatMediaMessage,
    UIPlayDanceAnim,
    UIPlayGame,
    UIPlayMedia,
    UIPlayMusic,
    UIPlaySpaceMusic,
    UIPlaySpaceRadio,
    UIPlayerInfo,
    UIRadioStationControl,
    UIRaycastMask,
    UIRefreshHint,
    UIRoulette,
    UISearchSpace,
    UISelectTool,
    UISetExtraFunction,
    UISetObjTextContent,
    UISetSpaceGoData,
    UISetSpaceInfo,
    UISettings,
    UIShowPictDescribeAndUrl,
    UISpaceMessageBoard,
    UISpaceResume,
    UISpaceUrl,
    UIStaticTip2D,
    UITeleportTreaHunt,
    UITicket,
    UITicketPayInfo,
    UIUpdateABObj,
    UIUrlRiskWarning,
    UIVoiceConference,
    UIWarjetController,

    // Panels in the repo that no code opens by name yet
    UIEditorSpace,
    UIGame,
    UIPictureType,
    UIQuitGame,
    UISaveCustomImg,
    UISearchYoutubeVideoByUrl,
    UISelectCamp,
    UISelectCar,
    UISelectDifficulty,
    UISelectVehicle,
    UISetBrandName,
}

/// <summary>
/// Which thing a message board belongs to.
/// </summary>
public enum MessageBoardType
{
    Space,
    PhotoBooth,
    AssetBundle,
}

/// <summary>
/// A comment (first level) or a reply to one (second level).
/// </summary>
public enum MessageBoardLevelType
{
    FirstLevel,
    SecondLevel,
}

/// <summary>
/// Mode of the map scene.
/// </summary>
public enum PlayMapsMode
{
    Run,
    Edit,
    Look,
    Mapbuilding,
}

/// <summary>
/// Server state of a global object in the world.
/// </summary>
public enum ObjectInWorldType
{
    Deployed,
    NotDeployed,
}

/// <summary>
/// Kind of an e-book; EBook is the plain one.
/// </summary>
public enum EBookType
{
    EBook,
    ArtEBook,
}

/// <summary>
/// Source of a picture; parsed from the part of a toggle's name after "_".
/// </summary>
public enum PictureTyp
{
    LocalPicture,
    NFTPicture,
}

/// <summary>
/// Order of the media library; parsed from the part of a toggle's name after the last "-".
/// </summary>
public enum ListSortType
{
    None,
    Name_A_Z,
    Name_Z_A,
    Time_Old_New,
    Time_New_Old,
}

/// <summary>
/// How the user signed in.
/// </summary>
public enum LoginType
{
    PlatformLogin,
    Visitor,
}

/// <summary>
/// Kind of treasure; none when no hunt runs.
/// </summary>
public enum TreasureType
{
    none,
}

/// <summary>
/// Vehicles the player can pick.
/// </summary>
public enum VehicleType
{
    Drone,
    Dragon,
    Car,
    Warjet,
    Helicopter,
}

/// <summary>
/// Battle played against bots (Offline) or other players (Online).
/// </summary>
public enum GameBattleType
{
    Offline,
    Online,
}

/// <summary>
/// Battle team; the names match the camp names the code compares ("Camp1", "Camp2").
/// </summary>
public enum CampType
{
    Camp1,
    Camp2,
}

/// <summary>
/// Side a seated player stands up to.
/// </summary>
public enum StandDirection
{
    Forward,
    Back,
    Left,
    Right,
}

/// <summary>
/// Player commands sent over the coordinate socket or applied to remote players.
/// </summary>
public enum PlayerCMD
{
    RequestCoordinate,
    Walk,
    Stand,
    Jump,
    Up,
    Down,
    Dance1,
    Dance2,
    Dance3,
    Dance4,
    Dance6,
}

/// <summary>
/// Row kind of the debug list UITListTest; only its name is shown.
/// </summary>
public enum TestType
{
    None,
}
