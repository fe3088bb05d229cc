using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using DG.Tweening;
using TexasHoldemPoker;
using UnityEngine;

/// <summary>
/// A player's avatar at the table: it walks to its chair and sits down (the local player then
/// reports the seat, 110), shows the name plate (PlayerInit), keeps the hole cards dealt to it, and
/// walks away when the player leaves.
/// </summary>
public class PlayerControl : MonoBehaviour
{
    [SerializeField]
    private PlayerInit mPlayerInit;
    [Header("坐姿高度")]
    [SerializeField]
    private float mSittingHeight = 0.5f;

    private TexasHoldemPoker.PlayerInfo mPlayerInfo;
    private readonly List<CardPrefab> mDrawCardList = new List<CardPrefab>();
    private SitDownAction mSitDownAction = SitDownAction.None;
    private IntoRoomAction mIntoRoomAction = IntoRoomAction.None;
    private PlayerState mPlayerState = PlayerState.None;
    private FoldAndLeave mFoldAndLeave = FoldAndLeave.None;
    private string mHandId = string.Empty;
    private bool mExitImmediately;
    private Coroutine mExitCoroutine;
    private Coroutine mSitCoroutine;

    public PlayerInit PlayerInit => mPlayerInit;
    /// <summary>The hole cards dealt to this player in the current hand.</summary>
    public List<CardPrefab> DrawCardList => mDrawCardList;
    /// <summary>True once the player leaves at once (no more card acknowledgements are sent).</summary>
    public bool ExitImmediately { get => mExitImmediately; set => mExitImmediately = value; }
    public float SittingHeight => mSittingHeight;
    public TexasHoldemPoker.PlayerInfo PlayerInfo { get => mPlayerInfo; set => mPlayerInfo = value; }
    public SitDownAction SitDownAction => mSitDownAction;

    /// <summary>The hand this player is in; a new hand forgets the previous hand's cards.</summary>
    public string HandId
    {
        get => mHandId;
        set
        {
            if (mHandId != value)
            {
                mDrawCardList.Clear();
            }
            mHandId = value;
        }
    }

    /// <summary>A failed entry (the seat was lost) sends the avatar away.</summary>
    public IntoRoomAction IntoRoomAction
    {
        get => mIntoRoomAction;
        set
        {
            mIntoRoomAction = value;
            if (value == IntoRoomAction.Error)
            {
                LeaveGame();
            }
        }
    }

    /// <summary>The player's state from the server; a seated state shows the avatar sitting on its chair.</summary>
    public PlayerState PlayerState
    {
        get => mPlayerState;
        set
        {
            mPlayerState = value;
            if (mPlayerInfo != null)
            {
                mPlayerInfo.PlayerAction = (int)value;
            }
            if (value >= PlayerState.ParticipationGame && mSitDownAction != SitDownAction.Yes)
            {
                if (mSitCoroutine != null)
                {
                    StopCoroutine(mSitCoroutine);
                }
                mSitCoroutine = null;
                SitDown(false);
            }
        }
    }

    /// <summary>Set when the player leaves after folding.</summary>
    public FoldAndLeave FoldAndLeave { get => mFoldAndLeave; set => mFoldAndLeave = value; }

    private void OnDestroy()
    {
        // The room forgets an avatar that is gone, so a player who comes back gets a new one.
        if (GameControl.instance != null && mPlayerInfo != null)
        {
            PlayerControl current;
            if (GameControl.instance.PlayerDic.TryGetValue(mPlayerInfo.UserId, out current) && current == this)
                GameControl.instance.PlayerDic.Remove(mPlayerInfo.UserId);
        }
    }

    public void AddDrawCardList(CardPrefab cardPrefab)
    {
        if (cardPrefab != null && !mDrawCardList.Contains(cardPrefab))
        {
            mDrawCardList.Add(cardPrefab);
        }
    }

    /// <summary>
    /// Takes the player's info: its chair gets the player and the chip stack; a player entering
    /// (action 1) walks to the chair and sits down, a seated one is placed on it at once; a spectator
    /// (chair 0) stands by the table.
    /// </summary>
    public async Task SetPlayerInfo(TexasHoldemPoker.PlayerInfo playerInfo)
    {
        mPlayerInfo = playerInfo;
        mPlayerState = (PlayerState)playerInfo.PlayerAction;
        AvatarSkin skin = GameInfoConfig.GetAvatarSkin(playerInfo.PlayerAvatar);
        if (skin != null && skin.SittingHeight > 0f)
        {
            mSittingHeight = skin.SittingHeight;
        }
        gameObject.name = "Player_" + playerInfo.UserId;
        HandId = GameControl.instance != null ? GameControl.instance.HandId : string.Empty;

        Chair chair = GetChair();
        if (chair == null)
        {
            // A spectator has no chair: the avatar waits beside the table.
            mSitDownAction = SitDownAction.No;
            if (TexasDesk.instance != null)
            {
                transform.position = TexasDesk.instance.SpectatorPosition;
            }
            if (mPlayerInit != null)
            {
                mPlayerInit.PlayerInfo = playerInfo;
            }
            return;
        }

        TexasDesk.instance.DecidePlayerSeat(playerInfo);
        await chair.PlayerCardPool.LoadingChips(playerInfo.DragInChip);

        if (playerInfo.PlayerAction <= (int)PlayerState.EnterRoom)
        {
            // Walks in from behind the chair, then sits down.
            mSitDownAction = SitDownAction.No;
            Vector3 behind = new Vector3(chair.SitPosition.x, 0f, chair.SitPosition.z) + Quaternion.Euler(0f, chair.Rotation, 0f) * new Vector3(0f, 0f, -Mathf.Max(1f, chair.SitDownMove));
            transform.SetPositionAndRotation(behind, Quaternion.Euler(0f, chair.Rotation, 0f));
            if (mPlayerInit != null)
            {
                mPlayerInit.PlayerInfo = playerInfo;
            }
            mSitCoroutine = StartCoroutine(WalkToChair(chair));
        }
        else
        {
            SitDown(false);
        }
    }

