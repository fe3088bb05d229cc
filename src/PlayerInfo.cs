using UnityEngine;

/// <summary>
/// Identity of a player model: the player's name, the model's role name and where its name tag sits
/// (an offset from the model's root).
/// </summary>
public class PlayerInfo : MonoBehaviour
{
    public string playerName;
    public string roleName;
    public Vector3 nameOffset;

    /// <summary>
    /// An empty name keeps the one already set.
    /// </summary>
    public void SetPlayerInfo(string playerName, string roleName, Vector3 nameOffset)
    {
        if (!string.IsNullOrEmpty(playerName))
        {
            this.playerName = playerName;
        }
        this.roleName = roleName;
        this.nameOffset = nameOffset;
    }
}
