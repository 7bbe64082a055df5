// Shared steps of the tests that start the game the way example/ does: each start gets a fresh
// persistent folder and a reset engine, so no state passes between tests.
using System;
using System.IO;
using QFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public static class Game
{
    public const string Login = "Common/PolyphoneMainUI/PolyphoneLoginItem/";
    public const string Select = "Common/PolyphoneMainUI/PolyphoneEnterItem/";
    public const string Page1 = Select + "LevelScrollView/Viewport/Content/mPolyNewPageItem(Clone)/";

    public static string NewFolder()
    {
        return Path.Combine(Path.GetTempPath(), "polyphone-test-" + Guid.NewGuid().ToString("N"));
    }

    // Starts the game and runs it until the menu is up; returns the persistent folder.
    public static string Start(bool offline = true, string persistent = null)
    {
        persistent = persistent ?? NewFolder();
        Host.Start(offline, persistent);
        Engine.Run(3f);
        return persistent;
    }

    public static GameObject Find(string path)
    {
        GameObject found = Host.Find(path);
        Assert.True(found != null, "not found: " + path);
        return found;
    }

    public static void Click(string path, float wait = 1f)
    {
        Assert.True(HostInput.Click(Find(path)), "not clickable: " + path);
        Engine.Run(wait);
    }

    // From the login page to the level select: tick the terms, then Start.
    public static void ToLevelSelect()
    {
        Click(Login + "Tog_Confirm", 0.1f);
        Click(Login + "Img_Start", 2f);
    }

    public static T Panel<T>() where T : UIPanel
    {
        return UIManager.Instance.GetUI<T>();
    }
}
