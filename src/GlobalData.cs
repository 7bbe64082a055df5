using LORSAFEN.Extension;

/// <summary>
/// One row of the global table (Data_Global): an id and its value as text.
/// </summary>
public class GlobalData
{
    public int Int_id;
    public string Str_value;
    public string Str_des;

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
                case "str_value":
                    Str_value = line[i];
                    break;
                case "str_des":
                    Str_des = line[i];
                    break;
            }
        }
    }

    public int GetKey()
    {
        return Int_id;
    }
}
