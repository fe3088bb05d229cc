/*
 * Shows a panel with a close button and a row of tabs that share one scroll view. Awake wires
 * both: the close button plays a sound and closes, and tab i points the ScrollRect at
 * contentRectTfs[i], so the toggle and content arrays must line up by index.
 */
using UnityEngine;
using UnityEngine.UI;
using MS;

public class UIMySpaces : UIBase
{
    public Button btnClose;
    public ScrollRect scrollRect;
    public Toggle[] spaceTypeToggles;
    public RectTransform[] contentRectTfs;
    public CreatedSpaceContent[] createdSpaceContents;
    public CreatedSpaceContent myDeployedContent;
    public CreatedSpaceContent myUndeployedContent;
    public CreatedSpaceContent nearbySpacesContent;
    public WorldObjectContent allObejctsContent;
    public WorldObjectContent myObejctsContent;
    public WorldObjectContent nearbyObjectsContent;
    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(delegate
        {
            AudioMgr.Ins.PlayClickAudio("Close", false);
            Close();
        });
        for (int i = 0; i < spaceTypeToggles.Length; i++)
        {
            // The loop index is copied because a for-loop variable is shared by every closure;
            // without the copy each listener would see the value i has after the loop ends.
            var temp = i;
            spaceTypeToggles[i].onValueChanged.AddListener(delegate (bool isOn)
            {
                if (isOn)
                {
                    AudioMgr.Ins.PlayClickAudio("Click", false);
                    if (spaceTypeToggles[temp].isOn)
                    {
                        scrollRect.content = contentRectTfs[temp];
                    }
                }
            });
        }
    }
    protected override void Update()
    {
        base.Update();
    }
}
