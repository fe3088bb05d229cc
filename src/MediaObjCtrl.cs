using UnityEngine;
using UnityEngine.Video;

/// <summary>
/// A painting or video screen built into a space. It names the material that shows the media (by
/// its index among the renderer's materials), the picture, and the video player for a video.
/// </summary>
public class MediaObjCtrl : MonoBehaviour
{
    public VideoPlayer videoPlayer;
    public Texture texture;
    public Material material;
    public int matIndex;

    void Awake()
    {
        // The material is the renderer's one at matIndex unless the prefab names it.
        Renderer mediaRenderer = GetComponent<Renderer>();
        if (material == null && mediaRenderer != null && matIndex >= 0 && matIndex < mediaRenderer.materials.Length)
        {
            material = mediaRenderer.materials[matIndex];
        }
        if (texture == null && material != null)
        {
            texture = material.mainTexture;
        }
    }
}
