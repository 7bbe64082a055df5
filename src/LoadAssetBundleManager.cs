/*
 * Loads AssetBundles from Util.DataPath together with their dependencies, using the manifest
 * stored in the main StreamingAssets bundle. Bundles under font/, ui_atlas/ and rendertexture/ are
 * kept for the life of the manager. Other dependencies go into a temporary list, which
 * FnClearDependsAssetBundle unloads once the caller has its assets. A separate coroutine pulls a
 * bundle through the WWW cache and writes each asset's text out to disk.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using QFramework.Example;
using UnityEngine;


/// <summary>
/// 负责资源包加载相关方法，主要是处理相关的依赖
/// </summary>
public class LoadAssetBundleManager
{
    /// <summary>
    /// Created lazily on first access to Instance.
    /// </summary>
    private static LoadAssetBundleManager _self;
    private List<AssetBundle> tempDependsAb;//临时处理的依赖项资源包
    private Dictionary<string, AssetBundle> dependsAssetBundle_dic;
    public static LoadAssetBundleManager Instance {
        get
        {
            if (_self==null)
            {
                _self = new LoadAssetBundleManager();
            }
            return _self;
        }
    }
    public LoadAssetBundleManager()
    {
        tempDependsAb = new List<AssetBundle>();
        // Keyed by full path, so each kept bundle is loaded only once.
        this.dependsAssetBundle_dic = new Dictionary<string, AssetBundle>();//用字典集合缓存图集
    }
    /// <summary>
    /// 清理掉临时的依赖资源包
    /// </summary>
    public  void FnClearDependsAssetBundle()
    {
        for (int i = 0; i < tempDependsAb.Count; i++)
        {
            // Unload(false) frees the bundle data but leaves assets already loaded from it alive.
            tempDependsAb[i].Unload(false);
        }
        tempDependsAb.Clear();
    }
    private AssetBundleManifest manifest;
    /// <summary>
    /// 根据资源包名称加载资源包
    /// </summary>
    /// <param name="bundle_name"></param>
    /// <returns></returns>
    public AssetBundle FnLoadAssetBundleByPath(string bundle_name)
    {
        // Paths are joined by concatenation, so DataPath must end with a separator, e.g. DataPath
        // plus ui_atlas/common.
        string assetbundle_path = Util.DataPath;

        // The manifest is read once from the main bundle and cached; if that file is missing,
        // there is no bundle to give.
        if (manifest == null)//如果不存在，先申请主的固定加载资源
        {
            string main = assetbundle_path + "StreamingAssets";
            AssetBundle mainab = FnLoadBundleByMemory(main);
            if (mainab == null)
            {
                return null;
            }
            this.manifest = (AssetBundleManifest)mainab.LoadAsset("AssetBundleManifest");
            // Only the manifest object is kept; the main bundle is unloaded right after reading
            // it.
            mainab.Unload(false);
        }
        // GetAllDependencies returns direct and indirect dependencies.
        string[] dps = this.manifest.GetAllDependencies(bundle_name);//得到主资源的所有依赖
        for (int i = 0; i < dps.Length; i++)
        {
            string path = assetbundle_path + dps[i];//拼接成依赖项的全路径
            
            //但这里做一下判断是图集的话，我们需要常驻内存，就不能释放，那么存储在字典里
            //找出依赖项中在字典集合中不存在时的加载项
            if (dps[i].Contains("font/")||dps[i].Contains("ui_atlas/")|| dps[i].Contains("rendertexture/"))
            {
                if (!dependsAssetBundle_dic.ContainsKey(path))
                {
                    AssetBundle temp = FnLoadBundleByMemory(assetbundle_path + dps[i]);
                    dependsAssetBundle_dic.Add(path, temp);//依赖项字典集合，不会释放
                }
            }
            else
            {
                //临时依赖项，要释放掉
                AssetBundle temp = FnLoadBundleByMemory(assetbundle_path + dps[i]);
                if (temp != null)
                {
                    tempDependsAb.Add(temp);//临时集合  
                }
            }

        }   
        //得到主资源的引用
         return FnLoadBundleByMemory(assetbundle_path + bundle_name);
    }

    /// <summary>
    /// 通过www加载
    /// </summary>
    /// <param name="path"></param>
    /// <param name="hash"></param>
    /// <returns></returns>
    public  AssetBundle FnLoadBundleByWWW(string path, Hash128 hash)
    {
        WWW www = WWW.LoadFromCacheOrDownload(path,hash);
        while (!www.isDone)
        {
            // The download runs on its own; the bundle is read once it is done.
        }
        // Any error gives null instead of a bundle.
        if (!(string.IsNullOrEmpty(www.error)))
        {
            Debug.Log("=======ww.error====== " + www.error);
            return null;
        }
        return www.assetBundle;
    }

    /// <summary>
    /// 通过内存加载资源包
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public AssetBundle FnLoadBundleByMemory(string path)
    {
        AssetBundle ab = null;
        // A missing file gives null and an error log; otherwise the whole file is read into memory
        // before the bundle is built from it.
        if (System.IO.File.Exists(path))
        {
            ab = AssetBundle.LoadFromMemory(System.IO.File.ReadAllBytes(path));
        }
        else
        {
            Debug.LogError("=================================资源路径不对========"+path);  
        }
        return ab;
    }
     /// <summary>
     /// 通过文件方式加载
     /// </summary>
     /// <param name="path"></param>
     /// <returns></returns>
    public AssetBundle FnLoadBundleByFile(string path)
    {
        // No existence check here; the result depends only on AssetBundle.LoadFromFile.
        return AssetBundle.LoadFromFile(path);
    }
    //将下载下来的AssetBundle资源文件写入到本地.
    public IEnumerator FnGetManifestBundle(string bundle_name)
    {
        //加载主的StreamingAssets包
        string mainpath = Util.DataPath + "StreamingAssets";
        // The main manifest bundle is read over WWW here, instead of from memory as in
        // FnLoadAssetBundleByPath.
        WWW mwww = new WWW(mainpath);

        yield return mwww;
        AssetBundleManifest mainfest = null;
        if (!(string.IsNullOrEmpty(mwww.error)))
        {
            Debug.Log(mwww.error);
        }
        else
        {
            var map = mwww.assetBundle;
            mainfest = (AssetBundleManifest)map.LoadAsset("AssetBundleManifest");
            map.Unload(false);
        }
        mwww.Dispose();
        if (mainfest == null)
        {
            // Without a manifest no dependency or bundle is fetched.
            yield break;
        }
        string[] dps = mainfest.GetAllDependencies(bundle_name);//找出该资源包所有的依赖文件
        AssetBundle[] abs = new AssetBundle[dps.Length];
        for (int i = 0; i < dps.Length; i++)
        {
            string dpath = Util.DataPath + dps[i];
            Hash128 hash = mainfest.GetAssetBundleHash(dps[i]);
            // Each dependency is taken from the cache when its manifest hash matches; otherwise it
            // is fetched again.
            WWW dwww = WWW.LoadFromCacheOrDownload(dpath, hash);
            yield return dwww;
            // Dependencies stay loaded in abs until the main bundle's assets have been written.
            abs[i] = dwww.assetBundle;
            dwww.Dispose();
        }

        string path = Util.DataPath + bundle_name;
        Hash128 hash2 = mainfest.GetAssetBundleHash(bundle_name);
        // A CRC of 0 tells Unity not to check the bundle's CRC.
        WWW www = WWW.LoadFromCacheOrDownload(path, hash2, 0);
        yield return www;
        if (!(string.IsNullOrEmpty(www.error)))
        {
            Debug.Log(www.error);
        }
        else
        {
            var ab = www.assetBundle;
            // The asset names are fetched again on every pass; each asset is loaded by its name.
            for (int i = 0; i < ab.GetAllAssetNames().Length; i++)
            {
                string name = ab.GetAllAssetNames()[i];
                string text = ab.LoadAsset(name).ToString();
                Debug.Log("name" + name);
                string dir = Path.GetDirectoryName(name);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // Files are written to a path equal to the asset name, relative to the process
                // working directory, with the asset's ToString text as content.
                File.WriteAllText(name, text);
            }
            ab.Unload(false);
        }
        www.Dispose();
        foreach (var tempab in abs)
        {
            if (tempab != null)
            {
                tempab.Unload(false);
            }
        }

    }

}
