using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A space placed in the world from a template prefab. The prefab supplies its parts: the foundation
/// and stairs, the drawing boards art hangs on, the enter and exit triggers with the points players
/// are put at, the terrain mesh, the grid floor and the objects of its optional functions. The code
/// that builds the space fills in who owns it, its data and settings, and the roots its content goes
/// under. An auto-rotating template turns slowly while isRotate is on.
/// </summary>
public class SpaceTemplate : MonoBehaviour
{
    [Header("Prefab parts")]
    public float centerToEdgeLength = 50f;
    public GameObject foundationObj;
    public List<GameObject> stairsObjs = new List<GameObject>();
    public bool isCanSetTransparentBase;
    public bool isAutoRotate;
    public float rotateSpeed = 10f;
    public Transform playerEnterPointTf;
    public Transform playerExitPointTf;
    public GameObject terrainToMeshObj;
    public GridFloorRoot gridFloorRoot;
    public List<GameObject> drawingBoardObjs = new List<GameObject>();
    public List<GameObject> enterObjs = new List<GameObject>();
    public List<GameObject> exitObjs = new List<GameObject>();
    public bool isNeedRemoveEnterObjsAndExitObjs;

    [Header("Function objects, shown when the space supports them")]
    public GameObject playMusicObj;
    public GameObject radioStationObj;
    public GameObject voiceConferenceObj;
    public GameObject tipsObj;
    public GameObject donationObj;
    public GameObject ticketObj;

    [System.NonSerialized] public string spaceId;
    [System.NonSerialized] public string userId;
    [System.NonSerialized] public string spaceName;
    [System.NonSerialized] public string spaceColorHtml;
    [System.NonSerialized] public int gameType;
    [System.NonSerialized] public bool isDeployed;
    [System.NonSerialized] public bool isRotate;

    [System.NonSerialized] public bool isSupportPlayMusic;
    [System.NonSerialized] public bool isSupportRadioStation;
    [System.NonSerialized] public bool isSupportVoiceConference;
    [System.NonSerialized] public bool isSupportTips;
    [System.NonSerialized] public bool isSupportDonation;
    [System.NonSerialized] public bool isSupportTicket;

    [System.NonSerialized] public GameObject drawBoardsRootObj;
    [System.NonSerialized] public GameObject picturesRootObj;
    [System.NonSerialized] public GameObject spaceObjsRootObj;
    [System.NonSerialized] public GameObject spaceLightRootObj;
    [System.NonSerialized] public GameObject customImgRootObj;
    [System.NonSerialized] public GameObject AIManagerRootObj;

    [System.NonSerialized] public TemplateData templateData;
    [System.NonSerialized] public NewSpaceData newSpaceData;

    [System.NonSerialized] public SpaceLikesAndViews spaceLikesAndViews;
    [System.NonSerialized] public GameObject camViewDetectCubeObj;

    /// <summary>
    /// Image laid on the space's ground, from the template data; empty when there is none.
    /// </summary>
    public string SurfaceImageID
    {
        get { return templateData != null ? templateData.SurfaceImageID : ""; }
    }

    void Awake()
    {
        // The foundation is drawn by a MeshRenderer and the terrain mesh is walked on through its
        // MeshCollider; the code that sets them up expects both.
        if (foundationObj != null && foundationObj.GetComponent<MeshRenderer>() == null)
        {
            foundationObj.AddComponent<MeshRenderer>();
        }
        if (terrainToMeshObj != null && terrainToMeshObj.GetComponent<MeshCollider>() == null)
        {
            terrainToMeshObj.AddComponent<MeshCollider>();
        }
    }

