// Job 18 and the rules of the game's data classes.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LORSAFEN.Extension;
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
        File.WriteAllText(probe, "a;b\r\n\r\n;note\r\n1;2\n;\n3;4;5\n");
        try
        {
            Assert.Equal(new[] { new[] { "a", "b" }, new[] { "1", "2" }, new[] { "3", "4", "5" } }, MyTools.LoadTxt("T5Probe"));
            Assert.Equal(File.ReadAllText(probe), MyTools.LoadTxtInResourcesToString("T5Probe"));
        }
        finally
        {
            File.Delete(probe);
        }
        Directory.CreateDirectory(Util.DataPath + "Data");
        File.WriteAllText(Util.DataPath + "Data/Data_Lv.txt", "Lv = {\n[1] = {id=1;name=\"假\";};\n-- x\n[2] = {id=2;name=\"长\";};\n}\n");
        Assert.Equal(new[] { new[] { "id", "name" }, new[] { "1", "假" }, new[] { "2", "长" } }, MyTools.LoadTxtInPath("Lv"));
        Assert.Null(MyTools.LoadTxtInPath("None"));
    }

    // DataControlMgr: one control a type, loaded at the first request; Global, level and FB look-ups.
    [Fact]
    public void DataControlsAndLookups()
    {
        Engine.Reset(Game.NewFolder());
        DataControlMgr mgr = new DataControlMgr();
        GlobalDataControl global = mgr.FnGetDataControl<GlobalDataControl>();
        Assert.Equal("30", global.GetValueById(1001));
        mgr.FnReloadDataControl(typeof(GlobalDataControl));
        Assert.Same(global, mgr.FnGetDataControl(typeof(GlobalDataControl)));
        Assert.Null(mgr.FnGetDataControl<DataControlBase>());
        Assert.Null(global.GetValueById(999));
        List<float> got = new List<float>();
        Assert.True(global.GetFloatValueBySplit(1016, 1, '_', got, 3));
        Assert.False(global.GetFloatValueBySplit(1016, 3, '_', got));
        Assert.False(global.GetFloatValueBySplit(1016, 0, '_', got, 2));
        Assert.Equal(new[] { 6f, 10f, 7f }, got);

        FBPolyhoneLevelDataControl levels = mgr.FnGetDataControl<FBPolyhoneLevelDataControl>();
        Assert.Equal(MyTools.LoadTxt("FBPolyhoneLevel").Skip(2).Select(r => r[0]).Distinct().Count(), levels.FnGetLevelCountConfig());
        List<FBPolyhoneLevelData> one = levels.FnGetConfigByLevelId(1);
        Assert.Equal(new[] { PolyPropType.CueBall, PolyPropType.Same, PolyPropType.Different }, one.Take(3).Select(r => r.propType));
        Assert.True(one[0].text == "[假]如|jiǎ" && one[0].anchroPos == new Vector2(0f, -300f));
        Assert.Empty(levels.FnGetConfigByLevelId(999));
        FBDataControl fb = mgr.FnGetDataControl<FBDataControl>();
        Assert.True(fb.FnGetDataById(1).CorrectPronunciation == "Audio_jia3" && fb.FnGetDataById(999) == null);
    }

    // Rows are parsed by column name: any order, unknown columns and missing cells left out.
    [Fact]
    public void RowsParseByColumnName()
    {
        GlobalData g = new GlobalData();
        g.ParseData(new[] { "str_value", "other", " int_id ", "str_des" }, new[] { "7", "x", "1001" });
        Assert.True(g.Int_id == 1001 && g.Str_value == "7" && g.Str_des == null);
        FBPolyhoneLevelData row = new FBPolyhoneLevelData();
        row.ParseData(new[] { "str_text", "flt_y", "str_propType", "int_level", "flt_x" }, new[] { "Obstacle01|1,2", "-300.5", " Barrier ", "4" });
        Assert.True(row.level == 4 && row.propType == PolyPropType.Barrier && row.text == "Obstacle01|1,2");
        Assert.Equal(new Vector2(0f, -300.5f), row.anchroPos);
    }

    // LORSAFEN.Extension: TryToIntOrZero / TryToFloatOrZero give 0 for null, blank and bad text.
    [Theory]
    [InlineData(null, 0, 0f)]
    [InlineData(" ", 0, 0f)]
    [InlineData(" 12 ", 12, 12f)]
    [InlineData("1.5", 0, 1.5f)]
    [InlineData("1,5", 0, 0f)]
    [InlineData("99999999999", 0, 99999999999f)]
    public void NumbersOrZero(string text, int asInt, float asFloat)
    {
        Assert.Equal(asInt, text.TryToIntOrZero());
        Assert.Equal(asFloat, text.TryToFloatOrZero());
    }

    // LORSAFEN.Extension: IsNullOrInactive when missing, destroyed or inactive; ForEach with index, over a dictionary.
    [Fact]
    public void ActiveCheckAndForEach()
    {
        Engine.Reset(Game.NewFolder());
        GameObject parent = new GameObject("P");
        Atlas child = new GameObject("C").AddComponent<Atlas>();
        child.transform.SetParent(parent.transform);
        Assert.False(child.IsNullOrInactive());
        parent.SetActive(false);
        Assert.True(child.IsNullOrInactive());
        parent.SetActive(true);
        GameObject.Destroy(child.gameObject);
        Engine.Frame();
        Assert.True(child.IsNullOrInactive() && ((Atlas)null).IsNullOrInactive());

        List<string> seen = new List<string>();
        new List<string> { "a", "b" }.ForEach((i, s) => seen.Add(i + s));
        new Dictionary<string, int> { { "x", 1 } }.ForEach((k, v) => seen.Add(k + v));
        Assert.Equal(new[] { "0a", "1b", "x1" }, seen);
    }
}
