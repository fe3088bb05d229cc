using System.Collections.Generic;

/// <summary>
/// The resource lists received from the resource server: the custom building models and the
/// single custom buildings.
/// </summary>
public static class ServerResProcesser
{
    /// <summary>Its data stays null until the list arrives.</summary>
    public static CustomModleList CustomModles = new CustomModleList();

    public static List<CustomSingleBuilding> CustomSingleBuildings = new List<CustomSingleBuilding>();
}
