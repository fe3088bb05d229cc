/*
 * Lets the player pick a car from a toggle group and, on Confirm, asks CarMgr to load it, unless
 * the local player is already driving or is in "Fly" state. FocusIn clears the previous pick each
 * time the window gains focus. A toggle's click stores the part of its name after the first
 * underscore. Confirm reads that stored part, so a pick must come before Confirm for a car to
 * load. The Confirm button is disabled after a load request and enabled again only through the
 * ActiveSelectCarConfirmBtn event.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UISelectCar : UIBase
{
    public Button btnClose;
    public Button btnConfirm;

    public ToggleGroup toggleGroup;
    public Toggle[] carsToggles;
    /// <summary>
    /// Name suffix of the last toggle turned on. It is empty after FocusIn, and Confirm loads
    /// nothing while it is empty.
    /// </summary>
    private string currCarToggleName;

    public override void FocusIn()
    {
        base.FocusIn();
        // Clearing the stored name means a Confirm with no new pick only closes the window.
        currCarToggleName = "";
        // Allowing switch-off lets the loop below turn every toggle off. The first pick sets it
        // back to false, so from then on one toggle stays on.
        toggleGroup.allowSwitchOff = true;
        for (int i = 0; i < carsToggles.Length; i++)
        {
            if (carsToggles[i].isOn)
            {
                carsToggles[i].isOn = false;
            }
        }
    }

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            Close();
        });

        for (int i = 0; i < carsToggles.Length; i++)
        {
            // The loop variable is copied so that each listener keeps its own index.
            int temp = i;
            carsToggles[i].onValueChanged.AddListener((isOn) =>
            {
                // onValueChanged also fires for the toggle being switched off. Only the toggle
                // that turned on goes on to record a selection.
                if (isOn && carsToggles[temp].isOn)
                {
                    AudioMgr.Ins.PlayClickAudio();
                    if (toggleGroup.allowSwitchOff)
                    {
                        toggleGroup.allowSwitchOff = false;
                    }
                    string selectToggleName = carsToggles[temp].name;
                    // For a toggle named "Car_Jeep" this stores "Jeep". A name without an
                    // underscore makes index 1 throw.
                    currCarToggleName = selectToggleName.Split('_')[1];
                }
            });
        }

        btnConfirm.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio();
            // The checks run in order: no local player or no MirrorPlayer means silent return, and
            // sitting in a car shows a tip and closes. Only then is the fly state looked at.
            Transform player = PlayerRolesMaster.Ins.localPlayer;
            if (player == null)
                return;

            if (player.GetComponent<MirrorPlayer>() == null)
            {
                return;
            }

            if(player.GetComponent<MirrorPlayer>().rCCP_CarController != null)
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D, "You are currently inside a car and cannot perform this operation. Please get out of the car and try again.");
                Close();
                return;
            }

            // A load needs both a non-fly state and a picked car. If no car was picked, the window
            // simply closes below.
            if (player.GetComponent<MirrorPlayer>().currPlayerState != "Fly" && !string.IsNullOrEmpty(currCarToggleName))
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIStaticTip2D, "Delivering vehicle, please wait.");

                CarMgr.Ins.LoadCar(currCarToggleName);

                // Turned off so the request is not sent twice. Something else must raise
                // ActiveSelectCarConfirmBtn with true to turn it back on.
                ActiveSelectCarConfirmBtn(false);
            }

            if(player.GetComponent<MirrorPlayer>().currPlayerState == "Fly")
            {
                SingletonMono<UIMgr>.Ins.Open2DUI(UIType.UIAnimTip2D,
                    "You are currently in fly mode and cannot select a vehicle. Please switch to the walk mode and try again.");
            }

            // Reached on every path that did not return early, whether or not a car was requested.
            SingletonMono<UIMgr>.Ins.GetUI<UIMain>().isOpenSelectCarWin = true;
            Close();
        });

        EventMgr.Ins.AddEvent(EventTypes.ActiveSelectCarConfirmBtn, ActiveSelectCarConfirmBtn);
    }


    /// <summary>
    /// args must turn into "True" or "False" (case-insensitive) through ToString. Any other text
    /// makes bool.Parse throw. This switches the Button component itself on or off.
    /// </summary>
    private void ActiveSelectCarConfirmBtn(object args)
    {
        if (bool.Parse(args.ToString()))
        {
            btnConfirm.enabled = true;
        }
        else
        {
            btnConfirm.enabled = false;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Guarded because the event manager may already be gone when this object is destroyed.
        if (EventMgr.Ins != null)
        {
            EventMgr.Ins.RemoveEvent(EventTypes.ActiveSelectCarConfirmBtn);
        }
    }
}
