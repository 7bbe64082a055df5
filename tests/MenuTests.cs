// Jobs 5-7: the login page, the level select and launching a level, with the rules they rest on.
using System;
using System.Linq;
using ByteDance.Union;
using LORSAFEN;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests the login page, level select and level launch by starting the game offline, sometimes from
/// a prepared save, and reading what is shown through Host.Find and Host.Show.
/// </summary>
public class MenuTests
{
    private const string Drawer = Game.Login + "Rt_SettingItems/";
    private const string Page2 = Game.Select + "LevelScrollView/Viewport/Content/mPolyNewPageItem(Clone)#1/";

    /// <summary>
    /// Reads the live game data each time, so after a restart it returns the newly loaded data, not
    /// an old copy.
    /// </summary>
    private static PolyphoneLogicData Data
    {
        get { return LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>(); }
    }

    /// <summary>
    /// Null-safe, and it uses activeInHierarchy, so an object under a hidden parent counts as not
    /// shown.
    /// </summary>
    private static bool Shown(string path)
    {
        GameObject found = Host.Find(path);
        return found != null && found.activeInHierarchy;
    }

    private static string TextOf(string path)
    {
        return Game.Find(path).GetComponent<Text>().text;
    }

    private static string SpriteOf(string path)
    {
        return Game.Find(path).GetComponent<Image>().sprite.name;
    }

    private static AudioSource Music()
    {
        return GameLogic.Instance.Cls_AudioManager.transform.Find("Sound_Bg").GetComponent<AudioSource>();
    }

    /// <summary>
    /// Matches any shown line that contains the exact text attribute, wherever it appears in the
    /// line.
    /// </summary>
    private static bool TipShown(string text)
    {
        return Host.Show().Any(line => line.Contains("text=\"" + text + "\""));
    }

    // Saves progress the way PolyphoneMainUI saves it (its data as JSON under its key), then starts again.
    private static void StartSaved(Action<PolyphoneLogicData> change)
    {
        string folder = Game.Start();
        change(Data);
        // Stamped with the current time, so the restart sees no time passed since the save.
        Data.calcTimeStamp = TimeUtil.GetTimeStamp(true);
        PlayerPrefs.SetString("POLYPHONE_LEVELDATA1", Data.ToJson());
        // The restart reuses the same folder, so the saved PlayerPrefs key is read back in.
        Game.Start(true, folder);
    }

    // Job 5: terms tip, agreement panel, settings drawer, saved mute switches, Start slides to the select page.
    [Fact]
    public void LoginPageWorks()
    {
        string folder = Game.Start();
        // Start is pressed before the terms are ticked, so a tip appears and the login page stays.
        Game.Click(Game.Login + "Img_Start");
        Assert.True(TipShown("请确认勾选同意服务条款，即可进入游戏"));
        Assert.True(Shown(Game.Login + "Img_Start"));

        Game.Click(Game.Login + "Txt_Tips");
        Assert.NotNull(Game.Panel<AgreementUI>());
        Game.Click("PopUI/AgreementUI/btn_Agree");
        Assert.Null(Game.Panel<AgreementUI>());

        Game.Click(Game.Login + "Img_Setting");
        // The drawer slid to the show position.
        Assert.Equal(Game.Find(Game.Login + "Rt_SettingShowPos").transform.position, Game.Find(Drawer).transform.position);
        Game.Click(Drawer + "Img_Audio", 0.1f);
        Game.Click(Drawer + "Img_Music", 0.1f);
        // Once sound is muted, an effect asked to play does not play.
        GameLogic.Instance.Cls_AudioManager.FnPlayEffect("Audio_Press");
        Assert.False(GameLogic.Instance.Cls_AudioManager.FnAudioClipIsPlay("Audio_Press"));
        Assert.False(Music().isPlaying);
        Assert.True(Shown(Drawer + "Img_Audio/Img_Audio_XieGan") && Shown(Drawer + "Img_Music/Img_Music_XieGun"));
        Game.Click(Game.Login + "Img_Setting");
        Assert.False(Shown(Drawer));

        // After a restart in the same folder, both mutes are still on and the music is still
        // silent.
        Game.Start(true, folder);
        Assert.True(Data.AuCache.IsAudioMuteOn && Data.AuCache.IsMusicMuteOn && !Music().isPlaying);
        Game.Click(Game.Login + "Img_Setting");
        Assert.True(Shown(Drawer + "Img_Audio/Img_Audio_XieGan") && Shown(Drawer + "Img_Music/Img_Music_XieGun"));
        Game.Click(Drawer + "Img_Music", 0.1f);
        Assert.True(Music().isPlaying && !Shown(Drawer + "Img_Music/Img_Music_XieGun"));

        Game.ToLevelSelect();
        Assert.False(Shown(Game.Login));
        // The select page slides to anchored position zero.
        Assert.Equal(Vector2.zero, Game.Find(Game.Select).GetComponent<RectTransform>().anchoredPosition);
    }

