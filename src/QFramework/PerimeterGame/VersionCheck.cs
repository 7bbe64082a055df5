/*
 * Decides at startup whether to run a hotfix version check before enabling GameLogic. Start
 * compares the time with a platform-dependent cutoff and checks the network. Before the cutoff, or
 * when offline, it only makes sure the asset bundle config file exists in persistent storage and
 * then initialises the game. Otherwise it asks VersionCheckStartegy for the local and server
 * versions. When the server is newer, a loading panel downloads the update and switches DLL and
 * resource loading away from StreamingAssets before GameLogic is enabled.
 */
using System;
using UnityEngine;
namespace QFramework.PerimeterGame
{
    public class VersionCheck : MonoBehaviour
    {
        private void Start()
        {
            if (FnIsOutTime())
            {
                if (Application.internetReachability == NetworkReachability.NotReachable)
                {
                    //无网络
                    FnCheckBinGotoLogic();
                }
                else
                {
                    Debug.Log("开始版本检查");
                    FnVersionCheckLoading();
                }
            }
            else
            {
                FnCheckBinGotoLogic();
            }
        }

        private void FnCheckBinGotoLogic()
        {
            VersionCheckStartegy versionCheckStartegy = new VersionCheckStartegy();
            versionCheckStartegy.FnBinCheck(() =>
            {
                // Runs as FnBinCheck's completion callback, once the config file is found or its
                // copy completes. Resources are initialised before the config tables, and
                // GameLogic is enabled before the Android view is closed.
                GameLogic.Instance.FnResInit();
                //加载配置表
                GameLogic.Instance.FnInitTxtData();
                GetComponent<GameLogic>().Enable();
                GameLogic.Instance.FnCloseAndroidView();

            });
        }

        private bool FnIsOutTime()
        {
            // Returns true once the current time reaches the cutoff. Platform id 2 uses a
            // different cutoff from every other id.
            long times;
            if (GameLogic.Instance.Cls_PlatformSetting.Int_PostPlatformId == 2)
            {
                DateTime dateTime = new DateTime(2020, 4, 11);
                times = MyTools.DateTimeToUnixTimestamp(dateTime);
            }
            else
            {
                DateTime dateTime = new DateTime(2020, 4, 1);
                times = MyTools.DateTimeToUnixTimestamp(dateTime);
            }
            long nowTimes = MyTools.DateTimeToUnixTimestamp(DateTime.Now);
            //需要强更新
            if (nowTimes >= times)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        #region 展示面板
        //版本检查进度条
        private void FnVersionCheckLoading()
        {
            IVersionCheckStartegy versionCheckStartegy = new VersionCheckStartegy();
            versionCheckStartegy.VersionCheck((bool hasNewVersion, VersionDll loaclVersion, VersionDll serverVersion) =>
            {
                // The Android view is closed in both branches, before any panel opens.
                GameLogic.Instance.FnCloseAndroidView();
                if (hasNewVersion)
                {
                    UIMgr.OpenPanel<UILoading>(UILevel.Common, new UILoadingData()
                    {
                        //下载资源
                        HotFix = () =>
                        {
                            versionCheckStartegy.UpdateRes(serverVersion, () =>
                            {
                                // Runs after UpdateRes completes, even if some downloads failed.
                                // Both flags then switch loading away from StreamingAssets.
                                ILKit.LoadDLLFromStreammingAssetsPath = false;
                                ResKit.LoadResFromStreammingAssetsPath =false;                             
                                GetComponent<GameLogic>().Enable();
                            });
                        }
                    });
                }
                else
                {
                    // In this branch VersionCheck passes null for both versions, so they must not
                    // be read here.
                    GetComponent<GameLogic>().Enable();
                }
            });
        }
        //版本检查弹框
        private void FnVersionCheckPlane()
        {
            IVersionCheckStartegy versionCheckStartegy = new VersionCheckStartegy();
            versionCheckStartegy.VersionCheck((bool hasNewVersion, VersionDll loaclVersion, VersionDll serverVersion) =>
            {
                // The versions are only read when hasNewVersion is true, because VersionCheck
                // passes null for both otherwise.
                if (hasNewVersion)
                {
                    // Cancel skips the update and enables GameLogic with the current files. OK
                    // downloads first, then closes the dialog and enables GameLogic.
                    UIMgr.OpenPanel<UIHotFixCheck>(UILevel.Const, new UIHotFixCheckData()
                    {
                        Str_ServerVersion = serverVersion.ver.ToString(),
                        Str_LocalVersion = loaclVersion.ver.ToString(),
                        OnCancel = () =>
                        {
                            UIMgr.ClosePanel("UIHotFixCheck");
                            GetComponent<GameLogic>().Enable();
                        },
                        OnOk = () =>
                        {
                            versionCheckStartegy.UpdateRes(serverVersion, () =>
                            {
                                ILKit.LoadDLLFromStreammingAssetsPath = false;
                                ResKit.LoadResFromStreammingAssetsPath = false;
                                UIMgr.ClosePanel("UIHotFixCheck");
                                GetComponent<GameLogic>().Enable();
                            });
                        },
                    });
                }
                else
                {
                    GetComponent<GameLogic>().Enable();
                }
            });
        }
        #endregion


    }
}
