/*
 * Handles the key button of the treasure-box tool picker. With zero keys it shows a tip, turns the
 * server treasure trigger back on and closes. Otherwise it opens the tipped treasure box and locks
 * player control both locally and through MirrorPlayer. It then selects the "Key" tool, opens a
 * raycast mask over the UI and closes.
 */
using UnityEngine;
using MS;
using UnityEngine.UI;

public class UISelectTool : UIBase
{
    public Button btnKey;

    protected override void Awake()
    {
        base.Awake();
        btnKey.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // The key count is parsed from UIMain's label text. Text that is not an integer makes
            // int.Parse throw.
            if (int.Parse(SingletonMono<UIMgr>.Ins.GetUI<UIMain>().txtKeysNum.text.ToString()) == 0)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "You currently do not have a key. Please obtain the key before opening it.");
                // Turned back on here because the box was not opened. The success path below turns
                // it off instead.
                TreasureMgr.Ins.SetServerTreasTrigger(true);
                Close();
                return;
            }
            TreasureMgr.Ins.OpenTreasureBoxByTip(NetData.tipTreasureBoxData.data);

            PlayerRolesMaster.Ins.SetPlayerRunSkin(false);

            TreasureMgr.Ins.SetServerTreasTrigger(false);

            // The local flags are set first, and the same two values are then sent through the
            // player's MirrorPlayer when a player exists.
            LocalData.isCanCtrlUser = false;
            LocalData.isOtherInterac = true;
            Transform player = PlayerRolesMaster.Ins.localPlayer;
            if(player != null)
            {
                if (player.GetComponent<MirrorPlayer>() != null)
                {
                    MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();
                    mirrorPlayer.CmdSetOtherInteracBool(true);
                    mirrorPlayer.CmdSetCanCtrlUserBool(false);
                }
            }

            TreasureMgr.Ins.SelectTool("Key");

            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIRaycastMask);

            Close();
        });
    }
}
