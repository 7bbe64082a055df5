/*
 * Got fills the shared static serverVersionDll by calling SerializeHelper.LoadJson on a fixed
 * server address.
 */
using UnityEngine;
namespace QFramework.PerimeterGame
{
    public static class ServerVersionDll
    {
        public static VersionDll serverVersionDll;
        //得到服务器版本信息
        public static void Got()
        {
            serverVersionDll = SerializeHelper.LoadJson<VersionDll>("http://192.168.0.196/");
        }
    }
}
