/// <summary>
/// Holds string keys for saved settings, analytics events and server-driven values.
/// </summary>
public class GameConst
{
    public const string POLYPHONE_LEVELDATA="POLYPHONE_LEVELDATA1";
    public const string POLYPHONE_AUDIOSETTING="POLYPHONE_AUDIOSETTING";
    public const string POLYPHONE_PHYSICAL="POLYPHONE_PHYSICAL";
    public const string POLYPHONE_FORCEAD="POLYPHONE_FORCEAD";
    
    
    //友盟埋点
    public const string UM_StartGame="StartGame";
    public const string UM_InTheSecondPass="InTheSecondPass";
    public const string UM_FinishFirstPass="FinishFirstPass";
    public const string UM_InTheFirstPass="InTheFirstPass";

    /// <summary>
    /// These four values match the literal PlayerPrefs keys read and written in PolyphoneLogicData.
    /// </summary>
    public const string SERVER_VERSION = "SERVER_VERSION";
    public const string SERVER_ADPLAT= "SERVER_ADPLAT";
    public const string SERVER_ADTYPE = "SERVER_ADTYPE";
    public const string SERVER_SHOWGAMEBOX = "SERVER_SHOWGAMEBOX";
}
