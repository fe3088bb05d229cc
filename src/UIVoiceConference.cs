using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Voice meeting panel of a space: the players in the meeting are listed under voicePlayerParent
/// (the local player builds those rows when it opens and takes its own out when it closes). Opened with the space id.
/// </summary>
public class UIVoiceConference : UIBase
{
    public Transform voicePlayerParent;
    public Text txtSpaceId;
    public Button btnClose;

    public string spaceId;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        spaceId = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
        txtSpaceId.text = spaceId;
        // The rows of the players already in the meeting, then the local player's own.
        MirrorPlayer player = PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>();
        player.CmdInitUIVoicePlayerListItems();
        player.CmdCreateUIVoicePlayerItem();
    }

    /// <summary>Leaving the meeting takes the local player's row out.</summary>
    public override void Close()
    {
        PlayerRolesMaster.Ins.localPlayer.GetComponent<MirrorPlayer>().CmdRemoveUIVoicePlayerItem();
        base.Close();
    }
}
