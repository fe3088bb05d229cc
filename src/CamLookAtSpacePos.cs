using System.Collections.Generic;
using MS;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The HUD control shown while a space or object is selected: a click turns the main camera to
/// look at the selected object from above and in front; ResetCam gives the camera back to its
/// controllers where it was and hides the control.
/// </summary>
public class CamLookAtSpacePos : MonoBehaviour, IPointerClickHandler
{
    // The camera looks at the target from this far back and this high up.
    public float viewDistance = 30f;
    public float viewHeight = 15f;

    private bool isLooking;
    private Vector3 savedPos;
    private Quaternion savedRot;
    private readonly List<Behaviour> pausedControllers = new List<Behaviour>();

    public void OnPointerClick(PointerEventData eventData)
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        LookAtSelected();
    }

    /// <summary>Places the camera in front of the selected object and turns it towards it.</summary>
    public void LookAtSelected()
    {
        GameObject target = LocalData.currSelectedObj;
        Camera cam = Camera.main;
        if (target == null || cam == null)
        {
            Debugger.Log("CamLookAtSpacePos: nothing selected to look at.");
            return;
        }
        if (!isLooking)
        {
            savedPos = cam.transform.position;
            savedRot = cam.transform.rotation;
            // The camera's follow scripts would move it straight back, so they wait meanwhile.
            pausedControllers.Clear();
            foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>())
            {
                if (mb.enabled)
                {
                    mb.enabled = false;
                    pausedControllers.Add(mb);
                }
            }
            isLooking = true;
        }
        Vector3 center = target.transform.position;
        Vector3 back = -target.transform.forward;
        back.y = 0;
        back = back.sqrMagnitude > 1e-6f ? back.normalized : Vector3.back;
        cam.transform.position = center + back * viewDistance + Vector3.up * viewHeight;
        cam.transform.LookAt(center);
    }

    /// <summary>Restores the camera and its controllers and hides the control.</summary>
    public void ResetCam()
    {
        if (isLooking)
        {
            Camera cam = Camera.main;
            if (cam != null)
            {
                cam.transform.position = savedPos;
                cam.transform.rotation = savedRot;
            }
            foreach (Behaviour b in pausedControllers)
            {
                if (b != null)
                {
                    b.enabled = true;
                }
            }
            pausedControllers.Clear();
            isLooking = false;
        }
        gameObject.SetActive(false);
    }
}
