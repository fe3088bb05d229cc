using System.Collections.Generic;
using Mirror;
using MS;
using UnityEngine;

/// <summary>
/// The warjet battle. Online: players join one of two camps (Camp1, Camp2); the server keeps the
/// counts and each player's battle name, and the battle runs for a client while its player is in a
/// camp. Every client keeps the players of its own side and the enemies.
/// </summary>
public class BattleMgr : NetworkBehaviour
{
    public static BattleMgr Ins => Singleton<BattleMgr>.Ins;

    public GameBattleType gameBattleType = GameBattleType.Offline;

    [System.NonSerialized]
    public bool isStartBattle;

    [SyncVar] public bool syncStartBattle;
    [SyncVar] public int syncBattlePlayersCount;
    [SyncVar] public int campOnePlayersCount;
    [SyncVar] public int campTwoPlayersCount;

    [System.NonSerialized]
    public List<GameObject> ourSidePlayersList = new List<GameObject>();

    [System.NonSerialized]
    public List<GameObject> enemyPlayersList = new List<GameObject>();

    /// <summary>Server: battle name ("name_camp") of each joined player, by user id.</summary>
    public readonly Dictionary<string, string> onlineBattlePlayerDatasDict = new Dictionary<string, string>();

    /// <summary>Server: battle names of the players of each camp.</summary>
    public readonly Dictionary<string, List<string>> campPlayerNamesDict = new Dictionary<string, List<string>>();

    void Update()
    {
        // The online battle runs for this client while its player is in a camp.
        Transform local = PlayerRolesMaster.Ins.localPlayer;
        PlayerGameController controller = local != null ? local.GetComponent<PlayerGameController>() : null;
        if (controller != null && !string.IsNullOrEmpty(controller.campName))
        {
            gameBattleType = GameBattleType.Online;
            isStartBattle = syncStartBattle;
        }
    }

    public void OpenPlayGameUI()
    {
        UIMgr.Ins.Open2DUI(UIType.UIPlayGame);
        UIMgr.Ins.Close(UIType.UIMain);
    }

    /// <summary>Server: records a joined player under its camp.</summary>
    public void AddOnlineBattlePlayerData(string userId, string battlePlayerName, string camp)
    {
        if (string.IsNullOrEmpty(battlePlayerName))
        {
            return;
        }
        if (!string.IsNullOrEmpty(userId))
        {
            onlineBattlePlayerDatasDict[userId] = battlePlayerName;
        }
        if (!string.IsNullOrEmpty(camp))
        {
            if (!campPlayerNamesDict.TryGetValue(camp, out List<string> names))
            {
                names = new List<string>();
                campPlayerNamesDict.Add(camp, names);
            }
            if (!names.Contains(battlePlayerName))
            {
                names.Add(battlePlayerName);
            }
            if (camp == CampType.Camp1.ToString())
            {
                campOnePlayersCount++;
            }
            else if (camp == CampType.Camp2.ToString())
            {
                campTwoPlayersCount++;
            }
        }
    }

    /// <summary>Server: takes a battle name off its camp's roster.</summary>
    public void RemoveOnlineBattlePlayerName_Camp(string battlePlayerName)
    {
        if (string.IsNullOrEmpty(battlePlayerName))
        {
            return;
        }
        foreach (List<string> names in campPlayerNamesDict.Values)
        {
            names.Remove(battlePlayerName);
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdAddBattlePlayersCount()
    {
        syncBattlePlayersCount++;
        syncStartBattle = true;
    }

    [Command(requiresAuthority = false)]
    public void CmdReduceBattlePlayersCount()
    {
        syncBattlePlayersCount = Mathf.Max(0, syncBattlePlayersCount - 1);
        if (syncBattlePlayersCount == 0)
        {
            syncStartBattle = false;
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdReduceCampOnePlayersCount()
    {
        campOnePlayersCount = Mathf.Max(0, campOnePlayersCount - 1);
    }

    [Command(requiresAuthority = false)]
    public void CmdReduceCampTwoPlayersCount()
    {
        campTwoPlayersCount = Mathf.Max(0, campTwoPlayersCount - 1);
    }

    [Command(requiresAuthority = false)]
    public void CmdRemoveOnlineBattlePlayerDatasDict(string userId)
    {
        if (!string.IsNullOrEmpty(userId))
        {
            onlineBattlePlayerDatasDict.Remove(userId);
        }
    }

    [Command(requiresAuthority = false)]
    public void CmdResetBattleData()
    {
        syncStartBattle = false;
        syncBattlePlayersCount = 0;
        campOnePlayersCount = 0;
        campTwoPlayersCount = 0;
        onlineBattlePlayerDatasDict.Clear();
        campPlayerNamesDict.Clear();
    }

    /// <summary>
    /// Ends the online battle on this client: the sides are emptied and the team panels cleared.
    /// </summary>
    public void StopOnlineBattle()
    {
        isStartBattle = false;
        ClearSides();
    }

    /// <summary>
    /// Ends a battle against bots: the bots are removed and the team panels cleared.
    /// </summary>
    public void StopOfflineBattle()
    {
        isStartBattle = false;
        EnemyCtrl[] enemies = FindObjectsOfType<EnemyCtrl>();
        for (int i = 0; i < enemies.Length; i++)
        {
            Destroy(enemies[i].gameObject);
        }
        ClearSides();
    }

    /// <summary>
    /// Server: a player who joined a camp as "name_camp" has left; the player is taken off the
    /// rosters and counts, and the battle ends when nobody is left.
    /// </summary>
    public void RemoveDisconnectBattlePlayerData(string battlePlayerName_Camp, GameObject playerObj)
    {
        ourSidePlayersList.Remove(playerObj);
        enemyPlayersList.Remove(playerObj);
        if (string.IsNullOrEmpty(battlePlayerName_Camp))
        {
            return;
        }
        RemoveOnlineBattlePlayerName_Camp(battlePlayerName_Camp);
        List<string> userIds = new List<string>();
        foreach (KeyValuePair<string, string> pair in onlineBattlePlayerDatasDict)
        {
            if (pair.Value == battlePlayerName_Camp)
            {
                userIds.Add(pair.Key);
            }
        }
        for (int i = 0; i < userIds.Count; i++)
        {
            onlineBattlePlayerDatasDict.Remove(userIds[i]);
        }
        if (battlePlayerName_Camp.EndsWith("_" + CampType.Camp1))
        {
            campOnePlayersCount = Mathf.Max(0, campOnePlayersCount - 1);
        }
        else if (battlePlayerName_Camp.EndsWith("_" + CampType.Camp2))
        {
            campTwoPlayersCount = Mathf.Max(0, campTwoPlayersCount - 1);
        }
        syncBattlePlayersCount = Mathf.Max(0, syncBattlePlayersCount - 1);
        if (syncBattlePlayersCount == 0)
        {
            syncStartBattle = false;
        }
    }

    void ClearSides()
    {
        ourSidePlayersList.Clear();
        enemyPlayersList.Clear();
        BattlePlayers[] panels = FindObjectsOfType<BattlePlayers>(true);
        for (int i = 0; i < panels.Length; i++)
        {
            if (panels[i].txtKillSum != null && panels[i].txtPlayersCount != null && panels[i].iconsContentTf != null)
            {
                panels[i].ResetBattlePlayerInfo();
            }
        }
    }
}
