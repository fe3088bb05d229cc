using UnityEngine.SceneManagement;

namespace MS
{
    /// <summary>
    /// Scene switching and the name of the current scene.
    /// </summary>
    public class SceneMgr
    {
        public static SceneMgr Ins => Singleton<SceneMgr>.Ins;

        public string GetCurrSceneName()
        {
            return SceneManager.GetActiveScene().name;
        }

        public void LoadScene(string sceneName)
        {
            SceneManager.LoadScene(sceneName);
        }
    }
}
