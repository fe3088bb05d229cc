/*
 * Spins the main rotor and tail rotor each physics step while isRotae is true, with the tail rotor
 * turning ten times as fast; when isRotae is false it only lowers fanRotateSpeed by 100 per step,
 * down to 0, and rotates nothing.
 */
using UnityEngine;

public class HelicopterCtrl : MonoBehaviour
{
    public Transform mainRotorTf;
    public Transform tailSlurryTf;
    public bool isRotae;
    public float fanRotateSpeed = 100000;
    public float maxFanRotateSpeed = 100000;

    private void Awake()
    {
        isRotae = true;
    }
    private void FixedUpdate()
    {
        if (!isRotae)
        {
            if (fanRotateSpeed > 0)
            {
                fanRotateSpeed -= 100;
            }
            else
            {
                fanRotateSpeed = 0;
            }
            return;
        }
        // While rotating, the speed is reset to the maximum each step, so the winding-down value
        // has no effect once isRotae is true again.
        fanRotateSpeed = maxFanRotateSpeed;
        mainRotorTf.Rotate(Vector3.forward, -Time.deltaTime * fanRotateSpeed, Space.Self);
        tailSlurryTf.Rotate(Vector3.up, Time.deltaTime * fanRotateSpeed*10, Space.Self);
    }
}
