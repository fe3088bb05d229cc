using UnityEngine;

/// <summary>
/// Cuts the map tiles out of a box, so a space's own ground shows instead of the terrain. The box is
/// CustomBounds in world space (the bounds of the last space set on ground). Instance is the one in
/// the scene.
/// </summary>
public class CesiumBoxExcluder : MonoBehaviour
{
    public static CesiumBoxExcluder Instance { get; private set; }

    public Bounds CustomBounds;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
