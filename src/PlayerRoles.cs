/// <summary>
/// One role of a player in the world; IsPlayerMe marks the local player's own.
/// </summary>
public class PlayerRoles
{
    public bool IsPlayerMe;
}
