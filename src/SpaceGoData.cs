using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The data page of the selected space in its settings panel: name, id and position of the space
/// the panel was opened for.
/// </summary>
public class SpaceGoData : MonoBehaviour
{
    public Text txtSpaceName;
    public Text txtSpaceId;
    public Text txtSpacePos;

    private GameObject selectedObj;

    /// <summary>The selected space object; setting it refreshes the page.</summary>
    public GameObject currSelectedObj
    {
        get { return selectedObj; }
        set
        {
            selectedObj = value;
            Refresh();
        }
    }

    void OnEnable()
    {
        Refresh();
    }

    private void Refresh()
    {
        SpaceTemplate space = selectedObj != null ? selectedObj.GetComponent<SpaceTemplate>() : null;
        txtSpaceName.text = space != null ? space.spaceName : (selectedObj != null ? selectedObj.name : "");
        txtSpaceId.text = space != null ? space.spaceId : "";
        txtSpacePos.text = selectedObj != null ? selectedObj.transform.position.ToString() : "";
    }
}
