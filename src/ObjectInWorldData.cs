using System;
using System.Collections.Generic;
using TriLibCore;
using UnityEngine;
using YooAsset;

/// <summary>
/// One global object the world server holds: who placed it, where, and its content as JSON.
/// Used as a dictionary key by reference.
/// </summary>
[Serializable]
public class GameEditorMaterialInfo
{
    public string id;
    public string userId;
    public string coordinate;      // "lon,lat,height"
    public string json;            // a SingleObjectTemplateDataInWorldMap as JSON
    public string lowClearJson;    // the same for the low quality preview, or empty
    public int likes;
    public int views;
}

/// <summary>
/// Reply of adding, updating or deleting one global object.
/// </summary>
[Serializable]
public class GlobalObjectsInWorldNetData
{
    public string status;
    public string message;
    public double timestamp;
    public GameEditorMaterialInfo data = new GameEditorMaterialInfo();
}

/// <summary>
/// Reply of the search for global objects around the player.
/// </summary>
[Serializable]
public class GetMyObjectsInWorldNetData
{
    public string status;
    public string message;
    public double timestamp;
    public List<GameEditorMaterialInfo> data = new List<GameEditorMaterialInfo>();
}

/// <summary>
/// Reply of the scan range (meters) for global objects.
/// </summary>
[Serializable]
public class PlayerScanRangeData_GlobalObjects
{
    public string status;
    public string message;
    public double timestamp;
    public float data;
}

/// <summary>
/// Content of one global object: one entry, or one per platform file of an asset bundle.
/// </summary>
[Serializable]
public class SingleObjectTemplateDataInWorldMap
{
    public List<SingleObjectInWorld> singleObjectsData = new List<SingleObjectInWorld>();
}

/// <summary>
/// One object placed in the world. artData and eBookObjData stay null unless the object carries them.
/// </summary>
[Serializable]
public class SingleObjectInWorld
{
    public string fileID;
    public string fileName;
    public string displayName;
    public ulong fileSize;
    public string objectType;      // an ObjectType name
    public string describe;
    public Rota rotaData = new Rota();
    public float scale;

    public ArtData artData;
    public EBookObjData eBookObjData;
    public PhotoBoothObjsData photoBoothObjsData = new PhotoBoothObjsData();
    public bool isAllowUploadMedia;
    public float wallScaleX;       // photo wall length
}

/// <summary>
/// The media hung on a photo wall.
/// </summary>
[Serializable]
public class PhotoBoothObjsData
{
    public List<PhotoBoothObjData> data = new List<PhotoBoothObjData>();
}

/// <summary>
/// Working state of one global object while it is loaded and spawned.
/// </summary>
public class LocalObjectData
{
    public GameEditorMaterialInfo item;
    public SingleObjectTemplateDataInWorldMap dataInWorldMap;
    public SingleObjectInWorld spaceObjData_Qi;
    public DateTime currDate;

    public ObjectType objectType_Qi;
    public string objInWorldId;
    public string fileID_Qi;
    public string displayName_Qi;
    public string fileName_Qi;
    public ulong fileSize_Qi;
    public string describe_Qi;
    public string url_Qi;
    public string seo_Qi;

    public string modelFilePath;
    public AssetLoaderOptions assetLoaderOptions;
    public AssetLoaderContext assetLoaderContext;
    public AssetHandle prefab_Yoo;
    public AssetBundle ab_Qi;

    public GameObject prefab_Qi;       // cached template
    public GameObject spaceObject_Qi;  // spawned instance
    public GameObject lowQuaObj;       // low quality placeholder
    public GameObject tempRepObj;      // temporary stand-in until the full model is placed
}

/// <summary>
/// Outcome of reading a model file from disk, set by the loader's callbacks.
/// </summary>
public class IEAModelFileInReadingObjData
{
    public bool LoadingModel;
    public bool LoadModelFromDiskResult;

    // Called once the model and its materials are loaded.
    public void OnLoad(AssetLoaderContext assetLoaderContext)
    {
        LoadingModel = false;
        LoadModelFromDiskResult = true;
    }

    public void OnError(IContextualizedError error)
    {
        LoadingModel = false;
        LoadModelFromDiskResult = false;
    }
}

/// <summary>
/// A loaded model kept in the prefab cache.
/// </summary>
public class Model3DPrefabData
{
    public string id;
    public ulong size;
    public DateTime creationTime;
    public GameObject prefab;
}

/// <summary>
/// A loaded asset bundle prefab kept in the cache, with its bundle.
/// </summary>
public class AssetBundlePrefabData
{
    public string id;
    public ulong size;
    public DateTime creationTime;
    public GameObject prefab;
    public AssetBundle AB;
}

/// <summary>
/// Source and target of a large file download.
/// </summary>
public class HttpDownloadBigFileParam
{
    public string url;
    public string savePath;

    public HttpDownloadBigFileParam(string url, string savePath)
    {
        this.url = url;
        this.savePath = savePath;
    }
}

/// <summary>
/// Holder of the types used when a full quality file of a global object is fetched.
/// </summary>
public class PlayerAssetData
{
    /// <summary>
    /// A global object with its download and load state.
    /// </summary>
    public class Item : GameEditorMaterialInfo
    {
        public ObjectType resType;
        public string fileID;
        public string fileName;
        public string displayName;
        public ulong fileSize;
        public string describe;
        public string url;
        public string seo;
        public string downLoadURL;
        public SingleObjectTemplateDataInWorldMap dataInWorldMap;
        public AssetLoaderOptions assetLoaderOptions;
        public AssetBundle ab;
        public GameObject prefab;
        public GameObject spaceObject;
        public GameObject lowQuaObj;
        public GameObject tempRepObj;
    }

    /// <summary>
    /// Placement of the object: its file and pose.
    /// </summary>
    public class SpaceObj
    {
        public string fileID;
        public string fileName;
        public string displayName;
        public string describe;
        public Rota rotaData = new Rota();
        public float scale;
    }
}
