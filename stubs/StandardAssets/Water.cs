// Stand-in for Unity Standard Assets water (UnityStandardAssets.Water): the wave displacement component. No waves are drawn.
using UnityEngine;

namespace UnityStandardAssets.Water
{
    public class GerstnerDisplace : MonoBehaviour
    {
    }
}
