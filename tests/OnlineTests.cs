// Online starts against the version server (port 8991), each with its own data; the server stops after each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using QFramework;
using QFramework.Example;
using QFramework.PerimeterGame;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class OnlineTests : IDisposable
{
    private const string Url = "'url':'http://version.example:8991/hotfix'";
    private readonly List<string> requests = new List<string>();
    private VersionServer server;

    // Writes the data file (' for ") and the files given as path, text pairs to a new folder, and serves them from there.
    private string Serve(string info, params string[] files)
    {
        string folder = Game.NewFolder();
        for (int i = 0; i < files.Length; i += 2)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, files[i])));
            File.WriteAllText(Path.Combine(folder, files[i]), files[i + 1]);
        }
        Directory.CreateDirectory(folder);
        File.WriteAllText(Path.Combine(folder, "info.json"), info.Replace('\'', '"'));
        server = new VersionServer(Path.Combine(folder, "info.json"), 8991, line => { lock (requests) requests.Add(line); });
        server.Start();
        return folder;
    }

    public void Dispose()
    {
        if (server != null)
        {
            server.Dispose();
        }
    }

    private static void Click(Component target, float wait = 1f)
    {
        Assert.True(HostInput.Click(target.gameObject));
        Engine.Run(wait);
    }

    // Job 2: same version: hotfix.json copied, the server asked, the game starts, the server's settings saved.
    [Fact]
    public void SameVersionStartsAndSavesTheServerSettings()
    {
        Serve("{'ver':'1.2.0','verInfo':{" + Url + ",'tag':'1.2.0','hotfixfiles':[],'showgamebox':0,'adtype':2},"
            + "'ad':0,'links':[{'name':'App','icon':'i','link':'https://a.example/x'}]}");
        string persistent = Game.Start(false);

        Assert.True(File.Exists(Path.Combine(persistent, "AssetBundles", "Android", "hotfix.json")));
        Assert.Contains(requests, line => line.StartsWith("POST /info"));
        Assert.Null(Game.Panel<UILoading>());
        Assert.Equal("v.1.2.0.1", Game.Panel<PolyphoneMainUI>().PolyphoneLoginItem.Txt_Version.text);
        Assert.Equal(0, PlayerPrefs.GetInt("SERVER_ADPLAT", -1));
        Assert.Equal(2, PlayerPrefs.GetInt("SERVER_ADTYPE", -1));
        Assert.Equal(0, PlayerPrefs.GetInt("SERVER_SHOWGAMEBOX", -1));
        Assert.Equal(new[] { "App|i|https://a.example/x" }, Const.list_postAppInfo);
    }

    // Job 2's error path: online with no server answering, the game still starts at its own version.
    [Fact]
    public void UnansweredVersionCheckStillStarts()
    {
        Game.Start(false);

        Assert.Equal("v.1.2.0.1", Game.Panel<PolyphoneMainUI>().PolyphoneLoginItem.Txt_Version.text);
        Assert.False(PlayerPrefs.HasKey("SERVER_ADPLAT"));

        // A server that answers with a code other than 1: the game starts all the same.
        using (HttpListener answer = new HttpListener())
        {
            answer.Prefixes.Add("http://version.example:8991/");
            answer.Start();
            answer.GetContextAsync().ContinueWith(t => t.Result.Response.Close(Encoding.UTF8.GetBytes("{\"code\":0}"), false));
            Game.Start(false);
        }
        Assert.Equal("v.1.2.0.1", Game.Panel<PolyphoneMainUI>().PolyphoneLoginItem.Txt_Version.text);
    }

    // Job 3: a newer version downloads the listed files with progress shown (also to `show`), skips a name leaving the folder,
    // then starts; the next start keeps the update. A file that fails keeps the old version, so the next start downloads again.
    [Fact]
    public void NewerVersionDownloadsTheHotfixFiles()
    {
        string served = Serve("{'ver':'1.3.0','verInfo':{" + Url + ",'tag':'1.3.0','hotfixfiles':['a.txt','b.txt','../out.txt'],'showgamebox':0,'adtype':1},'ad':1,'links':[]}",
            "hotfix/1.3.0/a.txt", "A", "hotfix/out.txt", "OUT");
        string persistent = Game.Start(false);
        string folder = Path.Combine(persistent, "AssetBundles", "Android");
        Assert.Equal("1.2.0", SerializeHelper.LoadJson<VersionDll>(Path.Combine(folder, "hotfix.json")).ver);
        Assert.False(PlayerPrefs.HasKey("SERVER_VERSION"));

        File.WriteAllText(Path.Combine(served, "hotfix", "1.3.0", "b.txt"), "B");
        Host.Start(false, persistent);
        List<string> shown = new List<string>();
        for (int i = 0; i < 180; i++)
        {
            Engine.Frame();
            shown.AddRange(Host.Show());
        }
        Engine.Run(3f);

        Assert.Contains("Common/UILoading/Txt_Progress text=\"33%\"", shown);
        Assert.Equal("A", File.ReadAllText(Path.Combine(folder, "a.txt")));
        Assert.Equal("B", File.ReadAllText(Path.Combine(folder, "b.txt")));
        Assert.False(File.Exists(Path.Combine(persistent, "AssetBundles", "out.txt")));
        Assert.Equal("1.3.0", SerializeHelper.LoadJson<VersionDll>(Path.Combine(folder, "hotfix.json")).ver);
        Assert.Equal("1.3.0", PlayerPrefs.GetString("SERVER_VERSION"));
        Assert.Null(Game.Panel<UILoading>());
        Assert.Equal("v.1.3.0", Game.Panel<PolyphoneMainUI>().PolyphoneLoginItem.Txt_Version.text);

        // The next start reads the downloaded hotfix.json: the server is asked, nothing is downloaded.
        lock (requests) requests.Clear();
        Game.Start(false, persistent);
        Assert.Contains(requests, line => line.StartsWith("POST /info"));
        Assert.DoesNotContain(requests, line => line.StartsWith("GET"));
        Assert.Equal("v.1.3.0", Game.Panel<PolyphoneMainUI>().PolyphoneLoginItem.Txt_Version.text);
    }

    // Job 4: the game box lists the links, a click opens one; hidden in a level, shown again on the level select.
    [Fact]
    public void GameBoxListsTheLinksAndHidesInALevel()
    {
        Serve("{'ver':'1.2.0','verInfo':{" + Url + ",'tag':'1.2.0','hotfixfiles':[],'showgamebox':1,'adtype':1},"
            + "'ad':1,'links':[{'name':'成语','icon':'i','link':'https://a.example/idiom'}]}");
        Game.Start(false);
        Game.ToLevelSelect();

        UIGameBox box = Game.Panel<UIGameBox>();
        Text app = box.Rt_AppList.Find("App_0").GetComponent<Text>();
        Assert.True(app.gameObject.activeInHierarchy);
        Assert.Equal("成语", app.text);
        Click(app);
        Assert.Equal(new[] { "https://a.example/idiom" }, Application.OpenedUrls);

        LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>().PolyCacheList[0].Score = 3;
        Game.Click(Game.Page1 + "Level1");
        Assert.NotNull(Game.Panel<PolyphoneGameUI>());
        Assert.False(box.gameObject.activeInHierarchy);
        Click(Game.Panel<PolyphoneGameUI>().Img_Setting);
        Click(Game.Panel<PolyphoneStopUI>().Btn_Back);
        Assert.Null(Game.Panel<PolyphoneGameUI>());
        Assert.True(box.gameObject.activeInHierarchy);
    }
}
