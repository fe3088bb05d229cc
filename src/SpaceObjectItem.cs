/*
 * Holds a space's id and its owner's user id for the object this component sits on, assigned once
 * through Init.
 */
using UnityEngine;

public class SpaceObjectItem : MonoBehaviour
{
    [SerializeField] private string spaceID;
    [SerializeField] private string userId;
    public string SpaceID { get { return spaceID; } }
    public string UserID { get { return userId; } }

    public void Init(string spaceID,string userId)
    {
        this.spaceID = spaceID;
        this.userId = userId;
    }
}
