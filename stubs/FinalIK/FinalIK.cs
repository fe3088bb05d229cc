// Stand-in for Final IK (RootMotion.FinalIK): the types that src imports with `using static`. No IK is solved.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimPoser : MonoBehaviour
    {
    }

    public class RagdollUtility : MonoBehaviour
    {
    }
}
