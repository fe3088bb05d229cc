/// <summary>
/// Layers given to placed objects.
/// </summary>
public enum ObjectLayers
{
    /// <summary>Text placed on an art holder; the art objects' layer.</summary>
    TextChildren = 20,
}
