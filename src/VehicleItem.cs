/*
 * Vehicle-selection button. Awake sets the label from vehicleName and adds a click handler. The
 * handler plays a sound, then needs a local player whose MirrorPlayer allows a state switch and
 * whose current state object is active; it then switches to the mode matching vehicleType. Warjet
 * buttons lock for 0.5 seconds after a click. OnDisable cancels a pending unlock, and OnEnable
 * restores interactivity, so a button hidden during the delay comes back usable.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleItem : MonoBehaviour
{
    public VehicleType vehicleType;
    public Button btnSelectVehicle;
    public Text textVehicleName;
    public string vehicleName;

    Transform player;
    private void OnEnable()
    {
        if (vehicleType == VehicleType.Warjet)
        {
            btnSelectVehicle.interactable = true;
        }
    }

    private void Awake()
    {
        textVehicleName.text = vehicleName;

        btnSelectVehicle.onClick.AddListener(delegate ()
        {
            MS.AudioMgr.Ins.PlayClickAudio("Click");


            if (PlayerRolesMaster.Ins.localPlayer == null)
            {
                return;
            }

            player = PlayerRolesMaster.Ins.localPlayer;
            MirrorPlayer mirrorPlayer = player.GetComponent<MirrorPlayer>();

            if (mirrorPlayer.isCanSwitchPlayerState == false)
            {
                return;
            }

            PlayerVehicleController playerVehicleController = player.GetComponent<PlayerVehicleController>();
            if (mirrorPlayer.currPlayerStateObj.activeSelf == false)
            {
                return;
            }

            switch (vehicleType)
            {
                case VehicleType.Drone:
                    mirrorPlayer.SwitchToFlyMode();
                    break;
                case VehicleType.Dragon:
                    mirrorPlayer.SwitchToDriveDragon();
                    break;
                case VehicleType.Car:
                    // Car, Warjet and Helicopter pass vehicleName to the switch call; Drone and
                    // Dragon take no name.
                    mirrorPlayer.SwitchToDriveCar(vehicleName);
                    break;
                case VehicleType.Warjet:
                    btnSelectVehicle.interactable = false;
                    // Invoke finds the method by its string name, so renaming DelayActiveBtn
                    // breaks the unlock silently.
                    Invoke("DelayActiveBtn", 0.5f);
                    mirrorPlayer.SwitchToDriveWarjet(vehicleName);
                    break;
                case VehicleType.Helicopter:
                    mirrorPlayer.SwitchToDriveHelicopter(vehicleName);
                    break;
                default:
                    break;
            }

        });
    }

    void DelayActiveBtn()
    {
        btnSelectVehicle.interactable = true;
    }

    private void OnDisable()
    {
        if (vehicleType == VehicleType.Warjet)
        {
            // Only Warjet buttons schedule DelayActiveBtn, so only they have an invoke to cancel.
            CancelInvoke("DelayActiveBtn");
        }
    }
}
