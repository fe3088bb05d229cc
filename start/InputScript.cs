// The input script: `wait S`, `key K`, `hold K S`, `click PATH`, `type PATH TEXT`, `open PANEL [TEXT]`, `playmode MODE`, `dump [PATH]`,
// one command a line.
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
                    case "hold":
                        var held = (KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true);
                        Input.Press(held);
                        EngineLoop.RunSeconds(float.Parse(parts[2], CultureInfo.InvariantCulture));
                        Input.Release(held);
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
                    case "open":
                        // What the parts of the program outside this code open by the panel's UIType, with an optional text argument.
                        var panel = (UIType)Enum.Parse(typeof(UIType), parts[1]);
                        if (parts.Length > 2) MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(panel, parts[2]);
                        else MS.SingletonMono<MS.UIMgr>.Ins.Open2DUI(panel);
                        EngineLoop.Frame();
                        break;
                    case "playmode":
                        // The editor's mode switch, which is outside this code: Run, Edit, Look or Mapbuilding.
                        LocalData.currPlayMode = (PlayMapsMode)Enum.Parse(typeof(PlayMapsMode), parts[1], true);
                        break;
                    case "dump" when parts.Length > 1:
                        GameObject found = UIDriver.Find(line.Substring(5).Trim(), true);
                        if (found != null) Tree(found.transform, 0);
                        else Console.WriteLine("no object at " + line.Substring(5).Trim());
                        break;
                    case "dump":
                        Console.WriteLine(UIDriver.Dump());
                        // The local player as the screen shows it: where it is and which of its parts are shown.
                        Transform player = PlayerRolesMaster.Ins != null ? PlayerRolesMaster.Ins.localPlayer : null;
                        if (player != null)
                        {
                            var shown = new System.Collections.Generic.List<string>();
                            foreach (Transform child in player) if (child.gameObject.activeSelf) shown.Add(child.name);
                            Console.WriteLine("(local player at " + player.position + ", showing " + string.Join(", ", shown) + ")");
                        }
                        break;
                    default:
                        Console.WriteLine("unknown command: " + parts[0]);
                        break;
                }
            }
        }

        /// <summary>An object and its children: where each is, where it faces, and what it carries.</summary>
        static void Tree(Transform t, int depth)
        {
            string line = new string(' ', depth * 2) + t.name + (t.gameObject.activeSelf ? "" : " (inactive)")
                + (t.tag != "Untagged" ? " tag " + t.tag : "") + (t.gameObject.layer != 0 ? " layer " + t.gameObject.layer : "")
                + " at " + t.position + " facing " + t.forward;
            foreach (Component c in t.GetComponents<Component>())
            {
                if (c is Transform) continue;
                line += " [" + c.GetType().Name + (c is Renderer r ? " " + string.Join(",", Array.ConvertAll(r.sharedMaterials, m => m != null ? m.name : "none")) : "") + "]";
            }
            Console.WriteLine(line);
            foreach (Transform child in t) Tree(child, depth + 1);
        }
    }
}
