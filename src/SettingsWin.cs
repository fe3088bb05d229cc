/*
 * A settings window with three buttons. One opens the volume settings UI, one flips the info-panel
 * flag in LocalData, and one switches into freedom cam. Update keeps looking up the local player
 * until PlayerRolesMaster has one, and it caches that player's MirrorPlayer, which the freedom-cam
 * button needs.
 */
using DapperDino.UMA.Examples;
using DG.Tweening;
using MS;
using MS.Net;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SettingsWin : MonoBehaviour
{
    public Button btnVolumeSettings;
    public Button btnDescribeSwitch;
    public Button btnFreedomCam;

    public Transform player;
    public MirrorPlayer mirrorPlayer;

    void Awake()
    {
        btnVolumeSettings.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UISettings);
        });

        btnDescribeSwitch.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            var btnFlag = btnDescribeSwitch.transform.Find("Hide");
            // The Hide marker is shown when the info panel is turned off and hidden when it is
            // turned on.
            if(LocalData.isShowOrHideInfoPanel)
            {
                LocalData.isShowOrHideInfoPanel = false;
                btnFlag.transform.localScale = Vector3.one;
            }
            else
            {
                LocalData.isShowOrHideInfoPanel = true;
                btnFlag.transform.localScale = Vector3.zero;
            }
        }
        );

        btnFreedomCam.onClick.AddListener(() => {

            AudioMgr.Ins.PlayClickAudio("Click");
            if (player == null)
            {
                return;
            }

            if(mirrorPlayer == null)
            {
                return;
            }

            // Freedom cam is refused while the car rotate-around view or the helicopter look-at
            // view is active.
            if( mirrorPlayer.currPlayerState == "Car" && mirrorPlayer.isRotateAroundCar == true  )
            {
                return;
            }

            if(mirrorPlayer.currPlayerState == "Helicopter" && mirrorPlayer.isLookAtHelicopter == true  )
            {
                return;
            }

            // Other UIs are closed first. Then the 3D container is opened, and UIFreedomCam is
            // opened with the player and MirrorPlayer in the order UIFreedomCam.Open reads them.
            SingletonMono<UIMgr>.Ins.Close(UIType.UIMain);
            SingletonMono<UIMgr>.Ins.CloseAll(true);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIContainer3D);
            SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIFreedomCam, player, mirrorPlayer);
        });
    }
    void Update()
    {
        if (player == null)
        {
            player = PlayerRolesMaster.Ins.localPlayer;
            // mirrorPlayer is set only when the found player has a MirrorPlayer. A player without
            // one still ends the lookup, which leaves the freedom-cam button inert.
            if (player != null && player.GetComponent<MirrorPlayer>() != null)
            {
                mirrorPlayer = player.GetComponent<MirrorPlayer>();
            }
        }
    }
}
