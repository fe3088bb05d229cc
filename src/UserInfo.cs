/// <summary>
/// Login and grade response shapes. Unlike the other responses, status is an int and timestamp a
/// long. Login data holds the session, the skin, several key strings and a location as doubles.
/// </summary>
public class LoginInfo
{
    public int status;
    public string message;
    public long timestamp;
    public LoginData data = new LoginData();
}

public class LoginData
{
    public string username;
    public int id;
    public string sessionId;
    public string skin;
    public int skinType;
    public string googleMapKey;
    public string photonMeetingKey;
    public string chatgptKey;
    public double longitude;
    public double latitude;
    public double height;
    public double rotat_y;
    public string mirror;
    public bool admin;
}

public class PersonalGradeInfo
{
    public int status;
    public string message;
    public long timestamp;
    public PersonalGradeData data = new PersonalGradeData();
}

public class PersonalGradeData
{
    public int id;
    public long userId;
    public int integral;
    /// <summary>
    /// Experience and grade arrive as strings, while integral is an int.
    /// </summary>
    public string exp;
    public string grade;
    public string propportion;
}
