using Mirror;
using UnityEngine;

/// <summary>
/// The player's vehicles: the car, helicopter and warjet last chosen (synced so every client builds
/// the same model, and restored from PlayerPrefs for the local player), the car's wheel controller
/// and body, and whether the car drives on its wheels (isRunState) or hovers on its thrusters.
/// </summary>
public class PlayerVehicleController : NetworkBehaviour
{
    [SyncVar] public string currCarName = "BMWRigged";
    [SyncVar] public string currHelicopterName = "Helicopter-01";
    [SyncVar] public string currAirplaneName = "Warjet";

    /// <summary>
    /// True: the car drives on its wheels with gravity. False: it hovers at the player's height.
    /// </summary>
    public bool isRunState;

    [System.NonSerialized]
    public RCCP_CarController rCCP_CarController;

    [System.NonSerialized]
    public Transform carOrientTf;

    public override void OnStartLocalPlayer()
    {
        base.OnStartLocalPlayer();
        string carName = PlayerPrefs.GetString(LocalData.currCarNamePre, currCarName);
        string helicopterName = PlayerPrefs.GetString(LocalData.currHelicopterNamePre, currHelicopterName);
        string airplaneName = PlayerPrefs.GetString(LocalData.currAirplaneNamePre, currAirplaneName);
        CmdSetCarName(carName);
        CmdSetHelicopterName(helicopterName);
        CmdSetAirplaneName(airplaneName);
    }

    [Command]
    public void CmdSetCarName(string carName)
    {
        if (!string.IsNullOrEmpty(carName))
        {
            currCarName = carName;
        }
    }

    [Command]
    public void CmdSetHelicopterName(string helicopterName)
    {
        if (!string.IsNullOrEmpty(helicopterName))
        {
            currHelicopterName = helicopterName;
        }
    }

    [Command]
    public void CmdSetAirplaneName(string airplaneName)
    {
        if (!string.IsNullOrEmpty(airplaneName))
        {
            currAirplaneName = airplaneName;
        }
    }
}
