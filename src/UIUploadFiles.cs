/*
 * Plain data holders for uploading files and for describing placed pictures, models and asset
 * bundles. None has behaviour except PictDescribeAndUrlData.ToString, which builds a one-line log
 * string.
 */
using MS;
using MS.NFT;
using NWH;
using SimpleFileBrowser;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using ProfileData = TriLib.ProfileData;

using TriLib;
using UIApi;
using UIShapesKit;

public class UploadFileInfo
{
    public UploadFileType uploadFileType;
    public OpenFileName openFileName = new OpenFileName();
    public Texture2D texture2D;
    public byte[] fileBytes;
    public string filePath;
    public FileType fileType;
    public string thumbnailPath;
    public string productPrice;
}

public class PictDescribeAndUrlData
{
    public string spaceId;
    public bool isDeployed;
    public string describe;
    public string url;
    public string seo;
    public string productPrice;
    public string fileID;
    public string productUUID;
    public string productName;
    public string productAmount;

    public override string ToString()
    {
        // Lists the id, URL, SEO, price, file and product values, but leaves out describe and
        // isDeployed.
        return "spaceId: " + spaceId + "  url:" + url + "  seo:" + seo + "  productPrice:" + productPrice + "  fileID:" +
               fileID + "  productName:" + productName + "  productUUID:" + productUUID + "  productAmount:" +
               productAmount;
    }
}

public class UploadFileData
{
    public string id;
    public string materialId;
    public string seo;
    public string unitPrice;
}

/// <summary>
/// The model and asset bundle variants share the same layout apart from their source path and name
/// fields.
/// </summary>
public class UploadFileInfo_Model
{
    public string modelSourceFilePath;
    public string modelName;
    public string thumbnailName;
    public string displayName;
    public FileType fileType;
    /// <summary>
    /// Thumbnails travel as raw bytes with a separate name, in both the model and asset bundle
    /// variants.
    /// </summary>
    public byte[] thumbnailData;
}

public class UploadFileInfo_AssetBundle
{
    public string assetBundleSourceFilePath;
    public string assetBundleName;
    public string thumbnailName;
    public string displayName;

    public FileType fileType;
    public byte[] thumbnailData;
}
