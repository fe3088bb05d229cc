using MS;
using UnityEngine.UI;

/// <summary>
/// The lottery result: shows the winner that the server's draw sent to every client
/// (NetData.winningLotteryPlayerName, stored before the panel opens); the close button hides it.
/// </summary>
public class UILottery : UIBase
{
    public Text txtWinningPlayerName;
    public Button btnClose;

    protected override void Awake()
    {
        base.Awake();
        layer = UILayer.Pop2D;
        btnClose.onClick.AddListener(delegate ()
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            Close();
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        txtWinningPlayerName.text = NetData.winningLotteryPlayerName;
        Debugger.Log("Lottery winner: " + NetData.winningLotteryPlayerName);
    }
}
