/*
 * Loads the "Global" text table into a dictionary of GlobalData keyed by each row's key. It serves
 * lookups by id as a whole row, as the raw string value, or as a float list parsed by splitting
 * the value on '|' and then on a given character. InitTxtData must run before any lookup, because
 * the dictionary is created there.
 */
using System.Collections.Generic;
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using LORSAFEN.Extension;

[BindType(typeof(GlobalDataControl))]
public class GlobalDataControl : DataControlBase
{
    private Dictionary<int, GlobalData> dic_AllGlobalData;

    public override void InitTxtData()
    {
        // Row 0 holds the column flags passed to every row's parser, and the loop starts at row 2,
        // skipping the header and description rows.
        var allStr = MyTools.LoadTxt("Global");
        string[] strFlags = allStr[0];
        //初始化字典
        dic_AllGlobalData = new Dictionary<int, GlobalData>();
        dic_AllGlobalData.Clear();

        for (int i = 2; i < allStr.Length; i++)//第一行1表头 第二行描述
        {
            var strLine = allStr[i];
            GlobalData data = new GlobalData();
            data.ParseData(strFlags, strLine);
            // Dictionary.Add throws if two rows produce the same key.
            dic_AllGlobalData.Add(data.GetKey(), data);
        }
    }

    public GlobalData FnGetDataById(int id)
    {
        // Returns null for an unknown id, and GetValueById passes that null on.
        if (dic_AllGlobalData.TryGetValue(id, out var tempData))
        {
            return tempData;
        }

        return null;
    }

    /// <summary>
    /// 获取Txt文件配置全局变量表格中，目标项中的字符串
    /// </summary>
    /// <param name="id">全局变量数据的id</param>
    /// <returns></returns>
    public string GetValueById(int id)
    {
        var strGlobla = FnGetDataById(id);
        if (strGlobla != null)
            return strGlobla.Str_value;

        return null;
    }

    ///！！！注意读取的数据要保证int_id、float、分割要求正确，如等级经验（20,3|50,4）,总得到2个|后的数据,|隔开获取不同的数据，,是分割符,10是经验id，不上传经验表内容要报错！
    ///<param name="id">全局数据的配置ID</param>
    ///<param name="index">分割之后第几组索引数据《0为初始索引》</param>
    ///<param name="splitChar">分割的符号</param>
    ///<param name="outData">返回的分割后数据存储</param>
    ///<param name="count">分割后矩阵队列的长度，非必填，如果不填不检查，如果检查不到就返回error和数据返回</param>
    public bool GetFloatValueBySplit(int id, int index, char splitChar, List<float> outData, int count = 0)
    {
        // Example: the value "20,3|50,4" with index 1 and splitChar ',' gives the group "50,4",
        // which becomes [50, 4].
        var tempStr = GetValueById(id)?.Split('|');//获取数据
        if (tempStr != null && index < tempStr.Length)//获取第N位的数组
        {
            var tempArr = tempStr[index].Split(splitChar);//利用,符号分割数据,生成新索引
            // A count of 0 skips the length check; otherwise the group must split into exactly
            // count parts, so count 2 accepts "50,4".
            if (tempArr.Length == count || count == 0)//如果字符串长度不等于计算出来的长度,则代表有错误
            {
                //实际分割的原始数据
                for (int i = 0; i < tempArr.Length; i++)
                {
                    outData.Add(tempArr[i].TryToFloatOrZero());
                }

                return true;
            }
        }

        // Reached for an unknown id, an index past the last group, or a length mismatch; outData
        // is left unchanged in all three cases.
        MyDebug.LogError($"读取的数据索引不存在，请检查！id = {id}数组索引index = {index}");
        return false;
    }
}
