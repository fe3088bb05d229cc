using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main HUD of the map scenes: the buttons that open the space and object panels, the drone
/// camera controls, the look-at-space control, the height readout and the key count.
/// </summary>
public class UIMain : UIBase
{
    // Buttons that open the panel they name
    public Button btnSearchSpace;
    public Button btnSpaces;
    public Button btnSetBrandName;
    public Button btnAddCustomImg;
    public Button btnSaveCustomImg;
    public Button btnSelectVehicle;
    public Button btnSelectCar;

    // Buttons shown by the code when the current space or mode allows them
    public Button btnCreateNewSpace;
    public Button btnSpaceAdministrators;
    public Button btnBuyProduct;
    public Button btnAITalk;
    public Button btnZoomMeeting;

    // Camera controls
    public Button btnShowOrHidePlayer;
    public Button btnDroneOverlook;
    public Slider sliderDroneCamHeight;
    public GameObject camLookAtSpacePosObj;

    public GameObject likeAndViewsPar;
    public GameObject tipsObj;
    public GameObject donationObj;
    public GameObject rouletteObj;
    public GameObject heightLineObj;
    public GameObject addImgFuncUIObj;

    public Text txtPlayerHeight;
    public Text txtKeysNum;

    // A window's flag is true while that window may be opened again (its panel sets it on close).
    public bool isOpenSelectVehicleWin = true;
    public bool isOpenSelectCarWin = true;
    public bool isOpenAddCustomImgWin = true;
    public bool isOpenPlayDanceAnimWin = true;

    // True while the local player is hidden so the selected space can be seen unobstructed.
    public bool isShowPlayer;

    // The drone camera rises by up to this many meters as the height slider goes from 0 to 1.
    private const float droneCamHeightRange = 30f;

    protected override void Awake()
    {
        base.Awake();

        foreach (var (btn, type) in new[] { (btnSearchSpace, UIType.UISearchSpace), (btnSpaces, UIType.UIMySpaces),
            (btnSetBrandName, UIType.UISetBrandName), (btnAddCustomImg, UIType.UIAddCustomImg), (btnSaveCustomImg, UIType.UISaveCustomImg) })
        {
            btn.onClick.AddListener(() => { AudioMgr.Ins.PlayClickAudio("Click"); UIMgr.Ins.Open2DUI(type, OpenArgs(type)); });
        }

        // The vehicle and car pickers open while their flag allows it; the panel sets the flag back when it closes.
        btnSelectVehicle.onClick.AddListener(() => { if (isOpenSelectVehicleWin) { isOpenSelectVehicleWin = false; UIMgr.Ins.Open2DUI(UIType.UISelectVehicle); } });
        btnSelectCar.onClick.AddListener(() => { if (isOpenSelectCarWin) { isOpenSelectCarWin = false; UIMgr.Ins.Open2DUI(UIType.UISelectCar); } });

        btnShowOrHidePlayer.onClick.AddListener(OnShowOrHidePlayer);
        btnDroneOverlook.onClick.AddListener(OnDroneOverlook);
        sliderDroneCamHeight.onValueChanged.AddListener(OnDroneCamHeight);

        // The look-at control is driven by its own component.
        ToolThis.GetOrAddCom<CamLookAtSpacePos>(camLookAtSpacePosObj);

        // These only appear when the code shows them for a space, a mode or a selection.
        foreach (GameObject go in new[] { btnSpaceAdministrators.gameObject, btnAddCustomImg.gameObject, btnSaveCustomImg.gameObject,
            btnBuyProduct.gameObject, btnAITalk.gameObject, btnZoomMeeting.gameObject, tipsObj, donationObj, rouletteObj,
            btnShowOrHidePlayer.gameObject, camLookAtSpacePosObj, addImgFuncUIObj })
        {
            go.SetActive(false);
        }
    }

    /// <summary>
    /// The name tag panel opens on the saved tag (name, size, colour hex without '#'), read as the
    /// player's DelaySetBrandName reads it; the other panels take no arguments.
    /// </summary>
    private static object[] OpenArgs(UIType type)
    {
        if (type != UIType.UISetBrandName)
        {
            return null;
        }
        return new object[] { PlayerPrefs.GetString(LocalData.currBrandNamePre, ""), PlayerPrefs.GetString(LocalData.currBrandNameSizePre, "1"),
            PlayerPrefs.GetString(LocalData.currBrandNameColorHtmlPre, "A80000") };
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The key label is read back as a number when a chest is opened.
        txtKeysNum.text = NetData.keysData.keysNumber.ToString();
    }

    /// <summary>Shows the local player's height above the ground, already formatted.</summary>
    public void UpdatePlayerHeight(string height)
    {
        txtPlayerHeight.text = height;
    }

    /// <summary>
    /// Hides the local player (marker shown) or brings it back (marker hidden).
    /// </summary>
    private void OnShowOrHidePlayer()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        isShowPlayer = !isShowPlayer;
        if (btnShowOrHidePlayer.transform.childCount > 1)
        {
            btnShowOrHidePlayer.transform.GetChild(1).localScale = isShowPlayer ? Vector3.one : Vector3.zero;
        }
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        if (player == null)
        {
            return;
        }
        foreach (Renderer r in player.GetComponentsInChildren<Renderer>(true))
        {
            r.enabled = !isShowPlayer;
        }
    }

    /// <summary>
    /// Switches the main camera between following the drone and looking straight down on it.
    /// Child 1's image shows while the overlook is off.
    /// </summary>
    private void OnDroneOverlook()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (Camera.main == null)
        {
            return;
        }
        CamDroneOverlook overlook = ToolThis.GetOrAddCom<CamDroneOverlook>(Camera.main.gameObject);
        overlook.enabled = !overlook.enabled;
        if (btnDroneOverlook.transform.childCount > 1)
        {
            Image img = btnDroneOverlook.transform.GetChild(1).GetComponent<Image>();
            if (img != null)
            {
                img.enabled = !overlook.enabled;
            }
        }
    }

    /// <summary>Raises the drone follow camera; the slider runs from 0 to 1.</summary>
    private void OnDroneCamHeight(float value)
    {
        if (Camera.main == null)
        {
            return;
        }
        DroneCamera droneCamera = Camera.main.GetComponent<DroneCamera>();
        if (droneCamera != null)
        {
            droneCamera.yScrollValue = value * droneCamHeightRange;
        }
    }
}
