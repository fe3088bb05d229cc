using System.Collections.Generic;
using MS;
using UnityEngine;

/// <summary>
/// A space list of the my-spaces window. Which list it is follows from the window's field that
/// holds it: my deployed spaces, my undeployed spaces, or the spaces around the player; any other
/// holder lists all of my spaces.
/// </summary>
public class CreatedSpaceContent : MonoBehaviour
{
    void OnEnable()
    {
        UIMySpaces window = GetComponentInParent<UIMySpaces>(true);
        if (window != null && window.nearbySpacesContent == this)
        {
            RefreshUINearbySpacesItems();
            return;
        }
        bool onlyDeployed = window != null && window.myDeployedContent == this;
        bool onlyUndeployed = window != null && window.myUndeployedContent == this;
        StartCoroutine(new ServerSpaceDataRequester().GetMyAllSpaceData(spacesData =>
        {
            if (this == null)
            {
                return;
            }
            List<NewSpaceData> spaces = spacesData.data.FindAll(s =>
                (!onlyDeployed || s.spaceDeploy) && (!onlyUndeployed || !s.spaceDeploy));
            Show(spaces);
        }));
    }

    /// <summary>Lists the spaces around the player as the world holds them now.</summary>
    public void RefreshUINearbySpacesItems()
    {
        Show(new List<NewSpaceData>(GameMgr.Ins.currAroundSpacesDataDict.Values));
    }

    private void Show(List<NewSpaceData> spaces)
    {
        ObjectItem.ClearItems(transform);
        foreach (NewSpaceData space in spaces)
        {
            ObjectItem item = ObjectItem.Create(transform);
            if (item == null)
            {
                return;
            }
            string label = string.IsNullOrEmpty(space.name) ? space.spaceId : space.name;
            item.SetInfo(label, null);
        }
    }
}
