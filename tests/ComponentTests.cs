/*
 * Tests for the game's components. Most of them call Reset, build GameObjects with the UI and
 * NewAudio helpers, step the engine with Engine.Frame or Engine.Run, and then assert on component
 * state. Private fields are read or set through reflection where no public member exposes them.
 * The last two tests call Game.Start instead of Reset and find panels with Game.Panel. Static
 * state that a test changes (Const's sound flags, Screen.safeArea, Time.timeScale) lasts past the
 * test; only the audio test puts its flags back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ByteDance.Union;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ComponentTests
{
    /// <summary>
    /// Gives Engine.Reset a new folder from Game.NewFolder, so a test that calls this starts on a
    /// folder no earlier test has written to.
    /// </summary>
    internal static void Reset()
    {
        Engine.Reset(Game.NewFolder());
    }

    /// <summary>
    /// The object is created with a RectTransform, so the cast on return holds. SetParent with
    /// false keeps the local values as set, and a null parent leaves the object at the root.
    /// </summary>
    internal static RectTransform UI(string name, Transform parent = null)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        return (RectTransform)go.transform;
    }

    /// <summary>
    /// The two children are made before AudioSoundManager is added. NewAudio adds no AudioSource
    /// itself, yet the tests expect to find one on each child by name.
    /// </summary>
    private static AudioSoundManager NewAudio()
    {
        GameObject go = new GameObject("Audio");
        new GameObject("Sound_Bg").transform.SetParent(go.transform);
        new GameObject("Sound_Effect").transform.SetParent(go.transform);
        return go.AddComponent<AudioSoundManager>();
    }

    // Job 23: logs and errors fill the on-screen log; Log opens, X closes; the 9th error restarts it.
    [Fact]
    public void MyDebugKeepsTheOnScreenLog()
    {
        Reset();
        MyDebug debug = new GameObject("Debug").AddComponent<MyDebug>();
        debug.mDebugInfo = true;
        Engine.Frame();
        MyDebug.LogWarning("careful");
        Assert.Contains("LogWarning: careful\n", MyDebug.mDebugLog);
        // mShowScroll is private, so the test reads it by reflection after each click and frame.
        FieldInfo shown = typeof(MyDebug).GetField("mShowScroll", BindingFlags.NonPublic | BindingFlags.Instance);
        // Each GUI click is followed by a frame before the assertion, so the state is checked only
        // after that frame has run.
        HostInput.ClickGUI("Log");
        Engine.Frame();
        Assert.True((bool)shown.GetValue(debug));
        HostInput.ClickGUI("X");
        Engine.Frame();
        Assert.False((bool)shown.GetValue(debug));
        // After nine errors, the log must begin with "Error: again" and the earlier warning must
        // be gone.
        Enumerable.Range(0, 9).ToList().ForEach(i => Debug.LogError("again" + i));
        Assert.DoesNotContain("careful", MyDebug.mDebugLog);
        Assert.StartsWith("Error: again", MyDebug.mDebugLog);
        // 400 plain lines must in turn push out every error line, leaving a log that starts with
        // "Log: line" and holds no "again".
        Enumerable.Range(0, 400).ToList().ForEach(i => MyDebug.Log("line" + i));
        Assert.StartsWith("Log: line", MyDebug.mDebugLog);
        Assert.DoesNotContain("again", MyDebug.mDebugLog);
    }

    // Job 23: FPS over scaled time; green from 55, yellow from 30, else red.
    [Theory]
    [InlineData(1f, 60f, "green")]
    [InlineData(1.5f, 40f, "yellow")]
    [InlineData(2.5f, 24f, "red")]
    public void MyDebugColoursTheFps(float timeScale, float fps, string colour)
    {
        Reset();
        MyDebug debug = new GameObject("Debug").AddComponent<MyDebug>();
        Time.timeScale = timeScale;
        Engine.Run(2f);
        // The rows fit 60 frames a second counted against scaled time: 60/1 = 60 (green), 60/1.5 =
        // 40 (yellow, between 30 and 55), 60/2.5 = 24 (red, below 30). Each is checked to within
        // 0.5.
        Assert.Equal(fps, debug.FPS, 0.5f);
        // The colour name is looked up as a static property of Color, so each InlineData string
        // must match a property name exactly, such as "green".
        Assert.Equal(typeof(Color).GetProperty(colour).GetValue(null), debug.color);
    }

    // Job 24: music plays, mutes, fades; effects play, mute, stay silent when off, stop.
    [Fact]
    public void AudioSoundManagerPlaysMutesAndFades()
    {
        Reset();
        AudioSoundManager audio = NewAudio();
        AudioSource bg = audio.transform.Find("Sound_Bg").GetComponent<AudioSource>();
        try
        {
            audio.FnPlayBg("Audio_BgMain");
            // Starting the music must also set loop on, the clip name and a volume of 0.1.
            Assert.True(bg.isPlaying && bg.loop && bg.clip.name == "Audio_BgMain" && bg.volume == 0.1f);
            audio.FnSetBgOnOff(false);
            Assert.False(bg.isPlaying || Const.B_IsBgSound);
            audio.FnSetBgOnOff(true);
            // With true as the second argument the change is gradual. Half a second in, the volume
            // must be 0.05 (within 0.002), halfway from 0.1 to 0, and the music must still be
            // playing.
            audio.FnSetBgVolume(0, true);
            Engine.Run(0.5f);
            Assert.True(bg.isPlaying);
            Assert.Equal(0.05f, bg.volume, 0.002f);
            // Without the flag, the volume must be exactly 0.5 after a second; this check has no
            // tolerance.
            audio.FnSetBgVolume(0.5f);
            Engine.Run(1f);
            Assert.Equal(0.5f, bg.volume);
            audio.FnPlayEffect("Audio_Eat");
            audio.FnSetEffectOnOff(false);
            // Despite the name "eat", this is the AudioSource on Sound_Effect. Turning effects off
            // must set its volume to 0.
            AudioSource eat = audio.transform.Find("Sound_Effect").GetComponent<AudioSource>();
            Assert.Equal(0f, eat.volume);
            // An effect played while effects are off must not report as playing.
            audio.FnPlayEffect("Audio_Press");
            Assert.False(audio.FnAudioClipIsPlay("Audio_Press"));
            audio.FnSetEffectOnOff(true);
            Assert.Equal(Const.Flt_EffectSoundDefaultVolume, eat.volume);
            // A second after Audio_Press is started with true, it must still play while the
            // earlier Audio_Eat has stopped.
            audio.FnPlayEffect("Audio_Press", true);
            Engine.Run(1f);
            Assert.True(audio.FnAudioClipIsPlay("Audio_Press") && !audio.FnAudioClipIsPlay("Audio_Eat"));
            audio.FnStopAllEffect();
            Assert.False(audio.FnAudioClipIsPlay("Audio_Press"));
        }
        finally
        {
            // The chained assignment sets both static flags back to true even when an assertion
            // fails.
            Const.B_IsBgSound = Const.B_IsEffectSound = true;
        }
    }

    // Job 25: TouchEventTrigger passes each event on; AddOnClick/AddClick replace the click; the sound follows the flag.
    [Fact]
    public void TouchEventTriggerAndAddOnClick()
    {
        Reset();
        AudioSoundManager audio = NewAudio();
        GameObject go = UI("Button").gameObject;
        go.AddComponent<UIDragHandler>();
        TouchEventTrigger trigger = TouchEventTrigger.Get(go);
        List<string> seen = new List<string>();
        // Every public VoidDelegate field gets a recorder. It logs the field name minus its first
        // two characters, or "?" when the sender is not the button, so the expected list shows the
        // field names rather than the method names.
        foreach (FieldInfo f in typeof(TouchEventTrigger).GetFields().Where(f => f.FieldType == typeof(VoidDelegate)))
        {
            f.SetValue(trigger, (VoidDelegate)(o => seen.Add(o == go ? f.Name.Substring(2) : "?")));
        }
        Assert.True(HostInput.Click(go));
        Assert.True(audio.FnAudioClipIsPlay("Audio_Press"));
        // Together with the click above, this drag yields the first twelve names of the expected
        // list.
        Assert.True(HostInput.Drag(go, new Vector2(40, 0)));
        // These handlers are called directly with null event data. Each must still pass the event
        // on, giving the last six names.
        trigger.OnSelect(null);
        trigger.OnUpdateSelected(null);
        trigger.OnDeselect(null);
        trigger.OnMove(null);
        trigger.OnScroll(null);
        trigger.OnCancel(null);
        Assert.Equal("Enter Down Up Click Exit Enter Down BeginDrag Up Drop EndDrag Exit Select UpdateSelect Deselect Move Scroll Cancel",
            string.Join(" ", seen));
        seen.Clear();
        go.transform.AddOnClick(o => seen.Add("b"), false);
        // A second of running lets the Audio_Press from the first click end, so the check after
        // the next click sees only that click's sound, which false turned off.
        Engine.Run(1f);
        Assert.True(HostInput.Click(go));
        Assert.False(audio.FnAudioClipIsPlay("Audio_Press"));
        go.AddClick(o => seen.Add("a"));
        Assert.True(HostInput.Click(go));
        Assert.True(audio.FnAudioClipIsPlay("Audio_Press"));
        // Enter, Down, Up and Exit are still recorded after both calls: only the click handler
        // changes, from b to a.
        Assert.Equal("Enter Down Up b Exit Enter Down Up a Exit", string.Join(" ", seen));
    }

    // Job 25: UIButton shrinks and greys while pressed (seen by UIDragHandler), recovers on release.
    [Fact]
    public void UIButtonShrinksWhilePressed()
    {
        Reset();
        GameObject go = UI("Button").gameObject;
        Image image = go.AddComponent<Image>();
        go.AddComponent<UIButton>();
        UIDragHandler drag = go.AddComponent<UIDragHandler>();
        string calls = "";
        float[] pressed = null;
        drag.MyBeginDrag = e => calls += "begin ";
        // The values are overwritten on each drag step, so pressed keeps those of the last step,
        // taken while the button is still held.
        drag.MyDrag = e => pressed = new[] { image.color.r, go.transform.localScale.x, e.position.y - e.pressPosition.y };
        drag.MyEndDrag = e => calls += "end";
        Engine.Frame();
        // A drag of 120 units upward, given in 12 steps.
        Assert.True(HostInput.Drag(go, new Vector2(0, 120), 12));
        Assert.Equal("begin end", calls);
        // The floats become doubles before rounding. For example, 0.8f widens to about
        // 0.8000000119, which rounds to 0.8, so the expected values can be written as plain 0.8,
        // 0.9 and 120.
        Assert.Equal(new[] { 0.8, 0.9, 120 }, pressed.Select(f => Math.Round(f, 3)));
        // Within 0.3 s of release, the scale must be back to 1 and the colour back to white.
        Engine.Run(0.3f);
        Assert.Equal(1f, go.transform.localScale.x, 0.001f);
        Assert.Equal(Color.white, image.color);
    }

    // Job 27: NotchFitBind moves off the notch, again when the safe area changes; an AnchorTop bar lowers its top edge; a destroyed entry gets no call.
    [Fact]
    public void NotchFitBindFollowsTheSafeArea()
    {
        Reset();
        Screen.safeArea = new Rect(0, 0, 700, 1246);
        RectTransform bar = UI("Bar");
        // The bar is inactive while FitPos is set by reflection, so the value is in place before
        // the component first runs on activation.
        bar.gameObject.SetActive(false);
        NotchFitBind anchorTop = bar.gameObject.AddComponent<NotchFitBind>();
        typeof(NotchFitBind).GetField("FitPos", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(anchorTop, NotchCheck.ScreenFitPos.AnchorTop);
        bar.gameObject.SetActive(true);
        Assert.Equal(new Vector2(50, -38), bar.offsetMax);
        RectTransform corner = UI("Corner");
        corner.anchoredPosition = new Vector2(10, 20);
        corner.gameObject.AddComponent<NotchFitBind>();
        Assert.Equal(new Vector2(-40, -68), corner.anchoredPosition);
        GameObject gone = new GameObject("Gone");
        int calls = 0;
        NotchCheck.Instance.AddScreenFit(gone, v => calls++, NotchCheck.ScreenFitPos.Top);
        UnityEngine.Object.Destroy(gone);
        // Unity's Destroy takes effect at the end of the frame, so the frame runs before the safe
        // area changes.
        Engine.Frame();
        Screen.safeArea = new Rect(0, 0, 750, 1300);
        Engine.Frame();
        // The second safe area is 50 wider and 54 taller. The expected values move by those
        // amounts: corner x from -40 to 10 and y from -68 to -14, and bar offsetMax y from -38 to
        // 16.
        Assert.Equal(new Vector2(10, -14), corner.anchoredPosition);
        Assert.Equal(new Vector2(50, 16), bar.offsetMax);
        // calls ends at 1, so the safe-area change after the destroy adds no call to the destroyed
        // object's entry.
        Assert.Equal(1, calls);
    }

    // Job 27: CutTheScene insets the UI root by 44; FullTheScene grows a right-anchored rect by 44.
    [Fact]
    public void CutAndFullTheScene()
    {
        Reset();
        new GameObject("Cut").AddComponent<CutTheScene>();
        RectTransform wide = UI("Wide"), middle = UI("Middle");
        wide.anchorMax = Vector2.one;
        wide.gameObject.AddComponent<FullTheScene>();
        middle.gameObject.AddComponent<FullTheScene>();
        Engine.Frame();
        RectTransform root = (RectTransform)UIManager.Instance.RootCanvas.transform;
        Assert.Equal(new[] { new Vector2(0, 44), new Vector2(0, -44) }, new[] { root.offsetMin, root.offsetMax });
        // The expected ±50 offsets are those of a 100-by-100 rect. Wide, stretched by anchorMax
        // one, reaches ±94 vertically (50 + 44) and keeps ±50 horizontally. Middle, with centre
        // anchors, stays at (50, 50).
        Assert.Equal(new[] { new Vector2(-50, -94), new Vector2(50, 94) }, new[] { wide.offsetMin, wide.offsetMax });
        Assert.Equal(new Vector2(50, 50), middle.offsetMax);
    }

    // Job 28: ShadowCamera builds camera, texture and projector and follows the Player.
    [Fact]
    public void ShadowCameraFollowsThePlayer()
    {
        Reset();
        GameObject player = new GameObject("Hero");
        player.tag = "Player";
        player.transform.position = new Vector3(1, 0, 2);
        Transform rig = new GameObject("Rig").AddComponent<ShadowCamera>().transform;
        Engine.Frame();
        Camera cam = rig.Find("Shadow Camera").GetComponent<Camera>();
        Projector projector = cam.GetComponent<Projector>();
        // 1 << 10 is a mask of layer 10 alone, and the texture must be 750 wide.
        Assert.True(cam.orthographic && cam.orthographicSize == 12 && cam.cullingMask == 1 << 10 && cam.targetTexture.width == 750);
        // ~(1 << 11) ignores every layer except 11.
        Assert.True(projector.ignoreLayers == ~(1 << 11) && projector.material.GetTexture("_ShadowTex") == cam.targetTexture);
        // The camera sits at the player's position plus (-5, 10, 8): (1, 0, 2) gives (-4, 10, 10).
        Assert.Equal(new Vector3(-4, 10, 10), cam.transform.position);
        player.transform.position = new Vector3(3, 0, 0);
        Engine.Run(0.05f);
        // The same offset from (3, 0, 0) gives (-2, 10, 8). Exact equality after 0.05 s means the
        // follow is complete within that time.
        Assert.Equal(new Vector3(-2, 10, 8), cam.transform.position);
        Assert.Equal(cam.worldToCameraMatrix, projector.material.GetMatrix("_Wrold2Camera_Matrix"));
    }

    // Job 29: UnityHelper finds a named child's component past the root and bare matches; one Eagle.
    [Fact]
    public void UnityHelperFindsNamedChildAndEagleIsSingle()
    {
        Reset();
        RectTransform root = UI("X");
        root.gameObject.AddComponent<Text>();
        Text deep = UI("X", UI("X", root)).gameObject.AddComponent<Text>();
        // The root, also named X, has a Text, and so does the grandchild, while the middle X has
        // none. Only the grandchild's Text may be returned.
        Assert.Same(deep, UnityHelper.GetComponentInChildren<Text>(root, "X"));
        Assert.Null(UnityHelper.GetComponentInChildren<Text>(root, "Y"));
        // Reading Instance must leave exactly one Eagle in the scene.
        Assert.Same(Eagle.Instance, UnityEngine.Object.FindObjectsOfType<Eagle>().Single());
    }

    // Job 29: UIMonoManager opens and hides a panel by name; PlatformSetting's ids reach the SDKs.
    [Fact]
    public void UIMonoManagerOpensAndHidesByName()
    {
        Game.Start();
        UIMonoManager mono = UIMonoManager.Instance;
        // The second argument places the panel: 2 gives the PopUI parent here, and 0 gives Common
        // in the next test.
        mono.FnOpenUI("AgreementUI", 2);
        AgreementUI panel = Game.Panel<AgreementUI>();
        Assert.True(panel.gameObject.activeInHierarchy && panel.transform.parent.name == "PopUI");
        mono.FnHideUI("AgreementUI");
        Assert.False(panel.gameObject.activeSelf);
        // The recorded calls must carry the given text and the slot id to the two SDK stubs.
        Assert.Contains(Umeng.Analytics.Calls, c => c.Contains("应用宝"));
        Assert.Contains("LoadExpressBannerAd YOUR_AD_SLOT_ID_3", AdNative.Calls);
    }

    [Fact]
    public void HotUIBasePanelOpensHidesAndCloses()
    {
        // Job 29: the hot-update base panel goes through the UIKit lifecycle by name.
        Game.Start();
        UIMonoManager.Instance.FnOpenUI("HotUIBasePanel", 0);
        HotUIBasePanel panel = Game.Panel<HotUIBasePanel>();
        Assert.True(panel.gameObject.activeInHierarchy && panel.transform.parent.name == "Common");
        UIMonoManager.Instance.FnHideUI("HotUIBasePanel");
        Assert.False(panel.gameObject.activeSelf);
        // After the frame, Unity's overloaded == reports the destroyed panel as null, and
        // Game.Panel no longer finds one.
        UIMgr.ClosePanel("HotUIBasePanel");
        Engine.Frame();
        Assert.True(panel == null && Game.Panel<HotUIBasePanel>() == null);
    }
}
