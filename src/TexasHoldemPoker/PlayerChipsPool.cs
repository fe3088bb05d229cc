using System.Collections.Generic;
using UnityEngine;

namespace TexasHoldemPoker
{
    /// <summary>
    /// One player's hidden chips: chip objects not on the table wait here, inactive, to be reused for
    /// the player's stack and bets. HideChipsPool keeps one per user id.
    /// </summary>
    public class PlayerChipsPool : MonoBehaviour
    {
        private readonly List<GameObject> mChips = new List<GameObject>();

        public int Count
        {
            get
            {
                mChips.RemoveAll(c => c == null);
                return mChips.Count;
            }
        }

        /// <summary>Hides the chip under this pool for later use.</summary>
        public void PutChip(GameObject chip)
        {
            if (chip == null)
            {
                return;
            }
            chip.transform.DOKillSafe();
            chip.SetActive(false);
            chip.transform.SetParent(transform, false);
            chip.transform.localPosition = Vector3.zero;
            if (!mChips.Contains(chip))
            {
                mChips.Add(chip);
            }
        }

        /// <summary>A pooled chip, or a new one from the chip prefab; placed under parent and shown.</summary>
        public GameObject TakeChip(Transform parent)
        {
            mChips.RemoveAll(c => c == null);
            GameObject chip;
            if (mChips.Count > 0)
            {
                chip = mChips[mChips.Count - 1];
                mChips.RemoveAt(mChips.Count - 1);
            }
            else
            {
                GameObject prefab = GameObjectConfig.LoadChipObject(ChipType.Red);
                chip = prefab != null ? Instantiate(prefab) : new GameObject("Chip");
                chip.name = "Chip";
            }
            chip.transform.SetParent(parent, false);
            chip.transform.localPosition = Vector3.zero;
            chip.SetActive(true);
            return chip;
        }
    }

    /// <summary>Stops a transform's tweens, so a pooled chip or card does not keep moving.</summary>
    public static class PokerTweenExtensions
    {
        public static void DOKillSafe(this Transform t)
        {
            if (t != null)
            {
                DG.Tweening.DOTween.Kill(t);
            }
        }
    }
}
