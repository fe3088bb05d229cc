/// <summary>
/// Result record of one battle for one user and session: the outcome as a string, both sides' kill
/// sums, a rank and personal stats.
/// </summary>
public class BattleResultData
{
    public string battleId;
    public string userId;
    public string sessionId;
    public GameBattleType gameBattleType;
    public string gameName;
    public string battleLocation;
    public string isWin;//胜/负（win/lose）
    public int ourSideKillSum;
    public int enemyKillSum;
    public int rank;//玩家排名（0-5）
    public int killCount;//击杀数量
    public int deathCount;//死亡数量
    public int assistCount;//助攻数量
    public int level;
}
