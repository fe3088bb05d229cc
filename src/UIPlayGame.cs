using MS;
using UnityEngine.UI;

/// <summary>
/// HUD during a battle; it takes over the height readout from the main HUD.
/// </summary>
public class UIPlayGame : UIBase
{
    public Text txtPlayerHeight;

    /// <summary>Shows the local player's height above the ground, already formatted.</summary>
    public void UpdatePlayerHeight(string height)
    {
        txtPlayerHeight.text = height;
    }
}
