/*
 * Keeps one chips-pool GameObject per player id as children of this object. Each is loaded from
 * the PlayerChipsPool prefab on first request, or again when the entry holds a null reference.
 * DecidePlayerChipsPool adds the PlayerChipsPool component when it is missing, so every returned
 * object carries the component. Destroying an entry also removes it, so a later request loads a
 * fresh pool. Awake publishes the static instance.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class HideChipsPool : MonoBehaviour
    {
        /// <summary>
        /// 玩家筹码池字典
        /// </summary>
        private Dictionary<string, GameObject> mPlayerChipsPoolDic = new Dictionary<string, GameObject>();

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// 构建玩家牌池
        /// </summary>
        /// <param name="_id"></param>
        public async Task BuildPlayerCardPool(string _id)
        {
            // A new id gets a newly loaded pool under this transform.
            if (!mPlayerChipsPoolDic.ContainsKey(_id))
            {
                mPlayerChipsPoolDic.Add(_id, await LoadGameObjectManager.LoadGameObject(
                    GameObjectConfig.PlayerChipsPool, transform));
            }
            else if ((object)mPlayerChipsPoolDic[_id] == null)
            {
                mPlayerChipsPoolDic[_id] = await LoadGameObjectManager.LoadGameObject(
                    GameObjectConfig.PlayerChipsPool, transform);
            }
        }

        public PlayerChipsPool GetPlayerChipsPool(string _id)
        {
            if (mPlayerChipsPoolDic.ContainsKey(_id) == false)
            {
                // The build is started without being awaited, and the component lookup runs
                // straight after.
                BuildPlayerCardPool(_id);
                return DecidePlayerChipsPool(_id);
            }
            if ((object)mPlayerChipsPoolDic[_id] == null)
                BuildPlayerCardPool(_id);
            return DecidePlayerChipsPool(_id);
        }

        public void DestroyPlayerChipsPool(string _id)
        {
            if (mPlayerChipsPoolDic.ContainsKey(_id))
            {
                // The object is destroyed through TexasDesk and its key removed, so the next
                // request for this id builds a new pool.
                TexasDesk.instance.DestroyGameObject(mPlayerChipsPoolDic[_id]);
                mPlayerChipsPoolDic.Remove(_id);
            }
        }

        private PlayerChipsPool DecidePlayerChipsPool(string _id)
        {
            // A missing PlayerChipsPool component is added, so callers always receive a component
            // instance.
            if ((object)mPlayerChipsPoolDic[_id].GetComponent<PlayerChipsPool>() == null)
            {
                return mPlayerChipsPoolDic[_id].AddComponent<PlayerChipsPool>();
            }
            else
            {
                return mPlayerChipsPoolDic[_id].GetComponent<PlayerChipsPool>();
            }
        }

        public static HideChipsPool instance;
    }
}