    private IEnumerator WalkToChair(Chair chair)
    {
        Vector3 target = new Vector3(chair.SitPosition.x, transform.position.y, chair.SitPosition.z);
        transform.DOMove(target, 1f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);
        mSitCoroutine = null;
        SitDown(true);
    }

    /// <summary>Sits on the chair; the local player who just sat down reports it (110, seated).</summary>
    private void SitDown(bool report)
    {
        Chair chair = GetChair();
        if (chair == null)
        {
            return;
        }
        mSitDownAction = SitDownAction.Yes;
        if (mPlayerInfo.PlayerAction < (int)PlayerState.ParticipationGame && !report)
        {
            mPlayerInfo.PlayerAction = (int)PlayerState.ParticipationGame;
        }
        transform.SetPositionAndRotation(new Vector3(chair.SitPosition.x, mSittingHeight, chair.SitPosition.z), Quaternion.Euler(0f, chair.Rotation, 0f));
        chair.DecidePos();
        if (mPlayerInit != null)
        {
            mPlayerInit.PlayerInfo = mPlayerInfo;
        }
        if (report && mPlayerInfo.UserId == GameInfoManager.PlayerId)
        {
            MessageSendScript.HasAlreadyTakenSeat((int)PlayerState.ParticipationGame);
        }
    }

    /// <summary>
    /// After the info changed: the seat, the name plate and the chip stack show it (a seated avatar is
    /// put back on its chair).
    /// </summary>
    public void PleaseReceiveFollowingInfor()
    {
        if (mPlayerInfo == null)
        {
            return;
        }
        Chair chair = GetChair();
        if (chair == null)
        {
            return;
        }
        if (chair.PlayerCardPool.PlayerInfo == null || chair.PlayerCardPool.PlayerInfo.UserId != mPlayerInfo.UserId)
        {
            TexasDesk.instance.DecidePlayerSeat(mPlayerInfo);
        }
        if (mSitDownAction == SitDownAction.Yes)
        {
            chair.DecidePos();
            if (mPlayerInit != null)
            {
                mPlayerInit.PlayerInfo = mPlayerInfo;
            }
        }
    }

    /// <summary>
    /// The player leaves: the avatar stands up and walks away, then GameControl removes it (the
    /// player must be listed in LeavePlayerDic, and is added if not).
    /// </summary>
    public void LeaveGame()
    {
        if (mExitCoroutine != null)
        {
            return;
        }
        if (GameControl.instance != null && mPlayerInfo != null && !GameControl.instance.LeavePlayerDic.ContainsKey(this))
        {
            GameControl.instance.LeavePlayerDic.Add(this, mPlayerInfo.UserId);
        }
        if (mSitCoroutine != null)
        {
            StopCoroutine(mSitCoroutine);
            mSitCoroutine = null;
        }
        mSitDownAction = SitDownAction.No;
        if (mPlayerInfo != null && mPlayerInfo.UserId == GameInfoManager.PlayerId)
        {
            mExitImmediately = true;
        }
        if (!gameObject.activeInHierarchy)
        {
            FinishLeave();
            return;
        }
        mExitCoroutine = StartCoroutine(ExitRoom());
    }

    private IEnumerator ExitRoom()
    {
        Vector3 away = transform.position - transform.forward * 1.5f;
        away.y = 0f;
        transform.DOMove(away, 1f).SetEase(Ease.Linear);
        yield return new WaitForSeconds(1f);
        mExitCoroutine = null;
        FinishLeave();
    }

    private void FinishLeave()
    {
        Chair chair = GetChair();
        if (chair != null && chair.PlayerCardPool.PlayerInfo != null && mPlayerInfo != null && chair.PlayerCardPool.PlayerInfo.UserId == mPlayerInfo.UserId)
        {
            chair.PlayerCardPool.UpdatePlayerInfo(null);
        }
        if (HideChipsPool.instance != null && mPlayerInfo != null)
        {
            HideChipsPool.instance.DestroyPlayerChipsPool(mPlayerInfo.UserId);
        }
        if (GameControl.instance != null)
        {
            GameControl.instance.DisGamePlayer(this);
        }
    }

    /// <summary>The player stays after all: the walk-away stops and the avatar sits down again.</summary>
    public void StopExit()
    {
        if (mExitCoroutine == null)
        {
            return;
        }
        StopCoroutine(mExitCoroutine);
        mExitCoroutine = null;
        transform.DOKill();
        if (GameControl.instance != null)
        {
            GameControl.instance.LeavePlayerDic.Remove(this);
        }
        mExitImmediately = false;
        SitDown(false);
    }

    /// <summary>The chair whose seat number is the player's chair.</summary>
    private Chair GetChair()
    {
        if (mPlayerInfo == null || TexasDesk.instance == null || mPlayerInfo.PlayerChair <= 0)
        {
            return null;
        }
        if (GameInfoConfig.GetBool(mPlayerInfo.WatchCardGame))
        {
            return null;
        }
        return TexasDesk.instance.GetChairBySeat(mPlayerInfo.PlayerChair);
    }
}
