using UnityEngine;

/// <summary>
/// The base maps tab of the object catalog: one entry per ground model the session offers.
/// </summary>
public class BaseMapsContent : MonoBehaviour
{
    void OnEnable()
    {
        ObjectItem.ClearItems(transform);
        foreach (string groundName in GameStart.GroundModelNames)
        {
            ObjectItem item = ObjectItem.Create(transform);
            if (item == null)
            {
                return;
            }
            item.SetInfo(groundName, null);
        }
    }
}
