using UnityEngine;

/// <summary>
/// Spins its object about its own z axis while enabled (a busy sign, e.g. on a refresh button).
/// </summary>
public class ObjRotate : MonoBehaviour
{
    /// <summary>Degrees per second; negative turns clockwise.</summary>
    public float rotateSpeed = -360f;

    private void Update()
    {
        transform.Rotate(0f, 0f, rotateSpeed * Time.deltaTime, Space.Self);
    }
}
