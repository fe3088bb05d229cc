using System;
using System.IO;

/// <summary>
/// File checks for the download caches.
/// </summary>
public static class FileHelper
{
    /// <summary>The file's size in bytes; valid is false (and the size 0) when it is missing or unreadable.</summary>
    public static ulong GetFileSize(string path, out bool valid)
    {
        try
        {
            var info = new FileInfo(path);
            valid = info.Exists;
            return valid ? (ulong)info.Length : 0UL;
        }
        catch (Exception e)
        {
            Debugger.Log("GetFileSize " + path + ": " + e.Message);
            valid = false;
            return 0UL;
        }
    }
}
