// The start's engine part: paths, the web-API setting, the scenes, and the frame loop with its input script.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Boot
    {
        /// <summary>Sets the paths and the backend setting and registers the scenes; the tests call it too.</summary>
        public static void Setup(Options o)
        {
            Directory.CreateDirectory(o.Root);
            Application.RootPath = o.Root;
            Application.StreamingAssetsRoot = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
            Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
            PlayerPrefs.Reload();
            GameStart.BaseURI = o.Backend;
            UnityEngine.Networking.HostRedirect.BaseUri = o.Backend;
            EngineLoop.Install();
            Scenes.Register(o);
        }

        public static void Run(Options o)
        {
            Setup(o);
            EngineLoop.Realtime = o.Realtime;
            SceneManager.LoadScene(o.Scene ?? Scenes.First(o));
            if (o.Script != null) InputScript.Run(File.ReadAllLines(o.Script));
            else EngineLoop.RunSeconds(o.Seconds);
            Application.Quit();
        }
    }
}
