using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One entry of an object list (catalog, library page, space or object list): icon and label;
/// obj is the world object created from it, if any.
/// </summary>
public class ObjectItem : MonoBehaviour
{
    public Image imgObjectIcon;
    public Text txtObjectName;

    // The world object made from this entry; cleared when that object is handed over or removed.
    public GameObject obj;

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
        GameObject prefab = AssetMgr.Ins.LoadAsseAsynct<GameObject>("ObjectItem");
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
