/// <summary>
/// Static game state: one shared current room record and a battle player cap of six.
/// </summary>
public class GameData
{
    public static RoomData currRoomData = new RoomData();
    public static int maxBattlePlayersCount = 6;
}

public class RoomData
{
    public string gameName;
    public string battleLocation;
    public string countryName;
    public BattleResultData battleResultData = new BattleResultData();
}
