/*
 * Keyboard controller for the cube. Each frame, non-local player instances return early, and only
 * the owning client moves and turns the cube object by the held keys, scaled by frame time.
 */
using Mirror;
using UnityEngine;


public class CubeCtrl : NetworkBehaviour
{
    public GameObject cube;
    /// <summary>
    /// Units per second. At a 0.02 s frame, one held key moves the cube 0.4 units.
    /// </summary>
    private float moveSpeed = 20f;
    private float RotateSpeed = 60f;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        
        LocalMove();
    }

    /// <summary>
    /// Translate and Rotate work in the cube's own space, so W moves along its facing. Holding two
    /// opposite keys cancels the motion out.
    /// </summary>
    void LocalMove()
    {
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            cube.transform.Translate(Vector3.forward * (moveSpeed * Time.deltaTime));
        }
        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            cube.transform.Translate(-Vector3.forward * (moveSpeed * Time.deltaTime));
        }
        
        if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
        {
            cube.transform.Rotate(-Vector3.up * (RotateSpeed * Time.deltaTime));
        }
        if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
        {
            cube.transform.Rotate(Vector3.up * (RotateSpeed * Time.deltaTime));
        }
        
        if (Input.GetKey(KeyCode.Q))
        {
            cube.transform.Translate(-Vector3.up * (moveSpeed * Time.deltaTime));
        }
        if (Input.GetKey(KeyCode.E))
        {
            cube.transform.Translate(Vector3.up * (moveSpeed * Time.deltaTime));
        }
    }
}
