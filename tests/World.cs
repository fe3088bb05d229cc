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
        public const string BackendUrl = "http://127.0.0.1:5181";
        static Microsoft.AspNetCore.Builder.WebApplication backend;

        /// <summary>The stand-in backend in this process, filled from its sample data once per run.</summary>
        public static void EnsureBackend()
        {
            if (backend != null) return;
            string data = Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            backend = Backend.Program.Build(new[] { "--urls", BackendUrl, "--data", data });
            backend.StartAsync().GetAwaiter().GetResult();
        }

        public static Options Start(string scene = "Login", string mode = "host")
        {
            EnsureBackend();
            EngineLoop.Reset();
            Input.ResetAll();
            var o = new Options
            {
                Mode = mode,
                Realtime = false,
                Root = Path.Combine(Path.GetTempPath(), "world-tests", Guid.NewGuid().ToString("N")),
                Backend = BackendUrl,
            };
            Boot.Setup(o);
            SceneManager.LoadScene(scene);
            EngineLoop.Frame();
            return o;
        }
    }
}
