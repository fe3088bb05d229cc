using System.Collections.Generic;
using MS;
using UnityEngine;

/// <summary>
/// An object list of the my-spaces window. Which list it is follows from the window's field that
/// holds it: every placed object loaded in the world, my placed objects, or the objects around the
/// player. Entries are kept by the object's id in the world, so a removed object's entry can be
/// taken out.
/// </summary>
public class WorldObjectContent : MonoBehaviour
{
    public Dictionary<string, GameObject> objectItemInWorldsDict = new Dictionary<string, GameObject>();

    void OnEnable()
    {
        RefreshNearbyObjectsInWorldPanel();
    }

    /// <summary>Rebuilds the list from the objects the world holds now.</summary>
    public void RefreshNearbyObjectsInWorldPanel()
    {
        ObjectItem.ClearItems(transform);
        objectItemInWorldsDict.Clear();
        UIMySpaces window = GetComponentInParent<UIMySpaces>(true);
        if (window != null && window.nearbyObjectsContent == this)
        {
            foreach (KeyValuePair<string, SingleObjectInWorld> pair in GameMgr.Ins.currAroundObjsDataDict)
            {
                SingleObjectInWorld data = pair.Value;
                string label = string.IsNullOrEmpty(data.displayName) ? data.fileName : data.displayName;
                Add(label, pair.Key);
            }
            return;
        }
        bool onlyMine = window != null && window.myObejctsContent == this;
        foreach (KeyValuePair<string, GameObject> pair in GameMgr.Ins.objsInWorldDict)
        {
            if (pair.Value == null)
            {
                continue;
            }
            ObjectCtrl ctrl = pair.Value.GetComponent<ObjectCtrl>();
            if (onlyMine && (ctrl == null || ctrl.userID != GameStart.CurrentUserId))
            {
                continue;
            }
            string label = ctrl != null && !string.IsNullOrEmpty(ctrl.spaceObjName) ? ctrl.spaceObjName : pair.Value.name;
            ObjectItem item = Add(label, pair.Key);
            if (item != null)
            {
                item.obj = pair.Value;
            }
        }
    }

    private ObjectItem Add(string label, string objInWorldId)
    {
        if (objectItemInWorldsDict.ContainsKey(objInWorldId))
        {
            return null;
        }
        ObjectItem item = ObjectItem.Create(transform);
        if (item != null)
        {
            item.SetInfo(label, null);
            objectItemInWorldsDict.Add(objInWorldId, item.gameObject);
        }
        return item;
    }
}
