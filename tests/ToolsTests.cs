// Jobs 19-22 through public calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using LORSAFEN;
using UniRx;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

public class ToolsTests
{
    /// <summary>
    /// Probe counts InitCreat calls, so the test can see that LogicDataMgr creates it once.
    /// </summary>
    private class Probe : LogicDataBase { public int inits; public override void InitCreat() { inits++; } }
    /// <summary>
    /// Solo has a private constructor and counts OnSingletonInit calls. Open has a public
    /// constructor, and asking for its Instance throws.
    /// </summary>
    private class Solo : Singleton<Solo> { public int inits; private Solo() { } public override void OnSingletonInit() { inits++; } }
    private class Open : Singleton<Open> { public Open() { } }

    static string Reset()
    {
        // Each test gets a fresh folder and an engine reset onto it.
        string folder = Game.NewFolder();
        Directory.CreateDirectory(folder);
        Engine.Reset(folder);
        return folder;
    }

    static List<string> Logs()
    {
        List<string> logs = new List<string>();
        // The handler is never removed, so each list keeps filling for the rest of the test. An
        // entry reads like "Log:text" or "Error:text".
        Application.logMessageReceived += (text, stack, type) => logs.Add(type + ":" + text);
        return logs;
    }

    // A bundle file of one entry.
    static void Zip(string path, string entry, string text)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        // The writer is disposed before the archive, so the entry's text is flushed before the zip
        // is closed.
        using (ZipArchive zip = ZipFile.Open(path, ZipArchiveMode.Create))
        using (StreamWriter w = new StreamWriter(zip.CreateEntry(entry).Open()))
        {
            w.Write(text);
        }
    }

    static void Run(Func<IEnumerator> coroutine)
    {
        // The coroutine must finish within the 0.2 seconds of play time run here.
        Observable.FromCoroutine(coroutine).Subscribe();
        Engine.Run(0.2f);
    }

    // Job 19: version, Unix time, int arrays, button curve, rendering modes, instantiate/destroy, package time log.
    [Fact]
    public void MyToolsHelpers()
    {
        Reset();
        Assert.Equal(1002000, MyTools.FnGetVersionByString("1.2.0.1"));
        // Five parts, or a part that is not a number, give 0.
        Assert.Equal(0, MyTools.FnGetVersionByString("1.2.0.1.5"));
        Assert.Equal(0, MyTools.FnGetVersionByString("1.x.0"));
        // Parts are compared as numbers, so "2.0.0" ranks above "1.10.0".
        Assert.True(MyTools.FnGetVersionByString("2.0.0") > MyTools.FnGetVersionByString("1.10.0"));
        DateTime t = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        Assert.Equal(1577836800L, MyTools.DateTimeToUnixTimestamp(t));
        Assert.Equal(t, MyTools.UnixTimestampToDateTime(t, 1577836800L));
        // An empty field between bars becomes 0.
        Assert.Equal(new[] { 1, 0, 3 }, MyTools.FnSplitStringToIntArray("1||3"));
        AnimationCurve curve = MyTools.GetButtonAnimCurve();
        // Each call returns the same curve instance, and its value at 1.4933 is close to 1.8677.
        Assert.True(curve == MyTools.GetButtonAnimCurve() && Math.Abs(curve.Evaluate(1.4933f) - 1.8677f) < 1e-3);

        Material m = new Material(Shader.Find("Standard"));
        MyTools.FnSetMaterialRenderingMode(m, MyTools.RenderingMode.Cutout);
        // Cutout sets queue 2450, enables alpha test and turns depth writing on. Fade then sets
        // queue 3000, clears the alpha test and blends by source alpha.
        Assert.True(m.renderQueue == 2450 && m.IsKeywordEnabled("_ALPHATEST_ON") && m.GetInt("_ZWrite") == 1);
        MyTools.FnSetMaterialRenderingMode(m, MyTools.RenderingMode.Fade);
        Assert.True(m.renderQueue == 3000 && !m.IsKeywordEnabled("_ALPHATEST_ON") && m.GetInt("_SrcBlend") == (int)BlendMode.SrcAlpha);

        Transform parent = new GameObject("P").transform;
        GameObject copy = MyTools.FnInstantiateUse(new GameObject("T"), parent);
        Assert.True(copy.transform.parent == parent);
        MyTools.FnDestoryObjGo(copy);
        // Passing null is accepted without an exception.
        MyTools.FnDestoryObjGo(null);
        // Destroy takes effect at the end of a frame, so a frame must run before the copy compares
        // equal to null.
        Engine.Frame();
        Assert.True(copy == null);

        List<string> logs = Logs();
        PackageTimeInfo next = new PackageTimeInfo { do_time = 105f, des_str = "b" };
        // Show returns the entry it is called on and logs the gap from the earlier one: 105 - 100
        // = 5.00ms, labelled "a => b".
        Assert.Same(next, next.Show(new PackageTimeInfo { do_time = 100f, des_str = "a" }));
        // A gap of 600 - 105 = 495 is logged in red instead of yellow.
        new PackageTimeInfo { do_time = 600f }.Show(next);
        Assert.StartsWith("Log:<color=#fbff00>==============DBTI============= time_use:5.00ms. a => b", logs[0]);
        Assert.StartsWith("Log:<color=#ff0000>", logs[1]);
    }

    // Job 20: Resources, then the bundle and its dependencies (ui_atlas ones kept); by file, by WWW, FnGetManifestBundle.
    [Fact]
    public void LoadsResourcesThenBundles()
    {
        string folder = Reset();
        string ab = Util.DataPath;
        // Each manifest line gives a bundle, a number, then its dependencies. The ball bundle
        // depends on ui_atlas/a and x/m, and the data bundle depends on x/m.
        Zip(ab + "StreamingAssets", "AssetBundleManifest", "prefab/ball.unity3d 0 ui_atlas/a.unity3d x/m.unity3d\ndata/n.unity3d 0 x/m.unity3d");
        Zip(ab + "prefab/ball.unity3d", "assets/Ball.prefab", "Ball: Atlas(sprite_arr=run1 run2 run4)");
        Zip(ab + "ui_atlas/a.unity3d", "assets/a.txt", "a");
        Zip(ab + "x/m.unity3d", "assets/m.txt", "m");
        Zip(ab + "data/n.unity3d", "assets/data/note.txt", "hello");
        List<string> logs = Logs();

        // Resources are tried before bundles, so these prefabs load from Resources.
        Assert.NotNull(MyTools.FnLoadResourcesObj("", "PolyResAtlas"));
        Atlas atlas = ((GameObject)MyTools.FnLoadResourcesObj("", "Prefab/Ball")).GetComponent<Atlas>();
        // Of run1, run2 and run4, only run1 and run2 come back.
        Assert.Equal(new[] { "run1", "run2" }, atlas.GetSpritesByFName("run").Select(s => s.name));
        // With the ui_atlas dependency file deleted, loading the ball bundle still logs no error.
        File.Delete(ab + "ui_atlas/a.unity3d");
        LoadAssetBundleManager abm = LoadAssetBundleManager.Instance;
        Assert.NotNull(abm.FnLoadAssetBundleByPath("prefab/ball.unity3d"));
        abm.FnClearDependsAssetBundle();
        Assert.DoesNotContain(logs, l => l.StartsWith("Error"));
        // x/m is deleted only after a load and a clear, and the second load still returns the
        // bundle.
        File.Delete(ab + "x/m.unity3d");
        Assert.NotNull(abm.FnLoadAssetBundleByPath("prefab/ball.unity3d"));
        abm.FnClearDependsAssetBundle();
        Assert.Null(MyTools.FnLoadResourcesObj("", "Prefab/None"));
        // The asset is found by its short name, without folder or extension.
        Assert.Equal("hello", ((TextAsset)abm.FnLoadBundleByFile(ab + "data/n.unity3d").LoadAsset("note")).text);
        using (VersionServer server = new VersionServer(ab + "info.json", 0, l => { }))
        {
            server.Start();
            // The local server serves the bundle over HTTP on the port it picked.
            Assert.NotNull(abm.FnLoadBundleByWWW("http://127.0.0.1:" + server.Port + "/data/n.unity3d", default(Hash128)));
        }
        string cwd = Environment.CurrentDirectory;
        // FnGetManifestBundle writes relative to the working directory. The directory is switched
        // to the test folder and restored in finally, even if the run fails.
        Environment.CurrentDirectory = folder;
        try
        {
            Run(() => abm.FnGetManifestBundle("data/n.unity3d"));
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
        }
        Assert.Equal("hello", File.ReadAllText(Path.Combine(folder, "assets", "data", "note.txt")));
    }

    // Job 20: ResourcesManager's objects, textures, sprites, audio, async batch; AtlasManager's sprites.
    [Fact]
    public void ResourcesAndAtlasManagers()
    {
        Reset();
        string pic = Path.Combine(Application.dataPath, "Resources", "T5Pic.png");
        // An empty PNG is placed in Resources for the texture and sprite lookups and deleted in
        // finally, so later tests do not see it.
        File.WriteAllBytes(pic, new byte[0]);
        List<string> logs = Logs();
        try
        {
            ResourcesManager rm = ResourcesManager.Instance;
            Assert.NotNull(rm.FnGetObjectByName("PolyResAtlas").GetComponent<Atlas>());
            Assert.Equal("Audio_Eat", rm.FnGetAudioByName("Audio_Eat").name);
            Assert.Equal("T5Pic", rm.FnGetTextureByName("T5Pic").name);
            Assert.Equal("T5Pic", rm.FnGetSpriteByName("T5Pic", "pics").name);
            rm.FnLoadAsyncSomeObject();
            Engine.Run(0.1f);
            // The async batch must report success within 0.1 seconds of play time.
            Assert.Contains("Log:资源加载成功", logs);
        }
        finally
        {
            File.Delete(pic);
        }
        Assert.Equal("img_gkxx1", AtlasManager.Instance.FnGetSprite("PolyResAtlas", "img_gkxx1").name);
        // An unknown sprite name gives null instead of throwing.
        Assert.Null(AtlasManager.Instance.FnGetSprite("PolyResAtlas", "none"));
    }

    // Job 21: copies replace files and call back (the list only with the config there); DownLoadUnity's progress.
    [Fact]
    public void CopiesAndDownloadsFiles()
    {
        string folder = Reset();
        string shipped = Util.AppContentPath() + "AssetBundles/Android/";
        string copy = Path.Combine(folder, "hotfix.json");
        File.WriteAllText(copy, "old old");
        int done = 0;
        // The copy overwrites the "old old" file, and the callback runs once.
        MyTools.FnOnGetFileToOther(shipped, folder, "hotfix.json", () => done++);
        Engine.Run(0.1f);
        Assert.True(File.ReadAllText(copy) == File.ReadAllText(shipped + "hotfix.json") && done == 1);

        string ab = Util.DataPath;
        List<string> logs = Logs();
        GameObject go = new GameObject("Logic");
        // Adding GameLogic to an inactive object keeps Unity from calling its Awake, so only the
        // method under test runs.
        go.SetActive(false);
        GameLogic logic = go.AddComponent<GameLogic>();
        // There is no config in the data path yet, so this call copies nothing.
        logic.FnUpdateFileToNew();
        Engine.Run(0.1f);
        Assert.False(File.Exists(ab + "hotfix.json"));
        Directory.CreateDirectory(ab);
        File.WriteAllText(ab + "asset_bindle_config.bin", "stale");
        File.WriteAllText(ab + "hotfix.json", "{}");
        // With a stale config and hotfix present, both files are replaced by the shipped copies.
        logic.FnUpdateFileToNew();
        Engine.Run(0.1f);
        foreach (string name in new[] { "hotfix.json", "asset_bindle_config.bin" })
        {
            Assert.Equal(File.ReadAllText(shipped + name), File.ReadAllText(ab + name));
        }
        // Only the second call logs completion.
        Assert.Single(logs, "Log:替换文件完成");

        byte[] data = Enumerable.Range(0, 50000).Select(i => (byte)i).ToArray();
        string from = Path.Combine(folder, "from.bin"), to = Path.Combine(folder, "to.bin");
        File.WriteAllBytes(from, data);
        Run(() => DownLoadFile.DownLoadUnity(new Uri(from).AbsoluteUri, to));
        Assert.Equal(data, File.ReadAllBytes(to));
        // The 50000 bytes are reported in megabytes with two decimals, and Distinct collapses
        // repeated progress lines.
        Assert.Equal(new[] { "Log:已下载 0.02M / 0.05M", "Log:已下载 0.04M / 0.05M", "Log:已下载 0.05M / 0.05M" },
            logs.Where(l => l.Contains("已下载")).Distinct());
        File.WriteAllText(from, "changed");
        // A plain path with changed contents leaves the earlier downloaded bytes in place.
        Run(() => DownLoadFile.DownLoadUnity(from, to));
        Assert.Equal(data, File.ReadAllBytes(to));
        // A missing source creates no destination file.
        Run(() => DownLoadFile.DownLoadUnity(from + ".none", to + ".none"));
        Assert.False(File.Exists(to + ".none"));
    }

    // Job 22: ConsoleCenter (exact key, one handler an owner, unregistering); MonoObjectPool; Singleton; LogicDataMgr.
    [Fact]
    public void BusPoolsAndSingletons()
    {
        Reset();
        // The message bus is static, so it is cleared before this test registers anything.
        ConsoleCenter.Clear();
        List<string> got = new List<string>();
        object a = new object();
        object b = new object();
        ConsoleCenter.RigisterMsg(3005, a, args => got.Add("old"));
        // Registering again for the same key and owner replaces "old", so each owner keeps one
        // handler per key.
        ConsoleCenter.RigisterMsg(3005, a, args => got.Add("a" + args[0]));
        ConsoleCenter.RigisterMsg(3005, b, args => got.Add("b" + args[0]));
        ConsoleCenter.RigisterMsg(5999, b, args => got.Add("c"));
        ConsoleCenter.SendMsg(3005, 1);
        ConsoleCenter.UnRigisterMsg(3005, a);
        ConsoleCenter.SendMsg(3005, 2);
        ConsoleCenter.UnRigisterMsg(b);
        ConsoleCenter.SendMsg(3005, 3);
        ConsoleCenter.SendMsg(5999);
        // Send 1 reaches a and b. After a leaves 3005, send 2 reaches only b. After b leaves every
        // key, sends 3 and 5999 reach nobody.
        Assert.Equal(new[] { "a1", "b1", "b2" }, got);

        int made = 0;
        var pool = new MonoObjectPool<Atlas>(() => { made++; return new GameObject("p").AddComponent<Atlas>(); },
            x => x.gameObject.SetActive(false), 2);
        Atlas first = pool.Allocate();
        Atlas second = pool.Allocate();
        Atlas third = pool.Allocate();
        pool.Recycle(second);
        Assert.True(made == 3 && first.gameObject.activeSelf && !second.gameObject.activeSelf);
        // Allocate reuses the recycled object instead of calling the factory again.
        Assert.Same(second, pool.Allocate());
        pool.Recycle(first);
        pool.Dispose();
        // Dispose destroys even the allocated, never-recycled third object, once a frame has run.
        Engine.Frame();
        Assert.True(first == null && second == null && third == null);

        Assert.True(Solo.Instance == Solo.Instance && Solo.Instance.inits == 1);
        Assert.Throws<Exception>(() => Open.Instance);
        Probe p = LogicDataMgr.Instance.GetLogicData<Probe>();
        // CreatLogicData returns the existing instance instead of building a new one, so InitCreat
        // runs only once.
        Assert.Same(p, LogicDataMgr.Instance.CreatLogicData<Probe>());
        Assert.True(p == LogicDataMgr.Instance.GetLogicData<Probe>() && p.inits == 1);
    }
}
