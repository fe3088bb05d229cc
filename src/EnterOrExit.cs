using UnityEngine;

/// <summary>
/// Holder of a space's enter or exit trigger (the tagged collider is its child). When auto entry is
/// on, walking into the trigger puts the player at the space's enter or exit point.
/// </summary>
public class EnterOrExit : MonoBehaviour
{
    public bool isAutoEnterSpace = true;
    public SpaceTemplate spaceTemplate;

    void Start()
    {
        // The space this trigger belongs to is the SpaceTemplate above it.
        SpaceTemplate owner = transform.parent != null ? transform.parent.GetComponentInParent<SpaceTemplate>() : null;
        if (owner != null)
        {
            spaceTemplate = owner;
        }
    }
}
