/*
 * Lets the user pick objects through type tabs and 3D-library tabs, and each tab swaps which
 * content the one shared ScrollRect shows. Awake wires the close button, caches the Picture
 * content and hooks both toggle sets. OnEnable enables or disables the last two type tabs
 * according to the current scene name. The refresh and page buttons forward to whatever
 * ThreeDLibraryContent is stored in currThreeDLibraryContent at click time. Open can lock listed
 * tabs and hide listed pages when its first argument is true.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIObjectModule : UIBase
{
    public Button btnClose;
    public ScrollRect scrollRect;
    public Toggle[] objectTypeToggles;
    public GameObject[] objectContentObjs;

    public Toggle[] threeDLibraryToggles;
    public GameObject[] threeDLibraryContentObjs;

    public ObjectContent uIObjectPictContent;
    public ObjectContent eBookListContent;
    public BaseMapsContent baseMapsContent;
    public GameObject refeshPanelObj;
    public GameObject flipPageObj = null;
    public Button btnRefresh;
    public Text textPageIndex;
    public Button btnLastPage;
    public Button btnNextPage;
    public GameObject refreshObj;

    public ThreeDLibraryContent currThreeDLibraryContent;

    [SerializeField]
    private GameObject[] needHideToggle;
    [SerializeField]
    private GameObject[] needHideContentPage;


    protected override void Awake()
    {
        base.Awake();

        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            // GetUI is checked for null first because an editor space UI may not exist; only when
            // it does is its isOpenAddObjectWin flag raised before this panel closes.
            if (SingletonMono<UIMgr>.Ins.GetUI<UIEditorSpace>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIEditorSpace>().isOpenAddObjectWin = true;
            }

            Close();
        });

        // Keeps the first content whose ObjectContent is of Picture type; every element needs an
        // ObjectContent component for the type check to work.
        for (int i = 0; i < objectContentObjs.Length; i++)
        {
            if (objectContentObjs[i].GetComponent<ObjectContent>().objectType == ObjectType.Picture)
            {
                uIObjectPictContent = objectContentObjs[i].GetComponent<ObjectContent>();
                break;
            }
        }

        // Tab i shows objectContentObjs[i], so these two arrays must line up by index; the sound
        // and content swap run only for the toggle turning on, not the one turning off.
        for (int i = 0; i < objectTypeToggles.Length; i++)
        {
            // Copies the index so each closure keeps its own tab number.
            int temp = i;
            objectTypeToggles[i].onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn)
                {
                    if (objectTypeToggles[temp].isOn)
                    { 
                        AudioMgr.Ins.PlayClickAudio("Click", false);
                        scrollRect.content = objectContentObjs[temp].GetComponent<RectTransform>();
                    }
                }
            });
        }

        // Same pattern for the 3D-library tabs, which index into threeDLibraryContentObjs instead.
        for (int i = 0; i < threeDLibraryToggles.Length; i++)
        {
            int temp = i;
            threeDLibraryToggles[i].onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn)
                {
                    if (threeDLibraryToggles[temp].isOn)
                    {
                        AudioMgr.Ins.PlayClickAudio("Click", false);
                        scrollRect.content = threeDLibraryContentObjs[temp].GetComponent<RectTransform>();
                    }
                }
            });
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The last two type tabs are addressed from the end, so at least two toggles are required.
        // In PlayerMaps or PlayerMapsMapBox the last tab is enabled and the second-to-last
        // disabled; in EditorSpace it is the reverse.
        string sceneName = SceneMgr.Ins.GetCurrSceneName();
        if (sceneName == "PlayerMaps" || sceneName == "PlayerMapsMapBox")
        {
            objectTypeToggles[objectTypeToggles.Length - 1].interactable = true;
            var toggle = objectTypeToggles[objectTypeToggles.Length - 2];
            // If the tab about to be disabled is selected, selection moves to tab 0 first, so tab
            // 0's listener repoints the scroll view before the old tab becomes unusable.
            if (toggle.isOn)
            {
                SetToggleActiveByIndex(0);
            }
            toggle.interactable = false;
        }
        if (sceneName == "EditorSpace")
        {
            var toggle = objectTypeToggles[objectTypeToggles.Length - 1];
            if (toggle.isOn)
            {
                SetToggleActiveByIndex(0);
            }
            toggle.interactable = false;
            objectTypeToggles[objectTypeToggles.Length - 2].interactable = true;
        }
    }

    /// <summary>
    /// Removing all listeners before adding keeps exactly one handler per button however often this
    /// is called; each handler reads currThreeDLibraryContent when clicked, so the most recently
    /// stored content gets refresh, previous page and next page.
    /// </summary>
    public void ReAddThreeDLibraryBtnsListener()
    {
        btnRefresh.onClick.RemoveAllListeners();
        btnRefresh.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (currThreeDLibraryContent != null)
            {
                currThreeDLibraryContent.RefreshCurrPage3DLibraryData();
            }
                
        });

        btnLastPage.onClick.RemoveAllListeners();
        btnLastPage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (currThreeDLibraryContent != null)
            {
                currThreeDLibraryContent.UpdateLastPage3DLibraryData();
            }
        });

        btnNextPage.onClick.RemoveAllListeners();    
        btnNextPage.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click", false);
            if (currThreeDLibraryContent != null)
            {
                currThreeDLibraryContent.UpdateNextPage3DLibraryData();
            }
        });
    }

    /// <summary>
    /// Forwards the collection to the first content of ObjNFTPict type, and only when that object
    /// is active; an empty array skips everything.
    /// </summary>
    public void UpdateObjectNFTPictItems(MyLandNFTCollection myLandNFTCollection)
    {
        GameObject nftPictItemContent = null;
        if (objectContentObjs.Length != 0)
        {
            for (int i = 0; i < objectContentObjs.Length; i++)
            {
                if (objectContentObjs[i].GetComponent<ObjectContent>().objectType == ObjectType.ObjNFTPict)
                {
                    nftPictItemContent = objectContentObjs[i].gameObject;
                    break;
                }
            }
            if (nftPictItemContent.gameObject.activeSelf)
            {
                nftPictItemContent.GetComponent<ObjectContent>().CreateUIObjectNFTPictItems(myLandNFTCollection);
            }
        }
    }

    /// <summary>
    /// Turns the toggle at index on and all others off; setting isOn fires onValueChanged when the
    /// value changes, so the chosen tab's listener also repoints the scroll view.
    /// </summary>
    public void SetToggleActiveByIndex(int index)
    {
        if (objectTypeToggles.Length != 0)
        {
            for (int i = 0; i < objectTypeToggles.Length; i++)
            {
                if (i == index)
                {
                    objectTypeToggles[i].isOn = true;
                }
                else
                {
                    objectTypeToggles[i].isOn = false;
                }
            }
        }
    }

    public void SetScrollRectContent(RectTransform content)
    {
        scrollRect.content = content;
    }

    public void SetTogglesState(bool isActive)
    {
    }

    public override void Open(params object[] args)
    {
        // args[0] is cast to bool. When true, every needHideToggle entry (each needs a Toggle
        // component) becomes non-interactable and every needHideContentPage object is deactivated;
        // otherwise the toggles are made interactable again, but hidden pages are not reactivated
        // here.
        if (args != null && (bool)args[0])
        {
            for (int i = 0; i < needHideToggle.Length; i++)
            {
                needHideToggle[i].GetComponent<Toggle>().interactable = false;
            }

            for (int i = 0; i < needHideContentPage.Length; i++)
            {
                needHideContentPage[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < needHideToggle.Length; i++)
            {
                needHideToggle[i].GetComponent<Toggle>().interactable = true;
            }
        }

        // The base open runs only after the tab states are set.
        base.Open(args);
    }
}
