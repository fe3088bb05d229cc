/*
 * A toolbar for editing a space. Awake wires its buttons and toggles, and most of them open or
 * close a named UI and store the matching LocalData flag. OnEnable then restores the toggle states
 * from LocalData, shows the space URL button only when the re-edited space has a URL, and picks
 * the screen button sprite. When double click is allowed, Update restarts a short input check on
 * each left click and focuses the UIMgr input field whose name matches the selected object. The
 * space config panel blocks control while open, and its normal and party tabs swap panels.
 */
using MetaMask.Transports.Unity.UI;
using MS;
using MS.Meta;
using MS.Meta.Controller;
using MS.Meta.Model;
using MS.Net;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIEditorSpace : UIBase
{
    [HideInInspector]
    public bool isOpenAddObjectWin = true;
    public Toggle toggleMusic;
    public Toggle toggleVoiceConference;
    public Toggle toggleRadioStation;
    public Button btnLeaveEditedSpace;
    public Button btnAddObject;
    public Button btnSave;
    public Button btnSetScreen;
    public Sprite spriteReduceScreen;
    public Sprite spriteFullScreen;
    public Transform pictDescripAndUrlPar;
    private InputField currInputField;
    public Toggle toggleDonation;
    public Toggle toggleTips;
    public Toggle toggleTicket;
    public Toggle toggleRoulette;
    public GameObject ZonePrefab;
    public Button btnSpaceUrl;
    /// <summary>
    /// Taken from the re-edited space data and passed to UISpaceUrl when its button is clicked. It
    /// is empty when there is no such data.
    /// </summary>
    string spaceSeoUrl;

    [Space(100f)]
    public Button spaceConfigBtn;
    public Button closeConfigBtn;
    public Button normalBtn;
    public Button partyBtn;
    public GameObject spaceConfigPanel;
    public GameObject normalPanel;
    public GameObject partyPanel;

    [Space(30f)]
    public Toggle repeateSpawn_Normal;
    public InputField repeateSpawnTime_Normal;
    public InputField treasureSpawnRatio_Normal;
    public InputField zeroTreasureTime_Normal;
    public InputField treasureSpawnRatio_Min_Normal;
    public InputField treasureSpawnRatio_Max_Normal;
    public InputField chestRatio_Normal;


    [Space(30f)]
    public Toggle repeateSpawn_Party;
    public InputField repeateSpawnTime_Party;
    public InputField treasureSpawnRatio_Party;
    public InputField zeroTreasureTime_Party;
    public InputField treasureSpawnRatio_Min_Party;
    public InputField treasureSpawnRatio_Max_Party;
    public InputField chestRatio_Party;

    protected override void OnEnable()
    {
        base.OnEnable();

        // Awake runs before OnEnable and has already added the listeners. A toggle whose stored
        // value differs from its current one therefore fires its handler here, which can open or
        // close that toggle's UI.
        toggleMusic.isOn = LocalData.isSupportPlayMusic;
        toggleVoiceConference.isOn = LocalData.isSupportVoiceConference;
        toggleRadioStation.isOn = LocalData.isSupportRadioStation;
        toggleDonation.isOn = LocalData.isSupportDonation;
        toggleTips.isOn = LocalData.isSupportTips;
        toggleTicket.isOn = LocalData.isSupportTicket;
        // The stored ticket value is overwritten right away, so the ticket toggle always starts
        // off. If it was on, this fires OnToggletoggleTicket(false), which closes UITicket and
        // stores false.
        toggleTicket.isOn = false;

        if(LocalData.currReEditNewSpaceData != null)
        {
            spaceSeoUrl = LocalData.currReEditNewSpaceData.spaceSeoUrl;
            // A null or empty URL hides the URL button.
            if (!string.IsNullOrEmpty(spaceSeoUrl))
            {
                btnSpaceUrl.gameObject.SetActive(true);
            }
            else
            {
                btnSpaceUrl.gameObject.SetActive(false);
            }
        }
        else
        {
            spaceSeoUrl = "";
            btnSpaceUrl.gameObject.SetActive(false);
        }

        btnSetScreen.gameObject.SetActive(true);
        // The sprite follows the current isFullScreen value, and the click handler in Awake swaps
        // the sprite and the flag together.
        if (LocalData.isFullScreen == true)
        {
            btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteFullScreen;
        }
        else
        {
            btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteReduceScreen;
        }
    }

    protected override void Awake()
    {
        base.Awake();

        toggleMusic.onValueChanged.AddListener(OnToggleMusic);
        toggleVoiceConference.onValueChanged.AddListener(OnToggleVoiceConference);
        toggleRadioStation.onValueChanged.AddListener(OnToggleRadioStation);
        btnAddObject.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Clicks alternate: the first opens UIObjectModule and clears the flag, and the next
            // closes it and sets the flag.
            if (isOpenAddObjectWin == true)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIObjectModule);
                isOpenAddObjectWin = false;
            }
            else
            {
                SingletonMono<UIMgr>.Ins.Close(UIType.UIObjectModule);
                isOpenAddObjectWin = true;
            }
        });

        btnLeaveEditedSpace.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UILeaveEditedSpace);

            // Opening the leave dialog also hides the MetaMask UI handler object if the scene has
            // one.
            MetaMaskUnityUIHandler walletAddress = FindObjectOfType<MetaMaskUnityUIHandler>();
            if (walletAddress != null)
            {
                walletAddress.gameObject.SetActive(false);
            }
        });

        btnSave.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISetExtraFunction);
        });

        btnSetScreen.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            // Each click swaps both the resolution and the flag. With the flag true it switches to
            // 1920x1080 full screen at 60 Hz and clears the flag. With the flag false it switches
            // to a 960x540 window at 60 Hz and sets the flag.
            if (LocalData.isFullScreen == true)
            {
                Screen.SetResolution(1920, 1080, true, 60);
                btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteReduceScreen;
                LocalData.isFullScreen = false;
            }
            else
            {
                Screen.SetResolution(960, 540, false, 60);
                btnSetScreen.transform.GetChild(0).GetComponent<Image>().sprite = spriteFullScreen;
                LocalData.isFullScreen = true;
            }
        });

        toggleDonation.onValueChanged.AddListener(OnToggleDonation);
        toggleTips.onValueChanged.AddListener(OnToggleTips);
        toggleTicket.onValueChanged.AddListener(OnToggletoggleTicket);
        toggleRoulette.onValueChanged.AddListener(OnToggleRoulette);

        btnSpaceUrl.onClick.AddListener(() => 
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISpaceUrl, spaceSeoUrl);
        });

        // Adds the listeners for the config panel buttons and its two tabs.
        InitSpaceConfig();
    }

    void OnToggleRoulette(bool isOn)
    {
        // Unlike the other toggles, the roulette toggle writes no LocalData flag.
        if (isOn == true)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRoulette);
        }
        else
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIRoulette);
        }
    }

    void OnToggleMusic(bool isOn)
    {
        // Click audio plays only when the toggle turns on; the flag is stored either way.
        if (isOn == true)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIPlayMusic);
            LocalData.isSupportPlayMusic = isOn;
        }
        else
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIPlayMusic);
            LocalData.isSupportPlayMusic = isOn;
        }
    }

    void OnToggleVoiceConference(bool isOn)
    {
        // Only the flag changes; no UI is opened.
        if (isOn == true)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            LocalData.isSupportVoiceConference = isOn;
        }
        else
        {
            LocalData.isSupportVoiceConference = isOn;
        }
    }

    void OnToggleRadioStation(bool isOn)
    {
        Debugger.Log(" OnToggleAudio start !");
        if (isOn == true)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            Debugger.Log(" OnToggleAudio isOn = true!");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRadioStationControl);
            LocalData.isSupportRadioStation = isOn;
        }
        else
        {
            Debugger.Log(" OnToggleAudio isOn = false !");
            SingletonMono<UIMgr>.Ins.Close(UIType.UIRadioStationControl);
            LocalData.isSupportRadioStation = isOn;
        }
        Debugger.Log(" OnToggleAudio end !");
    }

    protected override void Update()
    {
        base.Update();
        // Clicks are ignored entirely unless LocalData allows double click.
        if (!LocalData.isCanDoubleClick)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            // Stopping by name before starting restarts the 0.3 s wait, so a burst of clicks
            // leaves only one pending check.
            StopCoroutine("IEWhetherClickInputField");
            StartCoroutine("IEWhetherClickInputField");
        }

        // No field is activated while loading.
        if (Input.GetMouseButtonDown(0) && true != LocalData.isLoading)
        {
            List<InputField> ilist = SingletonMono<UIMgr>.Ins.inputFieldsList;
            // Only clicks over a UI element count, and the EventSystem's selected object is
            // matched to a field by name.
            if (UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                GameObject currItem = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
                if (currItem != null)
                {
                    // Fields before the match are deactivated, the match is activated and
                    // selected, and then the loop stops. Fields after the match are left as they
                    // are. With no match, every field is deactivated.
                    for (int q = 0; q < ilist.Count; q++)
                    {
                        if (ilist[q].name == currItem.name)
                        {
                            ilist[q].ActivateInputField();
                            ilist[q].Select();

                            currInputField = ilist[q];

                            LocalData.isActiveMapBoxInputField = true;

                            // While a field is focused, user control is blocked and another
                            // interaction is marked as active.
                            LocalData.isCanCtrlUser = false;
                            LocalData.isOtherInterac = true;
                            break;
                        }
                        else
                        {
                            ilist[q].DeactivateInputField();

                        }
                    }
                }
            }
        }
    }

    public List<InputField> allInputList = new List<InputField>();
    List<InputField> noActiveInputList = new List<InputField>();
    /// <summary>
    /// Points allInputList at UIMgr's list and clears the unfocused list, then waits 0.3 s. After
    /// the wait, each field that is not focused at that moment is added to noActiveInputList once.
    /// </summary>
    private IEnumerator IEWhetherClickInputField()
    {
        allInputList = SingletonMono<UIMgr>.Ins.inputFieldsList;

        noActiveInputList.Clear();

        yield return new WaitForSeconds(0.3f);

        for (int i = 0; i < allInputList.Count; i++)
        {
            if (allInputList[i].isFocused == true)
            {
                if (PlayerRolesMaster.Ins.playerFly != null)
                {
                    var playerTf = PlayerRolesMaster.Ins.playerFly.transform;

                }
            }
            else
            {
                if (!noActiveInputList.Contains(allInputList[i]))
                {
                    noActiveInputList.Add(allInputList[i]);
                }
            }
            if (noActiveInputList.Count == allInputList.Count && LocalData.isOpenTreasure == false && LocalData.isStartAnswerQuest == false)
            {

            }

        }

    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

    }

    void OnToggleDonation(bool isOn)
    {
        if (isOn == true)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIDonation);
            LocalData.isSupportDonation = isOn;

        }
        else
        {
            SingletonMono<UIMgr>.Ins.Close(UIType.UIDonation);
            LocalData.isSupportDonation = isOn;

        }
    }

    void OnToggleTips(bool isOn)
    {
        // As with voice conference, only the flag changes.
        if (isOn == true)
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            LocalData.isSupportTips = isOn;

        }
        else
        {
            LocalData.isSupportTips = isOn;

        }
    }

    void OnToggletoggleTicket(bool isOn)
    {
        Debugger.Log(" OnToggletoggleTicket start !");
        // Turning on opens UITicket and turning off closes it. OnEnable's forced off value can
        // take the off path.
        if (isOn == true)
        {
            Debugger.Log(" OnToggletoggleTicket ture !");
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UITicket);
            LocalData.isSupportTicket = isOn;

        }
        else
        {
            Debugger.Log(" OnToggletoggleTicket false !");
            SingletonMono<UIMgr>.Ins.Close(UIType.UITicket);
            LocalData.isSupportTicket = isOn;

        }
    }

    void InitSpaceConfig()
    {
        spaceConfigBtn.onClick.AddListener(OnClickspaceConfigBtn);
        closeConfigBtn.onClick.AddListener(OnClickcloseConfigBtn);
        normalBtn.onClick.AddListener(OnClicknormalBtn);
        partyBtn.onClick.AddListener(OnClickpartyBtn);
    }

    void OnClickspaceConfigBtn()
    {
        // Blocks user control and marks another interaction locally first. If the local player has
        // a MirrorPlayer, the same values are also sent through its commands. The close button
        // reverses both.
        LocalData.isOtherInterac = true;
        LocalData.isCanCtrlUser = false;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null)
        {
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                player.GetComponent<MirrorPlayer>().CmdSetOtherInteracBool(true);
                player.GetComponent<MirrorPlayer>().CmdSetCanCtrlUserBool(false);
            }
        }
        spaceConfigPanel.SetActive(true);
    }

    void OnClickcloseConfigBtn()
    {
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null)
        {
            if (player.GetComponent<MirrorPlayer>() != null)
            {
                player.GetComponent<MirrorPlayer>().CmdSetOtherInteracBool(false);
                player.GetComponent<MirrorPlayer>().CmdSetCanCtrlUserBool(true);
            }
        }

        spaceConfigPanel.SetActive(false);
    }

    void OnClicknormalBtn()
    {
        // The chosen tab's button becomes non-interactable and outlined, and only its panel is
        // shown. The party handler does the reverse.
        normalBtn.interactable = false;
        partyBtn.interactable = true;
        normalBtn.GetComponent<Outline>().enabled = true;
        partyBtn.GetComponent<Outline>().enabled = false;
        normalPanel.SetActive(true);
        partyPanel.SetActive(false);
    }

    void OnClickpartyBtn()
    {
        normalBtn.interactable = true;
        partyBtn.interactable = false;
        normalBtn.GetComponent<Outline>().enabled = false;
        partyBtn.GetComponent<Outline>().enabled = true;
        normalPanel.SetActive(false);
        partyPanel.SetActive(true);
    }
}
