using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// HUD during a battle; it takes over the height readout from the main HUD.
/// </summary>
public class UIPlayGame : UIBase
{
    public Text txtPlayerHeight;

    /// <summary>The team panels show the players who joined their sides before the HUD was shown.</summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        foreach (var (side, isOurSide) in new[] { (BattleMgr.Ins.ourSidePlayersList, true), (BattleMgr.Ins.enemyPlayersList, false) })
        {
            foreach (GameObject player in side)
            {
                PlayerGameController controller = player != null ? player.GetComponent<PlayerGameController>() : null;
                if (controller != null && controller.battlePlayerItemObj == null)
                {
                    controller.AddBattlePlayerItem(isOurSide);
                }
            }
        }
    }

    /// <summary>Shows the local player's height above the ground, already formatted.</summary>
    public void UpdatePlayerHeight(string height)
    {
        txtPlayerHeight.text = height;
    }
}
