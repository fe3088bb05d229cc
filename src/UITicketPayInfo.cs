using System.Collections;
using MS;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

/// <summary>
/// The ticket window of a space that sells tickets, opened when a player who has not paid walks
/// into it (with the space's ticket, its object and its id). It shows the ticket's description and
/// prices; paying buys the ticket on the server, after which the space lets the player in on the
/// next try. A space whose ticket could not be read shows a tip instead of prices.
/// </summary>
public class UITicketPayInfo : UIBase
{
    public Text txtDescription;
    public Text txtPrices;
    public Button btnPay;
    public Button btnClose;

    [HideInInspector]
    public TicketModel ticket;
    [HideInInspector]
    public string spaceId;
    [HideInInspector]
    public GameObject spaceObj;

    protected override void Awake()
    {
        base.Awake();
        btnPay.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Click");
            StartCoroutine(IEPayTicket());
        });
        btnClose.onClick.AddListener(() =>
        {
            AudioMgr.Ins.PlayClickAudio("Close");
            UIMgr.Ins.Close(UIType.UITicketPayInfo);
        });
    }

    public override void Open(params object[] args)
    {
        base.Open(args);
        ticket = args != null && args.Length > 0 ? args[0] as TicketModel : null;
        spaceObj = args != null && args.Length > 1 ? args[1] as GameObject : null;
        spaceId = args != null && args.Length > 2 && args[2] != null ? args[2].ToString() : "";
        if (ticket == null)
        {
            txtDescription.text = "";
            txtPrices.text = "";
            btnPay.interactable = false;
            UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The ticket of this space is not available now.");
            return;
        }
        btnPay.interactable = true;
        txtDescription.text = ticket.Description;
        txtPrices.text = "Day: " + ticket.DayTicket + "  Month: " + ticket.MonthTicket + "  Season: " + ticket.SeasonTicket +
                         "  Year: " + ticket.AnualTicket + "  Lifetime: " + ticket.LifetimeTicke;
    }

    private IEnumerator IEPayTicket()
    {
        string url = GameStart.BaseURI + "/api/v1/game/editor/space/ticketpay?userId=" + GameStart.CurrentUserId +
                     "&sessionId=" + GameStart.SessionId + "&spaceId=" + spaceId;
        using (UnityWebRequest request = UnityWebRequest.Post(url, ""))
        {
            request.certificateHandler = new WebRequestCertHandle();
            request.SetRequestHeader("X-Calrinia-Auth", CommonFunction.RSAEncrypt(NetData.rsaKey, NetData.rsaKeyValue));
            yield return request.SendWebRequest();
            bool paid = request.result == UnityWebRequest.Result.Success && request.downloadHandler.text.Contains("{\"status\":200");
            Debugger.Log("UITicketPayInfo pay " + spaceId + ": " + (paid ? "paid" : request.error + " " + request.downloadHandler?.text));
            if (paid)
            {
                UIMgr.Ins.Close(UIType.UITicketPayInfo);
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "Ticket paid, welcome in!");
            }
            else
            {
                UIMgr.Ins.Open2DUI(UIType.UIAnimTip2D, "The ticket could not be paid, please try again.");
            }
        }
    }
}
