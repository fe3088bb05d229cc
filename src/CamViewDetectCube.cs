using Unity.Mathematics;
using UnityEngine;

/// <summary>
/// A box standing in for a placed object: it sits where the object is, and while this component
/// is enabled the object is shown only when the box is in the main camera's view. GameMgr turns
/// the box off (and hides the object) beyond 10 km of the camera, using lonLatPos.
/// </summary>
public class CamViewDetectCube : MonoBehaviour
{
    /// <summary>The object this box stands in for.</summary>
    public GameObject targetObj;

    /// <summary>The object's longitude, latitude and height.</summary>
    public double3 lonLatPos;

    /// <summary>Width of a photo wall; the box's x size follows it.</summary>
    public float wallScaleX;

    private Vector3 offsetPos;
    private Vector3 baseScale = Vector3.one;
    private float baseWallScaleX;
    private Renderer cubeRenderer;

    /// <summary>Ties the box to the object: offset is in the object's local space, scale is the box's size.</summary>
    public void SetTargetAndOffsetPos(GameObject target, Vector3 offset, double3 lonLatHeight, Vector3 scale)
    {
        targetObj = target;
        offsetPos = offset;
        lonLatPos = lonLatHeight;
        baseScale = scale;
        baseWallScaleX = wallScaleX;
        FollowTarget();
    }

    private void Awake()
    {
        cubeRenderer = GetComponent<Renderer>();
    }

    private void LateUpdate()
    {
        if (targetObj == null)
        {
            return;
        }
        FollowTarget();
        bool inView = ToolMgr.Ins.IsModelInView(Camera.main, cubeRenderer);
        if (targetObj.activeSelf != inView)
        {
            targetObj.SetActive(inView);
        }
    }

    private void FollowTarget()
    {
        if (targetObj == null)
        {
            return;
        }
        Transform t = targetObj.transform;
        transform.position = t.TransformPoint(offsetPos);
        transform.rotation = t.rotation;
        Vector3 scale = baseScale;
        if (baseWallScaleX > 0f && wallScaleX > 0f)
        {
            scale.x = baseScale.x * wallScaleX / baseWallScaleX;
        }
        transform.localScale = scale;
    }
}
