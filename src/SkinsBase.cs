using UnityEngine;

/// <summary>
/// The skin of a player's body: the renderer that draws it, switched off to hide the body.
/// </summary>
public class SkinsBase : MonoBehaviour
{
    public Renderer directRenderer;
}
