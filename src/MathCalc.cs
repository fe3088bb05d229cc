using System;
using System.Collections;
using System.Collections.Generic;
using CesiumForUnity;
using Mapbox.Unity.Map;
using Mapbox.Utils;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Game-wide state flags and the geometry and geo calculations shared by the scene code.
/// </summary>
public static class MathCalc
{
    public static bool IsGameInitilized = false;
    public static bool IsResRequestFinish = false;
    public static bool IsFlyMode = false;

    /// <summary>"Fly", "Run", "Dragon", "Car", "Warjet", "Helicopter" or "ClonePlayer".</summary>
    public static string currPlayerState = "Fly";

    /// <summary>The radio stream of the space last fetched.</summary>
    public static string RadioURL = "";

    /// <summary>Bounds cut out of the streamed terrain, by space id (or file id).</summary>
    public static Dictionary<string, Bounds> customTileBounds = new Dictionary<string, Bounds>();

    /// <summary>The map's centre in Web Mercator metres.</summary>
    public static Vector2d CenterMercator => AbstractMap.Instance != null ? AbstractMap.Instance.CenterMercator : Vector2d.zero;

    /// <summary>Unity units per Mercator metre of the map.</summary>
    public static float WorldRelativeScale => AbstractMap.Instance != null ? AbstractMap.Instance.WorldRelativeScale : 1f;

    /// <summary>World bounds of all renderers under the object, their size scaled by sizeRate; zero size when there are none.</summary>
    public static Bounds GetObjectBounds(Transform obj, float sizeRate)
    {
        Renderer[] renderers = obj.GetComponentsInChildren<Renderer>();
        if (renderers.Length == 0)
        {
            return new Bounds(obj.position, Vector3.zero);
        }
        Bounds bounds = renderers[0].bounds;
        for (int i = 1; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);
        }
        return new Bounds(bounds.center, bounds.size * sizeRate);
    }

    /// <summary>
    /// Straight-line distance in metres between two objects in earth-centred coordinates, from
    /// their globe anchors; objects without one are measured in world space.
    /// </summary>
    public static double CalcECFDistanceBetweenTwoObjects(Transform a, Transform b)
    {
        CesiumGlobeAnchor anchorA = a.GetComponent<CesiumGlobeAnchor>();
        CesiumGlobeAnchor anchorB = b.GetComponent<CesiumGlobeAnchor>();
        if (anchorA == null || anchorB == null)
        {
            return Vector3.Distance(a.position, b.position);
        }
        double3 d = ToEcef(anchorA.longitudeLatitudeHeight) - ToEcef(anchorB.longitudeLatitudeHeight);
        return Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
    }

    /// <summary>WGS84 (longitude, latitude, height) in degrees and metres to earth-centred metres.</summary>
    private static double3 ToEcef(double3 lonLatHeight)
    {
        const double a = 6378137.0;
        const double e2 = 6.69437999014e-3;
        double lon = lonLatHeight.x * Math.PI / 180.0;
        double lat = lonLatHeight.y * Math.PI / 180.0;
        double h = lonLatHeight.z;
        double n = a / Math.Sqrt(1 - e2 * Math.Sin(lat) * Math.Sin(lat));
        return new double3(
            (n + h) * Math.Cos(lat) * Math.Cos(lon),
            (n + h) * Math.Cos(lat) * Math.Sin(lon),
            (n * (1 - e2) + h) * Math.Sin(lat));
    }

    /// <summary>
    /// Gives the space a ground: a plane child named "Ground_" + spaceId under its bounds. A space
    /// that has one already keeps it.
    /// </summary>
    public static GameObject AddGroundToSpace(string spaceId, GameObject space)
    {
        string groundName = "Ground_" + spaceId;
        Transform existing = space.transform.Find(groundName);
        if (existing != null)
        {
            return existing.gameObject;
        }
        Bounds bounds = GetObjectBounds(space.transform, 1f);
        GameObject ground = GameObject.CreatePrimitive(PrimitiveType.Plane);
        ground.name = groundName;
        ground.transform.SetParent(space.transform, false);
        // A Unity plane is 10 by 10 units.
        float sizeX = Mathf.Max(bounds.size.x, ConstDef.MiniBoundsX) / 10f;
        float sizeZ = Mathf.Max(bounds.size.z, ConstDef.MiniBoundsZ) / 10f;
        ground.transform.position = new Vector3(bounds.center.x, bounds.min.y, bounds.center.z);
        ground.transform.localScale = new Vector3(sizeX / Abs(space.transform.lossyScale.x), 1f, sizeZ / Abs(space.transform.lossyScale.z));
        return ground;
    }

    private static float Abs(float v)
    {
        return Mathf.Approximately(v, 0f) ? 1f : Mathf.Abs(v);
    }

    /// <summary>
    /// Lays the uploaded image (a file id) on the space's ground, downloading it (or its thumbnail)
    /// first.
    /// </summary>
    public static void AddSurfaceToSpace(string spaceId, GameObject space, bool isThumbnail, string surfaceImageId)
    {
        GameObject ground = AddGroundToSpace(spaceId, space);
        ToolMgr.Ins.StartCoroutine(IELoadSurface(ground, isThumbnail, surfaceImageId));
    }

    private static IEnumerator IELoadSurface(GameObject ground, bool isThumbnail, string surfaceImageId)
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/material/download?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&id=" + surfaceImageId + "&thumbnail=" + isThumbnail;
        using UnityWebRequest www = UnityWebRequestTexture.GetTexture(url);
        www.certificateHandler = new WebRequestCertHandle();
        www.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debugger.Log("AddSurfaceToSpace " + surfaceImageId + ": " + www.error);
            yield break;
        }
        if (ground == null)
        {
            yield break;
        }
        Texture2D texture = DownloadHandlerTexture.GetContent(www);
        ground.GetComponent<Renderer>().material.mainTexture = texture;
    }
}
