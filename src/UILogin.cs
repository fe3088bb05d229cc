using MS;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Login panel of the Login scene for clients: takes the user name and enters the map scene the
/// session uses (Mapbox or Cesium). An empty name is refused with a tip.
/// </summary>
public class UILogin : UIBase
{
    public InputField inputUserName;
    public Button btnLogin;

    protected override void Awake()
    {
        base.Awake();
        inputUserName.text = GameStart.username;
        btnLogin.onClick.AddListener(Login);
    }

    private void Login()
    {
        AudioMgr.Ins.PlayClickAudio("Click");
        if (string.IsNullOrWhiteSpace(inputUserName.text))
        {
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Please enter your user name.");
            return;
        }
        GameStart.username = inputUserName.text.Trim();
        SceneManager.LoadScene(GameStart.isMapbox ? "PlayerMapsMapBox" : "PlayerMaps");
    }
}
