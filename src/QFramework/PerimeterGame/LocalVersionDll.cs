/*
 * Got loads the bundled StreamingAssets hotfix.json into the shared static localVersionDll, which
 * stays null until Got runs.
 */
using UnityEngine;
namespace QFramework.PerimeterGame
{
    public static class LocalVersionDll
    {
        public static VersionDll localVersionDll;
        //得到本地版本信息
        public static void Got()
        {
            localVersionDll = SerializeHelper.LoadJson<VersionDll>(Application.streamingAssetsPath.CombinePath("AssetBundles/Android/hotfix.json"));
        }
    }
}
