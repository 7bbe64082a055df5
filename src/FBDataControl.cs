using System.Collections.Generic;
using LORSAFEN.Extension;

/// <summary>
/// One row of the level sound table (Data_FB).
/// </summary>
public class FBData
{
    public int Int_id;
    /// <summary>
    /// Name of the audio clip that says the level's reading.
    /// </summary>
    public string CorrectPronunciation;

    /// <summary>
    /// Fills the fields from line by the column names in flags; unknown columns and missing cells
    /// are left out.
    /// </summary>
    public void ParseData(string[] flags, string[] line)
    {
        for (int i = 0; i < flags.Length && i < line.Length; i++)
        {
            switch (flags[i].Trim())
            {
                case "int_id":
                    Int_id = line[i].TryToIntOrZero();
                    break;
                case "str_CorrectPronunciation":
                    CorrectPronunciation = line[i].Trim();
                    break;
            }
        }
    }
}

/// <summary>
/// The level sound table, by level id.
/// </summary>
[BindType(typeof(FBDataControl))]
public class FBDataControl : DataControlBase
{
    private Dictionary<int, FBData> dic_AllFBData;

    public override void InitTxtData()
    {
        var allStr = MyTools.LoadTxt("FB");
        string[] strFlags = allStr[0];
        dic_AllFBData = new Dictionary<int, FBData>();

        for (int i = 2; i < allStr.Length; i++)//第一行表头 第二行描述
        {
            FBData data = new FBData();
            data.ParseData(strFlags, allStr[i]);
            dic_AllFBData[data.Int_id] = data;
        }
    }

    /// <summary>
    /// Null for an unknown level.
    /// </summary>
    public FBData FnGetDataById(int id)
    {
        FBData data;
        if (dic_AllFBData.TryGetValue(id, out data))
        {
            return data;
        }
        return null;
    }
}
