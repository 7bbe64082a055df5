/*
 * Holds process-wide settings and enums as public static fields and constants, which other classes
 * read and write directly. The static fields are mutable; for example, AudioSoundManager toggles
 * the sound flags at runtime and reads them on each play request. The Vector3 fields are fixed
 * world positions for spawning actors and objects.
 */
using System.Collections.Generic;
using UnityEngine;

public class Const
{
    public const string AppName = "xmxy";
    public const string ExtName = ".unity3d";

    //文件的压缩类型
    public const string ZipExtName = ".zip";

    //事件配置地址
    public const string DownAssetPath = "StreamingAssets/Icon";

    public const int LOADING_STATE_START = 0;
    public const int LOADING_STATE_END = 1;
    #region ---关于字体颜色----
    public static string Color_Star = "<color=" + "#ffffff" + ">"; //白色
    public static string Color_End = "</color>";    //字符串段落结尾


    public static float flt_ClickLastTime = 0;     //按键消耗间隔时间

    public static float flt_Progress = 0;
    #endregion
    /// <summary>
    /// MyDebug reads this the first time each log property is read, to pick real logging or a no-op
    /// delegate; changing it afterwards does not affect delegates already created.
    /// </summary>
    public static bool b_isDebug = true;                            //true发布 fales上线
    public static bool is_NeedPackageTime = true;

    public static List<string> list_postAppInfo;
    public static float flt_ClickWaitTime = 0.2f;

    public static float flt_CameraFieldOfView = 60f;     //默认场景相机视野
    public static bool Is_OpenCameraScale = true;          //是否打开镜头伸缩


    /// <summary>
    /// Written by FnSetBgOnOff and FnSetEffectOnOff and checked by FnPlayBg and FnPlayEffect.
    /// </summary>
    public static bool B_IsBgSound = true;//背景音乐开关
    public static bool B_IsEffectSound = true;//音效音乐开关
    public static float Flt_BgSoundDefaultVolume = 0.5f;//背景音乐默认音量
    /// <summary>
    /// FnInitAllEffectVo applies this value to every existing effect source.
    /// </summary>
    public static float Flt_EffectSoundDefaultVolume = 0.8f;//音效音乐默认音量

    /// <summary>
    /// The starting value equals UIMsgID.Int_MainUIStar, 3000.
    /// </summary>
    public static int TaskType = 3000;//游戏当前页面类型

    /// <summary>
    /// 摄像机指向类型枚举
    /// </summary>
    public enum CameraViewState
    {
        CameraFree, CameraAuto, CameraLock
    }

    /// <summary>
    /// 摄像机指向
    /// </summary>
    public static CameraViewState enum_CameraView = CameraViewState.CameraLock;

    /// <summary>
    /// 摄像机视野调整
    /// </summary>
    public enum CamFieldOfViewType
    {
        Far, Near
    }

    /// <summary>
    /// 加载地图类型枚举
    /// </summary>
    public enum MapType
    {
        CITY, FIELD, SINGLEDUNGEON, MULTIDUNGEON
    };

    /// <summary>
    /// 任务状态
    /// </summary>
    public enum TaskState
    {
        /// <summary>
        /// The explicit values 0 to 2 fix the numeric form of each state.
        /// </summary>
        Begion = 0, Doing = 1, Finish = 2
    }


    /// <summary>
    /// 图像质量
    /// </summary>
    public enum GameQuailtyType
    {
        LOW, MID, HIGHT
    }

    /// <summary>
    /// 角色类型枚举
    /// </summary>
    public enum ActorType
    {
        PLAYER, PET, OTHER,MONSTER, NPC
    };

    #region  ---与角色起始点有关---

    /// <summary>
    /// 角色出生点
    /// </summary>
    public static Vector3 v3_PlayerStarPos = new Vector3(8.0f, 2.5f, -6.0f);

    /// <summary>
    /// 宠物出生点
    /// </summary>
    public static Vector3 v3_PetStarPos = new Vector3(8.0f, 2.5f, -7.0f);

    /// <summary>
    /// 雪宝出生点
    /// </summary>
    public static Vector3 v3_NpcStarPos = new Vector3(5, 0, 8.5f);

    /// <summary>
    /// 雪怪链接点
    /// </summary>
    public static Vector3 v3_MonsterStarPos = new Vector3(-18.6f, 0, -7);

    /// <summary>
    /// 任务牌子
    /// </summary>
    public static Vector3 v3_TaskBoard = new Vector3(20, 2, -13);

    #endregion
}
