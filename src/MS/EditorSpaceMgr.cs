using Battlehub.RTHandles;

namespace MS
{
    /// <summary>
    /// The EditorSpace scene's manager: the editor's scene input (off while the player does
    /// something else) and the number of AI players placed in the space.
    /// </summary>
    public class EditorSpaceMgr : SingletonMono<EditorSpaceMgr>
    {
        public RuntimeSceneInput runtimeSceneInput;

        public int aiPlayersCount = 0;
    }
}
