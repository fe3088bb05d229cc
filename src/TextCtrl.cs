using MS;
using UnityEngine;

/// <summary>
/// Slot for a text on a drawing board or a photo wall, like the slot for art. It shows a placeholder
/// (artObj) and an "add" hint under its root (artRootObj) until a text is placed there, keeps the
/// text (describe) and how it is drawn (3DText or TextMeshPro, with its size), and can put itself
/// back where it started.
/// </summary>
public class TextCtrl : MonoBehaviour
{
    public string addTextAssetName = "AddArt";
    public GameObject artObj;
    public GameObject artRootObj;
    public ArtType artType = ArtType.Text;
    public float artScale = 1f;
    public string textType = "3DText";
    public float TMPWidth = 2f;
    public float TMPHeight = 1f;
    public int drawBoardIndex;

    [System.NonSerialized] public GameObject addTextObj;
    [System.NonSerialized] public GameObject targetObj;
    [System.NonSerialized] public string describe = "";
    [System.NonSerialized] public bool isNeedCreateAddTextObj = true;

    private Vector3 startPos;
    private Vector3 startEulerAngles;
    private Vector3 startScale;

    void Awake()
    {
        Transform art = transform.Find("Art");
        if (art != null)
        {
            artObj = art.gameObject;
        }
        Transform root = transform.Find("ArtRoot");
        if (root != null)
        {
            artRootObj = root.gameObject;
        }
        startPos = transform.localPosition;
        startEulerAngles = transform.localEulerAngles;
        startScale = transform.localScale;
    }

    void OnEnable()
    {
        // An empty slot shows its placeholder again, and gets its hint once.
        if (targetObj == null && string.IsNullOrEmpty(describe))
        {
            if (artObj != null && !artObj.activeSelf)
            {
                artObj.SetActive(true);
            }
            if (addTextObj != null && !addTextObj.activeSelf)
            {
                addTextObj.SetActive(true);
            }
        }
        if (addTextObj == null && isNeedCreateAddTextObj && artRootObj != null)
        {
            AssetMgr.Ins.LoadAsset<GameObject>(addTextAssetName, LoadAddTextCompletedCallBack);
        }
    }

    void LoadAddTextCompletedCallBack(Object assetObj)
    {
        if (this == null || addTextObj != null || !isNeedCreateAddTextObj || !(assetObj is GameObject prefab))
        {
            return;
        }
        addTextObj = Instantiate(prefab);
        addTextObj.name = prefab.name;
        addTextObj.transform.SetParent(artRootObj.transform, false);
        addTextObj.transform.localScale = Vector3.one * 0.95f * artScale;
        if (targetObj != null || !string.IsNullOrEmpty(describe))
        {
            addTextObj.SetActive(false);
        }
    }

    /// <summary>
    /// Puts the slot back at the place, angle and size it started with.
    /// </summary>
    public void ResetPos_Euler_Scale()
    {
        transform.localPosition = startPos;
        transform.localEulerAngles = startEulerAngles;
        transform.localScale = startScale;
    }

    /// <summary>
    /// Marks the slot as used: no hint is made any more, and the placeholder and hint are hidden.
    /// </summary>
    public void DisableAddText()
    {
        isNeedCreateAddTextObj = false;
        if (artObj != null)
        {
            artObj.SetActive(false);
        }
        if (addTextObj != null)
        {
            addTextObj.SetActive(false);
        }
    }
}
