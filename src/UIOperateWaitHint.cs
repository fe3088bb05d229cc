using MS;
using UnityEngine.UI;

/// <summary>
/// Wait hint shown while an operation runs ("Uploading data .....", "Refreshing Page ....."); the
/// code closes it when the operation ends.
/// </summary>
public class UIOperateWaitHint : UIBase
{
    public Text txtHint;

    public override void Open(params object[] args)
    {
        base.Open(args);
        txtHint.text = args != null && args.Length > 0 && args[0] != null ? args[0].ToString() : "";
        Debugger.Log("Wait hint: " + txtHint.text);
    }
}
