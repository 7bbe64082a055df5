/*
 * Boots the game from a scene MonoBehaviour and is the global entry point to its managers and
 * platform bridges. Awake publishes the static instance and builds the PlatformSetting before any
 * Start runs. Start then loads text data, starts a coroutine that creates the UI, tips and audio
 * managers a frame apart, and initialises the analytics and ad SDKs. The Android Java classes,
 * data manager and Advertising component are created lazily on first access to their properties.
 */
using System.Collections;
using QFramework;
using QFramework.Example;
using UnityEngine;
using LORSAFEN.Extension;

public class GameLogic : MonoBehaviour
{
    /// <summary>
    /// Serialized references may be set in the inspector; any left empty are filled in by
    /// FnCreateGameSomeObj.
    /// </summary>
    [SerializeField] private UIManager cls_UIManager;
    [SerializeField] private AudioSoundManager cls_AudioManager;

    [SerializeField] private UIMonoManager cls_UIMomoManager;
    [SerializeField] private Advertising cls_Advertising;

    public UIManager Cls_UIManager
    {
        get
        {
            return cls_UIManager;
        }
    }

    public AudioSoundManager Cls_AudioManager
    {
        get
        {
            return cls_AudioManager;
        }
    }


    /// <summary>
    /// 静态全局入口
    /// </summary>
    public static GameLogic Instance
    {
        get
        {
            return _self;
        }
    }

    /// <summary>
    /// UI管理器，全局创建一次
    /// </summary>
    public UIMonoManager Cls_UIMomoManager
    {
        get { return cls_UIMomoManager; }
    }


    /// <summary>
    /// 静态全局入口
    /// </summary>
    private static GameLogic _self;

    private ResLoader loader;
    /// <summary>
    /// Start sets this to 4; the minimum index is not set in this class.
    /// </summary>
    public int Int_MaxLoadingIndex;
    public int Int_MinLoadingIndex;


    private AndroidJavaClass cls_UnionApplication;

    private AndroidJavaClass cls_UnityPlayerActivity;
    

    public AndroidJavaClass Cls_UnionApplication
    {
        get
        {
            if (cls_UnionApplication == null)
            {
                cls_UnionApplication = new AndroidJavaClass("com.bytedance.android.UnionApplication");
            }
            return cls_UnionApplication;
        }
    }

    public AndroidJavaClass Cls_UnityPlayerActivity
    {
        get
        {
            if (cls_UnityPlayerActivity == null)
            {
                cls_UnityPlayerActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            }

            return cls_UnityPlayerActivity;
        }
    }


    public AndroidJavaObject Cls_UnityPlayerObject
    {
        get
        {
            // The current activity is fetched again on every read of this property.
            return Cls_UnityPlayerActivity.GetStatic<AndroidJavaObject>("currentActivity");
        }
    }

    private DataControlMgr cls_DataControlMgr = null;
    public DataControlMgr Cls_DataControlMgr
    {
        get
        {
            if (cls_DataControlMgr == null)
            {
                cls_DataControlMgr = new DataControlMgr();
            }
            return cls_DataControlMgr;
        }
    }

