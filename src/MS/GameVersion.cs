namespace MS
{
    /// <summary>
    /// The game version and its download address, read from GameVersion.txt.
    /// </summary>
    public class GameVersion
    {
        public string Version;
        public string DownloadAddress;
    }
}
