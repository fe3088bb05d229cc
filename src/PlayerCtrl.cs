/*
 * Moves this singleton's transform with W, A, S and D at moveSpeed units per second, playing a
 * "Run" clip when an Animation component is present; SetPlayerPos moves it directly to a position.
 */
using UnityEngine;

public class PlayerCtrl : MS.SingletonMono<PlayerCtrl>
{
    public enum PlayerType
    {
        None,
        WuRenJi,
        ZhiShengJi,
        Human
    }
    public PlayerType playerType;


    public float moveSpeed = 5;
    private void Update()
    {
       
        // Each key is checked separately, so opposite keys cancel and diagonal keys add two moves
        // in the same frame.
        if (Input.GetKey(KeyCode.W))
        {
            PlayMove(transform.forward);

        }
        if (Input.GetKey(KeyCode.S))
        {
            PlayMove(-transform.forward);

        }
        if (Input.GetKey(KeyCode.A))
        {
            PlayMove(-transform.right);

        }
        if (Input.GetKey(KeyCode.D))
        {
            PlayMove(transform.right);
        }
    }

    private void PlayMove(Vector3 directtion)
    {
        if (transform.GetComponent<Animation>() != null)
        {
            transform.GetComponent<Animation>().Play("Run");
        }
        // Translate without a space argument works in the transform's local space.
        transform.Translate(directtion *moveSpeed*Time.deltaTime);
    }
    public void SetPlayerPos(Vector3 pos)
    {
        transform.position = pos;
    }
}
