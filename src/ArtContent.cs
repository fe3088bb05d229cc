/*
 * Builds and maintains a scrolling list of art entries (pictures, videos, YouTube videos, NFT
 * images, e-books, photo-booth pages) under this transform, according to artType. OnEnable wires
 * the shared sort toggles and starts one of two loaders: IECreateUIArtItems for most types, or
 * IEGetHttpArtNFTImg for NFTs. Each loader instantiates the cached or freshly loaded "ArtItem"
 * prefab per entry and fills it from local assets, disk thumbnails or HTTP downloads. Every item
 * is registered in two dictionaries, which act as the duplicate guard and as the source for
 * ArtListSort. For photo booths, downloaded page textures are also applied as materials on the
 * selected object's skinned meshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using AYellowpaper.SerializedCollections;
using MetaMask;
using MetaMask.Transports.Unity.UI;
using MS;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using YooAsset;

/// <summary>
/// Child 0 is reserved for the add-file button on picture and video lists, and every sort step
/// moves that button back to the front.
/// </summary>
public class ArtContent : MonoBehaviour
{
    /// <summary>
    /// Chooses which loader branch runs in OnEnable and IECreateUIArtItems, and whether OnDisable
    /// ends the wallet session.
    /// </summary>
    public ArtType artType;
    /// <summary>
    /// Every ArtItem component created by this list is added here, except NFT items, which only go
    /// into the two dictionaries.
    /// </summary>
    public List<ArtItem> artItemsList = new List<ArtItem>();
    /// <summary>
    /// Keyed by server file id, default asset name, NFT name or page guid; a key's presence is what
    /// stops the same entry being created twice across reloads.
    /// </summary>
    public SerializedDictionary<string, GameObject> art_Id_ItemsDict = new SerializedDictionary<string, GameObject>();
    /// <summary>
    /// Keyed by fileName + "_" + id for server and e-book items, or by the bare name for defaults
    /// and NFTs; the id suffix keeps two files with the same name apart, and the keys are what name
    /// sorting orders.
    /// </summary>
    public SerializedDictionary<string, GameObject> art_Name_Id_ItemsDict = new SerializedDictionary<string, GameObject>();
   
    /// <summary>
    /// Counts items finished in IECreateUIArtItem since the last DownloadSpaceFiles; once it
    /// reaches totalDownloadFilesCount the panel toggles are switched back on.
    /// </summary>
    private int currDownloadFilesCount = 0;
    private int totalDownloadFilesCount = 0;
    /// <summary>
    /// Number of built-in entries expected beside the add button; OnEnable treats a child count of
    /// 1 + defaultFileCount as an empty list.
    /// </summary>
    public int defaultFileCount = 0;
    /// <summary>
    /// Shown while the list holds nothing beyond the button and defaults, and hidden as soon as a
    /// loader finishes.
    /// </summary>
    public GameObject refreshObj;
    private Toggle[] artListSortTypeToggles;
    
    /// <summary>
    /// Set in Awake to child 0 for picture and video types; stays null for other types, so the
    /// reorder at the end of sorting is skipped for them.
    /// </summary>
    public Transform addFileBtnTf;
    /// <summary>
    /// Photo-booth page textures, at most one per guid (matched by texture name); applied to the
    /// booth's skinned meshes in the PhotoBooth branch.
    /// </summary>
    List<Texture2D>  listTexture =new List<Texture2D>();
    /// <summary>
    /// Accumulates "guid|" for each newly added booth texture; the trailing bar is cut before the
    /// string is stored on the ObjectCtrl.
    /// </summary>
    string photoAllUrl = string.Empty;
    /// <summary>
    /// Set when downloadImage adds a new booth texture; the material pass runs only while it is
    /// true and clears it afterwards.
    /// </summary>
    bool isNewValueAdded=false;
    /// <summary>
    /// Incremented once per booth page request in getBookImages and decremented at the end of each
    /// downloadImage; the PhotoBooth branch waits until it drops to zero or below.
    /// </summary>
    int pendingPhotoDownloads = 0;
    void Awake()
    {
        // Only list types with an add button capture child 0; this runs before any item is
        // parented here, so child 0 is the button placed in the scene.
        if (artType == ArtType.Painting || artType == ArtType.Video || artType==ArtType.YoutubeVideo)
        {
            if (transform.childCount >= 1)
            {
                addFileBtnTf = transform.GetChild(0);
            }
        }
    }

    private void OnEnable()
    {
        // Toggles are fetched from UISetSpaceInfo on every enable, so that UI must already be open
        // or GetUI must be able to supply it.
        artListSortTypeToggles = MS.UIMgr.Ins.GetUI<UISetSpaceInfo>().artListSortTypeToggles;
        if (artListSortTypeToggles.Length > 0)
        {
            for (int i = 0; i < artListSortTypeToggles.Length; i++)
            {
                // The toggles are shared, so clearing old listeners stops handlers from piling up
                // on each enable and leaves only this instance's handler attached.
                artListSortTypeToggles[i].onValueChanged.RemoveAllListeners();
                // Copying the loop index keeps each lambda bound to its own toggle rather than to
                // the final value of i.
                int temp = i;
                artListSortTypeToggles[i].onValueChanged.AddListener(isOn =>
                {
                    // onValueChanged also fires when a toggle turns off in its group; only the
                    // toggle that became on triggers a sort.
                    if (isOn && artListSortTypeToggles[temp].isOn)
                    {
                        AudioMgr.Ins.PlayClickAudio("Click");
                        // The sort type comes from the toggle's GameObject name after its last
                        // "-"; for example "Sort-Name_Z_A" gives Name_Z_A, and a suffix that is
                        // not an enum name makes Enum.Parse throw.
                        string[] strArr = artListSortTypeToggles[temp].name.Split("-");
                        string name = strArr[^1];
                        ListSortType listSortType = (ListSortType)Enum.Parse(typeof(ListSortType), name);
              
                        // Re-sorts only when the choice changed, and stores it in LocalData so
                        // items created later (IECreateUIArtItem) follow the same order.
                        if (LocalData.currArtListSortType != listSortType)
                        {
                            LocalData.currArtListSortType = listSortType;
                            ArtListSort(LocalData.currArtListSortType);
                        }
                    }
                });
            }
        }

        // With only the button, or the button plus the defaults, the list counts as empty: the
        // refresh indicator shows and sorting is disabled until a loader finishes.
        if (transform.childCount == 1 || transform.childCount == 1 + defaultFileCount)
        {
            refreshObj.SetActive(true);
            if (artListSortTypeToggles.Length > 0)
            {
                for (int i = 0; i < artListSortTypeToggles.Length; i++)
                {
                    artListSortTypeToggles[i].interactable = false;
                }
            }
        }
        else
        {
            refreshObj.SetActive(false);
            if (artListSortTypeToggles.Length > 0)
            {
                for (int i = 0; i < artListSortTypeToggles.Length; i++)
                {
                    artListSortTypeToggles[i].interactable = true;
                }
            }
        }
        
        // Repeats the non-empty case for counts above the button plus defaults, so it agrees with
        // the else branch above.
        if (transform.childCount > 1+defaultFileCount)
        {
            refreshObj.SetActive(false);
            if (artListSortTypeToggles.Length > 0)
            {
                for (int i = 0; i < artListSortTypeToggles.Length; i++)
                {
                    artListSortTypeToggles[i].interactable = true;
                }
            }
        }

        if (artType == ArtType.ArtNFTPict)
        {
            // Builds NFT items only when fewer children exist than NFTs plus the button slot; for
            // example, 5 NFTs and 6 children skips the download on re-enable.
            if (NetData.calriNiaNFTCollection.nfts.Count > 0 && transform.childCount < NetData.calriNiaNFTCollection.nfts.Count+1)
            {
                CreateUIArtNFTPictItems(NetData.calriNiaNFTCollection) ;
            }
        }
        else
        {
            // Started by name, so StopCoroutine("IECreateUIArtItems") could cancel it; it runs
            // again on every enable, and entries already in art_Id_ItemsDict are skipped.
            StartCoroutine("IECreateUIArtItems");
        }
    }

    /// <summary>
    /// Public entry to rerun the same loader without toggling the object, such as after an upload.
    /// </summary>
    public void ReloadArt()
    {
        StartCoroutine("IECreateUIArtItems");
    }
    
    
    /// <summary>
    /// Reorders children by hiding every item, then reactivating each one while setting its sibling
    /// index; the add button is put back first at the end.
    /// </summary>
    public void ArtListSort(ListSortType listSortType)
    {
        switch (listSortType)
        {
            case ListSortType.None:
                break;
            case ListSortType.Name_A_Z:
                // Name sorts act on art_Name_Id_ItemsDict keys, so items present only in
                // art_Id_ItemsDict are not moved.
                if (art_Name_Id_ItemsDict.Count > 0)
                {
                    //all disable
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        keyValue.Value.SetActive(false);
                    }

                    //list key
                    List<string> name_IdList = new List<string>();
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        string name_Id = keyValue.Key;
                        if (!name_IdList.Contains(name_Id))
                        {
                            name_IdList.Add(name_Id);
                        }
                    }

                    // Uses the default string comparer on the full key, so "b_12" sorts before
                    // "c_3" whatever the ids are.
                    name_IdList.Sort();
                    if (name_IdList.Count > 0) //refresh UI
                    {
                        for (int i = 0; i < name_IdList.Count; i++) //sort      
                        {
                            if (art_Name_Id_ItemsDict.ContainsKey(name_IdList[i]))
                            {
                                GameObject artItem = art_Name_Id_ItemsDict[name_IdList[i]];
                        
                                artItem.SetActive(true);   
                                // Position i is set in sorted order; the add button, moved to
                                // index 0 afterwards, shifts every item down by one.
                                artItem.transform.SetSiblingIndex(i);
                            }
                        }
                    }
                }

                break;
            case ListSortType.Name_Z_A:
                if (art_Name_Id_ItemsDict.Count > 0)
                {
                    //all disable
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        keyValue.Value.SetActive(false);
                    }

                    //list key
                    List<string> name_IdList = new List<string>();
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        string name_Id = keyValue.Key;
                        if (!name_IdList.Contains(name_Id))
                        {
                            name_IdList.Add(name_Id);
                        }
                    }

                    name_IdList.Sort();
                    // Z to A is the A to Z order reversed, so the ties broken by the id suffix are
                    // reversed as well.
                    name_IdList.Reverse();
                    if (name_IdList.Count > 0) //refresh UI
                    {
                        for (int i = 0; i < name_IdList.Count; i++) //sort      
                        {
                            if (art_Name_Id_ItemsDict.ContainsKey(name_IdList[i]))
                            {
                                Debugger.Log("name_IdList=========" + i + "         " + name_IdList[i]);
                                GameObject artItem = art_Name_Id_ItemsDict[name_IdList[i]];
                          
                                artItem.SetActive(true);
                                artItem.transform.SetSiblingIndex(i);
                            }
                        }
                    }
                }

                break;
            case ListSortType.Time_Old_New:

                // Time sorts rely on the enumeration order of art_Id_ItemsDict, treated as
                // creation order, and do not read any timestamp.
                if (art_Id_ItemsDict.Count > 0)
                {
                    //all disable
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Id_ItemsDict)
                    {
                        keyValue.Value.SetActive(false);
                    }
                    
                    //refresh UI
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Id_ItemsDict)
                    {
                        GameObject artItem = keyValue.Value;
                   
                        artItem.SetActive(true);   
                        // Appending each item last leaves them in enumeration order, with the
                        // first created item at the top.
                        artItem.transform.SetAsLastSibling();
                    }
                }
                break;
            case ListSortType.Time_New_Old:
                if (art_Id_ItemsDict.Count > 0)
                {
                    //all disable
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Id_ItemsDict)
                    {
                        keyValue.Value.SetActive(false);
                    }
                    
                    //refresh UI
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Id_ItemsDict)
                    {
                        GameObject artItem = keyValue.Value;
                     
                        artItem.SetActive(true);
                        // Putting each item first in turn leaves the last enumerated item at the
                        // top, which reverses the order.
                        artItem.transform.SetAsFirstSibling();
                    }
                }
                break;
            default:
                break;
        }

        if (addFileBtnTf != null)
        {
            // Runs after every sort so the add button always stays the first child.
            addFileBtnTf.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Leaving the NFT list ends the wallet session and hides the wallet UI canvas if one exists in
    /// the scene.
    /// </summary>
    private void OnDisable()
    {
        if (artType == ArtType.ArtNFTPict)
        {
            MetaMaskController.Ins.EndSession();
        
            var MetaMaskUnityUI = FindObjectOfType<MetaMaskUnityUIHandler>();
            if (MetaMaskUnityUI != null)
            {
                MetaMaskUnityUI.GetComponent<Canvas>().enabled = false;
            }
        }
    }

    /// <summary>
    /// Main loader for all types except NFTs; sort toggles are turned off here and turned back on
    /// in IECreateUIArtItem once every expected download has produced an item.
    /// </summary>
    IEnumerator IECreateUIArtItems()
    {
        // The short wait lets OnEnable and the UI finish their frame before any items are
        // instantiated.
        yield return new WaitForSeconds(0.1f);
        if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
        {
            UIMgr.Ins.GetUI<UISetSpaceInfo>().SetTogglesState(false);
        }

        switch (artType)
        {
            case ArtType.Painting:

                // Default entries are local sprites named in LocalData; each becomes an item keyed
                // by its asset name in both dictionaries, so it is created only once.
                string[] defaultSpritesNames = LocalData.defaultSpritesNames;
                if (defaultSpritesNames.Length > 0)
                {
                    for (int i = 0; i < defaultSpritesNames.Length; i++)
                    {
                       
                        if (!art_Id_ItemsDict.ContainsKey(defaultSpritesNames[i]))
                        {
                            string artAssetName = "ArtItem";
                            GameObject artItemObj;
                            // The prefab comes from the shared asset cache when present; otherwise
                            // it is loaded through YooAssets and added to the cache, and the
                            // ContainsKey check protects against another coroutine that cached it
                            // during the yield.
                            var dict1 = AssetMgr.Ins.assetObjsDict;
                            if (dict1.ContainsKey(artAssetName))
                            {
                                artItemObj = Instantiate(dict1[artAssetName] as GameObject);
                                artItemObj.name = artAssetName;
                            }
                            else
                            {
                                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(artAssetName);
                                yield return assetHandle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artAssetName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(artAssetName, assetHandle.AssetObject);
                                }

                                artItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                                artItemObj.name = assetHandle.AssetObject.name;
                            }

                            artItemObj.transform.SetParent(this.transform);
                            artItemObj.transform.localScale = Vector3.one;
                            
                            Sprite pictSprite = null;
                            
                            string pictSpriteName = defaultSpritesNames[i];
                            if (dict1.ContainsKey(pictSpriteName))
                            {
                                // A cached sprite is instantiated, which gives a copy; a freshly
                                // loaded sprite is used directly, and it is renamed in both cases.
                                pictSprite = Instantiate(dict1[pictSpriteName] as Sprite);
                                pictSprite.name = pictSpriteName;
                            }
                            else
                            {
                                var assetHandle = YooAssets.LoadAssetAsync<Sprite>(pictSpriteName);
                                yield return assetHandle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictSpriteName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(pictSpriteName, assetHandle.AssetObject);
                                }

                                pictSprite = assetHandle.AssetObject as Sprite;
                                pictSprite.name = pictSpriteName;
                            }

                            // Default pictures get no FileData and an empty id, which separates
                            // them from server files inside ArtItem.
                            artItemObj.GetComponent<ArtItem>()
                                .SetArtInfo(pictSprite, pictSprite.name, artType,null,"");
                            artItemsList.Add(artItemObj.GetComponent<ArtItem>());
                            art_Id_ItemsDict.Add(defaultSpritesNames[i], artItemObj);
                            art_Name_Id_ItemsDict.Add(defaultSpritesNames[i], artItemObj);
                        }
                    }
                }
                
                // After the defaults, the server list for this type is requested;
                // GetSpaceFilesDataCallBack passes it to DownloadSpaceFiles.
                ToolMgr.Ins.GetSpaceFilesData(FileType.Picture, GetSpaceFilesDataCallBack);
                break;
            case ArtType.Video:
                string[] defaultVideoNames = LocalData.defaultVideoNames;
                if (defaultVideoNames.Length > 0)
                {
                    for (int i = 0; i < defaultVideoNames.Length; i++)
                    {
                        if (!art_Id_ItemsDict.ContainsKey(defaultVideoNames[i]))
                        {
                            string pictAssetName = "ArtItem";
                            GameObject artItemObj;
                            var dict1 = AssetMgr.Ins.assetObjsDict;
                            if (dict1.ContainsKey(pictAssetName))
                            {
                                artItemObj = Instantiate(dict1[pictAssetName] as GameObject);
                                artItemObj.name = pictAssetName;
                            }
                            else
                            {
                                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
                                yield return assetHandle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(pictAssetName, assetHandle.AssetObject);
                                }

                                artItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                                artItemObj.name = assetHandle.AssetObject.name;
                            }

                            artItemObj.transform.SetParent(this.transform);
                            artItemObj.transform.localScale = Vector3.one;
                            
                            Sprite pictSprite = null;
                            
                            string artAssetName = defaultVideoNames[i];
                            if (dict1.ContainsKey(artAssetName))
                            {
                                pictSprite = Instantiate(dict1[artAssetName] as Sprite);
                                pictSprite.name = artAssetName;
                            }
                            else
                            {
                                var assetHandle = YooAssets.LoadAssetAsync<Sprite>(artAssetName);
                                yield return assetHandle;
                                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artAssetName))
                                {
                                    AssetMgr.Ins.assetObjsDict.Add(artAssetName, assetHandle.AssetObject);
                                }

                                pictSprite = assetHandle.AssetObject as Sprite;
                                pictSprite.name = artAssetName;
                            }

                            // Same as the picture branch, but the sprite is the video's preview
                            // and SetVideoInfo configures the item.
                            artItemObj.GetComponent<ArtItem>()
                                .SetVideoInfo(pictSprite, pictSprite.name, artType,null,"");
                            artItemsList.Add(artItemObj.GetComponent<ArtItem>());
                            art_Id_ItemsDict.Add(defaultVideoNames[i], artItemObj);
                            art_Name_Id_ItemsDict.Add(defaultVideoNames[i], artItemObj);
                        }
                    }
                }
                
                ToolMgr.Ins.GetSpaceFilesData(FileType.Video, GetSpaceFilesDataCallBack);
                break;
            case ArtType.YoutubeVideo:
                // YouTube entries have no local defaults; everything comes from the server list.
                ToolMgr.Ins.GetSpaceFilesData(FileType.YoutubeVideo,GetSpaceFilesDataCallBack);
                break;
            case ArtType.ArtEBook:
                // getAllEooks blocks on HTTP and then starts one cover download per book; the
                // refresh indicator is hidden and sorting enabled straight away instead of waiting
                // for those downloads.
                getAllEooks();
                refreshObj.SetActive(false);
                if (artListSortTypeToggles.Length > 0)
                {
                    for (int i = 0; i < artListSortTypeToggles.Length; i++)
                    {
                        artListSortTypeToggles[i].interactable = true;
                    }
                }
                break;
            case ArtType.PhotoBooth:

                // The booth guid is taken from the currently selected object, but only when it is
                // a PhotoBooth with an objInWorldId.
                string guid = string.Empty;
                if (LocalData.currSelectedObj != null)
                {
                    ObjectCtrl objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
                    if (objectCtrl != null && objectCtrl.objInWorldId != null  && objectCtrl .objectType==ObjectType.PhotoBooth)
                    {
                        guid =objectCtrl.objInWorldId.ToString();
                    }
                }
 
                if (!string.IsNullOrEmpty(guid))
                {
                    // Reset first, because e-book downloads also decrement the counter and could
                    // leave it negative, which would let the wait below finish early.
                    pendingPhotoDownloads = 0;
                    // getBookImages performs its HTTP request synchronously, so every page has
                    // incremented the counter before the wait starts.
                    getBookImages(guid,true);
                    // Holds the branch until every booth page download has finished and added its
                    // texture.
                    yield return new WaitUntil(() => pendingPhotoDownloads <= 0);
                }
                
                // currSelectedObj is dereferenced here even when no guid was found, so this branch
                // expects a selected object.
                SkinnedMeshRenderer[]  skinnedMeshRendererArr  =LocalData.currSelectedObj
                    .GetComponentsInChildren<SkinnedMeshRenderer>();


                // Materials are rebuilt only when at least one new texture arrived since the last
                // pass; without new textures the meshes stay as they are.
                if (skinnedMeshRendererArr!=null&&listTexture.Count > 0&&isNewValueAdded)
                {
                    // Up to one texture per renderer: renderer k gets texture k, and renderers
                    // beyond the last texture throw on the index and are skipped by the empty
                    // catch.
                    if (listTexture.Count<=skinnedMeshRendererArr.Length)
                    {
                        int index = 0;
                        foreach (var v in skinnedMeshRendererArr)
                        {
                            try
                            {
                                if (listTexture[index] != null)
                                {
                                    List<Material> materialList = new List<Material>();
                                    // The new Standard material carrying the page texture goes
                                    // first, in front of the renderer's existing materials, and
                                    // the list is then trimmed to three.
                                    Material m = new Material(Shader.Find("Standard"));
                                    m.name = "test1";
                                    m.mainTexture = listTexture[index];
                                    materialList.Add(m);
                                    foreach (Material m1 in v.materials)
                                    {
                                        materialList.Add(m1);
                                    }
                                   
                                    v.sharedMaterials= CutDownMaterials(materialList,1).ToArray();
                                }
                            }
                            catch
                            {

                            }
                         
                            index++;
                        }
                    }
                    else
                    {
                        // More textures than renderers: each renderer first takes count
                        // consecutive textures, then the leftover ones are given out one per
                        // renderer.
                        int remainder = (listTexture.Count ) % skinnedMeshRendererArr.Length;
            
                        int count = 0;

                        if (listTexture.Count > skinnedMeshRendererArr.Length)
                        {
                            // count is the whole number of textures per renderer; for example, 7
                            // textures on 3 renderers gives remainder 1 and count 2.
                            count = (listTexture.Count - remainder) / skinnedMeshRendererArr.Length;
                        }
                        else
                        {
                            count =  1;
                        }
              
                        int index = 0;
                        foreach (var v in skinnedMeshRendererArr)
                        {
                            try
                            {
                                for (int i = 1 ;i <=count; i++)
                                {
                                    // Renderer index takes textures index*count to
                                    // index*count+count-1; with count 2, renderer 1 takes textures
                                    // 2 and 3. Each one pushes the previous material back one
                                    // slot.
                                    if (listTexture[index*count + i - 1] != null)
                                    {
                               
                                        List<Material> materialList1 = new List<Material>();
                                        Material m = new Material(Shader.Find("Standard"));
                                        m.name = "test" + (index*count + i - 1);
                                        m.mainTexture = listTexture[index*count + i - 1];
                              
                                        materialList1.Add(m);
                                        foreach (Material m1 in v.materials)
                                        {
                                            materialList1.Add(m1);
                                        }
                                       
                                        v.sharedMaterials= CutDownMaterials(materialList1,1).ToArray();
                                    }
                                }
                            }
                            catch
                            {
                     
                            }
                         
                            index++;
                        }

                        index = 0;
                        foreach (var v in skinnedMeshRendererArr)
                        {
                            try
                            {
                                // Leftovers start at Length*count; with 7 textures and 3
                                // renderers, renderer 0 gets texture 6, renderer 1 hits an
                                // out-of-range index, and the catch swallows it.
                                if (listTexture[skinnedMeshRendererArr.Length*count+index] != null)
                                {
                               
                                    List<Material> materialList2 = new List<Material>();
                                    Material m = new Material(Shader.Find("Standard"));
                                    m.name = "test" + skinnedMeshRendererArr.Length*count+index;
                                    m.mainTexture = listTexture[skinnedMeshRendererArr.Length*count+index];
                              
                                    materialList2.Add(m);
                                    foreach (Material m1 in v.materials)
                                    {
                                        materialList2.Add(m1);
                                    }
                                    v.sharedMaterials= CutDownMaterials(materialList2,1).ToArray();
                                    
                                }
                                else
                                {
                                    // A null leftover texture ends the leftover pass for all
                                    // remaining renderers.
                                    break;
                                }
                            }
                            catch
                            {
                     
                            }
                         
                            index++;
                        }
                    }
                   

                    // Clearing the flag stops the next run from reapplying the same textures
                    // unless downloadImage adds a new one.
                    isNewValueAdded = false;
                    // Removes the final "|" so the stored value is guids joined by bars, for
                    // example "a|b".
                    photoAllUrl = photoAllUrl.Substring(0, photoAllUrl.Length - 1);
               
                    LocalData.currSelectedObj.GetComponent<ObjectCtrl>().allUrl = photoAllUrl;
                    Debugger.Log("photoAllUrl:" + photoAllUrl);
                }
                refreshObj.SetActive(false);
                if (artListSortTypeToggles.Length > 0)
                {
                    for (int i = 0; i < artListSortTypeToggles.Length; i++)
                    {
                        artListSortTypeToggles[i].interactable = true;
                    }
                }

                break;
        }
    }

    /// <summary>
    /// Keeps the front of the list and removes from the end until three or fewer materials remain;
    /// for example, a new texture plus four existing materials gives five, trimmed to three. An
    /// rcount of 3 or more returns the list untouched.
    /// </summary>
    List<Material> CutDownMaterials(List<Material> materials,int rcount)
    {
        if (materials.Count<=3 || rcount >= 3)
        {
            return materials;
        }
        materials.RemoveAt(materials.Count - 1);
        return CutDownMaterials(materials, rcount++);
    }
    
    /// <summary>
    /// Callback from ToolMgr.GetSpaceFilesData; always requests thumbnail downloads.
    /// </summary>
    private void GetSpaceFilesDataCallBack(SpaceFiles spaceFiles)
    {
        Debugger.Log("Get space file success");
        Debugger.Log("Count" + spaceFiles.data.Count);
        ServerSpaceDataRequester requester = new ServerSpaceDataRequester();
        DownloadSpaceFiles(spaceFiles, true);
    }

    /// <summary>
    /// For each server file not yet listed, builds a thumbnail cache path per file type, and loads
    /// the cached PNG or starts a thumbnail download that ends in CreateUIArtItem.
    /// </summary>
    public void DownloadSpaceFiles(SpaceFiles spaceFiles,bool isDownloadThumbnailFile)
    {
        if (spaceFiles.data.Count > 0)
        {
            Debugger.Log("totalDownloadFilesCount====spaceFiles.data"+ spaceFiles.data);
            List<FileData> serverFileDataList = spaceFiles.data;
            // The total counts every server entry, including ones already shown;
            // currDownloadFilesCount grows only when an item is actually created.
            totalDownloadFilesCount = serverFileDataList.Count;
            Debugger.Log("totalDownloadFilesCount===="+ totalDownloadFilesCount);
            currDownloadFilesCount = 0;
            for (int i = 0; i < serverFileDataList.Count; i++)
            {
                // Ids that already have an item are skipped, so reloading adds only new server
                // files.
                if (!art_Id_ItemsDict.ContainsKey(serverFileDataList[i].id))
                {
                    FileType fileType = FileType.None;
                    
                    // Thumbnails are cached per username under the temp download path; the
                    // directory is created on first use.
                    string rootPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
                    if (!Directory.Exists(rootPath))
                    {
                        Directory.CreateDirectory(rootPath);
                    }
                    
                    string path = "";
                    
                    // A fileType string other than the three handled here leaves path empty and
                    // fileType None; such an entry fails the cache check and is passed to the
                    // downloader with None.
                    switch (serverFileDataList[i].fileType)
                    {
                        case "Picture":
                    
                            fileType = FileType.Picture;
                            path = rootPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" +
                                   serverFileDataList[i].id + ".png";
                            break;
                        case "Video":
                            fileType = FileType.Video;
                            path = rootPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" +
                                   serverFileDataList[i].id + ".png";
                            break;
                        case "YoutubeVideo":
                            fileType = FileType.YoutubeVideo;
                            path = rootPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" +
                                   serverFileDataList[i].id + ".png";
                            break;
                    }

                    // With isDownloadThumbnailFile false no item is created for any file; only the
                    // toggles and sort at the end take effect.
                    if (isDownloadThumbnailFile)
                    {
                        // The price from Constant.productDict, when present, is copied onto the
                        // FileData before the item is built, so ArtItem receives it.
                        if (Constant.productDict.ContainsKey(serverFileDataList[i].id))
                        {
                            SpaceProduct product = Constant.productDict[serverFileDataList[i].id];

                            serverFileDataList[i].unitPrice = product.unitPrice + "";

                            Debugger.Log("DownloadSpaceFiles isDownloadThumbnailFile model.amountDollar.ToString():" +
                                         product.unitPrice);
                            Debugger.Log("DownloadSpaceFiles  spaceFiles.data[i]===productPrice==="+
                                    spaceFiles.data[i].unitPrice);
                        }
                
                        // The cache is read only when the path resolves inside rootPath and the
                        // file exists; otherwise the thumbnail is fetched from the server.
                        if (IsPathInsideFolder(rootPath, path) && System.IO.File.Exists(path))
                        {
                            byte[] bytes = System.IO.File.ReadAllBytes(path);
                            // The 100x100 size is only a placeholder; LoadImage resizes the
                            // texture to the decoded image.
                            Texture2D texture2D = new Texture2D(100, 100);
                            texture2D.LoadImage(bytes);
                            CreateUIArtItem(fileType, serverFileDataList[i], serverFileDataList[i].id, texture2D);
                        }
                        else
                        {
                            ToolMgr.Ins.DownloadSpaceFile(fileType, serverFileDataList[i], serverFileDataList[i].id,
                                isDownloadThumbnailFile, DownloadSpaceThumbnailCallBack);
                        }
                    }
                }
            }
        }
        
        // Runs right after the requests start, so items that are still downloading are placed
        // later by the per-item sort in IECreateUIArtItem.
        refreshObj.SetActive(false);
        if (artListSortTypeToggles.Length > 0)
        {
            for (int i = 0; i < artListSortTypeToggles.Length; i++)
            {
                artListSortTypeToggles[i].interactable = true;
            }
        }
        
        // Applies the saved order to the items that already exist.
        ArtListSort(LocalData.currArtListSortType);
    }

    /// <summary>
    /// Download completion from ToolMgr: decodes the bytes and hands them on like a cache hit.
    /// </summary>
    private void DownloadSpaceThumbnailCallBack(FileType fileType,FileData fileData,string id, byte[] bytes)
    {
        Texture2D texture2D = new Texture2D(100, 100);
        texture2D.LoadImage(bytes);
        CreateUIArtItem(fileType, fileData, id, texture2D);
    }

    /// <summary>
    /// The early ContainsKey check avoids starting a coroutine for an id that already has an item.
    /// </summary>
    public void CreateUIArtItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log("111111111111111");
        if (!art_Id_ItemsDict.ContainsKey(id))
        {
            StartCoroutine(IECreateUIArtItem(fileType, fileData, id, texture2D));
        }
    }

    /// <summary>
    /// Creates one server-file item: instantiates the prefab, wraps the texture in a sprite,
    /// configures it per file type, writes the thumbnail cache, registers it, and places it
    /// according to the current sort.
    /// </summary>
    IEnumerator IECreateUIArtItem(FileType fileType, FileData fileData, string id, Texture2D texture2D)
    {
        // The short delay spreads item creation over frames when many thumbnails are already
        // cached.
        yield return new WaitForSeconds(0.01f);
        GameObject artItemObj = null;
        string artAssetName = "ArtItem";
        var dict1 = AssetMgr.Ins.assetObjsDict;
        if (dict1.ContainsKey(artAssetName))
        {
            artItemObj = Instantiate(dict1[artAssetName] as GameObject);
            artItemObj.name = artAssetName;
        }
        else
        {
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(artAssetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(artAssetName, assetHandle.AssetObject);
            }

            artItemObj = Instantiate(assetHandle.AssetObject as GameObject);
            artItemObj.name = assetHandle.AssetObject.name;
        }

        // Assigning parent directly keeps world position, and scale is reset to one right after.
        artItemObj.transform.parent = this.transform;
        artItemObj.transform.localScale = Vector3.one;
        
        // Pivot at the centre, with the sprite covering the whole texture at its decoded size.
        Sprite itemSprite = Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height),
            new Vector2(0.5f, 0.5f));

        string itemName = "";
        string rootPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;
        if (!Directory.Exists(rootPath))
        {
            Directory.CreateDirectory(rootPath);
        }

        ArtType artType = ArtType.None;
        string fileRootPath = "";
        switch (fileType)
        {
            case FileType.Picture:
                itemName = "Picture";
                artType = ArtType.Painting;
                itemName += "-" + id;
                Debugger.Log("IECreateUIArtItem FileType.Picture !fileData.productPrice:" + fileData.unitPrice);
                Debugger.Log("ArtType.Painting fileData.fileName:=====" + fileData.fileName);
                Debugger.Log("ArtType.Painting fileData.Name:=====" + fileData.name);
                artItemObj.GetComponent<ArtItem>().SetArtInfo(itemSprite, itemName, artType, fileData, id);
                fileRootPath = rootPath + "/Picture thumbnail_" + GameStart.CurrentUserId + "_" +
                               id + ".png";
                break;
            case FileType.Video:
                itemName = "Video";
                artType = ArtType.Video;
                Debugger.Log("IECreateUIArtItem FileType.Video !fileData.Video:");
                itemName += "-" + id;
                Debugger.Log("ArtType.Video fileData.fileName:=====" + fileData.fileName);
                Debugger.Log("ArtType.Video fileData.Name:=====" + fileData.name);
                artItemObj.GetComponent<ArtItem>().SetVideoInfo(itemSprite, itemName, artType, fileData, id);
                fileRootPath = rootPath + "/Video thumbnail_" + GameStart.CurrentUserId + "_" +
                               id + ".png";
                break;
            case FileType.YoutubeVideo:
                itemName = "YoutubeVideo";
                artType = ArtType.YoutubeVideo;
                // YouTube items get no name string; SetYoutubeVideoInfo receives only the sprite,
                // type, data and id.
                artItemObj.GetComponent<ArtItem>().SetYoutubeVideoInfo(itemSprite, artType, fileData, id);
                fileRootPath = rootPath + "/Youtube video thumbnail_" + GameStart.CurrentUserId + "_" +
                               id + ".png";
                break;
        }
        
        // Writes the PNG only if it is not cached yet, so cache hits are never rewritten; a path
        // outside the folder skips caching.
        if (IsPathInsideFolder(rootPath, fileRootPath) && !System.IO.File.Exists(fileRootPath))
        {
            System.IO.File.WriteAllBytes(fileRootPath,texture2D.EncodeToPNG());
        }

        artItemsList.Add(artItemObj.GetComponent<ArtItem>());
        
        // When the count reaches the total from DownloadSpaceFiles, the sort toggles that
        // IECreateUIArtItems turned off are switched back on.
        currDownloadFilesCount++;

        if (currDownloadFilesCount >= totalDownloadFilesCount)
        {
            Debugger.Log("currDownloadFilesCount====" + currDownloadFilesCount);
            if (UIMgr.Ins.GetUI<UISetSpaceInfo>() != null)
            {
                UIMgr.Ins.GetUI<UISetSpaceInfo>().SetTogglesState(true);
            }
      
        }
        
        // Registered after the delay and the yields, so a second coroutine started for the same id
        // before this point would reach Add with the key present and throw.
        art_Id_ItemsDict.Add(id, artItemObj);
        // The file name comes first so name sorting orders by it, and the id suffix keeps equal
        // names unique.
        string itemNameId = fileData.fileName + "_" + id;
        art_Name_Id_ItemsDict.Add(itemNameId, artItemObj);
        //refresh UI
        ListSortType listSortType = LocalData.currArtListSortType;
        // Name sorts redo the whole ordering, as in ArtListSort; time sorts only place this new
        // item, at the end or at the front.
        switch (listSortType)
        {
            case ListSortType.Name_A_Z:
                if (art_Name_Id_ItemsDict.Count > 0)
                {
                    //all disable
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        keyValue.Value.SetActive(false);
                    }
                    
                    //list key
                    List<string> name_IdList = new List<string>();
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        string name_Id = keyValue.Key;
                        if (!name_IdList.Contains(name_Id))
                        {
                            name_IdList.Add(name_Id);
                        }
                    }

                    name_IdList.Sort();
                    if (name_IdList.Count > 0) //refresh UI
                    {
                        for (int i = 0; i < name_IdList.Count; i++) //sort      
                        {
                            if (art_Name_Id_ItemsDict.ContainsKey(name_IdList[i]))
                            {
                                GameObject artItem = art_Name_Id_ItemsDict[name_IdList[i]];
                              
                                artItem.SetActive(true);
                                artItem.transform.SetSiblingIndex(i);
                            }
                        }
                    }
                }

                break;
            case ListSortType.Name_Z_A:
                if (art_Name_Id_ItemsDict.Count > 0)
                {
                   
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        keyValue.Value.SetActive(false);
                    }

                    //list key
                    List<string> name_IdList = new List<string>();
                    foreach (KeyValuePair<string, GameObject> keyValue in art_Name_Id_ItemsDict)
                    {
                        string name_Id = keyValue.Key;
                        if (!name_IdList.Contains(name_Id))
                        {
                            name_IdList.Add(name_Id);
                        }
                    }

                    name_IdList.Sort();
                    name_IdList.Reverse();
                    if (name_IdList.Count > 0) //refresh UI
                    {
                        for (int i = 0; i < name_IdList.Count; i++) //sort      
                        {
                            if (art_Name_Id_ItemsDict.ContainsKey(name_IdList[i]))
                            {
                                GameObject artItem = art_Name_Id_ItemsDict[name_IdList[i]];
                            
                                artItem.SetActive(true);
                                artItem.transform.SetSiblingIndex(i);
                            }
                        }
                    }
                }

                break;
            case ListSortType.Time_Old_New:
                // New items go last under Old_New and first under New_Old, which matches the order
                // in which they arrive.
                artItemObj.transform.SetAsLastSibling();
                break;
            case ListSortType.Time_New_Old:
                artItemObj.transform.SetAsFirstSibling();
                break;
            case ListSortType.None:
                break;
        }

        if (addFileBtnTf != null)
        {
            // The button is put back to the front after every insert.
            addFileBtnTf.SetAsFirstSibling();
        }
    }
    
    /// <summary>
    /// Starts the sequential NFT image download for the given collection.
    /// </summary>
    public void CreateUIArtNFTPictItems(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        StartCoroutine(IEGetHttpArtNFTImg(calriNiaNFTCollection));
    }

    /// <summary>
    /// Downloads NFT images one at a time, skipping names already listed, and starts a separate
    /// coroutine to build each item once its bytes arrive.
    /// </summary>
    IEnumerator IEGetHttpArtNFTImg(CalriNiaNFTCollection calriNiaNFTCollection)
    {
        for (int i = 0; i < calriNiaNFTCollection.nfts.Count; i++)
        {
            if (art_Id_ItemsDict.ContainsKey(calriNiaNFTCollection.nfts[i].name))
            {
                continue;
            }

            Debugger.Log(i + "         image_url============" + calriNiaNFTCollection.nfts[i].image_url);
            Debugger.Log(i + "         OpenSeaNFTBuyUrl============" + calriNiaNFTCollection.nfts[i].OpenSeaNFTBuyUrl);
            string imageUrl = calriNiaNFTCollection.nfts[i].image_url;

            // The using block disposes the request after each NFT, whether or not it succeeded.
            using (UnityWebRequest uwr = UnityWebRequest.Get(imageUrl))
            {
                uwr.certificateHandler = new WebRequestCertHandle();
                uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
                uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
                uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
                uwr.SetRequestHeader("Access-Control-Allow-Headers",
                    "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
                uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
                uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
                // Each request carries a header whose value comes from CommonFunction.RSAEncrypt
                // over values in NetData.
                uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
                yield return uwr.SendWebRequest();
                try
                {
                    if (uwr.result != UnityWebRequest.Result.Success)
                    {
                        Debugger.Log(uwr.error);
                    }
                    else
                    {
                        byte[] bytesImg = uwr.downloadHandler.data;
                        // A failed download is only logged and that NFT is skipped; the loop
                        // continues with the next one.
                        StartCoroutine(IECreateUIArtNFTPictItem(bytesImg, calriNiaNFTCollection.nfts[i]));
                    }
                }
                catch (Exception e)
                {
                    Debugger.LogException(e);
                }
            }
        }

        // Reached after every request has finished, so the list is released even when some images
        // failed.
        refreshObj.SetActive(false);
        if (artListSortTypeToggles.Length > 0)
        {
            for (int i = 0; i < artListSortTypeToggles.Length; i++)
            {
                artListSortTypeToggles[i].interactable = true;
            }
        }
    }

    /// <summary>
    /// Builds one NFT item from raw image bytes; the NFT name is used as the key in both
    /// dictionaries, so two NFTs with the same name would collide on Add.
    /// </summary>
    IEnumerator IECreateUIArtNFTPictItem(byte[] bytesImg ,CalriNiaNFT  calriNiaNFT)
    {
        Texture2D calriNia_tex = new Texture2D(100, 100);
        calriNia_tex.LoadImage(bytesImg);
        Sprite calriNiaSprite = Sprite.Create(calriNia_tex,
            new Rect(0.0f, 0.0f, calriNia_tex.width, calriNia_tex.height), new Vector2(0.5f, 0.5f));
        
        
           string artItemName = "ArtItem";
            GameObject artItemObj = null;
            var dict1 = AssetMgr.Ins.assetObjsDict;
            if (dict1.ContainsKey(artItemName))
            {
                artItemObj = Instantiate(dict1[artItemName] as GameObject);
                artItemObj.name = artItemName;
            }
            else
            {
                var assetHandle = YooAssets.LoadAssetAsync<GameObject>(artItemName);
                yield return assetHandle;
                if (!AssetMgr.Ins.assetObjsDict.ContainsKey(artItemName))
                {
                    AssetMgr.Ins.assetObjsDict.Add(artItemName, assetHandle.AssetObject);
                }

                artItemObj = Instantiate(assetHandle.AssetObject as GameObject);
                artItemObj.name = assetHandle.AssetObject.name;
            }
            
            
            artItemObj.transform.SetParent(this.transform);
            artItemObj.transform.localScale = Vector3.one;
            // Passes the image URL and the buy URL so that the item can act on them.
            artItemObj.GetComponent<ArtItem>()
                .SetArtNFTPictInfo(calriNiaSprite, calriNiaNFT.name, ArtType.ArtNFTPict,calriNiaNFT.image_url,
                    calriNiaNFT.OpenSeaNFTBuyUrl,"");
            art_Id_ItemsDict.Add(calriNiaNFT.name, artItemObj);
            art_Name_Id_ItemsDict.Add(calriNiaNFT.name, artItemObj);
    }

    /// <summary>
    /// Entry for e-book and booth pages; skips ids that already have an item.
    /// </summary>
    public void CreateEBookUIObjectItem(FileData fileData, string id, Texture2D texture2D)
    {
        Debugger.Log(" CreateEBookUIObjectItem ObjectItem  !");
        if (!art_Id_ItemsDict.ContainsKey(id))
        {
            StartCoroutine(IECreateEBookUIObjectItem(fileData, id, texture2D));
        }
    }

    /// <summary>
    /// Like IECreateUIArtItem, but with the ArtEBook type and no thumbnail cache write or sort
    /// step; items keep the order in which their downloads finished.
    /// </summary>
    IEnumerator IECreateEBookUIObjectItem(FileData fileData, string id, Texture2D texture2D)
    {
        yield return new WaitForSeconds(0.01f);
        GameObject artItemObj = null;
        string pictAssetName = "ArtItem";
        var dict1 = AssetMgr.Ins.assetObjsDict;
        if (dict1.ContainsKey(pictAssetName))
        {
            artItemObj = Instantiate(dict1[pictAssetName] as GameObject);
            artItemObj.name = pictAssetName;
        }
        else
        {
            var assetHandle = YooAssets.LoadAssetAsync<GameObject>(pictAssetName);
            yield return assetHandle;
            if (!AssetMgr.Ins.assetObjsDict.ContainsKey(pictAssetName))
            {
                AssetMgr.Ins.assetObjsDict.Add(pictAssetName, assetHandle.AssetObject);
            }

            artItemObj = Instantiate(assetHandle.AssetObject as GameObject);
            artItemObj.name = assetHandle.AssetObject.name;
        }

        artItemObj.transform.parent = this.transform;
        artItemObj.transform.localScale = Vector3.one;

        Sprite itemSprite = Sprite.Create(texture2D, new Rect(0.0f, 0.0f, texture2D.width, texture2D.height),
            new Vector2(0.5f, 0.5f));

        string rootPath = ConstDef.DownloadTempFilePath + "/UploadedThumbnails/" + GameStart.username;

        if (!Directory.Exists(rootPath))
        {
            Directory.CreateDirectory(rootPath);
        }


        ArtType artType = ArtType.None;

        string itemName = "Picture";
        artType = ArtType.ArtEBook;
        itemName += "-" + id;
        Debugger.Log("IECreateUIArtItem FileType.Picture !fileData.productPrice:" + fileData.unitPrice);
           
        // The displayed name is the book name taken from FileData, not the "Picture-id" string
        // built above.
        artItemObj.GetComponent<ArtItem>().SetArtInfo(itemSprite, fileData.fileName, artType, fileData, id);
        string fileRootPath = rootPath + "/ArtEBook_" + GameStart.CurrentUserId + "_" +
                              id + ".png";

        artItemsList.Add(artItemObj.GetComponent<ArtItem>());
        art_Id_ItemsDict.Add(id, artItemObj);
        // The name key is the e-book name plus the page guid, so name sorting groups pages of the
        // same book.
        art_Name_Id_ItemsDict.Add(fileData.fileName + "_" + id, artItemObj);
    }
    
    /// <summary>
    /// Certificate check installed on ServicePointManager: a connection is accepted only when there
    /// are no SSL policy errors.
    /// </summary>
    bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return errors == SslPolicyErrors.None;
    }

    /// <summary>
    /// Tests whether path resolves inside folder after both are made absolute; for example,
    /// "/t/ab/x.png" is not inside "/t/a", because the base is compared as "/t/a/" with a trailing
    /// separator.
    /// </summary>
    private static bool IsPathInsideFolder(string folder, string path)
    {
        try
        {
            // Trimming existing separators and adding exactly one gives a single form whether or
            // not folder ended with a slash.
            string baseFull = Path.GetFullPath(folder)
                .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // Ordinal comparison, so the match is case-sensitive even on file systems that ignore
            // case.
            return full.StartsWith(baseFull, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            // Any exception from GetFullPath, such as invalid characters, counts as outside, which
            // turns off caching for that path.
            return false;
        }
    }

    /// <summary>
    /// Fetches the user's e-book list and, for each non-empty guid, calls getBookImages in cover
    /// mode.
    /// </summary>
    void getAllEooks()
    {
        try
        {
            // The user id and session id travel in the query string of a POST with an empty body.
            string serverUrl = GameStart.BaseURI + "/api/v1/game/ebook/userEBookInfo?" + "userId="
                               + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId;
            // Logs only the part before the first '&', so the session id does not reach the log.
            Debugger.Log("getAllEooks  serverUrl :" + serverUrl.Split('&')[0]);
            string requestJson = "";
            try
            {
                string str1 = serverUrl;
                // These ServicePointManager settings are process-wide and apply to every later
                // HttpWebRequest, not just this one.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                                                       SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(str1);
                webrequest.Method = "POST";
                webrequest.ContentType = "application/json";
                // GetResponse blocks until the server answers, so this call stalls the calling
                // frame.
                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
                String charSet = webresponse.ContentEncoding;
                // ContentEncoding reports a compression scheme such as gzip rather than a charset;
                // when it is empty, UTF-8 is used.
                if (charSet == null || charSet.Length < 1)
                {
                    charSet = "UTF-8";
                }
                requestJson = new StreamReader(webresponse.GetResponseStream(), Encoding.GetEncoding(charSet))
                    .ReadToEnd();
            }
            catch (Exception e)
            {
                Debugger.Log(" getBookImages error:ex!" + e);
            }

            Debugger.Log(" getAllEooks requestJson:" + requestJson);
            // If the request failed, requestJson is empty and parsing throws; the outer catch logs
            // it and no books are loaded.
            string data = JObject.Parse(requestJson)["data"].ToString();

            Debugger.Log(" getAllEBooks data:" + data);

            JArray tkdatas = JArray.Parse(data);

            if (tkdatas.Count > 0)
            {
                foreach (JToken t in tkdatas)
                {
                    JObject jsb = (JObject)t;
                    Debugger.Log("getAllEooks Ebook: " + jsb);
                    var guid = jsb["guid"].ToString();
                    Debugger.Log("getAllEooks guid: " + guid);
                    // Books without a guid are skipped.
                    if(!string.IsNullOrEmpty(guid)){
                      getBookImages(guid,false);
                    }
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("getAllEooks  error ! error:" + e);
        }
    }

    /// <summary>
    /// Fetches one book's pages. In booth mode every page is downloaded and counted in
    /// pendingPhotoDownloads; otherwise only the first page is downloaded as the book's cover.
    /// </summary>
    void getBookImages(string guid,bool isPhotoBooth)
    {
        try
        {
            string serverUrl = GameStart.BaseURI + "/api/v1/game/ebook/ebookInfo?" + "userId="
                               + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&guid=" +guid;
            Debugger.Log("getBookImages  serverUrl :" + serverUrl.Split('&')[0]);
            string requestJson = "";
            try
            {
                string str1 = serverUrl;
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls |
                                                       SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                ServicePointManager.ServerCertificateValidationCallback = CheckValidationResult;
                HttpWebRequest webrequest = (HttpWebRequest)WebRequest.Create(str1);
                webrequest.Method = "POST";
                webrequest.ContentType = "application/json";
                HttpWebResponse webresponse = (HttpWebResponse)webrequest.GetResponse();
                String charSet = webresponse.ContentEncoding;
                if (charSet == null || charSet.Length < 1)
                {
                    charSet = "UTF-8";
                }

                requestJson = new StreamReader(webresponse.GetResponseStream(), Encoding.GetEncoding(charSet))
                    .ReadToEnd();
            }
            catch (Exception e)
            {
                Debugger.Log(" getBookImages error:ex!" + e);
            }

            Debugger.Log(" getBookImages requestJson:" + requestJson);
            string data = JObject.Parse(requestJson)["data"].ToString();

            Debugger.Log(" getBookImages data:" + data);

            JArray tkdatas = JArray.Parse(data);

            if (tkdatas.Count > 0)
            {
                string shareAllUrl = "";
                string fileShareFullBooth = "";
                string shareBookName = "";
                // Only the first page sets fileShareFullBooth and shareBookName, so the cover and
                // book name come from page one.
                bool forBooth = true;
                foreach (JToken t in tkdatas)
                {
                    JObject jsb = (JObject)t;
                
                    Debugger.Log("getBookImages Ebook: " + jsb);

                    var pageUuid = jsb["pageUuid"].ToString();

                    Debugger.Log("getBookImages guid: " + guid);

                    // Builds the page list joined by bars; for pages A, B and C it ends as
                    // "A|B|C|" before the last bar is cut.
                    shareAllUrl = shareAllUrl + pageUuid + "|";
                    if (forBooth)
                    {
                        forBooth = false;
                      
                        fileShareFullBooth = pageUuid;
                      
                        shareBookName = jsb["pageName"].ToString();
                    }
                    
                    if (isPhotoBooth)
                    {
                        
                        pendingPhotoDownloads++;
                        // In booth mode each page download receives the list built so far, so page
                        // B gets "A|B|" rather than the full list.
                        StartCoroutine(downloadImage(pageUuid,shareBookName, shareAllUrl));
                    }
                }

                // Removes the trailing bar; this line is reached only when at least one page was
                // read, so the string is never empty here.
                shareAllUrl = shareAllUrl.Substring(0, shareAllUrl.Length - 1);
                
                if (!isPhotoBooth)
                {
                    // Cover mode: one download for the first page, carrying the full page list as
                    // its url.
                    StartCoroutine(downloadImage(fileShareFullBooth,shareBookName, shareAllUrl));
                }
            }
        }
        catch (Exception e)
        {
            Debugger.Log("appAfterPay  error ! error:" + e);
        }
    }

    /// <summary>
    /// Obtains one page image from the disk cache or by HTTP, records it as a booth texture when
    /// the selected object is a PhotoBooth, and always ends by creating an e-book item for it.
    /// </summary>
    IEnumerator downloadImage(string guid,string ebookName, string allFileFull)
    {
        // A failed download leaves this blank 100x100 texture, which is still turned into an item.
        Texture2D calriNia_tex = new Texture2D(100, 100);

        string rootPath = ConstDef.DownloadTempFilePath + "/UploadedPictures/" + GameStart.username;
        if (!Directory.Exists(rootPath))
        {
            Directory.CreateDirectory(rootPath);
        }

        // Page images are cached per user and page guid, in a different folder from the
        // thumbnails.
        string eBookPath = rootPath + "/EBook_" + GameStart.CurrentUserId + "_" + guid + ".png";
        // Computed once and used both for reading the cache and for writing it after a download.
        bool canCache = IsPathInsideFolder(rootPath, eBookPath);

        if (canCache && System.IO.File.Exists(eBookPath))
        {
            byte[] bytes = System.IO.File.ReadAllBytes(eBookPath);
            Texture2D texture2D = new Texture2D(100, 100);
            texture2D.LoadImage(bytes);
            calriNia_tex = texture2D;

        }
        else
        {
            string postUrl = "https://www.artspace.example/api/v1/game/ebook/download?" + "userId="
                + GameStart.CurrentUserId + "&sessionId=" + GameStart.SessionId + "&pageUuid=" +guid;
            Debugger.Log("<color=red>eBookDatasTempList postUrl============:" + postUrl.Split('&')[0] + "++++++++++++++</color>");

            var uwr = UnityWebRequest.Get(postUrl);
            uwr.certificateHandler = new WebRequestCertHandle();
            uwr.SetRequestHeader("Access-Control-Allow-Methods", "POST, GET, OPTIONS, DELETE");
            uwr.SetRequestHeader("Access-Control-Max-Age", "3600");
            uwr.SetRequestHeader("Access-Control-Allow-Origin", "*");
            uwr.SetRequestHeader("Access-Control-Allow-Headers",
                "Accept, X-Access-Token, X-Application-Name, X-Request-Sent-Time,x-requested-with,Content-Type,X-Custom-Header");
            uwr.SetRequestHeader("Access-Control-Allow-Credentials", "true");
            uwr.SetRequestHeader("Access-Control-Expose-Headers", "*");
            uwr.SetRequestHeader("content-type", "application/json");
            uwr.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey,NetData.rsaKeyValue));
            // Turns off the Expect: 100-continue handshake for this request.
            uwr.useHttpContinue = false;
            yield return uwr.SendWebRequest();
            try
            {
                if (uwr.result != UnityWebRequest.Result.Success)
                {
                    Debugger.Log(uwr.error);
                }
                else
                {

                    byte[] results = uwr.downloadHandler.data;

                    Texture2D texture = new Texture2D(100, 100);
                    texture.LoadImage(results);

                    calriNia_tex = texture;
                    var path = rootPath + "/EBook_" + GameStart.CurrentUserId + "_" + guid + ".png";
                    // Only the first successful download of a page is written; later ones find the
                    // file and skip the write.
                    if (canCache && !File.Exists(path))
                    {
                        System.IO.File.WriteAllBytes(path, texture.EncodeToPNG());
                    }
                }
            }
            catch (Exception e)
            {
                Debugger.LogException(e);
            }

            // Disposed by hand here because this request is not in a using block.
            uwr.Dispose();

            uwr = null;
        }

        // The texture name is set to the guid, which is the key listTexture uses for duplicates.
        calriNia_tex.name = guid;

        // currSelectedObj is read even in e-book mode, so a selected object is required when this
        // coroutine resumes.
        ObjectCtrl objectCtrl = LocalData.currSelectedObj.GetComponent<ObjectCtrl>();
        if (objectCtrl != null && objectCtrl.objectType==ObjectType.PhotoBooth)
        {
            // Adds each page texture to the booth only once; a repeated guid neither sets
            // isNewValueAdded nor adds to photoAllUrl.
            if (!listTexture.Exists(te=>te.name== guid))
            {
                isNewValueAdded = true;
               
                listTexture.Add(calriNia_tex);
          
                photoAllUrl = photoAllUrl  + guid+ "|";
            }
          
        }
      
        // Decremented on every path, including failures and e-book mode, so the PhotoBooth wait
        // always moves forward.
        pendingPhotoDownloads--;
        FileData fileData = new FileData();
        fileData.url = allFileFull;
        fileData.id = guid;
        // Marks the item as an e-book page; url carries the bar-joined page list passed in by
        // getBookImages.
        fileData.fileType = "EBook";
        fileData.fileName = ebookName;
  
        // Uses the page guid as the item id, so a page already listed is not added a second time.
        CreateEBookUIObjectItem(fileData, fileData.id, calriNia_tex);
    }
}
