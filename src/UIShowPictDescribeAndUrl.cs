using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info window of a picture or other placed item, opened from its floating panel with the id of the
/// space it belongs to. It shows what LocalData.currPictDescribeAndUrlData holds: the description,
/// the link and its SEO text, and the price when the item is for sale. The link button opens the
/// link; an item without one shows a tip instead.
/// </summary>
public class UIShowPictDescribeAndUrl : UIBase
{
    public Text txtDescribe;
    public Text txtUrl;
    public Text txtSeo;
    public Text txtPrice;
    public Button btnOpenUrl;
    public Button btnClose;

    [HideInInspector]
    public string spaceId;

    protected override void Awake()
    {
        base.Awake();
        btnOpenUrl.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            PictDescribeAndUrlData data = LocalData.currPictDescribeAndUrlData;
            if (data == null || string.IsNullOrEmpty(data.url))
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "There is no link for this item.");
                return;
            }
            Application.OpenURL(data.url);
        });
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            UIMgr.Ins.Close(UIType.UIShowPictDescribeAndUrl);
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        spaceId = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
        PictDescribeAndUrlData data = LocalData.currPictDescribeAndUrlData ?? new PictDescribeAndUrlData();
        txtDescribe.text = data.describe ?? "";
        txtUrl.text = data.url ?? "";
        txtSeo.text = data.seo ?? "";
        // Only an item for sale shows a price.
        txtPrice.text = string.IsNullOrEmpty(data.productPrice) ? "" : "Price: " + data.productPrice;
    }
}
