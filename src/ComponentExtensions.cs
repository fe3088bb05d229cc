using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Component lookups the engine lacks.
/// </summary>
public static class ComponentExtensions
{
    /// <summary>The components of type T in the children and deeper, leaving out the object's own.</summary>
    public static T[] GetComponentsInRealChildren<T>(this Component self, bool includeInactive) where T : Component
    {
        var result = new List<T>();
        foreach (Transform child in self.transform)
        {
            result.AddRange(child.GetComponentsInChildren<T>(includeInactive));
        }
        return result.ToArray();
    }
}
