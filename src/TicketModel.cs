/// <summary>
/// Plain data holder for ticket details, with nine private string fields, each exposed by a get/set
/// property that stores the value as given. The DayTicket property reads and writes the ticketPrice
/// field, so the two names refer to one value. ToString joins label and value pairs for the
/// description, the space height and five ticket prices, in that order, and leaves out pay ticket
/// type and pay time. The description label has no separator before its value, and null properties
/// appear as empty text because string concatenation treats null as empty.
/// </summary>
public class TicketModel
{
    private string description;
    private string spaceHeight;
    private string ticketPrice;
    private string monthTicket;
    private string seasonTicket;
    private string anualTicket;
    private string lifetimeTicke;
    private string payTicketType;
    private string payTime;

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }
    public string SpaceHeight
    {
        get
        {
            return spaceHeight;
        }
        set
        {
            spaceHeight = value;
        }
    }
    public string DayTicket
    {
        get
        {
            return ticketPrice;
        }
        set
        {
            ticketPrice = value;
        }
    }

    public string MonthTicket
    {
        get
        {
            return monthTicket;
        }
        set
        {
            monthTicket = value;
        }
    }
    public string SeasonTicket
    {
        get
        {
            return seasonTicket;
        }
        set
        {
            seasonTicket = value;
        }
    }

    public string AnualTicket
    {
        get
        {
            return anualTicket;
        }
        set
        {
            anualTicket = value;
        }
    }

    public string LifetimeTicke
    {
        get
        {
            return lifetimeTicke;
        }
        set
        {
            lifetimeTicke = value;
        }
    }

    public string PayTicketType
    {
        get
        {
            return payTicketType;
        }
        set
        {
            payTicketType = value;
        }
    }
    public string PayTime
    {
        get
        {
            return payTime;
        }
        set
        {
            payTime = value;
        }
    }


    public override string ToString()
    {
        return "Description"+Description+ " SpaceHeight:" + SpaceHeight + " DayTicket:" + DayTicket + " MonthTicket:" + MonthTicket + " SeasonTicket:" + SeasonTicket + " AnualTicket：" + AnualTicket + " LifetimeTicke：" + LifetimeTicke;
    }
}
