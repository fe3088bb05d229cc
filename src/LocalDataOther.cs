/// <summary>
/// Process-wide static settings for tips, donations and tickets. Three support flags default to
/// false. The donation and ticket fields are strings that start empty, except donationType, which
/// starts as "1".
/// </summary>
public class LocalDataOther
{
    public static bool isSupportTips = false;
    public static bool isSupportDonation = false;
    public static bool isSupportTicket = false;

    public static string donationName = "";
    public static string raiseFundOfDonation = "";
    public static string donationType = "1";
    public static string validTimeOfDonation = ""; //票据有效时长
    public static string validMonthOfDonation = "";
    public static string descriptionOfDonation = "";

    public static bool isEnable = false;
    public static string spaceHeight = "";
    public static string ticketPrice = "";
    public static string monthlyTicket = "";
    public static string seasonTicket = "";
    public static string anualTicket = "";
    public static string ifetimeTicke = "";
    public static string description = "";
}
