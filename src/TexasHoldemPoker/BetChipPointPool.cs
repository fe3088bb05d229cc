/*
 * Recycles bet chip point objects. TakeOutBetChipPoint returns the first pooled object,
 * reactivated, or loads a new one under this transform when the pool is empty or its first entry
 * has been destroyed. PutBetChipPoint deactivates a returned object, reparents it here at the
 * local origin and adds it to the list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;

namespace TexasHoldemPoker
{
    public class BetChipPointPool : MonoBehaviour
    {
        List<GameObject> mBetChipPointList = new List<GameObject>();

        public async Task<GameObject> TakeOutBetChipPoint()
        {
            if (mBetChipPointList.Count == 0)
            {
                return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.BetChipPoints, transform);
            }
            else
            {
                // Unity's overloaded equality makes a destroyed pooled object compare equal to
                // null, so a new object is loaded instead of reusing it.
                if (mBetChipPointList.FirstOrDefault() == null)
                {
                    return await LoadGameObjectManager.LoadGameObject(GameObjectConfig.BetChipPoints, transform);
                }
                else
                {
                    GameObject obj = mBetChipPointList.FirstOrDefault();
                    mBetChipPointList.Remove(mBetChipPointList.FirstOrDefault());
                    obj.SetActive(true);
                    return obj;
                }
            }
        }

        public void PutBetChipPoint(GameObject _gameObject)
        {
            Debugger.Log(_gameObject);
            if (_gameObject != null)
            {
                _gameObject.SetActive(false);
                // Parking returned objects under the pool keeps them at a known place while
                // inactive, ready for the next TakeOutBetChipPoint.
                _gameObject.transform.parent = this.transform;
                _gameObject.transform.localPosition = Vector3.zero;
                mBetChipPointList.Add(_gameObject);
            }
        }
    }
}
