using MS;
using UnityEngine.UI;

/// <summary>
/// A tip that stays on screen until the code closes it (for example when loading starts).
/// </summary>
public class UIDirectTip : UIBase
{
    public Text txtTip;

    public override void Open(params object[] args)
    {
        base.Open(args);
        txtTip.text = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
    }
}
