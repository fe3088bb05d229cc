using System.Collections.Generic;

/// <summary>
/// Data shared across the client: the products on sale, by material id.
/// </summary>
public static class Constant
{
    public static Dictionary<string, SpaceProduct> productDict = new Dictionary<string, SpaceProduct>();
}
