/*
 * Wraps one QFramework ResLoader to load prefabs, textures, sprites and audio clips by name. Each
 * getter uses the name alone when assetName is null by IsNull, and otherwise the bundle named by
 * assetName together with the asset name. FnLoadAsyncSomeObject queues several loads, then starts
 * them with a single completion callback. CleanRes recycles the loader and nulls it; the instance
 * keeps no other loader, so no getter can be used after that call.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework;
public class ResourcesManager : LORSAFEN.Singleton<ResourcesManager>
{
    private ResLoader Loader;
    private ResourcesManager() {
        Loader = ResLoader.Allocate();
    }
    /// <summary>
    /// 通过图集名字获取资源obj，如果asset为空，则从资源包加载，在资源包则从自身包加载
    /// </summary>
    /// <param name="name"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public GameObject FnGetObjectByName(string name, string assetName=null)
    {
        if (assetName.IsNull())
        {//加载根目录下 
            return Loader.LoadSync<GameObject>(name);
        }
        else
        {//加载固定包下的
            return Loader.LoadSync<GameObject>(assetName,name);
        }
    }

    /// <summary>
    /// 通过图集名字获取资源的tex
    /// </summary>
    /// <param name="name"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public Texture2D FnGetTextureByName(string name, string assetName=null)
    {
        if (assetName.IsNull())
        {//加载根目录下 
            return Loader.LoadSync<Texture2D>(name);
        }
        else
        {//加载固定包下的
            return Loader.LoadSync<Texture2D>(assetName, name);
        }
    }
    /// <summary>
    /// 通过图集名字获取精灵
    /// </summary>
    /// <param name="name"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public Sprite FnGetSpriteByName(string name, string assetName=null)
    {
        if (assetName.IsNull())
        {//加载根目录下 
            return Loader.LoadSprite(name);
        }
        else
        {//加载固定包下的
            return Loader.LoadSprite(assetName, name);
        }
    }

    /// <summary>
    /// 获取音频
    /// </summary>
    /// <param name="name"></param>
    /// <param name="assetName"></param>
    /// <returns></returns>
    public AudioClip FnGetAudioByName(string name, string assetName=null)
    {
        if (assetName.IsNull())
        {//加载根目录下 
           return Loader.LoadSync<AudioClip>(name); 
        }
        else
        {//加载固定包下的
            return Loader.LoadSync<AudioClip>(assetName ,name);
        }
    }
    /// <summary>
    /// 异步加载对象列表
    /// </summary>
    public void FnLoadAsyncSomeObject()
    {

        Loader.Add2Load("TestObj", (succeed, res) =>
        {
            if (succeed)
            {
                // Only a successful load is instantiated; a failed one is ignored.
                var testObj = res.Asset.As<GameObject>().Instantiate(); //加载成功Instantiate
            }
        }, true);


        Loader.Add2Load("TestObj1", (succeed, res) =>
        {
            //如果加载成功使用 res.Asset 获得加载的资源
            //如没加载成功，则 Asset 为 null

        }, true);

        //必须在加载前写，否则加载发生在声明加载列表之前
        Loader.Add2Load(new List<string> { "TestObj2", "TestObj3", "TestObj4" });

        Loader.LoadAsync(() =>
        {
            // Runs once the whole queue has finished.
            Log.LogInfo("资源加载成功");
        });
    }
    public void CleanRes() 
    {
        if (Loader != null)
        {
            Loader.Recycle2Cache();
            Loader = null;
        }
    
    }
}
