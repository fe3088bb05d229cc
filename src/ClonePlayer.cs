using UnityEngine;

/// <summary>
/// The copy of the avatar that plays a ride or ski animation on an object. While it is active, the
/// player's root is carried along with the ridden target so the camera and the network position
/// follow the ride.
/// </summary>
public class ClonePlayer : MonoBehaviour
{
    [System.NonSerialized]
    public Transform player;

    [System.NonSerialized]
    public Transform target;

    public void SetTarget(Transform player, Transform target)
    {
        this.player = player;
        this.target = target;
    }

    void LateUpdate()
    {
        if (player == null || target == null)
        {
            return;
        }
        player.position = target.position;
        player.eulerAngles = Vector3.up * target.eulerAngles.y;
    }

    void OnDisable()
    {
        target = null;
    }
}
