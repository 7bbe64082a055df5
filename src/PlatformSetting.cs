/*
 * Holds six platform values: a platform name, two numeric post ids and three ad ids. They are set
 * once through the constructor and exposed only through read-only properties.
 */
using UnityEngine;

public class PlatformSetting : MonoBehaviour
{
    string str_UMengPlatform;
    int int_PostGameId;
    int int_PostPlatformId;
    string str_AdRewardId;
    string str_AdFullId;
    string str_AdBannerId;

    /// <summary>
    /// Copies each argument into its matching field without checks, so null or empty ids are stored
    /// as given.
    /// </summary>
    public PlatformSetting(string UMengPlatform, int PostGameId,int PostPlatformId, string AdRewardId, string AdFullId, string AdBannerId)
    {
        str_UMengPlatform = UMengPlatform;
        int_PostGameId = PostGameId;
        int_PostPlatformId = PostPlatformId;
        str_AdRewardId = AdRewardId;
        str_AdFullId = AdFullId;
        str_AdBannerId = AdBannerId;
    }
    /// <summary>
    /// Each property returns its stored field unchanged; there are no setters.
    /// </summary>
    public string Str_UMengPlatform
    {
        get
        {
            return str_UMengPlatform;
        }
    }

    public int Int_PostGameId
    {
        get
        {
            return int_PostGameId;
        }
    }

    public int Int_PostPlatformId
    {
        get
        {
            return int_PostPlatformId;
        }
    }

    public string Str_AdRewardId
    {
        get
        {
            return str_AdRewardId;
        }
    }

    public string Str_AdFullId
    {
        get
        {
            return str_AdFullId;

        }
    }

    public string Str_AdBannerId
    {
        get
        {
            return str_AdBannerId;
        }
    }
}
