/*
 * Measures FPS while the local player is not loading. It sums frames and deltaTime, and once 0.2 s
 * or more has passed it shows frames divided by elapsed time and resets both. For example, 12
 * frames over 0.2 s shows 60.
 */
using UnityEngine;
using UnityEngine.UI;

public class SceneStats : MonoBehaviour
{
    public Text txtFPS;
    public Text txtTris;
    public Text txtVerts;

    private float updateShowDeltaTime = 0;
    private int frameUpdate = 0;
    private float fps = 0;

    private Transform player = null;
    private MirrorPlayer mirrorPlayer;

    private void Update()
    {
        if (player == null)
        {
            // The first frame only looks up the player and its MirrorPlayer; counting starts on
            // the next frame.
            player = PlayerRolesMaster.Ins.localPlayer;
            mirrorPlayer = player.GetComponent<MirrorPlayer>();
            return;
        }

        if (!mirrorPlayer.isLoading)
        {
            frameUpdate++;
            updateShowDeltaTime += Time.deltaTime;
            if (updateShowDeltaTime >= 0.2)
            {
                fps = frameUpdate / updateShowDeltaTime;
                updateShowDeltaTime = 0;
                frameUpdate = 0;
                txtFPS.text = "FPS:" + fps.ToString();
            }
        }
    }
}
