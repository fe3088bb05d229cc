/*
 * Colors an enemy-side scoreboard red at Start, both its kill label and iconColor.
 */
using Mirror;
using UnityEngine;
using UnityEngine.UI;

public class EnemyPlayers : BattlePlayers
{
    public override void Start()
    {
        base.Start();
        txtKillSum.color = Color.red;
        iconColor = Color.red;
    }
}
