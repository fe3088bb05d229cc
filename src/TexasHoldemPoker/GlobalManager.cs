using System.Collections.Generic;
using System.Threading.Tasks;
using TexasHoldemPoker;

/// <summary>
/// Applies the table state the server sends every few seconds (123) while no table animation runs:
/// seats and avatars are put right, stacks that drifted are corrected, and a turn whose countdown
/// this client missed is shown.
/// </summary>
public class GlobalManager
{
    private static readonly GlobalManager sInstance = new GlobalManager();
    public static GlobalManager Instance => sInstance;

    /// <summary>The hand the last applied state belonged to.</summary>
    private string mHandId = string.Empty;
    /// <summary>How many states were applied in this hand.</summary>
    private int mStateVersion;

    public string HandId => mHandId;
    public int StateVersion => mStateVersion;

    /// <summary>A new hand: nothing applied yet.</summary>
    public void InitializeData()
    {
        mHandId = string.Empty;
        mStateVersion = 0;
    }

    /// <summary>Every seated avatar sits on its chair and shows its name plate.</summary>
    public void UpdatePlayerInfo()
    {
        if (TexasDesk.instance == null || GameControl.instance == null)
        {
            return;
        }
        for (int i = 0; i < TexasDesk.instance.ChairList.Count; i++)
        {
            Chair chair = TexasDesk.instance.ChairList[i];
            TexasHoldemPoker.PlayerInfo info = chair.PlayerCardPool.PlayerInfo;
            if (info == null)
            {
                continue;
            }
            PlayerControl control = GameControl.instance.GetPlayerControl(info.UserId);
            if (control != null && control.SitDownAction == SitDownAction.Yes)
            {
                chair.DecidePos();
            }
        }
    }

    /// <summary>The state belongs to this hand; a new hand starts the count again.</summary>
    public void DisposeHandId(string handId)
    {
        if (handId != mHandId)
        {
            mHandId = handId;
            mStateVersion = 0;
        }
        mStateVersion++;
    }

    /// <summary>
    /// Applies the table state: each seated player's stack (when no bet of theirs is waiting to be
    /// shown), the auto-play icon, and the acting player's countdown when it is not running here.
    /// </summary>
    public async Task HandleGameStateUpdate(GlobalControl globalControl)
    {
        if (globalControl == null || TexasDesk.instance == null)
        {
            return;
        }
        List<Task> loads = new List<Task>();
        foreach (TexasHoldemPoker.PlayerInfo info in globalControl.PlayerInfoHashMap.Values)
        {
            Chair chair = TexasDesk.instance.GetUserChair(info.UserId);
            if (chair == null)
            {
                continue;
            }
            PlayerCardPool pool = chair.PlayerCardPool;
            if (pool.BottomPourRespQueue.Count == 0 && pool.ChipNumber != info.DragInChip)
            {
                pool.ChipNumber = info.DragInChip;
                pool.UpdatePlayerChip();
                loads.Add(pool.LoadingChips(info.DragInChip));
            }
            PlayerControl control = GameControl.instance.GetPlayerControl(info.UserId);
            if (control != null && control.PlayerInit != null && control.SitDownAction == SitDownAction.Yes)
            {
                control.PlayerInit.UpdateAction(info.UserId, GameInfoConfig.GetBool(info.ManagedStatus) ? PlayerSitOut.TrusteeStatus : PlayerSitOut.Order);
            }
            if (GameInfoConfig.GetBool(info.IsBot))
            {
                if (TexasDesk.instance.CurrentPlayerID != info.UserId && !TexasDesk.instance.IsGamePlayAnimator())
                {
                    // The turn (122) was missed here: the countdown follows the state's rest time.
                    TexasDesk.instance.CurrentPlayerBetting(new NextBotPlayerResp
                    {
                        CurrentPlayer = info.UserId,
                        BotTime = info.HasRestTime ? info.RestTime : 0,
                        AtPresentBotAction = globalControl.AtPresentBotAction,
                        IsHaveShowdown = globalControl.IsHaveShowdown
                    });
                }
                else
                {
                    chair.IsNoCurrentPlayerBotAction(info);
                }
            }
        }
        await Task.WhenAll(loads);
    }
}
