/*
 * Driven only by the toggle and OnDisable. StartGrid finds or creates the container and template
 * root, sets the cell size, registers the container with PutFloorOnGridMgr and starts updates.
 * StopGrid undoes that registration.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The floor-grid page of the space settings panel. Turning the toggle on lays the placing grid over
/// the selected space's grid floor (its side taken from the floor's corners) and makes it the grid
/// being edited; turning it off stops the grid.
/// </summary>
public class SetGridFloor : MonoBehaviour
{
    public Toggle toggEditGridFloor;

    [System.NonSerialized]
    public GridTempl_FloorContainer currContainer;

    void Awake()
    {
        toggEditGridFloor.onValueChanged.AddListener(OnEditGridFloor);
    }

    void OnDisable()
    {
        // Hiding the page stops the grid so it does not keep updating while the panel is closed.
        StopGrid();
    }

    void OnEditGridFloor(bool isOn)
    {
        if (isOn)
        {
            StartGrid();
        }
        else
        {
            StopGrid();
        }
    }

    void StartGrid()
    {
        UISetSpaceGoData panel = GetComponentInParent<UISetSpaceGoData>();
        // Uses the panel's selection when the page sits under a UISetSpaceGoData with data,
        // otherwise the global selection.
        GameObject selected = panel != null && panel.spaceGoData != null ? panel.spaceGoData.currSelectedObj : LocalData.currSelectedObj;
        SpaceTemplate space = selected != null ? selected.GetComponent<SpaceTemplate>() : null;
        if (space == null || space.gridFloorRoot == null)
        {
            Debugger.Log("SetGridFloor: the selected object has no grid floor.");
            // currContainer is left unchanged here, so a later StopGrid can still stop an earlier
            // grid.
            return;
        }
        GridFloorRoot floorRoot = space.gridFloorRoot;
        currContainer = floorRoot.GetComponent<GridTempl_FloorContainer>();
        if (currContainer == null)
        {
            // The container is added on first use and reused on later starts.
            currContainer = floorRoot.gameObject.AddComponent<GridTempl_FloorContainer>();
        }
        Transform templates = floorRoot.transform.Find("GridTemplates");
        if (templates == null)
        {
            templates = new GameObject("GridTemplates").transform;
            // worldPositionStays false keeps the new root at the floor's local origin.
            templates.SetParent(floorRoot.transform, false);
        }
        currContainer.SetGridContainer(templates, floorRoot.transform);
        // A side length needs two corners; with fewer the container keeps its current row and
        // column length.
        if (floorRoot.PlaneCornersList.Count >= 2)
        {
            currContainer.SetRow_ColumnLength(floorRoot.GetAdjacCornerDistance());
        }
        PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer = currContainer;
        currContainer.StartUpdateGridTemplates();
    }

    void StopGrid()
    {
        // Turning the toggle off before any successful start does nothing.
        if (currContainer == null)
        {
            return;
        }
        currContainer.StopUpdateGridTemplates();
        // The manager is cleared only if it still points at this container, so another container
        // registered later is kept.
        if (PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer == currContainer)
        {
            PutFloorOnGridMgr.Ins.currGridTempl_FloorContainer = null;
        }
        currContainer = null;
    }
}
