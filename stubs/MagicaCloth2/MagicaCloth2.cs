// Stand-in for Magica Cloth 2 (namespace MagicaCloth2): cloth colliders. No cloth is simulated.
using UnityEngine;

namespace MagicaCloth2
{
    public class MagicaCapsuleCollider : MonoBehaviour
    {
    }
}
