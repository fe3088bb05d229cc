// Stand-in for Realistic Car Controller Pro (RCCP_* types): the car controller and the parts the code tunes.
// State only: nothing is simulated; the code moves the car's transform and rigidbody itself.
using System;
using UnityEngine;

/// <summary>The car's main controller. Its parts are found under the car, or added to it on first use.</summary>
public class RCCP_CarController : MonoBehaviour
{
    /// <summary>Whether player input drives the car.</summary>
    public bool canControl = true;

    RCCP_AeroDynamics aeroDynamics;
    RCCP_Audio audioPart;
    RCCP_Engine engine;

    public RCCP_AeroDynamics AeroDynamics => Part(ref aeroDynamics);
    public RCCP_Audio Audio => Part(ref audioPart);
    public RCCP_Engine Engine => Part(ref engine);

    /// <summary>Every wheel collider under the car.</summary>
    public RCCP_WheelCollider[] AllWheelColliders => GetComponentsInChildren<RCCP_WheelCollider>(true);

    T Part<T>(ref T part) where T : Component
    {
        if (part == null)
        {
            part = GetComponentInChildren<T>(true);
        }
        if (part == null)
        {
            part = gameObject.AddComponent<T>();
        }
        return part;
    }
}

public class RCCP_AeroDynamics : MonoBehaviour
{
}

public class RCCP_WheelCollider : MonoBehaviour
{
    /// <summary>Whether the wheel mesh follows the collider.</summary>
    public bool alignWheels = true;
    /// <summary>The visible wheel mesh.</summary>
    public Transform wheelModel;
}

public class RCCP_Audio : MonoBehaviour
{
    public EngineSound[] engineSounds = new EngineSound[0];

    [Serializable]
    public class EngineSound
    {
        public float maxVolume = 1f;
    }
}

/// <summary>Engine tuning values.</summary>
public class RCCP_Engine : MonoBehaviour
{
    public float minEngineRPM = 750f;
    public float maxEngineRPM = 7000f;
    public float maxTorqueAtRPM = 5500f;
    public bool turboCharged;
    public float maxTurboChargePsi;
    public float turboChargerCoEfficient;
    public float engineAccelerationRate = 0.75f;
    public float engineDecelerationRate = 0.35f;
    public float maximumTorqueAsNM = 300f;
}
