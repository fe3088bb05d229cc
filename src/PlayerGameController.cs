using Mirror;
using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's part in an online battle: the camp joined, the battle name ("name_camp"), the icon
/// in the team panels and the warjet marker on the mini map, and the colour of the name and health.
/// </summary>
public class PlayerGameController : NetworkBehaviour
{
    [SyncVar] public string campName = "";
    [SyncVar] public string battlePlayerName_Camp = "";

    [System.NonSerialized]
    public GameObject battlePlayerItemObj;

    [System.NonSerialized]
    public PlayerMapWarjet playerMapWarjet;

    /// <summary>
    /// The name part of the player's synced "name_skin_time" string.
    /// </summary>
    public string playerName
    {
        get
        {
            MirrorPlayer mirrorPlayer = GetComponent<MirrorPlayer>();
            if (mirrorPlayer == null || string.IsNullOrEmpty(mirrorPlayer.playerNameAndSkinCode))
            {
                return name;
            }
            return mirrorPlayer.playerNameAndSkinCode.Split('_')[0];
        }
    }

    [Command]
    public void CmdSetCampName(string camp)
    {
        campName = camp ?? "";
    }

    [Command]
    public void CmdSetOnlineBattlePlayerName_Camp(string battlePlayerName)
    {
        battlePlayerName_Camp = battlePlayerName;
        BattleMgr battleMgr = BattleMgr.Ins;
        if (battleMgr != null)
        {
            MirrorPlayer mirrorPlayer = GetComponent<MirrorPlayer>();
            string userId = mirrorPlayer != null ? mirrorPlayer.serverUserId : "";
            battleMgr.AddOnlineBattlePlayerData(userId, battlePlayerName, campName);
        }
    }

    [Command]
    public void CmdRemoveOnlineBattlePlayerName_Camp()
    {
        BattleMgr battleMgr = BattleMgr.Ins;
        if (battleMgr != null)
        {
            battleMgr.RemoveOnlineBattlePlayerName_Camp(battlePlayerName_Camp);
        }
        battlePlayerName_Camp = "";
        RpcRemoveBattlePlayerItem();
    }

    [Command]
    public void CmdCreateBattlePlayerItem()
    {
        RpcCreateBattlePlayerItem(campName);
    }

    [Command]
    public void CmdCreatePlayerMapWarjet()
    {
        RpcCreatePlayerMapWarjet(campName);
    }

    /// <summary>
    /// On every client: the player joins our side when its camp is the local player's, else the
    /// enemies, and gets an icon in that side's panel.
    /// </summary>
    [ClientRpc]
    void RpcCreateBattlePlayerItem(string camp)
    {
        BattleMgr battleMgr = BattleMgr.Ins;
        if (battleMgr == null)
        {
            return;
        }
        bool isOurSide = IsOurSide(camp);
        battleMgr.ourSidePlayersList.Remove(gameObject);
        battleMgr.enemyPlayersList.Remove(gameObject);
        if (isOurSide)
        {
            battleMgr.ourSidePlayersList.Add(gameObject);
        }
        else
        {
            battleMgr.enemyPlayersList.Add(gameObject);
        }

        SetPlayerNameAndHpColor(isOurSide ? Color.cyan : Color.red);
        AddBattlePlayerItem(isOurSide);
    }

    /// <summary>
    /// Gives this player its icon in its side's team panel; the battle HUD calls it again for the
    /// players who joined before it was shown.
    /// </summary>
    public void AddBattlePlayerItem(bool isOurSide)
    {
        BattlePlayers panel = isOurSide ? FindObjectOfType<OurSidePlayers>(true) : FindObjectOfType<EnemyPlayers>(true);
        Color color = isOurSide ? Color.cyan : Color.red;
        if (panel == null || panel.iconsContentTf == null)
        {
            return;
        }
        if (battlePlayerItemObj != null)
        {
            Destroy(battlePlayerItemObj);
        }
        battlePlayerItemObj = new GameObject(playerName, typeof(RectTransform), typeof(Image));
        battlePlayerItemObj.transform.SetParent(panel.iconsContentTf, false);
        battlePlayerItemObj.GetComponent<Image>().color = color;
        panel.SetPlayersCount(panel.iconsContentTf.childCount);
    }

    [ClientRpc]
    void RpcRemoveBattlePlayerItem()
    {
        if (battlePlayerItemObj != null)
        {
            Destroy(battlePlayerItemObj);
            battlePlayerItemObj = null;
        }
        if (playerMapWarjet != null)
        {
            Destroy(playerMapWarjet.gameObject);
            playerMapWarjet = null;
        }
        BattleMgr battleMgr = BattleMgr.Ins;
        if (battleMgr != null)
        {
            battleMgr.ourSidePlayersList.Remove(gameObject);
            battleMgr.enemyPlayersList.Remove(gameObject);
        }
    }

    /// <summary>
    /// On every client: a warjet icon for the mini map that follows this player, cyan for our side
    /// and red for the enemies.
    /// </summary>
    [ClientRpc]
    void RpcCreatePlayerMapWarjet(string camp)
    {
        Color color = IsOurSide(camp) ? Color.cyan : Color.red;
        if (playerMapWarjet != null)
        {
            playerMapWarjet.SetPlayerMapWarjetInfo(transform, color);
            return;
        }
        AssetMgr.Ins.LoadAsset<GameObject>("PlayerMapWarjet", (obj) =>
        {
            GameObject prefab = obj as GameObject;
            if (prefab == null || this == null)
            {
                return;
            }
            GameObject marker = Instantiate(prefab);
            marker.name = prefab.name;
            playerMapWarjet = marker.GetComponent<PlayerMapWarjet>();
            if (playerMapWarjet == null)
            {
                playerMapWarjet = marker.AddComponent<PlayerMapWarjet>();
            }
            if (playerMapWarjet.SpriRendWarjetIcon == null)
            {
                playerMapWarjet.SpriRendWarjetIcon = marker.GetComponentInChildren<SpriteRenderer>();
                if (playerMapWarjet.SpriRendWarjetIcon == null)
                {
                    playerMapWarjet.SpriRendWarjetIcon = marker.AddComponent<SpriteRenderer>();
                }
            }
            playerMapWarjet.SetPlayerMapWarjetInfo(transform, color);
        });
    }

    /// <summary>
    /// Colours this player's name tag.
    /// </summary>
    public void SetPlayerNameAndHpColor(Color color)
    {
        MirrorPlayer mirrorPlayer = GetComponent<MirrorPlayer>();
        if (mirrorPlayer != null && mirrorPlayer.playerNameTf != null)
        {
            TextMesh nameText = mirrorPlayer.playerNameTf.GetComponentInChildren<TextMesh>();
            if (nameText != null)
            {
                nameText.color = color;
            }
        }
    }

    bool IsOurSide(string camp)
    {
        Transform local = PlayerRolesMaster.Ins.localPlayer;
        if (local == null || local == transform)
        {
            return true;
        }
        PlayerGameController localController = local.GetComponent<PlayerGameController>();
        return localController != null && localController.campName == camp;
    }
}
