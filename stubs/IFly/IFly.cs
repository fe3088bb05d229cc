// Stand-in for the IFly airplane asset (namespace IFly): the flight controller component. Nothing is flown.
using UnityEngine;

namespace IFly
{
    public class IFly2 : MonoBehaviour
    {
    }
}
