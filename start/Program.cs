// The start: registers the scenes, loads the first one and runs the frame loop, with an optional input script.
using System;
using System.IO;
using UnityEngine;

namespace Start
{
    public static class Program
    {
        /// <summary>
        /// Exit code 2 means the arguments were rejected; 0 is returned once Boot.Run comes back.
        /// </summary>
        public static int Main(string[] args)
        {
            var options = Options.Parse(args);
            if (options == null)
            {
                Console.Error.WriteLine("usage: Start [--mode host|server|client] [--scene NAME] [--script FILE] [--seconds N] [--backend URL] [--poker URL] [--root DIR] [--link TEXT]");
                return 2;
            }
            Boot.Run(options);
            return 0;
        }
    }

    public class Options
    {
        public string Mode = "host";
        public string Scene;
        public string Script;
        public float Seconds = 10f;
        public string Backend = "http://127.0.0.1:5080";
        public string Poker = "ws://127.0.0.1:5090/";
        public string Root = Path.Combine(Path.GetTempPath(), "world-app");
        public bool Realtime = true;
        /// <summary>The deep link the web page hands over (GameStart.CurrentSpaceId), if any.</summary>
        public string Link;

        /// <summary>
        /// Each flag takes the argument after it as its value and skips past it. A flag given last
        /// gets null, so "--mode" at the end leaves Mode null and the check at the end rejects it.
        /// </summary>
        public static Options Parse(string[] args)
        {
            var o = new Options();
            for (int i = 0; i < args.Length; i++)
            {
                string next = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--mode": o.Mode = next; i++; break;
                    case "--scene": o.Scene = next; i++; break;
                    case "--script": o.Script = next; i++; break;
                    // The parse uses the invariant culture, so "2.5" means two and a half seconds
                    // on any system locale. Text that is not a number throws instead of giving
                    // null.
                    case "--seconds": o.Seconds = float.Parse(next, System.Globalization.CultureInfo.InvariantCulture); i++; break;
                    case "--backend": o.Backend = next; i++; break;
                    case "--poker": o.Poker = next; i++; break;
                    case "--root": o.Root = next; i++; break;
                    case "--link": o.Link = next; i++; break;
                    // Any argument that is not a known flag fails the whole parse, and this
                    // includes a stray value.
                    default: return null;
                }
            }
            // A mode outside the three, such as "--mode editor", also gives null, so Main prints
            // the usage line.
            return o.Mode == "host" || o.Mode == "server" || o.Mode == "client" ? o : null;
        }
    }
}
