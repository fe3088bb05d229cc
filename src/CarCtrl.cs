using UnityEngine;

/// <summary>
/// Parts of a car body that the drive code switches: the body used by the wheel controller, the
/// flame throwers shown in hover mode and the centre rear-view mirror shown from the driver's seat.
/// A fresh body starts with the mirror and flame throwers off.
/// </summary>
public class CarCtrl : MonoBehaviour
{
    public GameObject rccpBodyObj;
    public GameObject flameThrowerRootObj;
    public GameObject centerRareMirrorObj;

    void Awake()
    {
        if (centerRareMirrorObj != null)
        {
            centerRareMirrorObj.SetActive(false);
        }
        if (flameThrowerRootObj != null)
        {
            flameThrowerRootObj.SetActive(false);
        }
    }
}
