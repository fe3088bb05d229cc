using CesiumForUnity;
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of an object list (catalog, library page, space or object list): icon, label and
/// the data it stands for; obj is the world object created from it, if any (a click on a 3D library
/// model of the catalog places one).
/// </summary>
public class ObjectItem : MonoBehaviour
{
    public Image imgObjectIcon;
    public Text txtObjectName;

    // The 3D library model this entry stands for, if it is one.
    public FileData fileData;

    // The world object made from this entry; cleared when that object is handed over or removed.
    public GameObject obj;

    void Awake()
    {
        Button button = GetComponent<Button>();
        if (button != null)
        {
            button.onClick.AddListener(PlaceInWorld);
        }
    }

    /// <summary>
    /// A model of the catalog's 3D library is placed on the globe in front of the local player, once, as an
    /// object not yet deployed: saving it in its object panel adds it to the world.
    /// </summary>
    private void PlaceInWorld()
    {
        if (obj != null || fileData == null)
        {
            return;
        }
        AudioMgr.Ins.PlayClickAudio("Click");
        Transform player = PlayerRolesMaster.Ins.localPlayer;
        string objectName = txtObjectName.text;
        obj = Instantiate(AssetMgr.Ins.LoadAssetSync<GameObject>("3DLibraryPrefab"));
        obj.name = objectName;
        obj.transform.parent = PlayerCoordinates.Ins.georeference.transform;
        obj.transform.position = player.position + player.forward * 5;
        obj.AddComponent<CesiumGlobeAnchor>();
        obj.AddComponent<GlobalObjectItem>().Init(fileData.id, GameStart.CurrentUserId);
        ObjectCtrl ctrl = obj.GetComponent<ObjectCtrl>();
        ctrl.SetThreeDLibraryInfo("", GameStart.CurrentUserId, "", fileData.id, fileData.fileName, fileData.fileSize.ToString(), objectName,
            fileData.description, "", "", ObjectType.ThreeDLibrary);
        ctrl.objectItem = this;
        ctrl.CreateCamViewDetectCube();
        LocalData.GlobalObjectInWorldManagerCom.TypeOfAllGlobalObjects.TryAdd(ctrl, ObjectInWorldType.NotDeployed);
        LocalData.GlobalObjectInWorldManagerCom.LocalPlayerNearbyGlobals.Add(ctrl, obj.transform.position);
        Debugger.Log("ObjectItem: placed " + objectName);
    }

    public void SetInfo(string objectName, Sprite icon)
    {
        txtObjectName.text = objectName;
        if (icon != null)
        {
            imgObjectIcon.sprite = icon;
        }
    }

    /// <summary>Creates an entry from the "ObjectItem" prefab under the list.</summary>
    public static ObjectItem Create(Transform parent)
    {
        GameObject prefab = AssetMgr.Ins.LoadAssetSync<GameObject>("ObjectItem");
        if (prefab == null)
        {
            return null;
        }
        GameObject go = Instantiate(prefab);
        go.name = prefab.name;
        go.transform.SetParent(parent, false);
        go.transform.localScale = Vector3.one;
        return go.GetComponent<ObjectItem>();
    }

    /// <summary>Removes every entry of the list (children carrying an ObjectItem).</summary>
    public static void ClearItems(Transform parent)
    {
        foreach (ObjectItem item in parent.GetComponentsInChildren<ObjectItem>(true))
        {
            if (item.transform.parent == parent)
            {
                Destroy(item.gameObject);
            }
        }
    }
}
