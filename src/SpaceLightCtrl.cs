/*
 * Data-only component: a sprite, a Color32 and two zero-initialised Vector3 positions.
 */
using UnityEngine;

public class SpaceLightCtrl : MonoBehaviour
{

    public Sprite spriteStauration;

    public Color32 hueCurrColor;

    public Vector3 pointStaurationPos = Vector3.zero;

    public Vector3 pointHuePos = Vector3.zero;
}
