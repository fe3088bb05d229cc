using UnityEngine;

/// <summary>
/// The custom images tab of the add-custom-image window: one entry per custom image of the
/// current space, with its picture when the bytes are stored.
/// </summary>
public class CustomImgContent : MonoBehaviour
{
    void OnEnable()
    {
        ObjectItem.ClearItems(transform);
        foreach (CustomImgData img in LocalData.currTemplateData.customImg)
        {
            ObjectItem item = ObjectItem.Create(transform);
            if (item == null)
            {
                return;
            }
            Sprite icon = null;
            if (img.customImgBytes != null && img.customImgBytes.Length > 0)
            {
                Texture2D tex = new Texture2D(2, 2);
                if (tex.LoadImage(img.customImgBytes))
                {
                    icon = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
                }
            }
            item.SetInfo(img.customImgName, icon);
        }
    }
}
