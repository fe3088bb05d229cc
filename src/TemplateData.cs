/*
 * Defines serializable data records for a space: TemplateData gathers its settings and one list
 * per kind of placed item, and each item record carries its own IDs, scale, and mostly a Pos and
 * Rota pair. The classes hold data only; every list and nested Pos or Rota is created by a field
 * initializer, so a newly constructed record has no null collections. With [Serializable] and
 * public fields, the field names are the keys a name-based serializer writes, so renaming one
 * changes the stored shape.
 */
using MS;
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using Unity.Mathematics;
using UnityEngine;


//一个Player的完整数据
[Serializable]
public class TemplateData          
{

    public string ownerName;      //用户昵称
    public string templateID;      //模板ID
    public string templateName;     //模版的名字
    public bool isSupportPlayMusic;     //是否支持播放音乐
    public bool isSupportRadioStation;   
    public bool isSupportVoiceConference;     //是否支持语音会议
    public bool isSupportTips;                  //是否支持小费
    public bool isSupportDonation;               //是否有捐赠动作
    public bool isSupportTicket;                //是否支持门票功能
    public int gameType;                  //游戏类型

    public List<MusicModel> musicModels = new List<MusicModel>();    //播放列表


    public string radioUrl;          //收音机地址
    public string spaceName;
    public string description;

    public string spaceColorHtml;
    public string spaceBaseMaterialName;    //空间地表材质名称

    /// <summary>
    /// Each list from here on holds one record per placed item of that kind.
    /// </summary>
    public List<ArtData> art = new List<ArtData>();

    public List<PictureData> picture = new List<PictureData>();

    public List<SpaceObjData> spaceObj = new List<SpaceObjData>();

    /// <summary>
    /// Groups of SpaceObjData, kept apart from the flat spaceObj list.
    /// </summary>
    public List<List<SpaceObjData>> spaceObjDataList_AB = new List<List<SpaceObjData>>();

    public List<ThreeDLibraryData> threeDLibrary = new List<ThreeDLibraryData>();

    public List<ResumeData> resume = new List<ResumeData>();

    public List<SpaceLightData> SpaceLight = new List<SpaceLightData>();

    public List<AIRoleObjData> SpaceAIRole = new List<AIRoleObjData>();

    public List<CustomImgData> customImg = new List<CustomImgData>();

    public List<TextData> Text = new List<TextData>();

    public List<FloorData> floor = new List<FloorData>();

    public float RemoveTileCalcPara = 1f;   //音源衰减系数

    /// <summary>
    /// Defaults to an empty string rather than null.
    /// </summary>
    public string SurfaceImageID = String.Empty;     //空间地面背景

    /// <summary>
    /// Both configurations start as new instances, so neither is null on a fresh TemplateData.
    /// </summary>
    public SpaceSpawnTreasureConfiguration normalSpaceConfig = new SpaceSpawnTreasureConfiguration();        //触发盲盒机关配置
    public SpaceSpawnTreasureConfiguration partySpaceConfig = new SpaceSpawnTreasureConfiguration();

    public List<EBookObjData> eBookData = new List<EBookObjData>();


}

//一张贴图艺术数据
[Serializable]
public class ArtData
{
    public string artID;
    public string artName;
    public ArtType artType;
    public string imgURL;       //贴图地址
    public string openSeaURL;
    public float scale;

    /// <summary>
    /// Created here so a new ArtData always has position and rotation holders to fill.
    /// </summary>
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();

    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    /// <summary>
    /// Same field name as drawBoardIndex on ArtCtrl and TextData.
    /// </summary>
    public int drawBoardIndex;               //DrawBoard特殊处理

}

//一张贴图艺术数据
[Serializable]
public class PictureData
{
    public string pictureID;
    public string pictureName;
    public ObjectType objectType;
    public string imgURL;       //贴图地址
    public string openSeaURL;
    public float scale;


    public Pos posData = new Pos();
    public Rota rotaData = new Rota();

    public string describe;
    public string url;
    public string seo;
    public string productPrice;

}

