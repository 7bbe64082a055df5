/*
 * Finds the local and server hotfix versions, downloads newer hotfix files, and stores the ad and
 * banner settings the server sends. VersionCheck chains LocalVersionGetter and ServerVersionGetter
 * through callbacks, then compares the two version strings, and UpdateRes runs DoDownload as a
 * UniRx coroutine. The local version is read from hotfix.json in persistent storage. While DLLs
 * still load from StreamingAssets, that file is first copied there from StreamingAssets. Download
 * progress and saved settings go through the shared Const and PolyphoneLogicData state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using LitJson;
namespace QFramework.PerimeterGame
{
    public class VersionCheckStartegy : IVersionCheckStartegy
    {
        private PolyphoneLogicData mPolyData;
        public string ServerHotPath { get; set; }

        /// <summary>
        /// Fixed endpoint that FnPostHttpGetJson posts to.
        /// </summary>
        public string PostUrl
        {
            //获取正式服服务器地址
            get { return "http://version.example:8991/info"; }
        }

        public PolyphoneLogicData PolyData
        {
            get
            {
                // Looked up on first use and then cached.
                if (mPolyData == null)
                {
                    mPolyData = LogicDataMgr.Instance.GetLogicData<PolyphoneLogicData>();
                }
                return mPolyData;
            }
        }

        //获取本地的VersionDll数据信息
        public void LocalVersionGetter(Action<VersionDll> onLocalVersionGetted)
        {
            string localJsonFile = "";
            VersionDll localVersion = new VersionDll();
            // From StreamingAssets, the config bin and hotfix.json are copied into persistent
            // storage first, so both branches end up reading the same persistent hotfix.json.
            if(ILKit.LoadDLLFromStreammingAssetsPath) //StreamingAssets下
            {
                FnBinCheck(() =>
                {
                    MyTools.FnOnGetFileToOther(Application.streamingAssetsPath.CombinePath("AssetBundles/Android"), Application.persistentDataPath.CombinePath("AssetBundles/Android"), "hotfix.json", () => {
                        localJsonFile = Application.persistentDataPath.CombinePath("AssetBundles/Android/hotfix.json");
                        localVersion = SerializeHelper.LoadJson<VersionDll>(localJsonFile);
                        onLocalVersionGetted(localVersion);
                        Debug.Log("执行拷贝后获取的本地版本" + localVersion.ver);
                        // FnResInit runs after the callback in both branches, so
                        // onLocalVersionGetted receives the version before resources are
                        // initialised.
                        GameLogic.Instance.FnResInit();
                    });
                });
            }
            else //persistent下
            {
                localJsonFile = Application.persistentDataPath.CombinePath("AssetBundles/Android/hotfix.json");
                localVersion = SerializeHelper.LoadJson<VersionDll>(localJsonFile);
                onLocalVersionGetted(localVersion);
                Debug.Log("本地版本" + localVersion.ver);
                GameLogic.Instance.FnResInit();
            }
        }

        //获取已热更的VersionDll数据信息
        public void ServerVersionGetter(Action<VersionDll> onServerVersionGetted)
        {
            // Subscribe starts the coroutine, and the result arrives only through the callback.
            Observable.FromCoroutine(() => FnPostHttpGetJson(onServerVersionGetted)).Subscribe();
        }

        public IEnumerator FnPostHttpGetJson(Action<VersionDll> onPostVersionGetted)
        {
            WWWForm wWWForm = new WWWForm();
            // The server identifies the game by these two form fields taken from the platform
            // settings.
            wWWForm.AddField("platform", GameLogic.Instance.Cls_PlatformSetting.Int_PostPlatformId);
            wWWForm.AddField("gameId", GameLogic.Instance.Cls_PlatformSetting.Int_PostGameId);

            var request = UnityWebRequest.Post(PostUrl, wWWForm);
            yield return request.SendWebRequest();

            // On a request failure the callback still fires, with a version built from the stored
            // Str_Version and no verInfo or links, so VersionCheck still continues.
            if (request.isHttpError || request.isNetworkError)
            {
                VersionDll version = new VersionDll();
                version.ver = PolyData.Str_Version;
                onPostVersionGetted(version);
                MyDebug.Log("Web Error post :" + request.error);
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(request.downloadHandler.text);
                // The response must be JSON with a code field. Code 1 means success, and its data
                // object is then parsed as a VersionDll.
                if (int.Parse(jsonData["code"].ToString()) == 1)
                {
                    VersionDll version = SerializeHelper.FromJson<VersionDll>(jsonData["data"].ToJson());                       
                    Debug.Log("请求到的服务器版本号:" + version.ver);
                    onPostVersionGetted(version);

                    // Settings are saved only after the callback has run, so the callback sees the
                    // ad and banner values from before this response.
                    FnSavePostInfo(version);
                }
                else
                {
                    MyDebug.LogError("Error post Code:" + jsonData["code"].ToString());
                    VersionDll version = new VersionDll();
                    version.ver = PolyData.Str_Version;
                    onPostVersionGetted(version);
                }
            }
            request.Dispose();
        }

        //判断StreamingAssets下的bin文件是否是最新的
        public void FnBinCheck(Action done = null)
        {

            // Copies asset_bindle_config.bin from StreamingAssets only when persistent storage
            // lacks it. In that case done is handed to the copy helper, and otherwise it is called
            // directly.
            string filepath = Application.persistentDataPath.CombinePath("AssetBundles/Android/asset_bindle_config.bin");
            string applicationPath = Util.AppContentPath().CombinePath("AssetBundles/Android/asset_bindle_config.bin");
            if (!File.Exists(filepath))
            {
                if (Path.Combine(applicationPath) != null)
                {
                    MyTools.FnOnGetFileToOther(Application.streamingAssetsPath.CombinePath("AssetBundles/Android"), Application.persistentDataPath.CombinePath("AssetBundles/Android"), "asset_bindle_config.bin", done);
                }
                else
                { 
                    Debug.LogError(applicationPath + "  IS NULL!!!");
                }
                return;
            }         
            if (done != null) done();
        }
                   
        //更新资源
        public void UpdateRes(VersionDll dll, Action done)
        {
            // done runs when the download coroutine finishes, whether or not every file succeeded.
            Observable.FromCoroutine(() => DoDownload(dll)).Subscribe((_) => done());
        }

        //下载资源
        IEnumerator DoDownload(VersionDll version)
        {
            // Shared progress value, reset to 0 here and forced to 1 at the end.
            Const.flt_Progress = 0f;
            // A float, so the division below is not integer division: with 3 files, 2 successes
            // give 2/3, about 0.67.
            float downindex = 0;
            bool hasError = false;
            VersionInfoDll verinfo = SerializeHelper.FromJson<VersionInfoDll>(version.verInfo);
            string hotSavePath = Application.persistentDataPath.CombinePath("AssetBundles/Android");
            foreach (var hotfixFileName in verinfo.hotfixfiles)
            {
                // Each file is fetched from url/tag/filename, so url "u", tag "t" and file "a.bin"
                // give "u/t/a.bin".
                string hotFixURL = verinfo.url + "/" + verinfo.tag + "/" + hotfixFileName;

                string savepach = hotSavePath.CombinePath(hotfixFileName);
                // Names that resolve outside the save folder, such as one starting with ../, are
                // skipped and do not count as errors.
                if (!FnIsInsideFolder(hotSavePath, savepach))
                {
                    MyDebug.Log("热更文件路径无效:" + hotfixFileName);
                    continue;
                }
                // Any old copy is deleted before DownloadHandlerFile writes the new file.
                if (File.Exists(savepach))
                {
                    File.Delete(savepach);
                }
                UnityWebRequest www = new UnityWebRequest(hotFixURL);
                www.downloadHandler = new DownloadHandlerFile(savepach);
                yield return www.SendWebRequest();
                if (www.isHttpError || www.isNetworkError)
                {
                    MyDebug.Log("热更下载错误:" + www.error);
                    hasError = true;
                }
                else
                {
                    downindex++;
                    // Failed files do not advance progress, so it can stay below 1 until the final
                    // assignment.
                    Const.flt_Progress = downindex / verinfo.hotfixfiles.Count;
                }
                www.Dispose();
            }
            // A failed file keeps the old version, so the next start downloads again.
            if (!hasError)
            {
                string savePath = Application.persistentDataPath.CombinePath("AssetBundles/Android/hotfix.json");
                // LocalVersionGetter reads this saved hotfix.json on the next start. SetVersion
                // updates the stored version that FnPostHttpGetJson uses as its fallback.
                SerializeHelper.SaveJson(version, savePath);
                PolyData.SetVersion(version.ver);
            }

            Const.flt_Progress = 1f;
        }

        //判断路径是否位于指定目录内
        private static bool FnIsInsideFolder(string baseFolder, string path)
        {
            // Appending a separator to the normalised base stops sibling folders that share the
            // prefix, such as Android2, from passing. The comparison is ordinal, so case must
            // match.
            string fullBase = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.Ordinal);
        }

        //保存聚合服务器发过来的配置信息
        public void FnSavePostInfo(VersionDll version)
        {
            // verInfo is a JSON string inside the response, so it is parsed separately, here and
            // in DoDownload.
            VersionInfoDll verinfo = SerializeHelper.FromJson<VersionInfoDll>(version.verInfo);
            PolyData.SetAdType(verinfo.adtype);
            PolyData.SetAdPlatForm( version.ad);
            PolyData.SetShowGameBox(verinfo.showgamebox);
            //banner信息的存储
            Const.list_postAppInfo = new List<string>();
            for (int i = 0; i < version.links.Count; i++)
            {
                string reListAppInfoAdd = version.links[i].name + "|" + version.links[i].icon + "|" + version.links[i].link;
                Const.list_postAppInfo.Add(reListAppInfoAdd);
            }

        }

        // 先获取本地版本， 然后获取服务器是否有更新
        public void VersionCheck(Action<bool, VersionDll, VersionDll> onHasRes)
        {
            LocalVersionGetter(localVersion => {
                ServerVersionGetter(serverVersion => {
                    // Versions are compared as the values returned by FnGetVersionByString. Only a
                    // strictly newer server version reports an update, and then both versions are
                    // passed; otherwise both are null.
                    var a = MyTools.FnGetVersionByString(localVersion.ver);
                    var b = MyTools.FnGetVersionByString(serverVersion.ver);
                    if (a < b)
                    {
                        onHasRes(true, localVersion, serverVersion);
                    }
                    else
                    {
                        onHasRes(false, null, null);
                    }
                });
            });
        }
    }
}
