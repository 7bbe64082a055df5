/*
 * Looks up sprites by name in an inspector-filled array, either one exact name or a numbered run
 * of names, and holds a name string behind a property.
 */
using System.Collections.Generic;
using UnityEngine;



public class Atlas : MonoBehaviour
{
    string atlas_name;
    public Sprite[] sprite_arr;
    /// <summary>
    /// Linear scan: null slots are skipped, the first exact name match wins, and null means no
    /// match.
    /// </summary>
    public Sprite GetSpriteByName(string sprite_name)
    {
        for (int i = 0; i < sprite_arr.Length; i++)
        {
            if (sprite_arr[i] != null)
            {
                if (sprite_arr[i].name == sprite_name)
                {
                    return sprite_arr[i];
                }
            }
        }
        return null;
    }
    /// <summary>
    /// Tries f_name+"1", f_name+"2" and so on up to 99, stopping at the first missing index; e.g.
    /// run1 to run3 present and run4 absent gives three sprites.
    /// </summary>
    public List<Sprite> GetSpritesByFName(string f_name)
    {
        List<Sprite> list = new List<Sprite>();
        Sprite temp_sprite = null;
        string s_name = "";
        for (int i = 1; i < 100; i++)
        {
            s_name = f_name + i;
            temp_sprite = GetSpriteByName(s_name);
            if(temp_sprite!=null)
            {
                list.Add(temp_sprite);
            }
            else
            {
                break;
            }
        }
        return list;
    }

    #region Info
    public string Atlas_name
    {
        get
        {
            return atlas_name;
        }
        set
        {
            this.atlas_name=value;
        }
    }
    #endregion
}
