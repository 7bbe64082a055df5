/*
 * Static helpers shared across the game. FnLoadResourcesObj tries Resources first and falls back
 * to an asset bundle through LoadAssetBundleManager, remembering which paths needed the bundle so
 * later calls go straight to it; loaded GameObjects can have their shaders rebound through a
 * name-keyed cache. Data tables come either from a text file under Util.DataPath parsed line by
 * line or from a TextAsset loaded through a lazily allocated ResKit loader that RecycleLoader
 * releases. The rest are string, version and Unix-time conversions, a coroutine file copy run
 * through UniRx, material blend setup, and timing marks that PackageTimeInfo prints as deltas.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;
using Object = System.Object;
using UnityEngine;
using QFramework;
using UniRx;

public class MyTools
{

    /// <summary>
    /// Full paths (base_path + path) whose load came from a bundle; a path listed here skips
    /// Resources.Load on later calls.
    /// </summary>
    static List<string> list_needAssetBundle = new List<string>();
    static Dictionary<string, AssetBundle> dic_allUseAssetBundle = new Dictionary<string, AssetBundle>();
    /// <summary>
    /// One builder reused by every call to FnLoadResourcesObj, emptied by setting Length to 0
    /// rather than reallocated.
    /// </summary>
    static StringBuilder total_resPath = new StringBuilder();


    /// <summary>
    /// Example: base "Prefabs/" and path "UI/Panel" try Resources "Prefabs/UI/Panel", then bundle
    /// "ui/panel.unity3d" with asset name "Panel"; if neither yields it, an error is logged and
    /// null returned.
    /// </summary>
    public static object FnLoadResourcesObj(string base_path, string path, bool isNeedResetShader = false)
    {
        object obj = null;
        total_resPath.Length = 0;
        total_resPath.Append(base_path);
        total_resPath.Append(path);
        string path_str = total_resPath.ToString();
        bool isNeedAssetBundle = false;
        if (list_needAssetBundle.Contains(path_str))
        {
            isNeedAssetBundle = true;
        }
        if (!isNeedAssetBundle)
        {
            obj = Resources.Load(path_str);
        }


        if (obj == null)//第二获取源文件
        {
            string[] path_arr = FnSplitStringToArray(path, '/');
            string obj_name = path_arr[path_arr.Length - 1];
            // The bundle file name comes from the lowercased relative path only, without
            // base_path, and the error log below prints this rewritten path.
            path = path.ToLower() + ".unity3d";

            AssetBundle bundle = LoadAssetBundleManager.Instance.FnLoadAssetBundleByPath(path);
            if (bundle != null)
            {
                // Shaders are rebound before the bundle is unloaded; Unload(false) releases the
                // bundle but keeps the already loaded asset.
                obj = bundle.LoadAsset(obj_name);
                if (isNeedResetShader)
                {
                    GameObject go = obj as GameObject;
                    if (go != null)
                    {
                        FnResetShader(go);
                    }
                }
                bundle.Unload(false);
                
                // Recorded whenever the bundle itself opened, even if LoadAsset found nothing
                // under that name.
                list_needAssetBundle.Add(path_str);//必需要资源包加载才记录这个路径
            }
            LoadAssetBundleManager.Instance.FnClearDependsAssetBundle();
        }
        if (obj == null)
        {
            Debug.LogError("资源没找到：" + "base_path:" + base_path + " path:" + path);
        }


        return obj;
    }

    static List<PackageTimeInfo> list_PackageTimeinfo = new List<PackageTimeInfo>();
    /// <summary>
    /// Marks are kept only when Const.is_NeedPackageTime is set and the Unity logger is enabled;
    /// do_time is milliseconds since startup, e.g. 1.25 s gives 1250.
    /// </summary>
    public static void FnAddPackageTimeInfo(string des)
    {
        if(!Const.is_NeedPackageTime)return;
        if (!Debug.unityLogger.logEnabled) return;

        PackageTimeInfo info = new PackageTimeInfo()
        {
            do_time = Time.realtimeSinceStartup * 1000.0f,
            des_str = des
        };

        list_PackageTimeinfo.Add(info);
    }
    public static string[] FnSplitStringToArray(string str, char split_char = '|')
    {
        return str.Split(split_char);
    }

    /// <summary>
    /// Empty entries stay 0, so "1||3" gives [1,0,3]; on a bad number the error is logged and the
    /// array comes back with earlier entries filled and the rest 0, e.g. "1|x|3" gives [1,0,0].
    /// </summary>
    public static int[] FnSplitStringToIntArray(string str,
        char split_char = '|')
    {
        int[] ret_int_arr = null;
        string[] str_arr = FnSplitStringToArray(str,split_char);
        try
        {
            ret_int_arr = new int[str_arr.Length];
            for (int i = 0; i < str_arr.Length; i++)
            {
                string one_str = str_arr[i];
                if (!string.IsNullOrEmpty(one_str))
                {
                    ret_int_arr[i] = Int32.Parse(one_str);
                }
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + ">>>" + e.StackTrace);
        }
        return ret_int_arr;
    }

    /// <summary>
    /// More than four parts or any non-numeric part gives 0. At least three parts are expected;
    /// only the first three are weighted, each part up to 999. Example: "1.2.3" gives 1000000 + 2000 + 3 = 1002003.
    /// </summary>
    public static int FnGetVersionByString(string version)
    {
        string[] str_arr = version.Split('.');
        if (str_arr.Length > 4)
        {
            Debug.LogError("版号长度超出错误" + version);
            return 0;
        }
        int temp_int = 0;
        for (int i = 0; i < str_arr.Length; i++)
        {
            bool is_num = int.TryParse(str_arr[i], out temp_int);
            if (!is_num)
            {
                Debug.LogError("版号有错误的字符" + version);
                return 0;
            }
        }
        int value = Int32.Parse(str_arr[0]) * 1000000 + Int32.Parse(str_arr[1]) * 1000 + Int32.Parse(str_arr[2]);
        return value;
    }

    /// <summary>
    /// The epoch takes the input's Kind, so no time-zone conversion happens; Convert.ToInt64 rounds
    /// fractional seconds to the nearest whole, ties to even.
    /// </summary>
    public static long DateTimeToUnixTimestamp(DateTime dateTime)
    {
        var start = new DateTime(1970, 1, 1, 0, 0, 0, dateTime.Kind);
        return Convert.ToInt64((dateTime - start).TotalSeconds);
    }
    /// <summary>
    /// target supplies only its Kind, its value is ignored; timestamp 86400 gives the epoch plus
    /// one day.
    /// </summary>
    public static DateTime UnixTimestampToDateTime(DateTime target, long timestamp)
    {
        var start = new DateTime(1970, 1, 1, 0, 0, 0, target.Kind);
        return start.AddSeconds(timestamp);
    }


    /// <summary>
    /// Allocated on first use through Loader and shared by both TextAsset loaders until
    /// RecycleLoader returns it to the cache; the next access then allocates a new one.
    /// </summary>
    private static ResLoader _loader;

    private static ResLoader Loader
    {
        get
        {
            if (_loader == null)
                _loader = ResLoader.Allocate();
            return _loader;
        }
    }

    public static void RecycleLoader()
    {
        if (_loader != null)
        {
            _loader.Recycle2Cache();
            _loader = null;
        }
    }

    /// <summary>
    /// Copies each named file from streamingAssetsPath/AssetBundles/Android to
    /// persistentDataPath/AssetBundles/Android, only when the config file already exists under
    /// persistentDataPath; otherwise nothing is copied and done is never called. Each copy runs as
    /// its own coroutine, and done fires when the copy of the item whose name contains the last
    /// entry of filesName completes, whether or not the others have finished.
    /// </summary>
    public static void FnListGetFilesToOther(string getPash
        ,string savePath,string[] filesName,Action done)
    {

        string play_file_path = IOExtension.CombinePath(Application.persistentDataPath, "AssetBundles/Android/asset_bindle_config.bin");
        string base_file_path = IOExtension.CombinePath(Util.AppContentPath(), "AssetBundles/Android/asset_bindle_config.bin");
        if (File.Exists(play_file_path) && Path.Combine(base_file_path) != null)
        {
            foreach (string item in filesName)
            {
                FnOnGetFileToOther(IOExtension.CombinePath(Application.streamingAssetsPath, "AssetBundles/Android"),
            IOExtension.CombinePath(Application.persistentDataPath, "AssetBundles/Android"), item, () =>
                {
                    Debug.Log("拷贝的文件名" + item);
                    if (item.Contains(filesName[filesName.Length - 1]) )
                    {
                        done();
                    }
                    
                });
            }
        }
    }

    public static void FnOnGetFileToOther(string getPash
    , string savePath, string fileName, Action done)
    {
        
        // Wrapping the coroutine as an observable lets it run and call done on completion without
        // a MonoBehaviour supplied by the caller.
        Observable.FromCoroutine(() => {
                                return FnWWWGetFileToOther(getPash, savePath, fileName);
        }).Subscribe(_ => {
            done();
        });
    }

    public static IEnumerator FnWWWGetFileToOther(string getPash
        , string savePath,string fileName)
    {
        string path = getPash + "/" + fileName;

        string temp_path = IOExtension.CombinePath(savePath, fileName);
        // An existing file is deleted first so DownloadHandlerFile writes a fresh copy of the
        // requested file at temp_path.
        if (File.Exists(temp_path))
        {
            File.Delete(temp_path);
        }
        UnityWebRequest req = new UnityWebRequest(path);
        req.downloadHandler = new DownloadHandlerFile(temp_path);

        yield return req.SendWebRequest();
        req.Dispose();

        yield break;
    }

    /// <summary>
    /// Caches Shader.Find results by name; a name it cannot resolve is cached as null too and not
    /// searched again.
    /// </summary>
    static Dictionary<string, Shader> dic_shader = new Dictionary<string, Shader>();
    /// <summary>
    /// Includes inactive children. Each shared material gets the shader resolved for its current
    /// shader's name, so every object using that material sees the change.
    /// </summary>
    public static void FnResetShader(GameObject go)
    {
        Renderer[] arr_r = go.GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < arr_r.Length; i++)
        {
            if (arr_r[i].sharedMaterial != null)
            {
                arr_r[i].sharedMaterial.shader = FnGetShaderByName(arr_r[i].sharedMaterial.shader.name);
            }
        }
    }

    public static Shader FnGetShaderByName(string shader_name)
    {
        if (dic_shader.ContainsKey(shader_name))
        {
            return dic_shader[shader_name];
        }
        Shader shader = Shader.Find(shader_name);
        dic_shader.Add(shader_name, shader);
        return shader;
    }

    public enum RenderingMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent  //渲染队列是半透明队列
    }

    /// <summary>
    /// Sets the blend factors, depth write and keywords that Unity's Standard shader uses per mode;
    /// Fade blends SrcAlpha/OneMinusSrcAlpha, while Transparent uses One/OneMinusSrcAlpha for
    /// premultiplied alpha.
    /// </summary>
    public static void FnSetMaterialRenderingMode(Material material, RenderingMode renderingMode)
    {
        switch (renderingMode)
        {
            case RenderingMode.Opaque:
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                // A queue of -1 makes the material use the shader's own queue; 2450 below is the
                // AlphaTest queue and 3000 the Transparent queue.
                material.renderQueue = -1;//不透明物体
                break;
            case RenderingMode.Cutout:
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.Zero);
                material.SetInt("_ZWrite", 1);
                material.EnableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 2450;//透明测试
                break;
            case RenderingMode.Fade:
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.EnableKeyword("_ALPHABLEND_ON");
                material.DisableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;//半透队列
                break;
            case RenderingMode.Transparent:
                material.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.One);
                material.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                material.SetInt("_ZWrite", 0);
                material.DisableKeyword("_ALPHATEST_ON");
                material.DisableKeyword("_ALPHABLEND_ON");
                material.EnableKeyword("_ALPHAPREMULTIPLY_ON");
                material.renderQueue = 3000;//半透队列
                break;
        }
    }
   

    /// <summary>
    /// Delegates to the ResKit loader; LoadTxtInPath is the file-based alternative.
    /// </summary>
    public static string[][] LoadTxt(string resname)
    {
        return LoadTxtInResources(resname);
    }

    /// <summary>
    /// Only lines containing "]" and ending in "};" become rows, others are skipped. Row 0 of the
    /// result holds field names taken from the first such line and each later row holds values;
    /// null is returned when the file is absent.
    /// </summary>
    public static string[][] LoadTxtInPath(string resname)
    {
        string file = Util.DataPath + "Data/Data_" + resname + ".txt";

        FileInfo temp_file_info = new FileInfo(file);
        List<string[]> temp_list_arr = new List<string[]>();
        string value = "";
        
        if (temp_file_info.Exists)
        {
            FnAddPackageTimeInfo("MyTools.LoadTxtInPath:Data_" + resname + " 01");

            StreamReader sr = null;
            sr = new StreamReader(file);
            value = sr.ReadLine();

            FnAddPackageTimeInfo("MyTools.LoadTxtInPath:Data_" + resname + " 02");
            List<string> temp_list_para = new List<string>();
            List<string> temp_list_name = new List<string>();
            int line_count = 0;
            while (value != null)
            {
                if (value.Contains("]") && value.EndsWith("};"))
                {
                    if (line_count == 0)
                    {
                        // line_count only gates this single trace mark on the first matched line.
                        FnAddPackageTimeInfo("Z_Tools.LoadTxtInPath...07");
                    }
                    temp_list_para.Clear();
                    int start = value.IndexOf("{") + 1;
                    // Example: x[0]={a="1";b="2";}; is cut after the first "{" and before its last
                    // three characters, giving a="1";b="2", then quotes are removed and it splits
                    // to a=1 and b=2; the first row adds names [a,b] and then values [1,2].
                    string[] arr = FnSplitStringToArray(value.Substring(start, value.Length - start - 3).Replace("\"", ""), ';');

                    for (int i = 0; i < arr.Length; i++)
                    {
                        if (temp_list_arr.Count == 0)
                        {
                            start = arr[i].IndexOf("=");
                            temp_list_name.Add(arr[i].Substring(0, start));
                            temp_list_para.Add(arr[i].Substring(start + 1));
                        }
                        else
                        {
                            // Later rows keep only text after the first "=", so values line up
                            // with the names purely by position.
                            start = arr[i].IndexOf("=") + 1;
                            temp_list_para.Add(arr[i].Substring(start));
                        }
                    }
                    if (temp_list_arr.Count == 0)
                    {
                        temp_list_arr.Add(temp_list_name.ToArray());
                    }
                    temp_list_arr.Add(temp_list_para.ToArray());
                    line_count++;
                }
                value = sr.ReadLine();
            }
            sr.Close();

            FnAddPackageTimeInfo("MyTools.LoadTxtInPath:Data_" + resname + " 03");
            // Copies the rows into a jagged array; each row is the string array built above.
            string[][] ret_arr = new string[temp_list_arr.Count][];
            for (int i = 0; i < temp_list_arr.Count; i++)
            {
                ret_arr[i] = temp_list_arr[i];
            }

            FnAddPackageTimeInfo("MyTools.LoadTxtInPath:Data_" + resname + " end");

            return ret_arr;
        }
        else
        {
            Debug.Log("no this file:" + file);
            return null;
        }
    }

    /// <summary>
    /// Loads the TextAsset "Data_" + resname via ResKit, drops '\r', skips empty lines and lines
    /// starting with ';', and splits each remaining line on ';'. Returns null if the table is missing.
    /// </summary>
    public static string[][] LoadTxtInResources(string resname)
    {
        TextAsset text = Loader.LoadSync<TextAsset>("Data_" + resname);


        if (text == null)
        {        
            MyDebug.LogError("路径下没有该表:" + resname);
            return null;
        }
        // Removing '\r' first makes CRLF text split the same as LF text.
        string[] split_arr1 = text.text.Replace("\r", "").Split('\n');

        int temp_count = 0;
        // First pass counts kept lines so split_arr2 is sized exactly; the second pass fills it,
        // advancing row only for kept lines. Example: lines "a;b", "", ";note", "c" give two rows,
        // [a,b] and [c].
        for (int i = 0; i < split_arr1.Length; ++i)
        {
            if (!string.IsNullOrEmpty(split_arr1[i]) && !split_arr1[i].StartsWith(";"))
            {
                temp_count++;
            }
        }
        
        string[][] split_arr2 = new string[temp_count][];

        int row = 0;
        for (int i = 0; i < split_arr1.Length; ++i)
        {
            if (!string.IsNullOrEmpty(split_arr1[i]) && !split_arr1[i].StartsWith(";"))
            {
                if (split_arr1[i].StartsWith(";") && i != 0)
                {
                    Debug.Log("数据表有空行：" + resname);
                    continue;
                }
                try
                {
                    split_arr2[row] = split_arr1[i].Split(";"[0]);
                    row++;
                }
                catch (Exception e)
                {
                    Debug.LogError("============" + e);
                    continue;
                }
                
            }
        }
        return split_arr2;
    }

    /// <summary>
    /// Same lookup as LoadTxtInResources but returns the raw text, or null when the table is
    /// missing.
    /// </summary>
    public static string LoadTxtInResourcesToString(string resname)
    {
        TextAsset text = Loader.LoadSync<TextAsset>("Data_" + resname);
        if (text == null)
        {
            MyDebug.LogError("路径下没有该表:" + resname);
            return null;
        }
        return text.text;
    }


    static AnimationCurve button_ac;
    /// <summary>
    /// Built once and reused, so every caller gets the same curve instance. It starts at 0, rises
    /// to 1.8677 near time 1.49, dips to 0.9572 near 2.06 and settles at 1 at about 2.64, an
    /// overshoot-then-settle shape.
    /// </summary>
    public static AnimationCurve GetButtonAnimCurve()
    {
        if (button_ac == null)
        {
            button_ac = new AnimationCurve();
            button_ac.AddKey(new Keyframe(0, 0, 0, 0));
            button_ac.AddKey(new Keyframe(1.49330f, 1.8677f, -0.71852f, -0.71852f));
            button_ac.AddKey(new Keyframe(2.05800f, 0.9572f, -0.96200f, -0.96200f));
            button_ac.AddKey(new Keyframe(2.64428f, 1f, 0f, 0f));
        }
        return button_ac;
    }
    /// <summary>
    /// SetParent with one argument keeps the clone's world position, so its local position is
    /// adjusted under parent.
    /// </summary>
    public static GameObject FnInstantiateUse(GameObject obj, UnityEngine.Transform parent)
    {
        GameObject go = GameObject.Instantiate<GameObject>(obj);
        go.transform.SetParent(parent);
        return go;
    }
    /// <summary>
    /// The null check also covers already destroyed objects, since UnityEngine.Object overloads ==;
    /// Destroy takes effect at the end of the frame.
    /// </summary>
    public static void FnDestoryObjGo(GameObject obj)
    {
        if (obj != null)
        {
            GameObject.Destroy(obj);
        }
    }
}

/// <summary>
/// One timing mark: milliseconds since startup and a label.
/// </summary>
public class PackageTimeInfo
{
    public float do_time;
    public string des_str;
    /// <summary>
    /// Without a previous mark, logs this mark alone; otherwise logs the gap in ms, plain under 3,
    /// yellow under 10, orange under 100, red beyond, e.g. 1250 then 1262 gives 12.00ms in orange.
    /// Returns this so it can be passed as the previous mark next time.
    /// </summary>
    public PackageTimeInfo Show(PackageTimeInfo lastPackageTime)
    {
        if (lastPackageTime == null)
        {
            Debug.Log("==============DBTI=============" + des_str + "============= do_time:" + do_time);
        }
        else
        {
            float time_use = do_time - lastPackageTime.do_time;
            string color = "";
            if (time_use < 3)
            {
                Debug.Log("==============DBTI============= time_use:" + (time_use).ToString("f2") + "ms. " + lastPackageTime.des_str + " => " + des_str + "============= do_time:" + do_time);
            }
            else if (time_use < 10)
            {
                color = ("<color=#fbff00>");
                Debug.Log(color + "==============DBTI============= time_use:" + (time_use).ToString("f2") + "ms. " + lastPackageTime.des_str + " => " + des_str + "============= do_time:" + do_time + Const.Color_End);

            }
            else if (time_use < 100)
            {

                color = ("<color=#ffc300>");
                Debug.Log(color + "==============DBTI============= time_use:" + (time_use).ToString("f2") + "ms. " + lastPackageTime.des_str + " => " + des_str + "============= do_time:" + do_time + Const.Color_End);

            }
            else
            {
                color = ("<color=#ff0000>");
                Debug.Log(color + "==============DBTI============= time_use:" + (time_use).ToString("f2") + "ms. " + lastPackageTime.des_str + " => " + des_str + "============= do_time:" + do_time + Const.Color_End);
            }
        }
        return this;
    }
}