    // Job 5 rule: a drawer click while it moves is ignored; leaving the login page hides the drawer at once.
    [Fact]
    public void SettingsDrawerIgnoresClicksWhileMovingAndHidesWithThePage()
    {
        Game.Start();
        Game.Click(Game.Login + "Img_Setting", 0.1f);
        // The second click lands 0.1 s into the opening slide and is ignored, so the drawer ends
        // open, not closed.
        Game.Click(Game.Login + "Img_Setting", 0.5f);
        Assert.True(Shown(Drawer));
        Assert.Equal(Game.Find(Game.Login + "Rt_SettingShowPos").transform.position, Game.Find(Drawer).transform.position);
        Game.ToLevelSelect();
        Game.Click(Game.Select + "Img_Back");
        Assert.True(Shown(Game.Login + "Img_Setting"));
        Assert.False(Shown(Drawer));
        // Coming back from the select page, the drawer is hidden and already at its hide position,
        // with no slide.
        Assert.Equal(Game.Find(Game.Login + "Rt_SettingHidePos").transform.position, Game.Find(Drawer).transform.position);
    }

    // Job 6: pages of 12, locks by the level before, stars, crowns and totals, tips, the + and Back.
    [Fact]
    public void LevelSelectShowsProgress()
    {
        StartSaved(d =>
        {
            d.PoLCacheList[0].Score = 2;
            d.PoLCacheList[0].HasCrown = true;
            d.residualPhysical = 20;
            // An extra cache for level 99, with score 3, is added to the save.
            d.PoLCacheList.Add(new PolyphoneLevelCache(99, 3));
        });
        Game.ToLevelSelect();
        Assert.Equal("关卡 1-12", TextOf(Game.Page1 + "Txt_RangeTitle"));
        // Fifteen levels in pages of 12 give a second page holding only 13-15, so its fourth slot
        // is absent.
        Assert.Equal("关卡 13-15", TextOf(Page2 + "Txt_RangeTitle"));
        Assert.False(Shown(Page2 + "Level4"));
        // Score 2 lights two stars (img_gkxx1) and leaves the third unlit (img_gkxx2).
        Assert.Equal(new[] { "img_gkxx1", "img_gkxx1", "img_gkxx2" }, new[] { 1, 2, 3 }.Select(i => SpriteOf(Game.Page1 + "Level1/Star" + i)));
        Assert.True(Shown(Game.Page1 + "Level1/Crown"));
        // Level 2 is unlocked because level 1 has a score; level 3 stays locked because level 2
        // has none.
        Assert.Equal("btn_guanka1", SpriteOf(Game.Page1 + "Level2"));
        Assert.False(Shown(Game.Page1 + "Level2/Lock") || Shown(Game.Page1 + "Level2/Crown"));
        Assert.Equal("btn_guanka2", SpriteOf(Game.Page1 + "Level3"));
        Assert.True(Shown(Game.Page1 + "Level3/Lock"));
        Assert.False(Shown(Game.Page1 + "Level3/Star1") || Shown(Game.Page1 + "Level3/LevelId"));
        Assert.Equal("20/30", TextOf(Game.Select + "Txt_Physical"));
        // The totals stay at 2 stars and 1 crown: the 3-star level-99 entry does not count.
        Assert.Equal("2", TextOf(Game.Select + "Txt_Score"));
        Assert.Equal("1", TextOf(Game.Select + "Txt_Crown"));

        Game.Click(Game.Page1 + "Level3");
        Assert.True(TipShown("当前关卡未解锁"));
        Assert.Null(Game.Panel<PolyphoneGameUI>());

        Game.Click(Game.Select + "Img_AddPhysical");
        Assert.NotNull(Game.Panel<PolyphonePhysicalUI>());
        Game.Click("Forward/PolyphonePhysicalUI/Btn_Close");
        Game.Click(Game.Select + "Img_Back");
        Assert.True(Shown(Game.Login + "Img_Start"));
        Assert.False(Shown(Game.Select));
    }

