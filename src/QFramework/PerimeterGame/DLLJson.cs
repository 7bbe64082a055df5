/*
 * Data holder for a hotfix version, hotfix file location and ad type.
 */
using UnityEngine;

namespace QFramework.PerimeterGame
{
    public class DLLJson
    {
        // hotfix的版本号
        public float ver { get; set; }
        // 热更文件目录
        public string http { get; set; }
        //广告类型
        public string ad { get; set; }
    }
}
