/*
 * Response shapes for space, music, nearby-space and lottery requests. Most wrap a payload in
 * status, message and timestamp strings. Lists and nested objects start as empty instances, so a
 * fresh object holds no null there. Many numeric-looking values, such as positions, scale, likes
 * and views, are strings that callers must parse.
 */
using System.Collections.Generic;

//服务器回传的场景数据结构
public class NewServerSpacesData
{
    /// <summary>
    /// NetData.newServerSpacesData holds an instance of this shape.
    /// </summary>
    public string status;
    public string message;
    public string timestamp;
    public List<NewSpaceData> data = new List<NewSpaceData>();
}

public class NewSpaceData
{
    public int id;
    public string spaceId;
    public long userId;
    public int templateId;
    public string name;
    /// <summary>
    /// Position, scale and Y rotation arrive as text, and parsing them is left to the consumer.
    /// </summary>
    public string posX;
    public string posY;
    public string posZ;
    public string scale;
    public string rotaY;
    public string createTime;
    public string likes;
    public string views;
    public string thumbnail;
    public bool spaceDeploy;
    public bool spaceInit;
    public string radioUrl;
    public bool isSupportTicket;
    public bool isSupportTips;
    public bool isSupportDonation;
    public int gameType;
    public string spaceSeoUrl;
    public string country;
    public string address;
    /// <summary>
    /// Here detail is a TemplateData object, whereas OriginalSpaceData keeps it as a raw string.
    /// This type also adds gameType.
    /// </summary>
    public TemplateData detail = new TemplateData();
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string status = "";
}

public class OriginalServerSpacesData
{
    public string status;
    public string message;
    public string timestamp;
    public List<OriginalSpaceData> data = new List<OriginalSpaceData>();
}

public class AllDeployedSpacesData
{
    public string status;
    public string message;
    public string timestamp;
    public PlayerSpaceData data = new PlayerSpaceData();
}

public class PlayerSpaceData
{
    /// <summary>
    /// Paging values are strings here, unlike the int status of the player response types.
    /// </summary>
    public string currentPage;
    public string total;
    public string pageSize;
    public List<SpaceEditorData> spaceEditor = new List<SpaceEditorData>();
}

public class SpaceEditorData
{
    public string spaceId;
    public string name;
    public string description;
    public string thumbnail;
}

public class OriginalSpaceData
{
    public int id;
    public string spaceId;
    public long userId;
    public int templateId;
    public string name;
    public string detail;
    public string posX;
    public string posY;
    public string posZ;
    public string scale;
    public string rotaY;
    public string createTime;
    public string likes;
    public string views;
    public string thumbnail;
    public bool spaceDeploy;
    public bool spaceInit;
    public string radioUrl;
    public bool isSupportTicket;
    public bool isSupportTips;
    public bool isSupportDonation;
    public string spaceSeoUrl;
    public string country;
    public string address;
    public string status = "";
}

/// <summary>
/// Plain music entry with property wrappers over private fields. NetData.serverMusicModelsList
/// holds a list of these.
/// </summary>
public class MusicModel
{
    //------变量声明------
    private string musicId;
    private string musicName;
    private string musicLength;
    private string musicExtensions;
    private string url;

    public string MusicId
    {
        get { return musicId; }
        set { musicId = value; }
    }

    public string MusicName
    {
        get { return musicName; }
        set { musicName = value; }
    }

    public string MusicLength
    {
        get { return musicLength; }
        set { musicLength = value; }
    }

    public string MusicExtensions
    {
        get { return musicExtensions; }
        set { musicExtensions = value; }
    }

    public string Url
    {
        get { return url; }
        set { url = value; }
    }

    //--------转成字符串类型，便于打印日志----

    public override string ToString()
    {
        // Leaves out the extensions and URL values.
        return "MusicModel: " + musicId + "  " + musicName + "  " + MusicLength;
    }
}

public class ServerCurrPlayingMusicInfo
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// NetData.serverCurrPlayingMusicInfo starts as an instance of this type.
    /// </summary>
    public ServerCurrPlayingMusicData data = new ServerCurrPlayingMusicData();
}

public class ServerCurrPlayingMusicData
{
    public string id;
    public string userId;
    public string name;
    public string fileName;
    public string path;
    public string size;
    public string duration;
    public string playtime;
    public string createTime;
}

public class AroundSpacesId
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// Only ids are returned, inside the same status wrapper as the other responses here.
    /// </summary>
    public List<string> data = new List<string>();
}

public class ServerLotteryData
{
    public string status;
    public string message;
    public string timestamp;
    /// <summary>
    /// MyNetworkServer reads data.username from this and announces a winner only when it is
    /// non-empty.
    /// </summary>
    public LotteryPlayerInfo data = new LotteryPlayerInfo();
}

public class LotteryPlayerInfo
{
    public string userId;
    public string spaceId;
    public string createTime;
    public string status;
    public string username;
}