    public void SetSpaceTemplateInfo(string spaceName, string spaceColorHtml, bool isSupportPlayMusic, bool isSupportRadioStation,
        bool isSupportVoiceConference, bool isSupportTips, bool isSupportDonation, bool isSupportTicket,
        GameObject drawBoardsRootObj, GameObject picturesRootObj, GameObject spaceObjsRootObj, GameObject spaceLightRootObj,
        GameObject customImgRootObj, GameObject AIManagerRootObj, TemplateData templateData, NewSpaceData newSpaceData,
        int gameType, string spaceId)
    {
        this.spaceName = spaceName;
        this.spaceColorHtml = spaceColorHtml;
        this.isSupportPlayMusic = isSupportPlayMusic;
        this.isSupportRadioStation = isSupportRadioStation;
        this.isSupportVoiceConference = isSupportVoiceConference;
        this.isSupportTips = isSupportTips;
        this.isSupportDonation = isSupportDonation;
        this.isSupportTicket = isSupportTicket;
        this.drawBoardsRootObj = drawBoardsRootObj;
        this.picturesRootObj = picturesRootObj;
        this.spaceObjsRootObj = spaceObjsRootObj;
        this.spaceLightRootObj = spaceLightRootObj;
        this.customImgRootObj = customImgRootObj;
        this.AIManagerRootObj = AIManagerRootObj;
        this.templateData = templateData;
        this.newSpaceData = newSpaceData;
        this.gameType = gameType;
        this.spaceId = spaceId;
    }

    /// <summary>
    /// Shows the objects of the functions this space supports and hides the others, and colours the
    /// foundation with the space colour unless the foundation is see-through.
    /// </summary>
    public void InitDetailFunction()
    {
        SetActive(playMusicObj, isSupportPlayMusic);
        SetActive(radioStationObj, isSupportRadioStation);
        SetActive(voiceConferenceObj, isSupportVoiceConference);
        SetActive(tipsObj, isSupportTips);
        SetActive(donationObj, isSupportDonation);
        SetActive(ticketObj, isSupportTicket);

        if (!isCanSetTransparentBase && foundationObj != null && !string.IsNullOrEmpty(spaceColorHtml)
            && ColorUtility.TryParseHtmlString(spaceColorHtml, out Color color))
        {
            MeshRenderer foundationRenderer = foundationObj.GetComponent<MeshRenderer>();
            if (foundationRenderer != null && foundationRenderer.material != null)
            {
                foundationRenderer.material.color = color;
            }
        }
    }

    /// <summary>
    /// Shows or hides every drawing board; boards that hold art are shown again one by one.
    /// </summary>
    public void ShowOrHideArtBoards(bool isShow)
    {
        for (int i = 0; i < drawingBoardObjs.Count; i++)
        {
            SetActive(drawingBoardObjs[i], isShow);
        }
    }

    /// <summary>
    /// Shows the drawing board at that index; an index outside the boards does nothing.
    /// </summary>
    public void ShowDrawingBoardObjByIndex(int index)
    {
        if (index >= 0 && index < drawingBoardObjs.Count)
        {
            SetActive(drawingBoardObjs[index], true);
        }
    }

    public void ShowOrHideFoundAndStairs(bool isShow)
    {
        SetActive(foundationObj, isShow);
        for (int i = 0; i < stairsObjs.Count; i++)
        {
            SetActive(stairsObjs[i], isShow);
        }
    }

    public void ShowOrHideAllEnterObjs(bool isShow)
    {
        for (int i = 0; i < enterObjs.Count; i++)
        {
            SetActive(enterObjs[i], isShow);
        }
    }

    public void ShowOrHideAllExitObjs(bool isShow)
    {
        for (int i = 0; i < exitObjs.Count; i++)
        {
            SetActive(exitObjs[i], isShow);
        }
    }

    void Update()
    {
        if (isAutoRotate && isRotate)
        {
            transform.Rotate(Vector3.up, rotateSpeed * Time.deltaTime, Space.Self);
        }
    }

    static void SetActive(GameObject obj, bool isActive)
    {
        if (obj != null && obj.activeSelf != isActive)
        {
            obj.SetActive(isActive);
        }
    }
}