//一个模型物体的数据
[Serializable]
public class SpaceObjData
{
    //模型文件
    public string fileID;
    public string fileName;
    /// <summary>
    /// Size is an unsigned long here, while ThreeDLibraryData and ResumeData store fileSize as a
    /// string.
    /// </summary>
    public ulong fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    //模型对象
    public string spaceObjID;
    public string spaceObjName;

    public float scale;      //缩放比例
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

//3D库模型对象
[Serializable]
public class ThreeDLibraryData
{
    //模型文件
    public string fileID;
    public string fileName;
    public string fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    //模型对象
    public string spaceObjID;
    public string spaceObjName;
    public float scale;      //缩放比例
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();

}

//PDF简历数据
[Serializable]
public class ResumeData
{
    public string fileID;
    public string fileName;
    public string fileOriginalPath;    //文件原始路径（PC端)
    public string fileSize;

    public string spaceObjID;
    public string spaceObjName;

}


[Serializable]
public class SpaceLightData
{
    public string spaceLightID;
    public string spaceLightName;
    public float lightRange;       //灯光范围
    public float spotAngle;        //聚光灯角度（0,180）

    public string lightColorHtml;
    public float intensity;        //亮度（0,8）
    public float scale;

    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}

[Serializable]
public class AIRoleObjData
{
    public string spaceObjID;
    public string spaceObjName;
    public float scale;

    public string aiAgentName;

    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}




//自定义贴图艺术数据
[Serializable]
public class CustomImgData
{
    public string customImgID;
    public string customImgName;
    /// <summary>
    /// Raw image bytes held inside the record, in addition to imgURL.
    /// </summary>
    public byte[] customImgBytes;
    public ObjectType objectType;
    public string imgURL;
    public string openSeaURL;
    public float scale;

    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
    public string describe;
    public string url;
    public string seo;
    public string productPrice;

}

//文字数据
[Serializable]
public class TextData
{
    public string textName;          //文本名称
    public string textContent;       //文本内容

    public ArtType artType;         //此对象的类型

    public float scale;           //比例

    public Pos posData = new Pos();
    public Rota rotaData = new Rota();

    public float TMPWidth;        //单元格宽
    public float TMPHeight;    //单元格长
    public string textType = "3DText";     //区分 显示3DText,显示UIText

    public int drawBoardIndex;               //DrawBoard特殊处理

}

[Serializable]
public class FloorData
{
    public string floorName;
    public string mapsName;

    public float scale;

    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}


//位置坐标
[Serializable]
public class Pos
{
    /// <summary>
    /// Three separate floats rather than a Vector3.
    /// </summary>
    public float posX;
    public float posY;
    public float posZ;
}

//旋转坐标
[Serializable]
public class Rota
{
    /// <summary>
    /// Per-axis rotation values paired with Pos; ResumeData is the only record here without this
    /// pair.
    /// </summary>
    public float rotaX;
    public float rotaY;
    public float rotaZ;
}

/// <summary>
/// Same three-float shape as Pos, kept as its own type.
/// </summary>
[Serializable]
public class ObjUIInfoOffsetPos
{
    public float posX;
    public float posY;
    public float posZ;

}

//一个EBook对象数据
[Serializable]
public class EBookObjData
{
    //EBook文件
    public string fileID;
    public string fileName;
    public ulong fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;
    public string allUrl;
    //模型对象
    public string spaceObjID;
    public string spaceObjName;

    public EBookType EBookType;     //书籍类型

    public float scale;      //缩放比例
    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}


//拍照相册展台数据
[Serializable]
public class PhotoBoothObjData
{
    /// <summary>
    /// PhotoBoothObjData has no list in TemplateData; it carries ArtCtrl and text-control indices
    /// and an artCtrlPointTag matching the field of that name on ArtCtrl.
    /// </summary>
    public string userID;
    //展柜文件
    public string fileID;
    public string fileName;
    public ulong fileSize;
    public string objectType;
    public string describe;
    public string url;
    public string seo;

    public string photoBoothDescribe;
    public string photoBoothIntroduct;

    //模型对象

    public float scale;      //缩放比例

    public int artCtrlIndex;
    public int textCtrlIndex;
    public string artCtrlPointTag;

    public Pos posData = new Pos();
    public Rota rotaData = new Rota();
}