    // Job 6 rules: the view scrolls to the current level's page; the all-passed flag shows once.
    [Theory]
    [InlineData(12, 1000f, false)]
    [InlineData(15, 1000f, true)]
    public void SelectScrollsToCurrentPageAndFlagsAllPassedOnce(int scored, float y, bool allPassed)
    {
        StartSaved(d => d.PoLCacheList.Take(scored).ToList().ForEach(level => level.Score = 1));
        Game.ToLevelSelect();
        // Whether 12 or 15 levels are scored, the content ends at y = 1000.
        Assert.Equal(y, Game.Find(Game.Select + "LevelScrollView/Viewport/Content").GetComponent<RectTransform>().anchoredPosition.y);
        Assert.Equal(allPassed, Shown(Game.Select + "Tr_AllPassFlag"));
        // With the saved stamina unchanged, the + button stays hidden.
        Assert.False(Shown(Game.Select + "Img_AddPhysical"));
        if (allPassed)
        {
            Game.Click(Game.Select + "Tr_AllPassFlag/Img_AllPassMask");
        }
        Game.Click(Game.Select + "Img_Back");
        Game.Click(Game.Login + "Img_Start");
        Assert.True(Shown(Game.Select));
        // On the second visit the all-passed flag stays hidden, whether or not it was shown
        // before.
        Assert.False(Shown(Game.Select + "Tr_AllPassFlag"));
    }

    // Job 7: the unplayed level 1 opens the guide, level 2 the game with its shots; passes sent, banner off.
    [Fact]
    public void LaunchingLevelsOpensGuideThenGame()
    {
        Game.Start();
        Game.ToLevelSelect();
        // Reaching the level select shows the express banner.
        Assert.Contains(AdNative.Calls, call => call.StartsWith("ExpressAd.Show"));
        Game.Click(Game.Page1 + "Level1");
        Assert.NotNull(Game.Panel<PolyphoneGuideGameUI>());
        Assert.Null(Game.Panel<PolyphoneGameUI>());
        Assert.Contains("Event InTheFirstPass", Umeng.Analytics.Calls);
        // The last express-ad call is a Dispose, so the banner goes off when the level opens.
        Assert.StartsWith("ExpressAd.Dispose", AdNative.Calls.Last(call => call.StartsWith("ExpressAd")));
        Assert.False(Shown(Game.Select) || Shown(Game.Login));

        PolyphoneMainUI main = Game.Panel<PolyphoneMainUI>();
        // Sends the main UI a PoQMsg and the GameToSelectPanel event, then waits a second before
        // clicking level 2.
        main.SendMsg(new PoQMsg(3, true));
        main.SendEvent(QMsgPoID.GameToSelectPanel);
        Engine.Run(1f);
        Game.Click(Game.Page1 + "Level2");
        Assert.Null(Game.Panel<PolyphoneGuideGameUI>());
        // Level 2 opens the game, not the guide, with 6 shots left.
        Assert.Equal("6", Game.Panel<PolyphoneGameUI>().PolyPlayerOperationItem.Txt_ResidueTime.text);
        Assert.Contains("Event InTheSecondPass", Umeng.Analytics.Calls);
        Assert.StartsWith("ExpressAd.Dispose", AdNative.Calls.Last(call => call.StartsWith("ExpressAd")));
    }

    // Job 7 rule: a launch needs the stamina a level costs (5), else the stamina panel opens; a scored level 1 plays the game.
    [Theory]
    [InlineData(1, 30, true)]
    [InlineData(2, 5, true)]
    [InlineData(2, 4, false)]
    public void LaunchNeedsTheLevelCost(int level, int stamina, bool opens)
    {
        StartSaved(d =>
        {
            d.PoLCacheList[0].Score = 1;
            d.residualPhysical = stamina;
        });
        Game.ToLevelSelect();
        Game.Click(Game.Page1 + "Level" + level);
        // Stamina of 5 opens level 2 but 4 does not, so the cost is exactly 5. Level 1 with a
        // score opens the game, not the guide.
        Assert.Equal(opens, Game.Panel<PolyphoneGameUI>() != null);
        Assert.Equal(!opens, Game.Panel<PolyphonePhysicalUI>() != null);
        Assert.Null(Game.Panel<PolyphoneGuideGameUI>());
        Assert.Equal(opens, !Shown(Game.Select));
    }
}
