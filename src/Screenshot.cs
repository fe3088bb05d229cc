/*
 * Writes a brand name onto a text element, renders the UI camera into an off-screen texture of
 * width by height, and hands the result to a callback before returning.
 */
using MS;
using UnityEngine;
using UnityEngine.UI;

public class Screenshot : Entity
{
    public static Screenshot Ins => Singleton<Screenshot>.Ins;
    public Camera uiCamera;

    public Text txtBrandName;
    public int width = 1920;
    public int height = 1080;
    protected override void Awake()
    {
        base.Awake();
    }
    public void CaptureUI(string brandName, int brandNameSize, string colorHtml, System.Action<Texture2D> CompleteCallBack)
    {
        txtBrandName.text = brandName;
        // The font size is the requested size plus 50, so 20 becomes 70.
        txtBrandName.fontSize = brandNameSize + 50;
        Color color;
        // colorHtml is passed without its '#', which this line adds.
        ColorUtility.TryParseHtmlString("#"+colorHtml, out color);
        txtBrandName.color = color;
        RenderTexture renderTexture = new RenderTexture(width, height, 24);
        uiCamera.targetTexture = renderTexture;
        uiCamera.Render();
        // ReadPixels copies from RenderTexture.active, so setting it here points the read at the
        // camera's output.
        RenderTexture.active = renderTexture;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
        texture.Apply();
        // The callback gets the texture before the camera target and the active render texture are
        // reset.
        CompleteCallBack(texture);
        texture.EncodeToPNG();
        uiCamera.targetTexture = null;
        RenderTexture.active = null;
        GameObject.Destroy(renderTexture);
    }
}
