using UnityEngine;

/// <summary>
/// Folders the game reads its files from.
/// </summary>
public class Util
{
    /// <summary>
    /// Writable folder of the asset bundles and hot-updated files, ending with '/'.
    /// </summary>
    public static string DataPath
    {
        get
        {
            return Application.persistentDataPath + "/AssetBundles/Android/";
        }
    }

    /// <summary>
    /// Folder of the files packaged with the app (the streaming assets), ending with '/'.
    /// </summary>
    public static string AppContentPath()
    {
        return Application.streamingAssetsPath + "/";
    }
}
