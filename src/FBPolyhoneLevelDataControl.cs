using System;
using System.Collections.Generic;
using UnityEngine;
using LORSAFEN.Extension;

/// <summary>
/// What a row of the level table puts on the board.
/// </summary>
public enum PolyPropType
{
    Same,
    Different,
    CueBall,
    Barrier
}

/// <summary>
/// One row of the level table (Data_FBPolyhoneLevel).
/// </summary>
public class FBPolyhoneLevelData
{
    public int level;
    public PolyPropType propType;
    public Vector2 anchroPos;
    public float localEularAngleZ;
    /// <summary>
    /// A ball's word; for the cue ball "word with [char]|reading"; for a barrier
    /// "prefab|x,y,x2,y2,speed|pivotX,pivotY,maxAngle,minAngle,speed|scaleX,scaleY".
    /// </summary>
    public string text;

    /// <summary>
    /// Fills the fields from line by the column names in flags; unknown columns and missing cells
    /// are left out.
    /// </summary>
    public void ParseData(string[] flags, string[] line)
    {
        float x = 0;
        float y = 0;
        for (int i = 0; i < flags.Length && i < line.Length; i++)
        {
            switch (flags[i].Trim())
            {
                case "int_level":
                    level = line[i].TryToIntOrZero();
                    break;
                case "str_propType":
                    propType = (PolyPropType)Enum.Parse(typeof(PolyPropType), line[i].Trim());
                    break;
                case "flt_x":
                    x = line[i].TryToFloatOrZero();
                    break;
                case "flt_y":
                    y = line[i].TryToFloatOrZero();
                    break;
                case "flt_angleZ":
                    localEularAngleZ = line[i].TryToFloatOrZero();
                    break;
                case "str_text":
                    text = line[i];
                    break;
            }
        }
        anchroPos = new Vector2(x, y);
    }
}

/// <summary>
/// The level table: the balls, cue ball and barriers of each level, in table order.
/// </summary>
[BindType(typeof(FBPolyhoneLevelDataControl))]
public class FBPolyhoneLevelDataControl : DataControlBase
{
    private Dictionary<int, List<FBPolyhoneLevelData>> dic_AllLevelData;

    public override void InitTxtData()
    {
        var allStr = MyTools.LoadTxt("FBPolyhoneLevel");
        string[] strFlags = allStr[0];
        dic_AllLevelData = new Dictionary<int, List<FBPolyhoneLevelData>>();

        for (int i = 2; i < allStr.Length; i++)//第一行表头 第二行描述
        {
            FBPolyhoneLevelData data = new FBPolyhoneLevelData();
            data.ParseData(strFlags, allStr[i]);
            List<FBPolyhoneLevelData> list;
            if (!dic_AllLevelData.TryGetValue(data.level, out list))
            {
                list = new List<FBPolyhoneLevelData>();
                dic_AllLevelData.Add(data.level, list);
            }
            list.Add(data);
        }
    }

    /// <summary>
    /// How many levels the table holds.
    /// </summary>
    public int FnGetLevelCountConfig()
    {
        return dic_AllLevelData.Count;
    }

    /// <summary>
    /// The rows of a level, in table order; an unknown level gives an empty list.
    /// </summary>
    public List<FBPolyhoneLevelData> FnGetConfigByLevelId(int levelId)
    {
        List<FBPolyhoneLevelData> list;
        if (dic_AllLevelData.TryGetValue(levelId, out list))
        {
            return list;
        }

        MyDebug.LogError("关卡配置不存在：" + levelId);
        return new List<FBPolyhoneLevelData>();
    }
}
