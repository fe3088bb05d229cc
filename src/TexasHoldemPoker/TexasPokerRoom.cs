/*
 * Loads the poker room prefab under a parent transform, starts the game once it exists, and
 * destroys it on request. The static instance points at the most recently enabled component.
 */
using System.Threading.Tasks;
using UnityEngine;
namespace TexasHoldemPoker
{
    public class TexasPokerRoom : MonoBehaviour
    {
        [SerializeField]
        private GameObject mTexasPokerRoom;
        [SerializeField]
        private Transform mTexasPokerRoomParent;
        public static TexasPokerRoom instance;
        private void OnEnable()
        {
            instance = this;
        }
        // 打开游戏界面
        public async Task<GameObject> LoadTexasPokerRoom()
        {
            // 这股你代表游戏已经开始
            if (mTexasPokerRoom != null)
            {
                return null;
            }
            mTexasPokerRoom = await LoadGameObjectManager.LoadGameObject(GameObjectConfig.TexasPokerRoom, mTexasPokerRoomParent);
            Debugger.Log("加载游戏房间");
            // StartGame runs only after the awaited load finishes, so the room object exists when
            // the game starts.
            GameControl.instance.StartGame();
            return null;
        }
        // 关闭游戏界面
        public void DisTexasPokerRoom()
        {
            if (mTexasPokerRoom == null)
            {
                return;
            }
            // The field is not cleared, but Unity reports a destroyed object as null once
            // destruction completes, so a later load can proceed.
            Destroy(mTexasPokerRoom);
        }
    }
}
