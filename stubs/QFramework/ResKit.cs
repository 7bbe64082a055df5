// Stand-in for QFramework ResKit: ResMgr, ResLoader (sync, batched async) over Resources.Load, and the ResKit/ILKit switches (kept in PlayerPrefs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace QFramework
{
    public static class ResKit
    {
        // Kept in PlayerPrefs so that a hot update outlives the run; true until set.
        public static bool LoadResFromStreammingAssetsPath
        {
            get { return PlayerPrefs.GetInt("LoadResFromStreammingAssetsPath", 1) == 1; }
            set { PlayerPrefs.SetInt("LoadResFromStreammingAssetsPath", value ? 1 : 0); }
        }
    }

    public static class ILKit
    {
        // Kept in PlayerPrefs as ResKit's switch; the next start reads the local version by it.
        public static bool LoadDLLFromStreammingAssetsPath
        {
            get { return PlayerPrefs.GetInt("LoadDLLFromStreammingAssetsPath", 1) == 1; }
            set { PlayerPrefs.SetInt("LoadDLLFromStreammingAssetsPath", value ? 1 : 0); }
        }
    }

    public static class ResMgr
    {
        // Assets come from Resources/ here, so there is no bundle table to read.
        public static void Init()
        {
        }
    }

    public interface IRes
    {
        Object Asset { get; }
    }

    internal class Res : IRes
    {
        public Object Asset { get; set; }
    }

    public class ResLoader
    {
        private class LoadTask
        {
            public string AssetName;
            public Action<bool, IRes> Listener;
        }

        private readonly List<LoadTask> mWaiting = new List<LoadTask>();

        public static ResLoader Allocate()
        {
            return new ResLoader();
        }

        // "Resources/Prefabs/X" is Resources.Load("Prefabs/X"); a bare name is loaded as given.
        private static string ToResourcesPath(string assetName)
        {
            const string prefix = "Resources/";
            if (assetName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                return assetName.Substring(prefix.Length);
            }
            return assetName;
        }

        private static T Load<T>(string assetName) where T : Object
        {
            T asset = Resources.Load<T>(ToResourcesPath(assetName));
            if (asset == null)
            {
                Debug.LogWarning("ResLoader: no asset " + assetName);
            }
            return asset;
        }

        public T LoadSync<T>(string assetName) where T : Object
        {
            return Load<T>(assetName);
        }

        // The bundle name is kept for the callers' shape; every asset comes from Resources/.
        public T LoadSync<T>(string ownerBundle, string assetName) where T : Object
        {
            return Load<T>(assetName);
        }

        public Sprite LoadSprite(string spriteName)
        {
            return Load<Sprite>(spriteName);
        }

        public Sprite LoadSprite(string bundleName, string spriteName)
        {
            return Load<Sprite>(spriteName);
        }

        // The game only ever queues last (lastOrder true).
        public void Add2Load(string assetName, Action<bool, IRes> listener = null, bool lastOrder = true)
        {
            mWaiting.Add(new LoadTask { AssetName = assetName, Listener = listener });
        }

        public void Add2Load(List<string> assetNames)
        {
            foreach (string assetName in assetNames)
            {
                Add2Load(assetName);
            }
        }

        // The waiting assets load on the next frame, each listener called, then listener.
        public void LoadAsync(Action listener = null)
        {
            List<LoadTask> tasks = new List<LoadTask>(mWaiting);
            mWaiting.Clear();
            UniRx.HiddenRunner.Run(LoadLater(tasks, listener));
        }

        private IEnumerator LoadLater(List<LoadTask> tasks, Action listener)
        {
            yield return null;
            foreach (LoadTask task in tasks)
            {
                Object asset = Load<Object>(task.AssetName);
                if (task.Listener != null)
                {
                    task.Listener(asset != null, new Res { Asset = asset });
                }
            }
            if (listener != null)
            {
                listener();
            }
        }

        public void Recycle2Cache()
        {
            mWaiting.Clear();
        }
    }
}
