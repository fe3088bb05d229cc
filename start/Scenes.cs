// The scenes that the code loads, built from the components that the code expects in them.
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Start
{
    public static class Scenes
    {
        public static string First(Options o) => "Login";

        public static void Register(Options o)
        {
            SceneManager.ClearRegistrations();
            SceneManager.Register("Login", () =>
            {
                new GameObject("GameStart", typeof(GameStart));
            });
        }
    }
}
