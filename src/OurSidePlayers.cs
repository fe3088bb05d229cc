/*
 * Colors our side's scoreboard cyan at Start, both its kill label and iconColor.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class OurSidePlayers : BattlePlayers
{
    public override void Start()
    {
        base.Start();
        txtKillSum.color = Color.cyan;
        iconColor = Color.cyan;
    }
}
