/*
 * Loads Atlas components from prefabs through one QFramework ResLoader, keeps them by name, and
 * hands out sprites from them, also keeping the sprites of three shared atlases. FnGetSprite goes
 * through FnGetAtlas, so every sprite request also fills the atlas cache. The remove and clear
 * methods empty only the atlas cache and leave cached sprites in place. FnCleanResloader recycles
 * the loader and nulls it, so any later request for an uncached atlas has no loader to use.
 */
using System.Collections.Generic;
using UnityEngine;
using QFramework;
public class AtlasManager : LORSAFEN.Singleton<AtlasManager>
{
    /// <summary>
    /// Atlas cache keyed by the exact name given to LoadSync; a hit skips loading entirely.
    /// </summary>
    private Dictionary<string, Atlas> dic_AllAtlas;
    private Dictionary<string, Sprite> dic_AllSprite;
    private QFramework.ResLoader loader;
    private AtlasManager()
    {      
        dic_AllAtlas = new Dictionary<string, Atlas>();
        dic_AllSprite = new Dictionary<string, Sprite>();
        loader = ResLoader.Allocate();
    }
    public void FnCleanResloader()
    {
        if(loader!=null)
        {
            loader.Recycle2Cache();
            loader = null;
        }
    }

    public Atlas FnGetAtlas(string atlas_name)
    {
        Atlas atlas = null;
        
        if (dic_AllAtlas.TryGetValue(atlas_name, out atlas))
        {
            return atlas;
        }
        MyTools.FnAddPackageTimeInfo("Tools GetAtlas "+ atlas_name);
        GameObject ao = loader.LoadSync<GameObject>(atlas_name);
        MyTools.FnAddPackageTimeInfo("Tools GetAtlas " + atlas_name+" end");

        if (ao!=null)
        {
            atlas = ao.GetComponent<Atlas>();
        }
        else
        {
            Debug.LogError("atlas is null "+atlas_name);
        }
        dic_AllAtlas.Add(atlas_name, atlas);
        return atlas;
    }
    public void FnRemoveAtlasDic(string atlasName)
    {
        if(this.dic_AllAtlas !=null &&dic_AllAtlas.ContainsKey(atlasName))
        {
            dic_AllAtlas.Remove(atlasName);
        }
    }
    public void FnClrenAtlasDic()
    {
        if(this.dic_AllAtlas !=null)
        {
            dic_AllAtlas.Clear();
        }
    }
    public Sprite FnGetSprite(string atlasName, string spriteName)
    {
        // The key is a plain concatenation, e.g. CommonAtlas and btn_ok give CommonAtlasbtn_ok.
        string keyName = atlasName + spriteName;
        if (this.dic_AllSprite.ContainsKey(keyName))
        {
            return this.dic_AllSprite[keyName];
        }
        Atlas atlas = FnGetAtlas(atlasName);
        Sprite retSprite = null;
        if (atlas != null)
        {
            retSprite = atlas.GetSpriteByName(spriteName);
        }
        // Only sprites from these three atlases are kept; for any other atlas the sprite is looked
        // up in its Atlas on each call, though the Atlas itself comes from the atlas cache.
        if (atlasName.Equals("CommonAtlas")||atlasName.Equals("NumAtlas")||atlasName.Equals("ItemAtlas"))
        {
            if (!dic_AllSprite.ContainsKey(keyName))
            {
                dic_AllSprite.Add(keyName, retSprite);
            }
        }
        if (retSprite == null)
        {
            Debug.Log(atlasName +" "+spriteName+ " 资源木有");
        }
        return retSprite;
    }

}
