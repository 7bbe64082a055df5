/*
 * Holds the saved game state: per-level scores and crowns, audio mute flags and stamina counters.
 * Server-driven settings are read from and written to PlayerPrefs. Fields marked NonSerialized are
 * left out when the object is saved. The config values among them are read again from
 * GlobalDataControl each time the object is built. Level caches carry previous and next links that
 * are not saved and so must be relinked after loading.
 */
using System.Collections.Generic;
using UnityEngine;
using LORSAFEN.Extension;

[System.Serializable]
public abstract class LevelCache
{
    public int Level;
    public int Score;
    public bool HasCrown;
    /// <summary>
    /// Neighbour links are not saved, which keeps the serialized list flat.
    /// </summary>
    [System.NonSerialized]
    public LevelCache LastLevelCache;

    [System.NonSerialized]
    public LevelCache NextLevelCache;


}

[System.Serializable]
public class PolyphoneLevelCache : LevelCache
{
    public PolyphoneLevelCache(int level, int score)
    {
        Level = level;
        Score = score;
        HasCrown = false;
        NextLevelCache = null;
        LastLevelCache = null;
    }
}

[System.Serializable]
public class PolyphoneLogicData : LogicDataBase
{
    public List<PolyphoneLevelCache> PolyCacheList { get { return PoLCacheList; } }

    public AudioCache AuCache { get { return audioCache; } }

    public int residualPhysical = 0;
    public int calcTimeStamp = 0;

    public int Int_AdType
    {
        get
        {
            // DefaultAdType is used only when no server value has been stored under this key.
            return PlayerPrefs.GetInt("SERVER_ADTYPE",DefaultAdType);
        }
    }

    public void SetAdType(int value)
    {
        PlayerPrefs.SetInt("SERVER_ADTYPE", value);
    }

    public string Str_Version
    {
        get
        {
            // The default argument is built on every read, so this getter needs GameLogic.Instance
            // even when a stored version exists; e.g. a platform id of 12 gives 1.2.0.12.
            return PlayerPrefs.GetString("SERVER_VERSION" , "1.2.0."+GameLogic.Instance.Cls_PlatformSetting.Int_PostPlatformId);
        }
        set
        {
            PlayerPrefs.SetString("Version", value);
        }
    }
    public void SetVersion(string value)
    {
        PlayerPrefs.SetString("SERVER_VERSION", value);
    }
    public int Int_AdPlatform
    {
        get
        {
            return PlayerPrefs.GetInt("SERVER_ADPLAT", DefaultAdPlatform);
        }
    }

    public void SetAdPlatForm(int value)
    {
        PlayerPrefs.SetInt("SERVER_ADPLAT", value);
    }
    
    public bool Is_ShowGameBox
    {
        // True only for a stored value of exactly 1; the default 0, or a value such as 2, gives
        // false.
        get { return PlayerPrefs.GetInt("SERVER_SHOWGAMEBOX", 0)== 1; }
    }
    public void SetShowGameBox(int value)
    {
        PlayerPrefs.SetInt("SERVER_SHOWGAMEBOX", value);
    }
    public AudioCache audioCache = new AudioCache();
    public List<PolyphoneLevelCache> PoLCacheList = new List<PolyphoneLevelCache>();

    [System.NonSerialized]
    public LevelCache SelectedLevelCache;
    [System.NonSerialized]
    public float physicalRecoverTimer = 0f;
    public int ResidualPhysical { get { return residualPhysical; } }
    public int CalcTimeStamp { get { return calcTimeStamp; } }

    [System.NonSerialized]
    public int totalScore = 0;

    [System.NonSerialized]
    public int totalCrown = 0;

    public int TotalScore { get { return totalScore; } }

    public int TotalCrown { get { return totalCrown; } }

    public float PhysicalRecoverTimer { get { return physicalRecoverTimer; } }
    [System.NonSerialized]
    public int MaxPhysicalConfig;//体力总值
    [System.NonSerialized]
    public int ResumePhysicalConfig;//体力恢复数值
    [System.NonSerialized]
    public int RecoveryPhysicalTimeConfig;//体力恢复所需时间，单位:秒;

    [System.NonSerialized]
    public int RecoveryPhysicalByAd;//看广告恢复体力数

    [System.NonSerialized]
    public int DefaultAdType;//默认插屏类型

    [System.NonSerialized]
    public int DefaultAdPlatform;//默认广告平台 1穿山甲 2Mobvista 3Topon
    public PolyphoneLogicData()
    {
        // Config ids 1001 to 1004 supply the stamina rules, and 1018 and 1019 the ad defaults,
        // each converted with TryToIntOrZero.
        MaxPhysicalConfig = this.FnGetDataControl<GlobalDataControl>().GetValueById(1001).TryToIntOrZero();
        ResumePhysicalConfig = this.FnGetDataControl<GlobalDataControl>().GetValueById(1002).TryToIntOrZero();
        RecoveryPhysicalTimeConfig = this.FnGetDataControl<GlobalDataControl>().GetValueById(1003).TryToIntOrZero();
        RecoveryPhysicalByAd = this.FnGetDataControl<GlobalDataControl>().GetValueById(1004).TryToIntOrZero();
        DefaultAdType = this.FnGetDataControl<GlobalDataControl>().GetValueById(1018).TryToIntOrZero();
        DefaultAdPlatform = this.FnGetDataControl<GlobalDataControl>().GetValueById(1019).TryToIntOrZero();
    }

}

public class AudioCache
{
    public bool IsMusicMuteOn;
    public bool IsAudioMuteOn;
    public override string ToString()
    {
        // Serializes the two flags with JsonUtility, e.g.
        // {"IsMusicMuteOn":false,"IsAudioMuteOn":true}.
        return JsonUtility.ToJson(this);
    }
}
