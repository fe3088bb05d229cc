using MS;
using UnityEngine.UI;

/// <summary>
/// Loading screen shown until the local player has finished loading. Opened with "HideBG" it
/// covers nothing but the progress label; "DisplayBG" or no argument also shows the background.
/// </summary>
public class UILoading : UIBase
{
    public Image imgBG;
    public Text txtLoading;

    public override void Open(params object[] args)
    {
        base.Open(args);
        string mode = args != null && args.Length > 0 ? args[0] as string : null;
        imgBG.gameObject.SetActive(mode != "HideBG");
        txtLoading.text = "Loading...";
    }
}
