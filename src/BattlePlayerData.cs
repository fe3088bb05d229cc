/*
 * Serializable per-player battle record holding the ids, name, skin, and kill, death and assist
 * counts.
 */
using UnityEngine;
using System;
using Mirror;

[Serializable]
public class BattlePlayerData
{
    public string playerId;
    public string playerName;
    public string skin;
    public int killCount;
    public int deathCount;
    public int assistCount;
}
