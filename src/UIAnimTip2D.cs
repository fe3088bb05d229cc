using MS;
using UnityEngine;

/// <summary>
/// Animated tip: Open(message) pops the message up through its tip item, holds it and closes the
/// panel once the tip has faded out. A new message restarts the tip.
/// </summary>
public class UIAnimTip2D : UIBase
{
    public UITipItem tipItem;

    // Seconds the message holds between the pop-in and the fade-out.
    public float showTime = 2f;

    public string currTip;

    protected override void Awake()
    {
        base.Awake();
        layer = UILayer.Top2D;
        tipItem.Init(this);
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        currTip = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
        Debugger.Log("Tip: " + currTip);
        tipItem.Show(new UITipInfo(currTip, Color.white) { time = showTime });
        // The tip item pops in and out in 1 s around the hold time.
        CancelInvoke(nameof(Close));
        Invoke(nameof(Close), showTime + 1f);
    }

    public override void Close()
    {
        CancelInvoke(nameof(Close));
        base.Close();
    }
}
