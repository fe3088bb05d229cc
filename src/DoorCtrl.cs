using DG.Tweening;
using UnityEngine;

/// <summary>
/// A door of a space. It swings open inward for a player coming in, outward for a player going
/// out, and back shut when the player has passed.
/// </summary>
public class DoorCtrl : MonoBehaviour
{
    public float openAngle = 90f;
    public float duration = 0.6f;

    private Vector3 closedEuler;
    private Tweener tween;

    void Awake()
    {
        closedEuler = transform.localEulerAngles;
    }

    public void PlayEnerAnim()
    {
        RotateTo(closedEuler + Vector3.up * openAngle);
    }

    public void PlayExitAnim()
    {
        RotateTo(closedEuler - Vector3.up * openAngle);
    }

    public void PlayCloseDoorAnim()
    {
        RotateTo(closedEuler);
    }

    void RotateTo(Vector3 euler)
    {
        if (tween != null)
        {
            tween.Kill();
        }
        tween = transform.DOLocalRotate(euler, duration);
    }

    void OnDestroy()
    {
        if (tween != null)
        {
            tween.Kill();
        }
    }
}
