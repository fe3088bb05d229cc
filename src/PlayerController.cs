using UnityEngine;

/// <summary>
/// The local player's body: the renderer that draws it, switched off to hide the body.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public Renderer ren;
}
