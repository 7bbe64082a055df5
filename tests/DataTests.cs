// Job 18 and the rules of the game's data classes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class DataTests
{
    // Job 18: LoadTxt skips blank and ';' lines; LoadTxtInResourcesToString; LoadTxtInPath's {...}; format.
    [Fact]
    public void LoadsTextTables()
    {
        Engine.Reset(Game.NewFolder());
        string probe = Path.Combine(Application.dataPath, "Resources", "Data_T5Probe.txt");
        // The text mixes \r\n and \n endings. Blank lines, ";note" and a lone ";" must all be
        // dropped, leaving the rows a;b, 1;2 and 3;4;5, split on ';'.
        File.WriteAllText(probe, "a;b\r\n\r\n;note\r\n1;2\n;\n3;4;5\n");
        try
        {
            Assert.Equal(new[] { new[] { "a", "b" }, new[] { "1", "2" }, new[] { "3", "4", "5" } }, MyTools.LoadTxt("T5Probe"));
            // The string loader must return the file's text unchanged, \r\n included.
            Assert.Equal(File.ReadAllText(probe), MyTools.LoadTxtInResourcesToString("T5Probe"));
        }
        finally
        {
            // The probe is written under the shared Resources folder rather than the test's new
            // folder, so it is deleted even when an assertion fails.
            File.Delete(probe);
        }
        Directory.CreateDirectory(Util.DataPath + "Data");
        // A braced table: a "Lv = {" opening line, one "[n] = {key=value;...};" line per row, a
        // "--" line and a closing brace. The expected result is a key row (id, name), then one row
        // of values per entry with the quotes removed, and the "--" line dropped.
        File.WriteAllText(Util.DataPath + "Data/Data_Lv.txt", "Lv = {\n[1] = {id=1;name=\"假\";};\n-- x\n[2] = {id=2;name=\"长\";};\n}\n");
        Assert.Equal(new[] { new[] { "id", "name" }, new[] { "1", "假" }, new[] { "2", "长" } }, MyTools.LoadTxtInPath("Lv"));
        // A name with no file must give null from each of the three loaders.
        Assert.Null(MyTools.LoadTxtInPath("None"));
        Assert.True(MyTools.LoadTxt("None") == null && MyTools.LoadTxtInResourcesToString("None") == null);
    }

    // Job 18: DataControlMgr loads a control at the first request; Global, level and FB look-ups.
    [Fact]
    public void DataControlsAndLookups()
    {
        Engine.Reset(Game.NewFolder());
        DataControlMgr mgr = new DataControlMgr();
        GlobalDataControl global = mgr.FnGetDataControl<GlobalDataControl>();
        Assert.Equal("30", global.GetValueById(1001));
        Assert.Null(global.GetValueById(999));
        List<float> got = new List<float>();
        Assert.True(global.GetFloatValueBySplit(1016, 1, '_', got, 3));
        Assert.False(global.GetFloatValueBySplit(1016, 3, '_', got));
        Assert.False(global.GetFloatValueBySplit(1016, 0, '_', got, 2));
        // Across the three calls, one true and two false, got ends up as exactly 6, 10, 7.
        Assert.Equal(new[] { 6f, 10f, 7f }, got);

        FBPolyhoneLevelDataControl levels = mgr.FnGetDataControl<FBPolyhoneLevelDataControl>();
        // The level count must equal the number of distinct first-column values after the table's
        // first two rows.
        Assert.Equal(MyTools.LoadTxt("FBPolyhoneLevel").Skip(2).Select(r => r[0]).Distinct().Count(), levels.FnGetLevelCountConfig());
        List<FBPolyhoneLevelData> one = levels.FnGetConfigByLevelId(1);
        Assert.Equal(new[] { PolyPropType.CueBall, PolyPropType.Same, PolyPropType.Different }, one.Take(3).Select(r => r.propType));
        Assert.True(one[0].text == "[假]如|jiǎ" && one[0].anchroPos == new Vector2(0f, -300f));
        // An unknown level gives an empty list, while FBDataControl gives null for an unknown id.
        Assert.Empty(levels.FnGetConfigByLevelId(999));
        FBDataControl fb = mgr.FnGetDataControl<FBDataControl>();
        Assert.True(fb.FnGetDataById(1).CorrectPronunciation == "Audio_jia3" && fb.FnGetDataById(999) == null);
    }
}
