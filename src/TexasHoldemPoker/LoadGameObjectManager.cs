using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// Creates the table's objects from their prefabs: the room, the desk, chip pools, bet points and
    /// the players' avatars. The copy is made at once, so the returned task is already complete.
    /// </summary>
    public static class LoadGameObjectManager
    {
        /// <summary>A copy of the prefab under parent, named as the prefab; null without a prefab.</summary>
        public static Task<GameObject> LoadGameObject(GameObject prefab, Transform parent)
        {
            PokerAssets.EnsureBound();
            if (prefab == null)
            {
                Debugger.LogError("LoadGameObjectManager: the prefab is missing");
                return Task.FromResult<GameObject>(null);
            }
            GameObject go = Object.Instantiate(prefab, parent, false);
            go.name = prefab.name;
            return Task.FromResult(go);
        }

        /// <summary>
        /// Creates a player's avatar (GameObjectConfig's player prefab) under parent, registers its
        /// PlayerControl with GameControl and seats it from the player's info.
        /// </summary>
        public static async Task GetReadyPlayerAvatar(PlayerInfo playerInfo, Transform parent)
        {
            if (playerInfo == null || GameControl.instance == null)
            {
                return;
            }
            if (GameControl.instance.PlayerDic.ContainsKey(playerInfo.UserId) && GameControl.instance.PlayerDic[playerInfo.UserId] != null)
            {
                return;
            }

            GameObject go = await LoadGameObject(GameObjectConfig.LoadPlayerInfo(), parent);
            if (go == null)
            {
                return;
            }
            go.name = "Player_" + playerInfo.UserId;

            PlayerControl control = go.GetComponent<PlayerControl>();
            if (control == null)
            {
                control = go.AddComponent<PlayerControl>();
            }
            GameControl.instance.PlayerDic[playerInfo.UserId] = control;

            await control.SetPlayerInfo(playerInfo);
            control.PleaseReceiveFollowingInfor();
        }
    }
}
