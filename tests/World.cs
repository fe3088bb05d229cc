using System;
using System.IO;
using Start;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Starts the program as the start does, in a fresh engine and a fresh data folder.</summary>
    public static class World
    {
        public static Options Start(string scene = "Login", string mode = "host")
        {
            EngineLoop.Reset();
            Input.ResetAll();
            var o = new Options
            {
                Mode = mode,
                Realtime = false,
                Root = Path.Combine(Path.GetTempPath(), "world-tests", Guid.NewGuid().ToString("N")),
            };
            Boot.Setup(o);
            SceneManager.LoadScene(scene);
            EngineLoop.Frame();
            return o;
        }
    }
}
