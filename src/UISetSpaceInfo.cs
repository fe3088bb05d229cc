/*
 * Property window for a selected space object, with one panel per category (art, object, spot
 * light, point light, AI role) chosen by matching GameObject names in objectPars. Open takes an
 * ObjectType and the object, hands the object to the matching info component, and then shows the
 * panel for the category. When the object has an ArtCtrl, the category becomes Art. Art-type
 * toggles show artContents with the same index and make it the ScrollRect content. Close hides
 * every panel.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;
using YooAsset;

public class UISetSpaceInfo : UIBase
{
    public Button btnClose;
    public GameObject[] objectPars;
    public ScrollRect scrollRect;

    public Toggle[] artTypeToggles;
    public Toggle[] artListSortTypeToggles;
    /// <summary>
    /// Indexed in step with artTypeToggles, so toggle i controls artContents[i]. The array must be
    /// at least as long as the toggle array.
    /// </summary>
    public ArtContent[] artContents;

    public ArtContent uIArtPictContent;

    public ArtContent uIArtVideoContent;

    public ArtContent uIYoutubeVideoContent;

    public ObjectInfo objectInfo;
    public ObjectInfo AIRoleInfo;


    public SpotLightInfo spotLightInfo;

    public PointLightInfo pointLightInfo;

    public ArtContent eBookListContent;

    public ArtContent PhotoBoothContent;
    private GameObject currSelectedObj;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });

        // Fills the three named art panels by art type. If two entries share a type, the later one
        // wins.
        for (int i = 0; i < artContents.Length; i++)
        {
            if (artContents[i].artType == ArtType.Painting)
            {
                uIArtPictContent = artContents[i];
            }
            else if (artContents[i].artType == ArtType.Video)
            {
                uIArtVideoContent = artContents[i];
            }
            else if (artContents[i].artType == ArtType.YoutubeVideo)
            {
                uIYoutubeVideoContent = artContents[i];
            }
        }

        for (int i = 0; i < artTypeToggles.Length; i++)
        {
            int temp = i;
            // Two listeners per toggle: the first shows or hides its content on every change. The
            // second only plays the click sound and swaps the scroll content when the toggle turns
            // on.
            artTypeToggles[i].onValueChanged.AddListener(isOn => artContents[temp].gameObject.SetActive(isOn));
            artTypeToggles[i].onValueChanged.AddListener((isOn) =>
            {
                if (isOn && artTypeToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio();
                    scrollRect.content = artContents[temp].GetComponent<RectTransform>();
                }
            });
        }
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        // args[0] must be a boxed ObjectType and args[1] the selected GameObject. A different type
        // in args[0] makes the cast throw.
        UpdateCurrSelectedObj((ObjectType)args[0], args[1] as GameObject);
    }

    public override void Close()
    {
        base.Close();

        if (objectPars.Length != 0)
        {
            for (int i = 0; i < objectPars.Length; i++)
            {
                objectPars[i].SetActive(false);
            }
        }
    }

    public void UpdateCurrSelectedObj(ObjectType objectType, GameObject currSelectedObj)
    {
        this.currSelectedObj = currSelectedObj;
        // currSelectedObj must not be null, because GetComponent is called on it straight away.
        ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();
        ArtCtrl artCtrl = currSelectedObj.GetComponent<ArtCtrl>();
        Debugger.Log("UISetSpaceInfo  Open======" + currSelectedObj.name);
        if (objectCtrl != null)
        {
            if (objectType == ObjectType.SpotLight)
            {
                spotLightInfo.SetCurrSelectedObj(currSelectedObj);

            }

            if (objectType == ObjectType.PointLight)
            {
                pointLightInfo.SetCurrSelectedObj(currSelectedObj);
            }

            // This category goes to objectInfo only in the "PlayerMaps" or "EditorSpace" scenes.
            // In any other scene no info component gets the object.
            if (objectType == ObjectType.Picture
                || objectType == ObjectType.ObjNFTPict
                || objectType == ObjectType.Stuff
                || objectType == ObjectType.Furniture
                || objectType == ObjectType.AssetBundle
                || objectType == ObjectType.Chair
                || objectType == ObjectType.CustomImg
                || objectType == ObjectType.ZoomVideoMeeting
                || objectType == ObjectType.EBook
                || objectType == ObjectType.ThreeDLibrary
                || objectType == ObjectType.PhotoBooth)
            {
                string currSceneName = SceneMgr.Ins.GetCurrSceneName();

                if (currSceneName == "PlayerMaps")
                {
                    objectInfo.SetCurrSelectedObj(currSelectedObj);
                }

                if (currSceneName == "EditorSpace")
                {
                    objectInfo.SetCurrSelectedObj(currSelectedObj);
                }
            }


            if (objectType == ObjectType.AIManager)
            {
                string currSceneName = SceneMgr.Ins.GetCurrSceneName();

                if (currSceneName == "PlayerMaps")
                {
                    // In "PlayerMaps", the AI role panel takes the object only when it has no
                    // owner or its owner is the current user. In "EditorSpace" it always takes it.
                    if (string.IsNullOrEmpty(objectCtrl.userID) || objectCtrl.userID.Equals(GameStart.CurrentUserId))
                    {
                        AIRoleInfo.SetCurrSelectedObj(currSelectedObj);
                    }
                }

                if (currSceneName == "EditorSpace")
                {
                    AIRoleInfo.SetCurrSelectedObj(currSelectedObj);
                }
            }
        }

        if (artCtrl != null)
        {
            // Having an ArtCtrl overrides the passed type, so SetCurrObjectWin below picks
            // "ArtInfo". A disabled ArtCtrl is also switched on here.
            objectType = ObjectType.Art;
            if (!artCtrl.enabled)
            {
                artCtrl.enabled = true;
            }
        }

        if (artCtrl != null && artCtrl.enabled && objectCtrl != null && objectCtrl.enabled)
        {
            GameObject uiAvatarObj = null;

            if (uiAvatarObj == null)
            {
                // A fresh copy of the "UISetSpaceInfo" asset is loaded synchronously and put under
                // the Main2D layer root, then moved to x = 550 while keeping its own y.
                AssetHandle assetHandle = YooAssets.LoadAssetSync<GameObject>("UISetSpaceInfo");
                uiAvatarObj = Instantiate(assetHandle.AssetObject as GameObject);
                uiAvatarObj.name = assetHandle.AssetObject.name;

                Transform parent = SingletonMono<UIMgr>.Ins.GetLayerRoot(UILayer.Main2D);
                ToolThis.SetParentReset(uiAvatarObj.transform, parent);

                RectTransform rect2D = uiAvatarObj.GetComponent<RectTransform>();
                Vector2 pos2D = new Vector2(550, rect2D.anchoredPosition.y);
                rect2D.anchoredPosition = pos2D;
            }
            else
            {
                uiAvatarObj.SetActive(true);
            }

            ObjectInfo[] objectInfos = uiAvatarObj.GetComponentsInChildren<ObjectInfo>(true);
            if (objectInfos != null && objectInfos.Length > 0)
            {
                foreach (ObjectInfo item in objectInfos)
                {
                    // The name comparison ignores case. Only a child named "objectinfo" is shown
                    // and given the object, and every other ObjectInfo in the copy is hidden.
                    if (item.name.ToLower() == "objectinfo")
                    {
                        item.gameObject.SetActive(true);
                        item.SwitchButtonGroup(currSelectedObj);
                    }
                    else
                    {
                        item.gameObject.SetActive(false);
                    }
                }
            }
        }

        // The type goes through its string form and is parsed back in SetCurrObjectWin.
        SetCurrObjectWin(objectType.ToString());
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        if (currSelectedObj == null)
        {
            return;
        }

        // Chooses panels from the stored selection when the window becomes active. Nothing changes
        // when no object has been stored yet.
        string objectParName;
        ObjectCtrl objectCtrl = currSelectedObj.GetComponent<ObjectCtrl>();

        if (objectCtrl == null)
        {
            objectParName = "ArtInfo";

            if (objectPars.Length != 0)
            {
                for (int i = 0; i < objectPars.Length; i++)
                {
                    if (objectPars[i].name == objectParName)
                    {
                        objectPars[i].SetActive(true);
                    }
                    else
                    {
                        objectPars[i].SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Zoom meeting objects leave the panels as they were.
            if (objectCtrl.objectType == ObjectType.ZoomVideoMeeting)
            {
                return;
            }


            objectParName = "ObjectInfo";
            if (objectPars.Length != 0)
            {
                for (int i = 0; i < objectPars.Length; i++)
                {
                    if (objectPars[i].name == objectParName)
                    {
                        objectPars[i].SetActive(true);
                    }
                    else
                    {
                        objectPars[i].SetActive(false);
                    }
                }
            }

            // Each pass turns on its named panel and turns off all the others, so the panel state
            // left by this method is the one from the last pass that runs.
            objectParName = "SpotLightInfo";
            if (objectPars.Length != 0)
            {
                for (int i = 0; i < objectPars.Length; i++)
                {
                    if (objectPars[i].name == objectParName)
                    {
                        objectPars[i].SetActive(true);
                    }
                    else
                    {
                        objectPars[i].SetActive(false);
                    }
                }

                objectParName = "AIRoleInfo";
                if (objectPars.Length != 0)
                {
                    for (int i = 0; i < objectPars.Length; i++)
                    {
                        if (objectPars[i].name == objectParName)
                        {
                            objectPars[i].SetActive(true);
                        }
                        else
                        {
                            objectPars[i].SetActive(false);
                        }
                    }
                }
            }
        }
    }

    public void SetCurrObjectWin(string objectTypeStr)
    {
        string objParName = "";
        // Enum.Parse throws if the string is not an ObjectType name. This is why callers pass a
        // ToString of an enum value.
        ObjectType objectType = (ObjectType)System.Enum.Parse(typeof(ObjectType), objectTypeStr.ToString());

        // For example, Video maps to "ArtInfo", Chair to "ObjectInfo" and PointLight to
        // "PointLightInfo". A type in none of these lists keeps the empty name, which hides every
        // panel whose name is not empty.
        if (objectType == ObjectType.Art
            || objectType == ObjectType.ArtNFTPict
            || objectType == ObjectType.Painting
            || objectType == ObjectType.Video
            || objectType == ObjectType.YoutubeVideo
            || objectType == ObjectType.ArtEBook)
        {
            objParName = "ArtInfo";
        }
        else if (objectType == ObjectType.Picture
            || objectType == ObjectType.ObjNFTPict
            || objectType == ObjectType.Stuff
            || objectType == ObjectType.Furniture
            || objectType == ObjectType.AssetBundle
            || objectType == ObjectType.Chair
            || objectType == ObjectType.CustomImg
            || objectType == ObjectType.ThreeDLibrary
            || objectType == ObjectType.PhotoBooth)
        {
            objParName = "ObjectInfo";
        }
        else if (objectType == ObjectType.SpotLight)
        {
            objParName = "SpotLightInfo";
        }
        else if (objectType == ObjectType.PointLight)
        {
            objParName = "PointLightInfo";
        }

        // These checks come after the else-if chain and set the name on their own. AIManager,
        // ZoomVideoMeeting and EBook each get a panel even though the chain above does not list
        // them.
        if (objectType == ObjectType.AIManager)
        {
            objParName = "AIRoleInfo";
        }

        if (objectType == ObjectType.ZoomVideoMeeting)
        {
            objParName = "ObjectInfo";
        }

        if (objectType == ObjectType.EBook)
        {
            objParName = "ObjectInfo";
        }

        ActiveCurrObjParByName(objectType, objParName);
    }

    /// <summary>
    /// Name matching is exact and case-sensitive. At most the panels named objParName stay active,
    /// and all the others are deactivated.
    /// </summary>
    private void ActiveCurrObjParByName(ObjectType objectType, string objParName)
    {
        if (objectPars.Length != 0)
        {
            for (int i = 0; i < objectPars.Length; i++)
            {
                if (objectPars[i].name == objParName)
                {
                    objectPars[i].SetActive(true);
                }
                else
                {
                    objectPars[i].SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Uses the first art content with art type ArtNFTPict and fills it from the collection, but
    /// only while that object is active.
    /// </summary>
    public void UpdateArtNFTPictItems(MyLandNFTCollection myLandNFTCollection)
    {
        GameObject artNFTPictObj = null;
        if (artContents.Length != 0)
        {
            for (int i = 0; i < artContents.Length; i++)
            {
                if (artContents[i].artType == ArtType.ArtNFTPict)
                {
                    artNFTPictObj = artContents[i].gameObject;
                    break;
                }
            }

            if (artNFTPictObj.gameObject.activeSelf)
            {
                artNFTPictObj.GetComponent<ArtContent>().CreateUIArtNFTPictItems(myLandNFTCollection);
            }
        }
    }

    public void SetTogglesState(bool isActive)
    {
    }

    /// <summary>
    /// Hides the toggles whose names do not contain "PhotoBooth". The loop stops one short of the
    /// end, so the last toggle in the array keeps its state.
    /// </summary>
    public void SetArtTypeToggleDisplay()
    {
        for (int i = 0; i < artTypeToggles.Length - 1; i++)
        {
            if (!artTypeToggles[i].name.Contains("PhotoBooth"))
            {
                artTypeToggles[i].gameObject.SetActive(false);
            }
        }
    }
}
