namespace TexasHoldemPoker
{
    /// <summary>
    /// The local player's avatar as the poker table shows it: model address, avatar id and its
    /// description address; and the table session: the player's id, the session id sent with every
    /// request, the settings and the room's blinds.
    /// </summary>
    public static class GameInfoManager
    {
        public static string PlayerModel = "";
        public static string PlayerAvatar = "";
        public static string PlayerJsonInfo = "";

        /// <summary>The local player's user id (App sets it from the session).</summary>
        public static string PlayerId = "";
        /// <summary>Sent as SessionId with every request.</summary>
        public static string Session = "";
        /// <summary>The settings the server last sent (120/121).</summary>
        public static SetResp SetResp = new SetResp { Backgroud = new Backgroud() };
        /// <summary>Why the settings were last asked for; DisposeSetResp acts on it.</summary>
        public static GetSetAction GetSetAction = GetSetAction.Login;
        public static int RoomMinBlind;
        public static int RoomBigBlind;

        /// <summary>
        /// Seat panel opened: the room to join is App's room again, and no hand or blinds are known.
        /// </summary>
        public static void InitRoomID()
        {
            if (App.instance != null)
            {
                GameInfoConfig.JoinRoomID = App.instance.mRoomId;
            }
            RoomMinBlind = 0;
            RoomBigBlind = 0;
        }
    }
}
