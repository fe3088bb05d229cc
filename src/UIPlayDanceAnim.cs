/*
 * Lists dance animations as toggles and clears or sets their selection. Awake caches the list's
 * ToggleGroup and toggles, FocusIn turns every toggle off, and ActiveDanceToggleByIndex turns one
 * on. When the panel is disabled, local flags and Mirror commands hand control back to the player,
 * and lastDanceAnimName is passed to PlayDanceAnim with an empty second argument.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;
using Mirror;

public class UIPlayDanceAnim : UIBase
{
    public Button btnClose;
    public GameObject danceListContentObj;
    [HideInInspector]
    public ToggleGroup toggleGroup;
    private Toggle[] danceAnimToggles;
    public string lastDanceAnimName;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            if (SingletonMono<UIMgr>.Ins.GetUI<UIMain>() != null)
            {
                SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenPlayDanceAnimWin = true;
            }

            Close();
        });

        toggleGroup = danceListContentObj.GetComponent<ToggleGroup>();
        // Cached once in Awake, so toggles added later are missing from danceAnimToggles, while
        // FocusIn queries the children again.
        danceAnimToggles = danceListContentObj.GetComponentsInChildren<Toggle>();
    }

    public override void FocusIn()
    {
        base.FocusIn();
        // allowSwitchOff must be true before the loop, otherwise the group may keep one toggle on.
        toggleGroup.allowSwitchOff = true;
        Toggle[] toggles = danceListContentObj.transform.GetComponentsInChildren<Toggle>();
        if (toggles.Length != 0)
        {
            for (int i = 0; i < toggles.Length; i++)
            {
                if (toggles[i].isOn)
                {
                    toggles[i].isOn = false;
                }
            }
        }
    }

    /// <summary>
    /// Only the toggle at index is turned on; an index outside the array changes nothing.
    /// </summary>
    public void ActiveDanceToggleByIndex(int index)
    {
        if (danceAnimToggles.Length != 0)
        {
            for (int i = 0; i < danceAnimToggles.Length; i++)
            {
                if (i == index)
                {
                    danceAnimToggles[i].isOn = true;
                    break;
                }
            }
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        LocalData.isOtherInterac = false;
        LocalData.isCanCtrlUser = true;
        var player = PlayerRolesMaster.Ins.localPlayer;
        if (player != null && player.GetComponent<MirrorPlayer>() != null)
        {
            var mirPlayer = player.GetComponent<MirrorPlayer>();
            mirPlayer.CmdSetOtherInteracBool(false);
            mirPlayer.CmdSetCanCtrlUserBool(true);
            mirPlayer.CmdSetPlayDanceAnimBool(false);
        }

        if (player != null && player.GetComponent<NetPlayerControl>() != null)
        {
            player.GetComponent<NetPlayerControl>().PlayDanceAnim(lastDanceAnimName, "");
        }
        // The name is cleared so a later disable does not pass the same dance again.
        lastDanceAnimName = "";
        LocalData.isPlayDanceAnim = false;
    }
}
