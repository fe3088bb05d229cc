using UnityEngine;

/// <summary>
/// A coin from an opened chest. Once collected it flies to the player and disappears on arrival.
/// </summary>
public class CoinItem : MonoBehaviour
{
    public float flySpeed = 10f;
    public float spinSpeed = 180f;

    [System.NonSerialized]
    public Transform player;

    public void StartMoveToPlayer(Transform player)
    {
        this.player = player;
    }

    void Update()
    {
        transform.Rotate(Vector3.up, spinSpeed * Time.deltaTime, Space.World);
        if (player == null)
        {
            return;
        }
        Vector3 targetPos = player.position + Vector3.up;
        transform.position = Vector3.MoveTowards(transform.position, targetPos, flySpeed * Time.deltaTime);
        if (Vector3.Distance(transform.position, targetPos) < 0.3f)
        {
            player = null;
            Destroy(gameObject);
        }
    }
}
