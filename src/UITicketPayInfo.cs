using MS;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The ticket window of a space that sells tickets, opened when a player who has not paid walks
/// into it (with the space's ticket, its object and its id). It shows the ticket's description and
/// prices, and closes. A space whose ticket could not be read shows a tip instead of prices.
/// </summary>
public class UITicketPayInfo : UIBase
{
    public Text txtDescription;
    public Text txtPrices;
    public Button btnClose;

    protected override void Awake()
    {
        base.Awake();
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            UIMgr.Ins.Close(UIType.UITicketPayInfo);
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        TicketModel ticket = args != null && args.Length > 0 ? args[0] as TicketModel : null;
        if (ticket == null)
        {
            txtDescription.text = "";
            txtPrices.text = "";
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The ticket of this space is not available now.");
            return;
        }
        txtDescription.text = ticket.Description;
        txtPrices.text = "Day: " + ticket.DayTicket + "  Month: " + ticket.MonthTicket + "  Season: " + ticket.SeasonTicket +
                         "  Year: " + ticket.AnualTicket + "  Lifetime: " + ticket.LifetimeTicke;
    }
}
