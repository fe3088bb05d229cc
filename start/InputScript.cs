// The input script: `wait S`, `key K`, `click PATH`, `type PATH TEXT`, `dump`, one command a line.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    public static class InputScript
    {
        public static void Run(string[] lines)
        {
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#")) continue;
                string[] parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
                Console.WriteLine("> " + line);
                switch (parts[0])
                {
                    case "wait":
                        EngineLoop.RunSeconds(float.Parse(parts[1], CultureInfo.InvariantCulture));
                        break;
                    case "key":
                        var key = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                        Input.Press(key);
                        EngineLoop.Frame();
                        Input.Release(key);
                        EngineLoop.Frame();
                        break;
                    case "click":
                        UIDriver.Click(line.Substring(6).Trim());
                        EngineLoop.Frame();
                        break;
                    case "type":
                        UIDriver.Type(parts[1], parts.Length > 2 ? parts[2] : "");
                        EngineLoop.Frame();
                        break;
                    case "dump":
                        Console.WriteLine(UIDriver.Dump());
                        break;
                    default:
                        Console.WriteLine("unknown command: " + parts[0]);
                        break;
                }
            }
        }
    }
}
