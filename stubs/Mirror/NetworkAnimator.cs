// Stand-in for Mirror: NetworkAnimator, which syncs an Animator's parameters (in one process it only holds the Animator).
using UnityEngine;

namespace Mirror
{
    public class NetworkAnimator : NetworkBehaviour
    {
        /// <summary>The Animator whose parameters are synced.</summary>
        public Animator animator;

        void Awake()
        {
            // The inspector reference is absent with the scene data; the Animator below this object stands in.
            if (animator == null)
            {
                animator = GetComponentInChildren<Animator>(true);
            }
        }
    }
}
