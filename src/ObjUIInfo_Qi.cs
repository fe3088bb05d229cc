/*
 * Shows or hides a marker's mesh and collider by its distance to the object tagged NetPlayer, and
 * turns the visible marker about its vertical axis relative to that player.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

public class ObjUIInfo_Qi : MonoBehaviour
{
    #region Field
    public Transform myTrans;
    public Transform pivot;
    public MeshRenderer meshRenderer;
    public Collider collider_;
    //距离玩家多远的时候显示
    public float displayDistance = 3;

    Transform playerTrans;
    public bool isActive = true;
    #endregion

    #region Method
    /// <summary>
    /// Doubles the offset from pivot: a pivot at the origin and position (1,0,0) give (2,0,0), and
    /// each call doubles it again.
    /// </summary>
    public void Init()
    {
        //扩大2倍
        myTrans.position = myTrans.position + (myTrans.position - pivot.position);
    }

    void Start()
    {

    }

    void Update()
    {
        // Returns until a NetPlayer exists, then caches its transform.
        if (playerTrans == null) { GameObject player = GameObject.FindWithTag("NetPlayer"); if (player == null) { return; } playerTrans = player.transform; }

        if (Vector3.Distance(myTrans.position, playerTrans.position) > displayDistance)
        {
            if (isActive)
            {
                Close();
            }
        }
        else
        {
            if (!isActive)
            {
                Open();
            }
        }

        if (isActive)
        {
            myTrans.LookAt(playerTrans.transform);
            // Keeps only the yaw from LookAt, turned 180 degrees, so the marker stays upright.
            Vector3 ro = new Vector3(0, myTrans.eulerAngles.y + 180, 0);
            myTrans.eulerAngles = ro;
        }
    }

    void Open()
    {
        isActive = true;
        meshRenderer.enabled = true;
        collider_.enabled = true;
    }
    void Close()
    {
        isActive = false;
        meshRenderer.enabled = false;
        collider_.enabled = false;
    }

    #endregion
}
