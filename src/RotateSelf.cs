/*
 * Spins its object about its local Z axis at speed degrees per second.
 */
using MS;
using UnityEngine;

public class RotateSelf : Entity
{
    public float speed = 50.0f;

    void Update()
    {
        float curTime = speed * Time.deltaTime;
        transform.Rotate(0.0f, 0.0f, -curTime);
    }
}
