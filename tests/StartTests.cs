// Job 1: the game, started offline the way example/ starts it, opens the main menu on the login page.
using System;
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
        string persistent = Path.Combine(Path.GetTempPath(), "polyphone-test-" + Guid.NewGuid().ToString("N"));
        Host.Start(true, persistent);
        Engine.Run(3f);

        Assert.True(File.Exists(Path.Combine(persistent, "AssetBundles", "Android", "asset_bindle_config.bin")));
        PolyphoneMainUI main = UIManager.Instance.GetUI<PolyphoneMainUI>();
        Assert.NotNull(main);
        Assert.True(main.PolyphoneLoginItem.gameObject.activeInHierarchy);
        Assert.Equal("v.1.2.0.1", main.PolyphoneLoginItem.Txt_Version.text);
        Assert.Contains(Host.Show(), line => line.EndsWith("text=\"v.1.2.0.1\""));

        AudioSource music = GameLogic.Instance.Cls_AudioManager.transform.Find("Sound_Bg").GetComponent<AudioSource>();
        Assert.True(music.isPlaying && music.clip.name == "Audio_BgMain");
        Assert.NotNull(UIMgr.GetPanel<UITips>());
        Assert.True(PlayerPrefs.HasKey("PolyUm_StartGame"));
    }
}
