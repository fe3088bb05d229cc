using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of the media library in the object panel (a picture, video, YouTube video, NFT
/// picture or e-book). A click assigns it to the selected art slot; a photo wall's slot then shows it.
/// </summary>
public class ArtItem : MonoBehaviour
{
    public Image imgArtIcon;
    public Text txtArtName;
    public Button btnArtItem;

    public ArtType artType;
    public string itemName;
    public string fileId;
    public FileData fileData;

    void Awake()
    {
        btnArtItem.onClick.AddListener(AssignToSelectedSlot);
    }

    public void SetArtInfo(Sprite sprite, string name, ArtType artType, FileData fileData, string id)
    {
        SetCommon(sprite, name, artType, fileData, id);
    }

    public void SetVideoInfo(Sprite sprite, string name, ArtType artType, FileData fileData, string id)
    {
        SetCommon(sprite, name, artType, fileData, id);
    }

    /// <summary>A YouTube entry is labelled with the video's display name.</summary>
    public void SetYoutubeVideoInfo(Sprite sprite, ArtType artType, FileData fileData, string id)
    {
        string name = fileData != null && !string.IsNullOrEmpty(fileData.name) ? fileData.name : "YoutubeVideo-" + id;
        SetCommon(sprite, name, artType, fileData, id);
    }

    public void SetArtNFTPictInfo(Sprite sprite, string name, ArtType artType, string imgURL, string openSeaURL, string id)
    {
        SetCommon(sprite, name, artType, null, string.IsNullOrEmpty(id) ? name : id);
    }

    private void SetCommon(Sprite sprite, string name, ArtType artType, FileData fileData, string id)
    {
        imgArtIcon.sprite = sprite;
        itemName = name;
        txtArtName.text = fileData != null && !string.IsNullOrEmpty(fileData.name) ? fileData.name : name;
        this.artType = artType;
        this.fileData = fileData;
        fileId = id;
    }

    /// <summary>Gives the selected art slot this media's id, name and type.</summary>
    private void AssignToSelectedSlot()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        ArtCtrl artCtrl = LocalData.currSelectedObj != null ? LocalData.currSelectedObj.GetComponent<ArtCtrl>() : null;
        if (artCtrl == null)
        {
            Debugger.Log("ArtItem: no art slot selected for " + itemName);
            return;
        }
        artCtrl.SetArtInfo(fileId, itemName, artType);
        Debugger.Log("ArtItem: " + itemName + " set on " + artCtrl.name);
        // A photo wall's slot shows the media as the wall's saved slots do when it loads.
        ObjectCtrl wall = artCtrl.GetComponentInParent<ObjectCtrl>();
        if (wall != null && wall.objectType == ObjectType.PhotoBooth
            && (artType == ArtType.Painting || artType == ArtType.Video || artType == ArtType.YoutubeVideo))
        {
            int index = wall.artCtrlsList.IndexOf(artCtrl);
            // An entry without its file (the built-in media) is saved under its name.
            FileData file = fileData ?? new FileData { fileName = itemName };
            PhotoBoothObjData data = new PhotoBoothObjData
            {
                userID = GameStart.CurrentUserId,
                fileID = fileId,
                fileName = file.fileName,
                fileSize = file.fileSize,
                objectType = artType.ToString(),
                describe = file.description,
                url = file.url,
                seo = file.seo,
                scale = 1,
                artCtrlIndex = Mathf.Max(index, 0),
                artCtrlPointTag = index >= 0 ? "" : artCtrl.artCtrlPointTag,
            };
            MirrorPlayer player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
            player.StartCoroutine(player.IEBindPhotoBoothArt(wall.gameObject, wall, wall.objInWorldId, data, artType));
        }
    }
}
