namespace QFramework.Example
{
    /// <summary>
    /// Messages of the menus (PolyphoneMainUI). Start and End only bound the range: the main
    /// panel subscribes to the ids strictly between them.
    /// </summary>
    public enum QMsgPoID
    {
        Start = UIMsgID.Int_MainUIStar,
        ChangePanel,
        GameToSelectPanel,
        GameResult,
        GameNextLevel,
        GameRestart,
        GameStart,
        PhysicalRecoveryByAdd,
        SetMusicSwitch,
        SetAudioSwitch,
        ActiveBannerAd,
        UmengStatus,
        End
    }

    /// <summary>
    /// Messages of a running level (PolyphoneGameUI subscribes to 3013 to 3017).
    /// </summary>
    public enum QMsgPolyGameID
    {
        PlayerDrag = 3013,
        PlayerOpResult,
        AdForResurrect,
        PauseToplay,
        AdForDetailSuccess
    }

    /// <summary>
    /// Whether a level takes input and runs its crown countdown.
    /// </summary>
    public enum PolyGameStatus
    {
        Play,
        Stop,
        End
    }

    public static class PoEventDefine
    {
        /// <summary>
        /// What the guide reports when its dark mask comes down at the end: sent with the crown
        /// as a game result, it stands for the three stars the guide's result panel shows.
        /// </summary>
        public const int Guide_DarkMask = 3;
    }
}