    public Advertising Cls_Advertising
    {
        get
        {
            if (cls_Advertising == null)
            {
                // If nothing was assigned in the inspector, the first read adds an Advertising
                // component to this object.
                cls_Advertising = this.gameObject.AddComponent<Advertising>();
            }

            return cls_Advertising;
        }
    }
    public PlatformSetting Cls_PlatformSetting;
    void Awake()
    {
        _self = this;
        // Built in Awake so that Start, including FnUmengInit, can read it.
        Cls_PlatformSetting = new PlatformSetting("应用宝", 12, 1, "YOUR_AD_SLOT_ID_1", "YOUR_AD_SLOT_ID_2", "YOUR_AD_SLOT_ID_3");
    }
    public void FnCloseAndroidView()
    {
        // The splash view is hidden only outside the editor.
        if (!Application.isEditor)
        {
            if (Cls_UnityPlayerActivity!=null)
            {
                Cls_UnityPlayerActivity.GetStatic<AndroidJavaObject>("currentActivity").Call("HideSplashView");
                Debug.Log("调用关闭View");
            }
        }
    }
    void Start()
    {
        // A value of -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on.
        Screen.sleepTimeout = -1;
        this.Int_MaxLoadingIndex = 4;
        FnInitTxtData();
        // The coroutine runs over several frames, so the SDK setup calls below run before the UI
        // and audio managers exist.
        StartCoroutine(FnCreateGameSomeObj());
        FnUmengInit();
        FnUnionInit();
        FnGameSetInit();
    }
    void OnDestroy()
    {
        _self = null;
    }
    public void FnResInit()
    {
        ResMgr.Init();
        loader = ResLoader.Allocate();
        

    }
    public void FnInitTxtData()
    {
        AllDataControl.Instance.FnInitAllTxtData();
    }
    public void FnUnionInit()
    {
       
        Cls_UnionApplication.Call("onCreate");
        Debug.Log("穿山甲SDK初始化完成");
    }
    public  void FnUpdateFileToNew()
    {
        MyDebug.Log("还原设置数据并保存");
        string[] tempNames = new string[] { "hotfix.json", "asset_bindle_config.bin"};
        // Passes the Android AssetBundles folders under streamingAssets and persistentDataPath,
        // together with the two file names, to MyTools.FnListGetFilesToOther; the callback only
        // logs.
        MyTools.FnListGetFilesToOther(IOExtension.CombinePath(UnityEngine.Application.streamingAssetsPath, "AssetBundles/Android"),IOExtension.CombinePath(UnityEngine.Application.persistentDataPath, "AssetBundles/Android"), tempNames,(() =>
        {
            Debug.Log("替换文件完成");

        }));
    }

    public void FnUmengInit()
    {
        Umeng.Analytics.StartWithAppKeyAndChannelId("YOUR_UMENG_APP_KEY", Cls_PlatformSetting.Str_UMengPlatform);
        Umeng.Analytics.SetLogEnabled(Debug.isDebugBuild); 
        Debug.Log("友盟SDK初始化完成");
    }

    public void FnGameSetInit()
    {
    }

    /// <summary>
    /// 创建全局对象
    /// </summary>
    public IEnumerator FnCreateGameSomeObj()
    {
        if (cls_UIManager == null)
        {
            cls_UIManager = QFramework.UIManager.Instance;
            // The UI is laid out against a 750 by 1334 reference resolution.
            cls_UIManager.SetResolution(750, 1334);
        }

        // Each manager is created on its own frame.
        yield return new WaitForEndOfFrame();
        
        if (this.cls_UIMomoManager == null)
        {
            GameObject mono_UIMgr = new GameObject("UIMonoManager");
            mono_UIMgr.transform.ResetAll();
            this.cls_UIMomoManager = mono_UIMgr.AddComponent<UIMonoManager>();
        }

        yield return new WaitForEndOfFrame();
        if (cls_AudioManager == null)
        {
            FnCreteAudioMono();
        }
        
        yield return new WaitForEndOfFrame();
        
        // The main UI opens only after the managers above are in place.
        QFramework.UIManager.Instance.OpenUI<PolyphoneMainUI> (UILevel.Common);
    }

    public void FnCreteAudioMono()
    {
        // loader is assigned only in FnResInit, so that must have run before this call.
        GameObject mono_AudioMgr = loader.LoadSync<GameObject>("Resources/Prefabs/AudioSound/Audio").Instantiate();
        if (mono_AudioMgr != null)
        {
            mono_AudioMgr.InitializeObj("Audio");
            cls_AudioManager = mono_AudioMgr.AddComponent<AudioSoundManager>();
        }
    }
}
