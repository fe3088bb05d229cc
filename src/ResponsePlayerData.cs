/// <summary>
/// Response shapes for keys and coins requests. Each has an int status, a message and a timestamp,
/// and its data holds a keys record, a coin count or a bool add result.
/// </summary>
public class PlayerKeysData
{
    public int status;
    public string message;
    public string timestamp;
    public KeysData data = new KeysData();
}

public class KeysData
{
    public long id;
    public long userId;
    public int keysNumber;
}

public class AddPlayerKeysNumber
{
    public int status;
    public string message;
    public bool data;
    public string timestamp;
}

public class PlayerCoinsData
{
    public int status;
    public string message;
    public int data;
    public string timestamp;
}

public class AddPlayerCoinsNumber
{
    public int status;
    public string message;
    public bool data;
    public string timestamp;
}
