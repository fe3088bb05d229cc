/*
 * Moves a chip to the coin area of the seat that won it, then hands the chip to that seat's pool.
 * Assigning WinChair both stores the target and starts the move. OnEnable clears the target, so a
 * re-enabled chip stays idle until it is given a new one.
 */
using DG.Tweening;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// 筹码
    /// </summary>
    public class Chip : MonoBehaviour
    {
        [SerializeField] private ChipType mChipType; // 筹码类型        
        public ChipType ChipType {
            get { return mChipType; }
        }

        /// <summary>
        /// Has only a setter, which starts the movement as a side effect of assignment.
        /// </summary>
        private Chair mWinChair; // 获胜玩家     
        public Chair WinChair {
            set {
                mWinChair = value;
                StartMoving();
            }
        }

        private void OnEnable()
        {
            mWinChair = null;
        }

        private void StartMoving()
        {
            // 获胜玩家对象为空,玩家下注池为空.直接返回
            if (mWinChair == null || mWinChair.PlayerCardPool == null)
                return;
            // 查找目标玩家的筹码池
            Vector3 targetPosition = mWinChair.PlayerCardPool.CoinArea.transform.position;
            // Distance decides between an instant hand-off and a tween.
            float distance = Vector3.Distance(targetPosition, transform.position);
            // 仅距离大于0.1f时才移动筹码
            if (distance <= 0.1f)
            {
                // A chip within 0.1 units of the target skips the tween and is delivered at once.
                OnReachedTarget();
                return;
            }
            // 计算移动时间
            float duration = distance / 10f;
            // 筹码做插值移动
            transform.DOMove(targetPosition, duration)
                .SetEase(Ease.Linear).OnComplete(()=>OnReachedTarget());
        }

        private void OnReachedTarget()
        {

            // The seat and its pool are checked again because they may have changed during the
            // tween.
            if (mWinChair == null || mWinChair.PlayerCardPool == null)
                return;
            // 筹码池对象为空则销毁筹码

            if (mWinChair.PlayerCardPool.PlayerChipsPool == null)
            {
                // With no chips pool on the winning seat, the chip is destroyed through TexasDesk
                // instead of being handed over.
                TexasDesk.instance.DestroyGameObject(gameObject);
                return;
            }
            // The winning seat's pool takes ownership of the chip object.
            mWinChair.PlayerCardPool.WinChip(gameObject);
        }
    }
}
