// Stand-in for the INI Parser asset (class INIParser): reads [Section] headers and key=value lines; ';' and '#' start comments.
using System.Collections.Generic;
using System.IO;

public class INIParser
{
    private readonly Dictionary<string, Dictionary<string, string>> sections = new Dictionary<string, Dictionary<string, string>>();

    public void Open(string path)
    {
        sections.Clear();
        if (!File.Exists(path)) return;
        string section = "";
        foreach (string raw in File.ReadAllLines(path))
        {
            string line = raw.Trim();
            if (line.Length == 0 || line.StartsWith(";") || line.StartsWith("#")) continue;
            if (line.StartsWith("[") && line.EndsWith("]"))
            {
                section = line.Substring(1, line.Length - 2).Trim();
                continue;
            }
            int eq = line.IndexOf('=');
            if (eq <= 0) continue;
            if (!sections.TryGetValue(section, out var values)) sections[section] = values = new Dictionary<string, string>();
            values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
    }

    public string ReadValue(string section, string key, string defaultValue)
    {
        return sections.TryGetValue(section, out var values) && values.TryGetValue(key, out string v) ? v : defaultValue;
    }

    public void Close()
    {
        sections.Clear();
    }
}
