// Job 1: the game, started offline the way example/ starts it, opens the main menu on the login page.
using System.IO;
using QFramework;
using QFramework.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class StartTests
{
    [Fact]
    public void OfflineStartOpensTheLoginPage()
    {
        // The first start returns its persistent folder, and the asset config has already been
        // copied there.
        string persistent = Game.Start();

        Assert.True(File.Exists(Path.Combine(persistent, "AssetBundles", "Android", "asset_bindle_config.bin")));
        PolyphoneMainUI main = Game.Panel<PolyphoneMainUI>();
        Assert.NotNull(main);
        Assert.True(main.PolyphoneLoginItem.gameObject.activeInHierarchy);
        Assert.Equal("v.1.2.0.1", main.PolyphoneLoginItem.Txt_Version.text);
        // Host.Show lists what is drawn, so the version text must actually be on screen.
        Assert.Contains(Host.Show(), line => line.EndsWith("text=\"v.1.2.0.1\""));

        AudioSource music = GameLogic.Instance.Cls_AudioManager.transform.Find("Sound_Bg").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.clip.name == "Audio_BgMain");
        Assert.NotNull(UIMgr.GetPanel<UITips>());
        // The first start records exactly one start-game analytics event.
        Assert.Single(Umeng.Analytics.Calls, "Event StartGame");

        // After a restart on the same folder the main menu opens again, and the analytics call
        // list holds no start event.
        Game.Start(true, persistent);
        Assert.NotNull(Game.Panel<PolyphoneMainUI>());
        Assert.DoesNotContain("Event StartGame", Umeng.Analytics.Calls);
    }
}
