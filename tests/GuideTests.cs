// Job 17: the guided first level.
using System.Linq;
using QFramework.Example;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Walks through the guided first level from the level select to the end panel, using real clicks
/// and drags. Each mask click moves the guide text on one step.
/// </summary>
public class GuideTests
{
    // Job 17: the 8 steps and their texts, the bounce in step 2, the eat in step 5, then 3 stars, crown and FinishFirstPass.
    [Fact]
    public void GuideRunsItsEightSteps()
    {
        Game.Start();
        Game.ToLevelSelect();
        Game.Click(Game.Page1 + "Level1");
        PolyphoneGuideGameUI guide = Game.Panel<PolyphoneGuideGameUI>();
        Text text = guide.Txt_Content;
        Assert.Equal("按住蓝色的球，向下拉动，\n对准这个红色的球，松手发射", text.text);

        // A downward drag on the drag area shoots the cue ball. The hint box stays hidden while
        // the balls move, and the next text only comes 2 s later.
        Assert.True(HostInput.Drag(guide.Img_DragArea.gameObject, new Vector2(0, -100)));
        Assert.False(guide.Tr_Content.gameObject.activeSelf);
        Engine.Run(2f);
        Assert.Equal("被弹开了，认真看看，这个“放假”\n的“假”读“jià”呀！", text.text);
        Assert.True(guide.Tr_Rigidbody_RedBall.gameObject.activeSelf && PlayTests.Played("Audio_CollisionBall"));
        Assert.False(guide.Btn_Mask.gameObject.activeSelf);

        Game.Click("Common/PolyphoneGuideGameUI/Btn_ClickMask");
        Assert.Equal("换个角度，对准另一个红色的球，\n拖动力度越大，弹的会越远！", text.text);
        // The second shot goes up and to the left, toward the other red ball, which is eaten.
        Assert.True(HostInput.Drag(guide.Img_DragArea.gameObject, new Vector2(-100, 100)));
        Assert.False(guide.Tr_Content.gameObject.activeSelf);
        Engine.Run(2f);
        Assert.Equal("嘭，红色球被吃掉了，果然“假设”\n的“假”读“jiǎ”!", text.text);
        Assert.False(guide.Tr_Rigidbody_RedBall2.gameObject.activeSelf);
        Assert.True(PlayTests.Played("Audio_Eat") && PlayTests.Played("Audio_jia3"));
        Transform art = guide.transform.Find("ArtFont(Clone)");
        Assert.True(art.gameObject.activeSelf);
        // The art font shown by the guide holds the lower-case reading with its tone mark, as in
        // ArtFontLaysOutTheReading.
        Assert.Equal("jiǎ", string.Concat(art.GetComponentsInChildren<Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text)));

        Game.Click("Common/PolyphoneGuideGameUI/Btn_ClickMask");
        Assert.Equal("注意，在倒计时结束前吃掉所有读音\n相同的球，并且最后评分达到三颗星\n的话，就会获得皇冠荣誉！", text.text);
        Assert.True(guide.Tr_Finger.gameObject.activeSelf);
        Game.Click("Common/PolyphoneGuideGameUI/Btn_ClickMask");
        Assert.Equal("做的不错，接下来的游戏靠你自己啦，\n记住一个字可能不止一个发音哦！", text.text);
        Game.Click("Common/PolyphoneGuideGameUI/Btn_ClickMask");

        PolyEndScoreItem score = Game.Panel<PolyphoneEndUI>().PolyEndScoreItem;
        // All three star images share the lit sprite, so the guided level always ends with three
        // stars and the crown.
        Assert.True(new[] { score.Img_Score1, score.Img_Score2, score.Img_Score3 }.All(i => i.sprite == score.Img_LightScore.sprite));
        Assert.True(score.Rt_Crown.gameObject.activeSelf);
        Assert.Contains("Event FinishFirstPass", Umeng.Analytics.Calls);
    }
}
