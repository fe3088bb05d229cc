using System.Collections.Generic;

/// <summary>
/// E-book state shared while books are placed: the page images being gathered for the current
/// book, and every book's page images by file id.
/// </summary>
public static class BookConstants
{
    /// <summary>Page image paths of the book being set up; cleared before each book.</summary>
    public static List<string> eBookImageList = new List<string>();

    /// <summary>A copy of each book's page image paths, by its file id.</summary>
    public static Dictionary<string, List<string>> eBookDictionary = new Dictionary<string, List<string>>();

    /// <summary>Whether the player who opens a book is inside a space (its books are deployed).</summary>
    public static bool isDeployedOfEBook = false;
    public static bool isDeployedOfEBookFlag = false;
}
