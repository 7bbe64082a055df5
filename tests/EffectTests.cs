/*
 * Runs UI effect components one at a time through the test engine, stepping frames and then
 * checking transforms, colours, sprites, built vertices, text and callbacks. `Sleeping` adds a
 * component to an inactive object so its fields can be set before `Awake` runs, and `Sprites`
 * builds 1×1 textures whose rects grow with the frame number. Tests that use scaled or unscaled
 * time set `Time.timeScale` before running, so each rate can be checked against `Engine.Run`'s
 * wall-clock seconds. Each test calls `Reset()` first, so no objects or time scale carry over
 * between them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using LORSAFEN.UI;
using QFramework;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static ComponentTests;

public class EffectTests
{
    // Inactive: Awake waits for the sprites.
    private static T Sleeping<T>(out Image image) where T : Component
    {
        // `SetActive(false)` comes before both `AddComponent` calls, so neither component's
        // `Awake` or `OnEnable` runs until the test reactivates the object.
        GameObject go = UI("Anim").gameObject;
        go.SetActive(false);
        image = go.AddComponent<Image>();
        return go.AddComponent<T>();
    }

    private static List<Sprite> Sprites(params int[] frames)
    {
        // Each sprite is named "f_" plus its number and is 10·n+10 wide, so f_0 is 10, f_1 is 20
        // and f_2 is 30. A sprite's name and width therefore show which frame is on screen and at
        // what native size.
        return frames.Select(n => Sprite.Create(new Texture2D(1, 1) { name = "f_" + n }, new Rect(0, 0, 10 * n + 10, 10), Vector2.zero)).ToList();
    }

    // Job 26: UIAlphaFlicker fades down and up; UIRotation turns by scaled, UIRotationZ by unscaled time.
    [Fact]
    public void FlickerAndRotationsRunEachFrame()
    {
        Reset();
        RectTransform star = UI("Star"), a = UI("A"), b = UI("B");
        Image image = star.gameObject.AddComponent<Image>();
        star.gameObject.AddComponent<UIAlphaFlicker>();
        a.gameObject.AddComponent<UIRotation>();
        b.gameObject.AddComponent<UIRotationZ>();
        // At half time scale, 2 s of running is 1 s of scaled time. UIRotation's 100° and
        // UIRotationZ's 200° both mean 100° per second, so only the time source differs.
        Time.timeScale = 0.5f;
        Engine.Run(2f);
        Assert.InRange(star.localScale.x, 0.7f, 1f);
        Assert.InRange(image.color.a, 0.69f, 0.71f);
        Assert.Equal(100f, a.eulerAngles.z, 0.5f);
        Assert.Equal(200f, b.localEulerAngles.z, 0.5f);
        // After 8 s in all, the alpha has fallen from about 0.7 to about 0.2.
        Engine.Run(6f);
        Assert.InRange(image.color.a, 0.18f, 0.22f);
    }

    // Job 26: UISecquenceFrame loops every 0.1 s; SetPlay(true) plays once and stops on the first.
    [Fact]
    public void SequenceFrameLoopsThenPlaysOnce()
    {
        Reset();
        UISecquenceFrame frames = Sleeping<UISecquenceFrame>(out Image image);
        // SpriteList is a non-public instance field, so it is set by reflection while the object
        // is still inactive.
        typeof(UISecquenceFrame).GetField("SpriteList", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(frames, Sprites(0, 1, 2));
        string shown = "";
        // Each callback appends the new frame index, so the string records every frame change in
        // order.
        frames.PlayPerFrameCallback = (index, count) => shown += index;
        frames.gameObject.SetActive(true);
        Engine.Run(0.5f);
        frames.SetPlay(true);
        Engine.Run(1f);
        // The record ends on index 0, and the image is left on f_0. This shows the single pass
        // stopped on the first frame instead of looping on.
        Assert.Equal("12010120", shown);
        Assert.Equal("f_0", image.sprite.name);
    }

    // Job 26: ImageAnimation plays sorted frames at native size, then hides itself.
    [Fact]
    public void ImageAnimationPlaysSortedFramesThenVanishes()
    {
        Reset();
        ImageAnimation anim = Sleeping<ImageAnimation>(out Image image);
        // The frames are given out of order (2, 0, 1).
        anim.lSprites = Sprites(2, 0, 1);
        anim.isLoop = false;
        anim.isVanish = true;
        anim.gameObject.SetActive(true);
        Engine.Frame();
        // One frame after activation the image shows f_0, not f_2, so the frames were sorted by
        // name first.
        Assert.Equal("f_0", image.sprite.name);
        Engine.Run(0.5f);
        // The last frame is f_2, and its width of 30 (10·2+10) shows the image took the sprite's
        // native size.
        Assert.Equal("f_2 30", image.sprite.name + " " + image.rectTransform.sizeDelta.x);
        Assert.False(anim.gameObject.activeSelf);
    }

    // Job 26: Gradient colours glyph tops and bottoms; DoAlpha follows the text.
    [Fact]
    public void GradientColoursTopAndBottom()
    {
        Reset();
        Text text = UI("Title").gameObject.AddComponent<Text>();
        text.text = "AB";
        Gradient gradient = text.gameObject.AddComponent<Gradient>();
        Engine.Frame();
        // Vertices at y = 50 are glyph tops and get the top colour; all others get the bottom
        // colour. Before any call the colours are white over black.
        Assert.All(text.builtVertices, v => Assert.Equal(v.position.y == 50 ? Color.white : Color.black, (Color)v.color));
        gradient.SetTopBottomColor(Color.red, Color.green);
        Engine.Frame();
        Assert.All(text.builtVertices, v => Assert.Equal(v.position.y == 50 ? Color.red : Color.green, (Color)v.color));
        text.color = new Color(1, 1, 1, 0.5f);
        gradient.DoAlpha();
        Engine.Frame();
        // Both alphas are compared as Color32 bytes, so the text's 0.5 alpha is checked in the
        // same byte form that bottomColor holds.
        Assert.Equal(((Color32)text.color).a, gradient.bottomColor.a);
    }

    // Job 26: ImaginaryCircle puts copies of its quad on the circle within IntervalDegree.
    [Fact]
    public void ImaginaryCircleLaysCopiesOnTheCircle()
    {
        Reset();
        ImaginaryCircle circle = UI("Ring").gameObject.AddComponent<ImaginaryCircle>();
        circle.rectTransform.sizeDelta = new Vector2(10, 4);
        circle.Radius = 50;
        circle.CopyNum = 4;
        circle.IntervalDegree = 200;
        Engine.Frame();
        // Every six vertices form one quad, two triangles of three. Averaging a quad's distinct
        // positions gives its centre, and the + 0 turns a rounded -0 into 0 so it prints as "0".
        IEnumerable<string> centres = circle.builtVertices.Select((v, i) => (v.position, quad: i / 6)).GroupBy(v => v.quad, v => v.position)
            .Select(q => (Math.Round(q.Distinct().Average(p => p.x)) + 0) + " " + (Math.Round(q.Distinct().Average(p => p.y)) + 0));
        // Only two of the four copies are built with a 200° interval. They are centred at the top
        // (0, 50) and the left (-50, 0) of the radius-50 circle.
        Assert.Equal(new[] { "0 50", "-50 0" }, centres);
    }

    // Job 26: ImageHollowOut lets clicks through its hole; the material gets the hole.
    [Fact]
    public void HollowOutLetsClicksThroughTheHole()
    {
        Reset();
        Transform root = UIManager.Instance.RootCanvas.transform;
        RectTransform mask = UI("Mask", root), hole = UI("Hole", root);
        mask.sizeDelta = new Vector2(750, 1334);
        ImageHollowOut image = mask.gameObject.AddComponent<ImageHollowOut>();
        // Gives the mask a touch handler, so HostInput.Click has something on the mask to hit.
        TouchEventTrigger.Get(mask, false);
        image.FnSetHollowOut(hole, true);
        // The hole rect is sent to the shader as (-50, -50, 50, 50), its corners relative to the
        // mask.
        Assert.Equal(new Vector4(-50, -50, 50, 50).ToString(), image.material.GetVector("_RectHollowOut").ToString());
        // While the hole lies over the mask's middle, the click goes through and nothing on the
        // mask takes it.
        Assert.False(HostInput.Click(mask.gameObject));
        hole.anchoredPosition = new Vector2(200, 0);
        // The hole was moved 200 to the right and must be passed again; only then does the
        // material move it, and the mask takes the click.
        image.FnSetHollowOut(hole, true);
        Assert.True(HostInput.Click(mask.gameObject));
    }

    // Job 26: XCountDownText ticks mm:ss, ignores outside text, calls back at 00:00.
    [Fact]
    public void CountDownTicksToZero()
    {
        Reset();
        XCountDownText count = UI("Count").gameObject.AddComponent<XCountDownText>();
        int ended = 0;
        count.StartCountDown(61, () => ended++);
        // 61 seconds shows as minutes and seconds, "01:01".
        Assert.Equal("01:01", count.text);
        Engine.Run(2.1f);
        // Text written from outside is replaced on read: two seconds in, it still reads "00:59".
        count.text = "hello";
        Assert.Equal("00:59", count.text);
        Engine.Run(60f);
        Assert.Equal("00:00", count.text);
        // Exactly one end callback after running well past zero, so reaching 00:00 does not fire
        // it again each frame.
        Assert.Equal(1, ended);
    }

    // Job 26: XPageScrollRect turns on a long drag, not a slow short one, and by TuningPage; a given distance turns on a short one.
    [Fact]
    public void PageScrollTurnsPages()
    {
        Reset();
        RectTransform view = UI("View", UIManager.Instance.RootCanvas.transform);
        XPageScrollRect scroll = view.gameObject.AddComponent<XPageScrollRect>();
        scroll.content = UI("Content", view);
        string pages = "";
        scroll.OnPageChange = page => pages += page;
        // Pages are 750 wide and there are 3 of them, so page p sits at content x = -750·p.
        scroll.SetTurningPage(750, 0.3f, 3);
        HostInput.Drag(view.gameObject, new Vector2(-300, 0), 100);
        Engine.Run(0.5f);
        HostInput.Drag(view.gameObject, new Vector2(-100, 0), 60);
        scroll.TuningPage(false);
        Engine.Run(0.5f);
        Assert.Equal("0112", pages);
        // -1500 is two page widths, so the content ended on the third page.
        Assert.Equal(new Vector2(-1500, 0), scroll.content.anchoredPosition);
        // The two added arguments set a turning distance of 50. The 100-unit drag to the right
        // then turns back one page, to -750, though the drag is short.
        scroll.SetTurningPage(750, 0.3f, 3, 50, 2);
        HostInput.Drag(view.gameObject, new Vector2(100, 0), 60);
        Engine.Run(0.5f);
        Assert.Equal(new Vector2(-750, 0), scroll.content.anchoredPosition);
    }

    // Job 26: UICharArtFontBind lays out the lower-cased letters centred in a row.
    [Fact]
    public void ArtFontLaysOutTheReading()
    {
        Reset();
        GameObject art = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("ArtFont"));
        // The reading is passed in upper case with a tone mark, and only the letters' case
        // changes.
        art.GetComponent<UICharArtFontBind>().FnShowArtFont("JIǍ");
        List<Text> letters = art.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeSelf).ToList();
        Assert.Equal("jiǎ", string.Concat(letters.Select(t => t.text)));
        // Only active Text children are counted. The three letters sit 24 apart, with the middle
        // one at -20.
        Assert.Equal(new[] { -44f, -20f, 4f }, letters.Select(t => t.rectTransform.anchoredPosition.x));
    }

    // Job 26: Obstacle08 closes and opens, unscaled; its collider is on while over 10% open.
    [Fact]
    public void Obstacle08OpensAndCloses()
    {
        Reset();
        Transform icon = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Obstacle08")).transform.Find("Icon");
        BoxCollider2D box = icon.GetComponent<BoxCollider2D>();
        // With time scale 0 the icon still moves, so the obstacle runs on unscaled time.
        Time.timeScale = 0;
        Engine.Run(0.5f);
        // Half a second in, the icon is half open and its collider is on.
        Assert.True(Math.Abs(icon.localScale.y - 0.5f) < 0.02f && box.enabled);
        Engine.Run(0.45f);
        // At 0.95 s it is under 10% open and the collider is off; by 1.25 s it is over 20% open
        // and the collider is on again.
        Assert.True(icon.localScale.y < 0.1f && !box.enabled);
        Engine.Run(0.3f);
        Assert.True(icon.localScale.y > 0.2f && box.enabled);
    }

    // Job 26: PolyBarrierController moves between anchors and swings between angles.
    [Fact]
    public void BarrierMovesAndSwings()
    {
        Reset();
        RectTransform bar = UI("Bar");
        PolyBarrierController barrier = bar.gameObject.AddComponent<PolyBarrierController>();
        // Moving at 100 units per second from x 0 to x 100 puts the bar at 50 after 0.5 s. After
        // 1.5 s it is back at 50, coming back from 100.
        barrier.FnSetMove(Vector2.zero, new Vector2(100, 0), 100);
        barrier.FnSetRotation(new Vector2(0, 0.5f), 30, -30, 60);
        Time.timeScale = 0;
        Engine.Run(0.5f);
        Assert.Equal(50f, bar.anchoredPosition.x, 0.5f);
        Assert.Equal(30f, bar.localEulerAngles.z, 0.5f);
        Engine.Run(1f);
        Assert.Equal(50f, bar.anchoredPosition.x, 0.5f);
        // localEulerAngles reports the -30° end of the swing as 330.
        Assert.Equal(330f, bar.localEulerAngles.z, 0.5f);
        Engine.Run(1f);
        Assert.Equal(30f, bar.localEulerAngles.z, 1.5f);
    }
}
