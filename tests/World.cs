using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using MS;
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
        public static readonly string BackendUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("WORLD_BACKEND_PORT") ?? "5181");
        static Microsoft.AspNetCore.Builder.WebApplication backend;
        /// <summary>The poker server address the next Start hands the program (the start's --poker).</summary>
        public static string PokerUrl = new Options().Poker;

        /// <summary>The stand-in backend in this process, filled from its sample data once per run.</summary>
        public static void EnsureBackend()
        {
            if (backend != null) return;
            string data = Path.Combine(AppContext.BaseDirectory, "sample-data.json");
            backend = Backend.Program.Build(new[] { "--urls", BackendUrl, "--data", data });
            backend.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>The program's static fields as they were before the first start (values and collection contents).</summary>
        static List<(FieldInfo field, object value, object[] items)> statics;

        /// <summary>Puts the program's static state back as it was before the first start.</summary>
        static void RestoreStatics()
        {
            if (statics == null)
            {
                statics = typeof(GameStart).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition)
                    .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    .Where(f => !f.IsLiteral && !f.IsInitOnly && !f.FieldType.ContainsGenericParameters)
                    .Select(f => { object v = f.GetValue(null); return (f, v, Items(v)); })
                    .ToList();
                return;
            }
            foreach (var (field, value, items) in statics)
            {
                field.SetValue(null, value);
                if (value is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in items) d[e.Key] = e.Value; }
                else if (value is IList l && !l.IsFixedSize) { l.Clear(); foreach (object e in items) l.Add(e); }
            }
        }

        static object[] Items(object v)
        {
            if (v is IDictionary d) { var entries = new List<object>(); foreach (DictionaryEntry e in d) entries.Add(e); return entries.ToArray(); }
            return v is ICollection c ? c.Cast<object>().ToArray() : null;
        }

        public static Options Start(string scene = "Login", string mode = "host")
        {
            EnsureBackend();
            EngineLoop.Reset();
            RestoreStatics();
            // The network state is static: a previous start's host would still be running.
            Mirror.NetworkManager.ResetStatics();
            Input.ResetAll();
            var o = new Options
            {
                Mode = mode,
                Realtime = false,
                Root = Path.Combine(Path.GetTempPath(), "world-tests", Guid.NewGuid().ToString("N")),
                Backend = BackendUrl,
                Poker = PokerUrl,
            };
            Boot.Setup(o);
            SceneManager.LoadScene(scene);
            EngineLoop.Frame();
            return o;
        }

        /// <summary>The nearby space of that id once its model, content roots and overlay are in place.</summary>
        public static SpaceTemplate WaitSpace(string spaceId, float seconds = 15)
        {
            SpaceTemplate Find() =>
                LocalData.allAroundSpacesDict.TryGetValue(spaceId, out GameObject go) && go != null ? go.GetComponent<SpaceTemplate>() : null;
            Assert.True(EngineLoop.RunUntil(() => Find() != null && Find().spaceLikesAndViews != null, seconds), "space " + spaceId + " not loaded");
            return Find();
        }

        /// <summary>The world object of that id once the nearby search has spawned it.</summary>
        public static GameObject WaitWorldObject(string objInWorldId, float seconds = 20)
        {
            Assert.True(EngineLoop.RunUntil(() => GameMgr.Ins.objsInWorldDict.TryGetValue(objInWorldId, out GameObject go) && go != null, seconds),
                "world object " + objInWorldId + " not spawned");
            return GameMgr.Ins.objsInWorldDict[objInWorldId];
        }
    }
}
