/*
 * Tests the panels opened during and after a level: revive, hints, pause, stamina, ads, analytics
 * and tips. StartSaved writes a save where level 1 is scored, so Level2 can always be launched,
 * and sets the stamina. Net sets network reach, ad fill and the ad platform after start-up. Shoot
 * spends shots by dragging the operation item and waiting for the balls to settle. Ad and
 * analytics effects are checked by counting the calls the AdNative and Umeng objects record.
 */
using System.IO;
using System.Linq;
using ByteDance.Union;
using LORSAFEN;
using Newtonsoft.Json.Linq;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PanelTests
{
    const string Play = "Common/PolyphoneGameUI/";
    const string Forward = "Forward/";

    static PolyphoneLogicData Data
    {
        get { return LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>(); }
    }

    static string StartSaved(int stamina = 30, string persistent = null)
    {
        persistent = persistent ?? Game.NewFolder();
        Host.Start(true, persistent);
        // The save is written after Host.Start and before the engine runs, so it is in place when
        // the game loads its data.
        PlayerPrefs.SetString("POLYPHONE_LEVELDATA1", "{\"residualPhysical\":" + stamina + ",\"calcTimeStamp\":"
            + TimeUtil.GetTimeStamp(true) + ",\"PoLCacheList\":[{\"Level\":1,\"Score\":1}]}");
        Engine.Run(3f);
        return persistent;
    }

    static void Net(string mode)
    {
        // "online" leaves the network reachable and ads filled. "offline" only cuts the network,
        // "nofill" only stops fills, and "platform0" also saves ad platform 0.
        Engine.InternetReachable = mode != "offline";
        AdNative.FillEnabled = mode != "nofill";
        if (mode == "platform0")
        {
            PlayerPrefs.SetInt("SERVER_ADPLAT", 0);
        }
    }

    static void Level2()
    {
        Game.ToLevelSelect();
        Game.Click(Game.Page1 + "Level2");
    }

    static void Shoot(int count)
    {
        for (int i = 0; i < count; i++)
        {
            // Each shot is a 60-unit drag to the right, followed by 3 s for the balls to come to
            // rest.
            Assert.True(HostInput.Drag(Game.Find(Play + "PolyPlayerOperationItem"), new Vector2(60, 0)));
            Engine.Run(3f);
        }
    }

    static string Shots()
    {
        return Game.Panel<PolyphoneGameUI>().PolyPlayerOperationItem.Txt_ResidueTime.text;
    }

    static int Ads(string call)
    {
        return AdNative.Calls.Count(c => c.StartsWith(call));
    }

    static bool Shown(string text)
    {
        // Unlike the MenuTests helper, this one needs the text attribute to end the line.
        return Host.Show().Any(line => line.EndsWith("text=\"" + text + "\""));
    }

    // Job 10: out of shots, the panel names its 3 shots; Revive (after the ad) adds them once; Cancel fails.
    [Theory]
    [InlineData("online", "Btn_FuHuo", 1)]
    [InlineData("online", "Btn_Cancle", 0)]
    public void ReviveAddsShotsOnce(string mode, string button, int ads)
    {
        StartSaved();
        Net(mode);
        Level2();
        // Six shots use all of level 2's shots, which opens the revive panel.
        Shoot(6);
        Assert.True(Shown("观看广告可以复活并且增加剩余次数3次"));
        Game.Click(Forward + "PolyphoneResurrectUI/" + button, 2f);
        Assert.Null(Game.Panel<PolyphoneResurrectUI>());
        Assert.Equal(ads, Ads("RewardVideoAd.Show"));
        if (button == "Btn_FuHuo")
        {
            // Reviving gives exactly 3 shots. Using them ends the level with no second revive
            // offered.
            Assert.Equal("3", Shots());
            Assert.Null(Game.Panel<PolyphoneEndUI>());
            Shoot(3);
        }
        Assert.Null(Game.Panel<PolyphoneResurrectUI>());
        Assert.Equal(0, Game.Panel<PolyphoneEndUI>().mData.Score);
        // Failing costs the level's 5 stamina from the saved 30.
        Assert.Equal(25, Data.ResidualPhysical);
    }

    // Jobs 10, 12, 13: offline, no fill or no ad platform, the revive, hint and stamina panels say why; Revive can be tried again.
    [Theory]
    [InlineData("revive", "offline", "当前未联网，无法获取广告！")]
    [InlineData("revive", "nofill", "当前无广告，请稍后再试！")]
    [InlineData("hint", "offline", "当前未联网，无法获取广告！")]
    [InlineData("hint", "nofill", "当前无广告，请稍后再试！")]
    [InlineData("hint", "platform0", "当前无广告，请稍后再试！")]
    [InlineData("stamina", "offline", "网络异常，获取广告失败！")]
    [InlineData("stamina", "nofill", "当前无广告，请稍后再试！")]
    [InlineData("stamina", "platform0", "当前无广告，请稍后再试！")]
    public void NoAdSaysWhy(string panel, string mode, string text)
    {
        // With 20 stamina the + button is shown, so the stamina panel can be opened.
        StartSaved(panel == "stamina" ? 20 : 30);
        Net(mode);
        string click = Forward + "PolyphoneResurrectUI/Btn_FuHuo";
        if (panel == "stamina")
        {
            Game.ToLevelSelect();
            Game.Click(Game.Select + "Img_AddPhysical");
            click = Forward + "PolyphonePhysicalUI/Btn_LookAd";
        }
        else
        {
            Level2();
            if (panel == "hint")
            {
                Game.Click(Play + "Btn_Notice");
                click = Forward + "PolyphoneDetailGetUI/Btn_Confirm";
            }
            else
            {
                Shoot(6);
            }
        }
        Assert.False(Shown(text));
        Game.Click(click, 3f);
        Assert.True(Shown(text));
        Assert.Equal(0, Ads("RewardVideoAd.Show"));
        Assert.Null(Game.Panel<LoadingMaskUI>());
        // Only for revive: after the failure, its button is still there to try again.
        Assert.True(panel != "revive" || Game.Find(click).activeInHierarchy);
    }

    // Job 11: the pause panel freezes balls and crown timer; Continue, sound switch, Retry and Back.
    [Fact]
    public void PausePanel()
    {
        StartSaved();
        Level2();
        PolyphoneGameUI game = Game.Panel<PolyphoneGameUI>();
        Rigidbody2D cue = game.PolyObjItem.Rigidbody_CueBall;
        // The drag sets the cue ball moving, and the pause comes 0.1 s later while it still moves.
        HostInput.Drag(Game.Find(Play + "PolyPlayerOperationItem"), new Vector2(60, 0));
        Game.Click(Play + "Img_Setting", 0.1f);
        Vector3 at = cue.transform.position;
        float crown = game.PolyPlayerOperationItem.mCrownCountTimer;
        Engine.Run(1f);
        Assert.Equal(at, cue.transform.position);
        // For a full second of pause, neither the ball nor the crown timer changes.
        Assert.Equal(crown, game.PolyPlayerOperationItem.mCrownCountTimer);
        Game.Click(Forward + "PolyphoneStopUI/Btn_Continue", 0.2f);
        Assert.Null(Game.Panel<PolyphoneStopUI>());
        Assert.NotEqual(at, cue.transform.position);
        Assert.True(game.PolyPlayerOperationItem.mCrownCountTimer < crown);

        Engine.Run(3f);
        Game.Click(Play + "Img_Setting", 0.1f);
        Game.Click(Forward + "PolyphoneStopUI/Btn_Audio", 0.1f);
        Assert.True(Data.AuCache.IsAudioMuteOn && Game.Find(Forward + "PolyphoneStopUI/Btn_Audio/Img_AudioGun").activeSelf);
        Game.Click(Forward + "PolyphoneStopUI/Btn_Retry");
        Assert.Null(Game.Panel<PolyphoneStopUI>());
        Assert.Equal("6", Shots());
        game = Game.Panel<PolyphoneGameUI>();
        // Retry puts the balls back at their starting positions and the shots back at 6.
        Assert.Equal(new[] { new Vector2(210, 180), new Vector2(120, -120), new Vector2(0, -420) }, new[] { "很长", "长大", "cue" }.Select(w =>
            ((RectTransform)(w == "cue" ? game.PolyObjItem.Rigidbody_CueBall.transform : PlayTests.Ball(game, w))).anchoredPosition));
        Game.Click(Play + "Img_Setting", 0.1f);
        Game.Click(Forward + "PolyphoneStopUI/Btn_Back");
        Assert.Null(Game.Panel<PolyphoneGameUI>());
        Assert.True(Game.Find(Game.Select + "LevelScrollView").activeInHierarchy);
    }

    // Job 12: notice, Confirm, reward ad, answer panel with hint and answer lines; later notices open it at once.
    [Fact]
    public void HintAfterRewardAd()
    {
        StartSaved();
        Net("online");
        Level2();
        Game.Click(Play + "Btn_Notice");
        Game.Click(Forward + "PolyphoneDetailGetUI/Btn_Confirm", 2f);
        Assert.Null(Game.Panel<PolyphoneDetailGetUI>());
        string answer = Game.Panel<PolyphoneDetailUI>().Txt_Cue.text;
        Assert.StartsWith("长大、校长的“长”读zhǎng", answer);
        Assert.EndsWith("\ncháng：长度 长江 很长 长短\nzhǎng：长大 校长 成长 班长", answer);
        Game.Click(Forward + "PolyphoneDetailUI/Btn_Close");
        Assert.Null(Game.Panel<PolyphoneDetailUI>());
        Game.Click(Play + "Btn_Notice");
        Assert.NotNull(Game.Panel<PolyphoneDetailUI>());
        // The notice loads the reward ad once. The second notice opens the answer panel without
        // loading another.
        Assert.Equal(1, Ads("LoadRewardVideoAd"));
    }

    // Job 13: a failed level costs 5; the time the game was closed and game time bring points back, each once; the ad adds 10, capped.
    [Fact]
    public void StaminaComesBack()
    {
        string persistent = StartSaved();
        Level2();
        Shoot(6);
        Game.Click(Forward + "PolyphoneResurrectUI/Btn_Cancle");
        Assert.Equal(25, Data.ResidualPhysical);
        // A pause, resume and quit write the save to PlayerPrefs.json, so it can be edited on
        // disk.
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        Engine.ApplicationQuit();
        string prefs = Path.Combine(persistent, "PlayerPrefs.json");
        JObject all = JObject.Parse(File.ReadAllText(prefs));
        JObject save = JObject.Parse((string)all["POLYPHONE_LEVELDATA1"]);
        // The save time is moved back 890 s, as if the game had been closed that long.
        save["calcTimeStamp"] = TimeUtil.GetTimeStamp(true) - 890;
        all["POLYPHONE_LEVELDATA1"] = save.ToString();
        File.WriteAllText(prefs, all.ToString());

        Game.Start(true, persistent);
        Net("online");
        Game.ToLevelSelect();
        Game.Click(Game.Select + "Img_AddPhysical");
        // The closed time gave back 2 points, from 25 to 27.
        Assert.True(Shown("27/30") && Shown("x10"));
        // The recovery timer reads under ten seconds, so game time gives the next point within the
        // next 10 s run.
        Assert.StartsWith("00:0", Game.Panel<PolyphonePhysicalUI>().Txt_RecoveryTime.text);
        Engine.Run(10f);
        Assert.True(Shown("28/30"));
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        // A pause and resume after the recovery add nothing more.
        Assert.Equal(28, Data.ResidualPhysical);
        Game.Click(Forward + "PolyphonePhysicalUI/Btn_LookAd", 2f);
        Assert.Null(Game.Panel<PolyphonePhysicalUI>());
        // The ad's 10 points bring 28 up to the cap of 30, not to 38.
        Assert.Equal(30, Data.ResidualPhysical);
    }

    // Job 14: banner in the menus, off in a level; every 3rd result panel shows a full-screen ad behind the mask.
    [Fact]
    public void BannerAndFullScreenAds()
    {
        StartSaved();
        Net("online");
        PlayerPrefs.SetInt("POLYPHONE_FORCEAD", 1);
        Assert.Equal(1, Ads("ExpressAd.Show"));
        Level2();
        Assert.Equal(1, Ads("ExpressAd.Dispose"));
        for (int round = 2; round <= 3; round++)
        {
            Shoot(6);
            Game.Click(Forward + "PolyphoneResurrectUI/Btn_Cancle", 0.1f);
            // Only the third result shows the loading mask right after Cancel. The mask stays over
            // the full-screen ad and is gone 2 s later.
            Assert.Equal(round == 3, Game.Panel<LoadingMaskUI>() != null);
            Engine.Run(0.5f);
            Assert.Equal(round == 3 ? 1 : 0, Ads("FullScreenVideoAd.Show"));
            Assert.Equal(round == 3, Game.Panel<LoadingMaskUI>() != null);
            Engine.Run(1.5f);
            Assert.Null(Game.Panel<LoadingMaskUI>());
            // The banner comes back on each result panel, so its show count equals the round
            // number.
            Assert.Equal(round, Ads("ExpressAd.Show"));
            Game.Click(Forward + "PolyphoneEndUI/Btn_Retry");
            Assert.Equal(round, Ads("ExpressAd.Dispose"));
        }
    }

    // Job 14: no ad platform means no banner and no full-screen ad; a failed full-screen load closes the mask.
    [Theory]
    [InlineData("platform0", 0)]
    [InlineData("nofill", 1)]
    public void AdsWithoutPlatformOrFill(string mode, int loads)
    {
        StartSaved();
        Net(mode);
        PlayerPrefs.SetInt("POLYPHONE_FORCEAD", 2);
        int banners = Ads("LoadExpressBannerAd");
        Level2();
        Shoot(6);
        Game.Click(Forward + "PolyphoneResurrectUI/Btn_Cancle");
        // With platform 0 no full-screen ad is loaded. With no fill one load is tried, none is
        // shown, and the mask is closed.
        Assert.Equal(loads, Ads("LoadFullScreenVideoAd"));
        Assert.Equal(0, Ads("FullScreenVideoAd.Show"));
        Assert.Null(Game.Panel<LoadingMaskUI>());
        // Each full-screen load also adds one banner load.
        Assert.Equal(banners + loads, Ads("LoadExpressBannerAd"));
    }

    // Job 15: analytics start with the channel (StartGame once per install: StartTests), pause, resume and quit.
    [Fact]
    public void Analytics()
    {
        Game.Start();
        Assert.Contains("StartWithAppKeyAndChannelId YOUR_UMENG_APP_KEY 应用宝", Umeng.Analytics.Calls);
        Engine.ApplicationPause(true);
        Engine.ApplicationPause(false);
        Engine.ApplicationQuit();
        // The last three analytics calls are the pause, resume and quit events, in that order.
        Assert.Equal(new[] { "onPause", "onResume", "onKillProcess" }, Umeng.Analytics.Calls.Skip(Umeng.Analytics.Calls.Count - 3));
    }

    // Job 16: a tip shows, moves up when a newer one comes, fades, and its object is used again.
    [Fact]
    public void TipsMoveFadeAndRecycle()
    {
        Game.Start();
        Game.ToLevelSelect();
        Transform root = Game.Panel<UITips>().Rt_TipsRoot;
        // Level 2 is locked on a fresh start, so both clicks only raise tips.
        Game.Click(Game.Page1 + "Level2", 0.5f);
        Game.Click(Game.Page1 + "Level3", 0.5f);
        Assert.Equal(2, root.childCount);
        TipsShow first = root.GetChild(0).GetComponent<TipsShow>();
        Assert.True(first.gameObject.activeSelf && first.ui_text.text == "当前关卡未解锁");
        // The older tip moved up 40 when the newer one appeared at 0.
        Assert.Equal(40f, first.transform.localPosition.y, 3);
        Assert.Equal(0f, root.GetChild(1).localPosition.y, 3);
        Engine.Run(1.5f);
        Assert.True(first.ui_text.color.a < 1f);
        Engine.Run(1.5f);
        // After 3 s both tips have faded and been set inactive.
        Assert.False(first.gameObject.activeSelf || root.GetChild(1).gameObject.activeSelf);
        Game.Click(Game.Page1 + "Level2", 0.5f);
        // A new tip reuses one of the two objects: the root still has only two children.
        Assert.Equal(2, root.childCount);
        Assert.True(root.GetChild(0).gameObject.activeSelf || root.GetChild(1).gameObject.activeSelf);
    }
}
