// Stand-in for Modular 3D Text (namespace MText): 3D text that keeps its string. Nothing is drawn.
using UnityEngine;

namespace MText
{
    public class Modular3DText : MonoBehaviour
    {
        [SerializeField] string text = "";

        public string Text
        {
            get => text;
            set => text = value ?? "";
        }
    }
}
