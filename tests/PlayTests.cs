// Jobs 8 and 9 (play and result) and the rules they rest on, played through the level select.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using ByteDance.Union;
using QFramework;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PlayTests
{
    /// <summary>
    /// Open writes a save in which levels 1 to `passed` are cleared with `score` stars each, so the
    /// chosen level is unlocked. It writes that save between the first start and a second start on
    /// the same folder. It then clicks that level's item on the select page and returns the game
    /// panel it opens.
    /// </summary>
    static PolyphoneGameUI Open(int level, int passed = 1, int score = 1)
    {
        string folder = Game.Start();
        PlayerPrefs.SetInt("SERVER_ADPLAT", 0);
        // With passed = 2 and score = 1 the list reads
        // {"Level":1,"Score":1},{"Level":2,"Score":1}, next to a stamina of 30.
        PlayerPrefs.SetString("POLYPHONE_LEVELDATA1", "{\"residualPhysical\":30,\"PoLCacheList\":[" + string.Join(",",
            Enumerable.Range(1, passed).Select(l => "{\"Level\":" + l + ",\"Score\":" + score + "}")) + "]}");
        Game.Start(true, folder);
        Game.ToLevelSelect();
        // Levels above 12 sit on the second page item, which carries the "#1" suffix and restarts
        // its numbering: level 15 becomes "mPolyNewPageItem(Clone)#1/Level3", while level 5 stays
        // "mPolyNewPageItem(Clone)/Level5".
        Game.Click(Game.Select + "LevelScrollView/Viewport/Content/mPolyNewPageItem(Clone)" + (level > 12 ? "#1/Level" + (level - 12) : "/Level" + level));
        return Game.Panel<PolyphoneGameUI>();
    }

    internal static Transform Ball(PolyphoneGameUI ui, string word)
    {
        // Rich-text tags are stripped before comparing, so a word split by colour tags still
        // matches. The ball is the parent of the matching Text, inactive texts are searched too,
        // and First throws when no text matches.
        return ui.PolyObjItem.GetComponentsInChildren<Text>(true).First(t => Regex.Replace(t.text, "<[^>]*>", "") == word).transform.parent;
    }

    static bool Shoot(PolyphoneGameUI ui, Vector3 at, float pull, float wait = 3f)
    {
        // The drag runs opposite to the aim, like a slingshot, and `pull` is its length. The
        // return value only says whether the drag was accepted, not whether a shot was spent.
        Vector2 aim = at - ui.PolyObjItem.Rigidbody_CueBall.transform.position;
        bool dragged = HostInput.Drag(ui.PolyPlayerOperationItem.gameObject, -aim.normalized * pull);
        Engine.Run(wait);
        return dragged;
    }

    static bool Miss(PolyphoneGameUI ui)
    {
        // Aiming one unit below the cue ball drags it upward by 70. The tests below count this as
        // a spent shot that eats nothing.
        return Shoot(ui, ui.PolyObjItem.Rigidbody_CueBall.transform.position + new Vector3(0, -1, 0), 70);
    }

    static float Turn(float from, float to)
    {
        // This gives the signed shortest turn in [-180, 180). From 350 to 10: (10 - 350 + 540) %
        // 360 - 180 = 20. From 0 to 270: 810 % 360 - 180 = -90.
        return (to - from + 540f) % 360f - 180f;
    }

    internal static bool Played(string clip)
    {
        // This checks which clip was last assigned to any effect source, not whether it is still
        // playing.
        return GameLogic.Instance.Cls_AudioManager.transform.Find("Sound_Effect").GetComponents<AudioSource>().Any(a => a.clip != null && a.clip.name == clip);
    }

    static int Stars(PolyphoneEndUI end)
    {
        PolyEndScoreItem item = end.PolyEndScoreItem;
        // A star counts as earned when its image shows the lit sprite.
        return new[] { item.Img_Score1, item.Img_Score2, item.Img_Score3 }.Count(i => i.sprite == item.Img_LightScore.sprite);
    }

    // Job 8: the drag aims (arrow Step1/2/3, dotted preview ending at the ball it hits); a long one shoots and eats a same-reading ball.
    [Fact]
    public void DragAimsShootsAndEats()
    {
        PolyphoneGameUI ui = Open(2);
        PolyPlayerOperationItem op = ui.PolyPlayerOperationItem;
        Transform cue = ui.PolyObjItem.Rigidbody_CueBall.transform, pull = ui.PolyObjItem.Tr_VirsulPull, ball = Ball(ui, "长江");
        Vector2 aim = ball.position - cue.position;
        // A drag of 45 is accepted but stays too short to shoot. The shot count keeps its 6 and
        // the cue ball does not move.
        Assert.True(Shoot(ui, ball.position, 45, 1f));
        Assert.Equal("6", op.Txt_ResidueTime.text);
        Assert.Equal(Vector2.zero, ui.PolyObjItem.Rigidbody_CueBall.velocity);

        List<string> steps = new List<string>();
        bool dotted = false;
        Action look = () =>
        {
            // An entry is recorded on every frame of the drag. Frames with the arrow hidden give
            // "", and only steps at full scale are joined.
            steps.Add(string.Concat(new[] { "Step1", "Step2", "Step3" }.Where(s => pull.gameObject.activeSelf && pull.Find(s).localScale == Vector3.one)));
            PolyphoneDottedUI dots = Game.Panel<PolyphoneDottedUI>();
            // The preview counts only if it starts at the cue ball, points within 1 degree of the
            // aim, and ends within 1 unit of the target ball.
            dotted |= dots != null && dots.Rt_PointRoot.gameObject.activeInHierarchy && dots.mData.DemonstrateObject.transform == cue && Vector2.Angle(dots.mData.Dir, aim) < 1f
                && (dots.Rt_PointRoot.GetChild(dots.Rt_PointRoot.childCount - 1).position - ball.position).magnitude < 1f;
        };
        Engine.FrameUpdated += look;
        HostInput.Drag(op.gameObject, -aim.normalized * 250);
        Engine.FrameUpdated -= look;
        // Distinct keeps first-seen order, so the arrow must reach Step1, Step2 and Step3 in turn.
        // Only one step may be at full scale on any frame, otherwise entries like "Step1Step2"
        // would appear.
        Assert.Equal(new[] { "Step1", "Step2", "Step3" }, steps.Where(s => s != "").Distinct());
        Assert.True(dotted);
        Assert.Equal("5", op.Txt_ResidueTime.text);
        // A drag while the shot is still moving is refused.
        Assert.False(HostInput.Drag(op.gameObject, aim));

        Engine.Run(3f);
        Assert.False(ball.gameObject.activeSelf);
        Assert.True(Played("Audio_CollisionBall") && Played("Audio_Eat") && Played("Audio_chang2"));
        Assert.NotNull(ui.PolyObjItem.transform.Find("BOOM(Clone)"));
        Transform art = ui.PolyObjItem.transform.Find("ArtFont(Clone)(Clone)");
        // The floating text shows the eaten word's reading, and only its active child texts are
        // joined.
        Assert.Equal("cháng", string.Concat(art.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text)));
        // A shot to the left hits the barrier instead of a ball, and it still costs a shot.
        Assert.True(Shoot(ui, cue.position + new Vector3(-1, 0, 0), 100));
        Assert.True(Played("Audio_CollisionBarrier"));
        Assert.Equal("4", op.Txt_ResidueTime.text);
    }

    // Job 9: a win shows the stars and crown and saves a better result; Retry replays, a crownless win saves nothing; Next plays on.
    [Fact]
    public void WinShowsAndSavesTheResult()
    {
        // Level 1 is saved with 2 stars and no crown, so a 3-star crowned win counts as better and
        // is written back.
        PolyphoneGameUI ui = Open(1, 1, 2);
        Assert.True(Shoot(ui, Ball(ui, "假设").position, 150));
        PolyphoneEndUI end = Game.Panel<PolyphoneEndUI>();
        Assert.Equal(3, Stars(end));
        Assert.True(end.PolyEndScoreItem.Rt_Crown.gameObject.activeSelf && end.PolyEndScoreItem.Img_WMGG.gameObject.activeSelf);
        PolyphoneLogicData data = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
        // The totals are read from the live logic data, so the later check after the replay sees
        // the same object.
        Assert.Equal(new[] { 3, 1 }, new[] { data.TotalScore, data.TotalCrown });
        string saved = PlayerPrefs.GetString("POLYPHONE_LEVELDATA1");
        Assert.Contains("{\"Level\":1,\"Score\":3,\"HasCrown\":true}", saved);

        Game.Click("Forward/PolyphoneEndUI/Btn_Retry");
        ui = Game.Panel<PolyphoneGameUI>();
        Assert.Null(Game.Panel<PolyphoneEndUI>());
        // Retry puts the balls and the cue ball back at their starting layout and restores all 6
        // shots.
        Assert.Equal(new Vector2(0, 0), ((RectTransform)Ball(ui, "放假")).anchoredPosition);
        Assert.Equal(new Vector2(0, -300), ((RectTransform)ui.PolyObjItem.Rigidbody_CueBall.transform).anchoredPosition);
        Assert.Equal("6", ui.PolyPlayerOperationItem.Txt_ResidueTime.text);
        // A minute of play time passes before this shot, and the result below still has 3 stars.
        Engine.Run(60f);
        Assert.True(Shoot(ui, Ball(ui, "假设").position, 150));
        end = Game.Panel<PolyphoneEndUI>();
        Assert.Equal(3, Stars(end));
        Assert.False(end.PolyEndScoreItem.Rt_Crown.gameObject.activeSelf);
        // The crownless replay leaves the totals as they were.
        Assert.Equal(new[] { 3, 1 }, new[] { data.TotalScore, data.TotalCrown });

        Game.Click("Forward/PolyphoneEndUI/Btn_Next");
        Assert.Equal(2, Game.Panel<PolyphoneGameUI>().mData.CurLevelCache.Level);
    }

    // Jobs 9, 10: out of shots on ad platform 0, Revive adds 3 shots with no ad; with those used up: 0 stars, the failure tip, stamina less the cost; Exit goes to the select page.
    [Fact]
    public void OutOfShotsFails()
    {
        // Level 1 gives 6 shots, and the sixth miss brings up the revive panel.
        PolyphoneGameUI ui = Open(1);
        for (int i = 0; i < 6; i++)
        {
            Assert.True(Miss(ui));
        }
        Game.Click("Forward/PolyphoneResurrectUI/Btn_FuHuo");
        // With ad platform 0 set in Open, reviving shows no rewarded video.
        Assert.DoesNotContain(AdNative.Calls, c => c.StartsWith("RewardVideoAd.Show"));
        Assert.Equal("3", ui.PolyPlayerOperationItem.Txt_ResidueTime.text);
        for (int i = 0; i < 3; i++)
        {
            Assert.True(Miss(ui));
        }
        PolyphoneEndUI end = Game.Panel<PolyphoneEndUI>();
        Assert.Null(Game.Panel<PolyphoneResurrectUI>());
        Assert.Equal(0, Stars(end));
        Assert.True(end.PolyEndScoreItem.Tr_Failure.gameObject.activeSelf);
        Assert.Equal("放假、暑假的“假”读jià，假设、真假的“假”读jiǎ。", end.PolyEndScoreItem.Txt_TiShi.text);
        // Stamina falls from the 30 written in Open to 25, so playing this level cost 5.
        Assert.Equal(25, LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>().residualPhysical);
        Game.Click("Forward/PolyphoneEndUI/Btn_Exit");
        Assert.Null(Game.Panel<PolyphoneGameUI>());
        Assert.True(Game.Find(Game.Select).activeInHierarchy);
    }

    // Job 9: Next past the last level goes back to the select page with the tip.
    [Fact]
    public void NextAfterTheLastLevelGoesBack()
    {
        PolyphoneGameUI ui = Open(15, 14);
        // The next-level message is sent directly, because reaching level 15's win would take real
        // shots.
        ui.SendEvent(QMsgPoID.GameNextLevel);
        Engine.Run(1f);
        Assert.Null(Game.Panel<PolyphoneGameUI>());
        Assert.True(Game.Find(Game.Select).activeInHierarchy);
        Assert.Contains(Host.Show(), line => line.EndsWith("text=\"已通过所有关卡\""));
    }

    // Rule: stars by shots left (1017 "3|1": 3 left or more 3 stars, 1 or more 2, else 1).
    [Theory]
    [InlineData(2, 3)]
    [InlineData(4, 2)]
    [InlineData(5, 1)]
    public void StarsByShotsLeft(int misses, int stars)
    {
        // The winning shot is counted too. Two misses leave 6 - 2 - 1 = 3 shots, giving 3 stars.
        // Four misses leave 1, giving 2 stars. Five misses leave 0, giving 1 star.
        PolyphoneGameUI ui = Open(1);
        for (int i = 0; i < misses; i++)
        {
            Assert.True(Miss(ui));
        }
        // This shot is expected to win, so its drag result is not checked.
        Shoot(ui, Ball(ui, "假设").position, 150);
        Assert.Equal(stars, Stars(Game.Panel<PolyphoneEndUI>()));
    }

    // Rule: a ball of another reading is not eaten; the cue ball bounces off it and it is knocked away.
    [Fact]
    public void OtherReadingBounces()
    {
        PolyphoneGameUI ui = Open(2);
        Transform other = Ball(ui, "长大");
        Vector3 at = other.position;
        Assert.True(Shoot(ui, at, 150));
        // The ball of the other reading stays active but has been moved from where it was aimed
        // at.
        Assert.True(other.gameObject.activeSelf);
        Assert.NotEqual(at, other.position);
        // Balls of the same reading elsewhere are untouched as well.
        Assert.True(new[] { "长江", "很长", "长短" }.All(w => Ball(ui, w).gameObject.activeSelf));
        Assert.True(Played("Audio_CollisionBall") && !Played("Audio_Eat"));
        Assert.Equal("5", ui.PolyPlayerOperationItem.Txt_ResidueTime.text);
    }

    // Rules: shots per level by the 1016 ranges; a barrier row places, scales, moves and turns its wall.
    [Theory]
    [InlineData(5, "6", 0f, 0f, 0f, 1f)]
    [InlineData(8, "7", 0f, 0f, 30f, 0.6f)]
    [InlineData(15, "8", 120f, -90f, 0f, 1f)]
    public void LevelRowsSetShotsAndBarriers(int level, string shots, float moved, float turned, float angle, float scaleX)
    {
        // The wall's place and angle are captured before any play time passes, so the checks below
        // measure one second of its movement.
        PolyphoneGameUI ui = Open(level, level - 1);
        RectTransform wall = (RectTransform)ui.PolyObjItem.transform.Find("Obstacle01(Clone)");
        Vector2 from = wall.anchoredPosition;
        float z = wall.localEulerAngles.z;
        Engine.Run(1f);
        Assert.Equal(shots, ui.PolyPlayerOperationItem.Txt_ResidueTime.text);
        // Precision 0 compares whole units, so level 15's wall moves about 120 and turns about -90
        // in that second.
        Assert.Equal(moved, (wall.anchoredPosition - from).magnitude, 0);
        Assert.Equal(turned, Turn(z, wall.localEulerAngles.z), 0);
        Assert.Equal(scaleX, wall.localScale.x, 3);
        // The starting angle is checked only when the wall does not turn; level 8 starts at 30
        // degrees with its width scaled to 0.6.
        if (turned == 0f)
        {
            Assert.Equal(angle, Turn(0f, z), 3);
        }
    }
}
