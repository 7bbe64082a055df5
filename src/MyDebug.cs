/*
 * Provides static Log, LogWarning and LogError delegates. Each either forwards to Unity's Debug
 * method and appends to an in-memory log string, or does nothing; which one is chosen from
 * Const.b_isDebug the first time it is read. An instance, when present, draws that string in an
 * OnGUI scroll view with a toggle button. In debug builds it also adds Unity errors and exceptions
 * through Application.logMessageReceived. It measures frames per second into FPS, milliSecond and
 * a colour. The log text and its counter are static, shared by the delegates and the instance.
 */
using UnityEngine;
using UnityEngine.UI;
using QFramework;

public class MyDebug : MonoBehaviour {
  
    public bool mDebugInfo = false;

    public float showTime = 1f;


    bool mShowScroll = false;

    Vector2 scrollViewVector = Vector2.zero;
    public static string mDebugLog = string.Empty;

    static int mLogCount = 0;

    static string AllLogHead = "Log: ";

    public float FPS = 0.0f;
    public float milliSecond = 0.0f;
    public Color color;

    /// <summary>
    /// These hold the cached delegates, built on first access by the matching property.
    /// </summary>
    static System.Action<object> log = null;
    static System.Action<object> logWarning = null;
    static System.Action<object> logError = null;

    private int count;

    float deltaTime = 0;
    public static System.Action<object> Log
    {
        get
        {
            // The getter sets the shared prefix before returning the delegate, so MyDebug.Log("x")
            // appends "Log: x".
            AllLogHead = "Log: ";
            if (null == log)
            {
                if (Const.b_isDebug)
                {
                    log = Debug.Log;
                    // Multicast delegate: Debug.Log runs first, then the text is appended.
                    log += AddDebugLogAndOut;
                }
                else
                {      
                    // The no-op delegate is cached, so enabling b_isDebug later does not restore
                    // logging.
                    log = (obj) =>
                    {
                        return;                       
                    };
                }
            }
            return log;
        }
    }
    public static System.Action<object> LogWarning
    {
        get
        {
            AllLogHead = "LogWarning: ";
            if (null == logWarning)
            {
                if (Const.b_isDebug)
                {
                    logWarning = Debug.LogWarning;
                    logWarning += AddDebugLogAndOut;
                }
                else
                {
                    logWarning = (obj) =>
                    {

                        return;
                    };
                }
            }
            return logWarning;
        }
    }
    public static System.Action<object> LogError
    {
        get
        {
            AllLogHead = "LogError: ";
            if (null == logError)
            {
                if (Const.b_isDebug)
                {

                    logError = Debug.LogError;

                    logError += AddDebugLogAndOut;
                }
                else
                {
                    logError = (obj) =>
                    {
                        return;
                    };
                }
            }
            return logError;
        }
    }


    static MyDebug m_self = null;
    public static MyDebug Instance
    {
        get { return m_self; }
    }

    void Awake()
    {
        m_self = this;
    }

    void OnDestroy()
    {
        m_self = null;
        // Removes the handler that Start adds in debug builds.
        Application.logMessageReceived -= this.ProcessExceptionReport;
    }

    void OnGUI()
    {
        if (this.mDebugInfo)
        {
            if (mShowScroll)
            {
                this.scrollViewVector = GUI.BeginScrollView(new Rect(0, 200, 800, Screen.height - 200), this.scrollViewVector, new Rect(0, 0, 1000, 6400));
                // GUI.TextArea returns the edited text, so edits typed into the area are written
                // back into mDebugLog.
                mDebugLog = GUI.TextArea(new Rect(0, 0, 1000, 6400), mDebugLog);
                GUI.EndScrollView();
                if (GUI.Button(new Rect(0, 150, 30, 30), "X"))
                {
                    this.mShowScroll = false;
                }
            }
            else
            {
                if (GUI.Button(new Rect(0, Screen.height - 50, 50, 50), "Log"))
                {
                    mShowScroll = true;
                }
            }
        }
    }

    void Start()
    {
        if (Debug.isDebugBuild)
        {
            // Errors received here go through AddDebugLog, not through the Log delegates.
            Application.logMessageReceived += this.ProcessExceptionReport;
        }

        
    }

    /// <summary>
    /// 添加日志并输出到界面上
    /// 这两个日志的重载，非常核心，他们在声明的时候进行了合并的赋值
    /// 虽然声明的时候赋值的是某个方法，但是实际已经变成了一个众方法集合
    /// 在主方法内赋值的话，这一大串方法集合是没有的
    /// 所以在上面声明的时候赋值的时候
    /// 会发现是反过来的额，主方法最后赋值
    /// 这个要搞清楚，非常重要，最后就是设计模式，还有事件机制的把控了
    /// 上面本质上都是多态，方面后面代码可扩展性的提高，官方提高了更优质的设计模式
    /// 但关键是要很好的掌控
    /// </summary>
    /// <param name="log"></param>
    static void AddDebugLog(string log)
    {
        // Each entry counts 50: starting from 0, eight entries reach exactly 400 and are kept, and
        // the ninth resets the text to itself. The counter is shared with AddDebugLogAndOut.
        mLogCount += 50;

        if (mLogCount > 400)
        {
            mLogCount = 1;

            mDebugLog = log + "\n";
        }
        else
        {
            mDebugLog = mDebugLog + log + "\n";
        }
    }

    static void AddDebugLogAndOut(object log)
    {
        // Counts 1 per entry; after the reset to 20, the text is cleared again 381 entries later.
        mLogCount ++;
        if (mLogCount > 400)
        {
            mLogCount = 20;
            mDebugLog = AllLogHead + log + "\n";
        }
        else
        {
            mDebugLog = mDebugLog + AllLogHead + log + "\n";
        }
    }

    void ProcessExceptionReport(string condition, string stackTrace, LogType type)
    {
        // Warnings and plain logs are ignored here.
        if (type == LogType.Error || type == LogType.Exception)
        {
            AddDebugLog(string.Format("{0}: {1} {2}", type, condition, stackTrace));
        }
    }

    void Update()
    {
        count++;
        deltaTime += Time.deltaTime;
        // Example: with showTime 1 and 58 frames in 1.0 s, FPS is 58 and milliSecond about 17.2.
        if (deltaTime >= showTime)
        {
            FPS = count / deltaTime;
            milliSecond = deltaTime * 1000.0f / count;
            count = 0;
            deltaTime = 0;
        }

        // The colour is recomputed every frame from the last FPS value, with thresholds of 55 and
        // 30.
        if (FPS >= 55)
        {
            color = Color.green;
        }
        else if (FPS >= 30)
        {
            color = Color.yellow;
        }
        else
        {
            color = Color.red;
        }
    }
}
