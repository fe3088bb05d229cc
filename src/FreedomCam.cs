/*
 * Each frame sums the held keys' directions into one vector and moves by it times speed and frame
 * time, then turns by the mouse travel since the last frame. lastMousePos carries that position
 * between frames.
 */
using UnityEngine;

/// <summary>
/// Free camera on the main camera: WASD moves it along its view, Q/E lower and raise it, Shift
/// speeds it up, and dragging with the right mouse button turns it.
/// </summary>
public class FreedomCam : MonoBehaviour
{
    public float moveSpeed = 20f;
    public float fastMultiplier = 4f;
    public float lookSpeed = 0.2f;

    private Vector3 lastMousePos;

    void OnEnable()
    {
        // Resetting here keeps the first delta near zero, so the view doesn't jump by mouse travel
        // made while disabled.
        lastMousePos = Input.mousePosition;
    }

    void Update()
    {
        Vector3 move = Vector3.zero;
        if (Input.GetKey(KeyCode.W))
        {
            move += transform.forward;
        }
        if (Input.GetKey(KeyCode.S))
        {
            move -= transform.forward;
        }
        if (Input.GetKey(KeyCode.D))
        {
            move += transform.right;
        }
        if (Input.GetKey(KeyCode.A))
        {
            move -= transform.right;
        }
        if (Input.GetKey(KeyCode.E))
        {
            move += Vector3.up;
        }
        if (Input.GetKey(KeyCode.Q))
        {
            move -= Vector3.up;
        }

        float speed = moveSpeed;
        if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
        {
            speed *= fastMultiplier;
        }
        // The sum is not normalized, so W with D moves about 1.41 times as fast as W alone.
        transform.position += move * speed * Time.deltaTime;

        Vector3 mousePos = Input.mousePosition;
        if (Input.GetMouseButton(1))
        {
            Vector3 delta = mousePos - lastMousePos;
            Vector3 euler = transform.eulerAngles;
            // eulerAngles gives x in 0 to 360; 350 becomes -10, so the ±89 clamp keeps the view
            // from flipping over the top.
            float pitch = euler.x > 180 ? euler.x - 360 : euler.x;
            pitch = Mathf.Clamp(pitch - delta.y * lookSpeed, -89f, 89f);
            transform.eulerAngles = new Vector3(pitch, euler.y + delta.x * lookSpeed, 0);
        }
        // Updated without the button too, so a new drag starts from the current pointer.
        lastMousePos = mousePos;
    }
}
