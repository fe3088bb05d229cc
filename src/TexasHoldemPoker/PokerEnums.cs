namespace TexasHoldemPoker
{
    /// <summary>
    /// The table's panels; PanelConfig maps each to its prefab and layer. None closes nothing.
    /// </summary>
    public enum PanelName
    {
        None,
        GameBasePanel,
        SelectChairPanel,
        LoadingPanel,
        MatchTime,
        HaveShowdownPanel,
        TipsPanel,
        IndividualWithdrawalPanel,
        BuyTicketsPanel,
        NetworkDisconnection,
        AddChipPanel,
        InsufficientFund,
        Operatingecord,
        MatchSettlement,
        GameRankPanel,
        SocialPanel,
        Set,
        WatchGamePanel,
        DisconnectionNetwork,
        BetIncorrectly
    }

    /// <summary>
    /// The layer a panel opens in: Main under App's UI root, Menu under the menu root, Pop under the
    /// pop-up root (the camera does not orbit while a pop-up is open).
    /// </summary>
    public enum PanelType
    {
        Main,
        Menu,
        Pop
    }

    /// <summary>Tip texts kept in GameTipsTextConfig.</summary>
    public enum TipsType
    {
        AddChipError,
        LoseSeat,
        GameIsNotOverYet,
        GameCrashed,
        CheckNetwork
    }

    /// <summary>The table's game state, kept by GameControl.</summary>
    public enum GameAction
    {
        Undefined,
        None,
        Game_wait,
        Game_start,
        Game_Playing,
        Game_MatchOver
    }

    /// <summary>
    /// A player's PlayerInfo.PlayerAction: 1 while walking to the seat, 2 once seated (the client
    /// reports it with 110), then the states of a seated player.
    /// </summary>
    public enum PlayerState
    {
        None = 0,
        EnterRoom = 1,
        ParticipationGame = 2,
        GameOvcr = 3,
        WitnessBattle = 4,
        AFK = 5
    }

    /// <summary>The nine seats; the value is PlayerInfo.PlayerChair.</summary>
    public enum WayPointType
    {
        None = 0,
        Chair1 = 1,
        Chair2 = 2,
        Chair3 = 3,
        Chair4 = 4,
        Chair5 = 5,
        Chair6 = 6,
        Chair7 = 7,
        Chair8 = 8,
        Chair9 = 9
    }

    /// <summary>The betting round; the value is BottomPourStage, the name comes from GameObjectConfig.</summary>
    public enum AtPresentBotAction
    {
        None = 0,
        PreFlop = 1,
        Flop = 2,
        Turn = 3,
        River = 4
    }

    /// <summary>Whether the last hand ended normally or was called off (then joins say NetworkReconnect).</summary>
    public enum GameCrashed
    {
        NormalTermination,
        AbNormalTermination
    }

    /// <summary>A hand's showdown record: Request once this client asked for the showdown (109).</summary>
    public enum HaveShowdownAction
    {
        None,
        Request,
        Finish
    }

    /// <summary>The state of the table's socket as MessageReceivingScript sees it.</summary>
    public enum NetworkDisconnectionAction
    {
        None,
        LinkNormal,
        LinkDisconnected,
        LinkBroken
    }

    /// <summary>The local player's link, shown on the seat.</summary>
    public enum PlayerNetworkAction
    {
        LinkNormal,
        LinkBroken
    }

    /// <summary>Why the settings were asked for (120): at login, or from the settings button.</summary>
    public enum GetSetAction
    {
        Login,
        Game
    }

    /// <summary>The croupier's hole-card dealing.</summary>
    public enum DealPlayerCard
    {
        GameDealCard,
        GameDealOver
    }

    /// <summary>The croupier's board dealing.</summary>
    public enum DealPublicCard
    {
        GameNotStarted,
        GameDealing,
        GameDealOver
    }

    /// <summary>Whether the hand is still betting or at the showdown.</summary>
    public enum GameHaveShowdown
    {
        Gameing,
        HaveShowdown
    }

    /// <summary>Whether the match goes on.</summary>
    public enum MatchOver
    {
        Playing,
        Over
    }

    /// <summary>NextStep of a bet (106) or board (108): 0 next player bets, 1 deal the next board cards, 2 settle.</summary>
    public enum NextStopAction
    {
        NextPlayerBot = 0,
        DealNextCard = 1,
        RequestSettle = 2
    }

    /// <summary>Why the local player left the table.</summary>
    public enum ExitAction
    {
        None,
        JoinError,
        Leave
    }

    /// <summary>Whether an avatar has sat down on its chair.</summary>
    public enum SitDownAction
    {
        None,
        No,
        Yes
    }

    /// <summary>How an avatar's entry into the room went.</summary>
    public enum IntoRoomAction
    {
        None,
        Normal,
        Error
    }

    /// <summary>Whether a seat's owner is looking at the hole cards.</summary>
    public enum LookCardAction
    {
        None,
        Look,
        Over
    }

    /// <summary>Set on a player who leaves after folding.</summary>
    public enum FoldAndLeave
    {
        None,
        StartLeave
    }

    /// <summary>Whether the hand's game-over request (113) was sent.</summary>
    public enum GameOverAction
    {
        No,
        Yes
    }

    /// <summary>Hand-history paging.</summary>
    public enum ButtonAction
    {
        Last,
        Nest
    }

    /// <summary>The social panel's tabs.</summary>
    public enum SocialType
    {
        Emoji,
        Phrase
    }

    /// <summary>The emojis a player can send; SocialConfig maps each to its name and sprite.</summary>
    public enum EmojiType
    {
        Smile,
        Laugh,
        Cry,
        Angry,
        Cool,
        Love
    }

    /// <summary>Which match time is formatted.</summary>
    public enum StartAndEnd
    {
        Start,
        End
    }

    /// <summary>The zone the match times are shown in.</summary>
    public enum TimeZone
    {
        UK,
        BJ
    }

    /// <summary>The two audio channels: background music and sound effects.</summary>
    public enum GameMusic
    {
        BGMuice,
        SoundEffect
    }

    /// <summary>The seat's sit-out icon.</summary>
    public enum PlayerSitOut
    {
        Order,
        TrusteeStatus,
        DisconnectionStatus
    }

    /// <summary>A card's landing runs once per move.</summary>
    public enum SendCD
    {
        Start,
        CD
    }

    /// <summary>Where a card is going.</summary>
    public enum CardAction
    {
        PublicCard,
        UnPublicCard,
        FoldCard,
        DrawCard
    }

    /// <summary>Card.Type, the suit (0..3).</summary>
    public enum CardSuit
    {
        Spade = 0,
        Heart = 1,
        Club = 2,
        Diamond = 3
    }

    /// <summary>The hole-card slot, Card.CardIndex (0..1).</summary>
    public enum Layout
    {
        First = 0,
        Second = 1
    }

    /// <summary>Chip colours; every chip prefab stands for 50 chips.</summary>
    public enum ChipType
    {
        Red,
        Green,
        Blue,
        Black
    }

    /// <summary>Player animations and action sounds.</summary>
    public enum PlayerAction
    {
        Idle,
        Walk,
        SitDown,
        StandUp,
        LookCard,
        Fold,
        Call,
        Raise,
        Check,
        AllIn,
        Win,
        Lose
    }

    /// <summary>Croupier animations.</summary>
    public enum CroupierAction
    {
        Idle,
        DealCard,
        DealPublicCard,
        CollectChips,
        Settle
    }

    /// <summary>Grid colours (GridColor).</summary>
    public enum GridType
    {
        Normal,
        Highlight
    }

    /// <summary>Language of the raise panel's chip texts.</summary>
    public enum IntroduceTypeChips
    {
        Chinese,
        English
    }

    /// <summary>An avatar's outfit gender, as its model description names it.</summary>
    public enum OutfitGender
    {
        masculine,
        feminine
    }

    /// <summary>An avatar skin's gender.</summary>
    public enum Gender
    {
        Male,
        Female
    }

    /// <summary>The raise sounds.</summary>
    public enum RaiseSoundEffectAction
    {
        Raise,
        ReRaise,
        AllIn
    }
}
