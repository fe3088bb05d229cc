using CesiumForUnity;
using MS;
using UnityEngine;

/// <summary>
/// The scene's geographic frame: the georeference that spaces and world objects are placed under,
/// the root for the camera-view detection cubes, and the marker of a teleport target.
/// </summary>
public class PlayerCoordinates : SingletonMono<PlayerCoordinates>
{
    public CesiumGeoreference georeference;

    public Transform camViewDetectCubeRoot;

    public GameObject transmitTargetPointObj;

    protected override void Awake()
    {
        base.Awake();
        // A scene without a wired georeference uses the one in the scene, else one on this object.
        if (georeference == null)
        {
            georeference = FindObjectOfType<CesiumGeoreference>();
            if (georeference == null)
            {
                georeference = gameObject.AddComponent<CesiumGeoreference>();
            }
        }
        if (camViewDetectCubeRoot == null)
        {
            camViewDetectCubeRoot = new GameObject("CamViewDetectCubeRoot").transform;
            camViewDetectCubeRoot.SetParent(transform, false);
        }
        if (transmitTargetPointObj == null)
        {
            transmitTargetPointObj = new GameObject("TransmitTargetPoint");
            transmitTargetPointObj.transform.SetParent(transform, false);
        }
        // The marker shows only while a teleport target is set.
        transmitTargetPointObj.SetActive(false);
    }
}
