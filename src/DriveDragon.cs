/*
 * Lets the C key toggle the main camera onto camBehind's position. While camBehind is shown,
 * Update copies its world position, but not its rotation, onto the main camera. Every frame, the
 * main camera's Z rotation is set to zero.
 */
using UnityEngine;

public class DriveDragon : MonoBehaviour
{
    public GameObject targetObj;
    public Camera camBehind;
    private int camIndex;
    public Transform clonePlayerRoot;
    [System.NonSerialized]
    public GameObject clonePlayerObj;

    /// <summary>
    /// Each enable restarts with camBehind hidden and camIndex at 0.
    /// </summary>
    void OnEnable()
    {
        camIndex = 0;
        if (camBehind.gameObject.activeSelf)
        {
            camBehind.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        #region 调整摄像机的位置与旋转
        if (camIndex == 1)
        {
            if (camBehind.gameObject.activeSelf)
            {
                Camera.main.transform.position = camBehind.transform.position;
            }
        }
        Camera.main.transform.localEulerAngles = new Vector3(Camera.main.transform.localEulerAngles.x,
            Camera.main.transform.localEulerAngles.y, 0);
        if (Input.GetKeyDown(KeyCode.C))
        {
            camIndex++;
            if (camIndex == 1)
            {
                camBehind.gameObject.SetActive(true);
            }
            if (camIndex >= 2)
            {
                camBehind.gameObject.SetActive(false);
                camIndex = 0;
            }
        }
        #endregion
    }
    private Vector2 oldPosition1;
    private Vector2 oldPosition2;
}
