using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameNamingScheme : MonoBehaviour
{
    /// <summary>
    /// Star and End are used only as the type of the panel fields below.
    /// </summary>
    public enum PanleType
    {
        Star,
        End
    }
    #region///变量声明
    /// <summary>
    /// The fields in this class are declared but never read or written by its methods.
    /// </summary>
    private string str_Name = null;
    private char chr_Name;
    private byte bte_Byte = 0;
    private int int_Age;
    private float flt_Value = 0;
    private long lng_LongTime = 0;
    private double dbl_Net = 0;
    private uint uint_Agree = 0;
    private bool is_True = false;
    public bool Is_TimeOut;
    private Vector2 v2_pos;
    private Vector3 v3_pos;
    private Color color_green;
    private List<int> list_AllAges;                                 //物品表
    private Dictionary<int, string> dic_AllItems;                       //数组字典
    private int[] arr_Ages;                                         //数字
    public string Str_Name { get => str_Name; set => str_Name = value; }
    /// <summary>
    /// Declared but not referenced anywhere in this class.
    /// </summary>
    const int NUM_KEYVALUE = 1;                                     //修改这里的值
    #endregion
    /// <summary>
    /// DoSomething
    /// </summary>
    ///变量定义，赋值
    #region///引用脚本变量声明
    Button btn_Click;                                        //声明对象
    Image img_Logo;
    Text text_ItemName = null;
    public Text Text_GameName;
    ScrollRect scroll_Package;                                  //声明滑动框等
    Toggle toggle_Select;
    public AudioClip audioClip_Bg;                             //声明基础音乐变量
    public AudioClip AudioClip_Bg;
    public AudioSource AudioSource_GameSound;                      //声明音频组件
    #endregion
    #region///GameObject定义
    private Camera cam_UICamer;
    GameObject obj_Somthing;
    Transform trn_City;
    RectTransform rtr_Somthing;
    /// <summary>
    /// The private field defaults to End, while the public field starts at Star, the enum's first
    /// value.
    /// </summary>
    private PanleType enum_PanleType = PanleType.End;
    public PanleType Enum_PanleType;
    #endregion
    /// <summary>
    /// Tools
    /// </summary>
    #region///GameObject定义
    public RectTransform Rtrn_Somthing { get => rtr_Somthing; set => rtr_Somthing = value; }
    /// <summary>
    /// The backing dictionary is never created here, so it stays null until a caller assigns one.
    /// </summary>
    public Dictionary<int, string> Dic_AllItems { get => dic_AllItems; set => dic_AllItems = value; }
    private TempDataClass cls_TmepData=null;
    public TempDataClass Cls_TempData;
    #endregion
    #region///定义区
    /// <summary>
    /// int_fn,uint_fn,float_fn,double_fn,bool_fn,string_fn
    /// long_fn,short_fn,byte_fn,char_fn,Object_fn,ref_fn,out_fn.
    /// public基础类型，private getter和setter，
    /// readonly readonly修饰,junggleint只读自动属性读写，
    /// ?键Vector2类中xy的值，Vector3类中xy的值和z的值
    /// virtual_fn虚拟方法，overrider重写方法？？？
    /// 创建类，属性变量可以指向该类，获取其public值//类可以类似变量似的new，访问
    /// MyClass classTest=new MyClass();
    /// classTest.public_value;
    /// 方法则在外部通过类()调用
    /// classTest.1;
    ///变量定义，赋值
    /// int int_name=1;
    /// private int int_name{get;set;} =1
    /// uint uint_name=101;
    /// float float_val=1.0f;
    /// double double_name=301.302;
    /// bool isBool=true(false);
    /// string string_Name="name";
    /// long longTime=0;(CLR类型by[64位])|int_age|(CLR类型by[32位])|int32
    /// short short_name=301;
    /// byte byte_val=inte;
    /// char chr_name="a";
    /// Object object_name="0";
    /// List<int> lstname=new List<int>()
    /// Dictionary<int,string> Dicname=new Dictionary<int,string>()键和值对
    /// ref ref_name值的引用
    /// out out_name值的直接更改
    /// var var_name="varchar"//定义数据类型的字符但只允许在类型存在前提下///随变量声明
    /// 枚举类型
    /// int _1til6=1;
    /// int _7til12=7;
    /// enum MonthOfName{};我们可以定义一个枚举，用来描述月份的名称和简略信息。
    /// enum MonthOfName
    /// {
    /// Jan = 1,
    /// Feb = 2,
    /// Mar = 3,
    /// Apr = 4,
    /// May = 5,
    /// Jun = 6,
    /// Jul = 7,
    /// Aug = 8,
    /// Sep = 9,
    /// Oct = 10,
    /// Nov = 11,
    /// Dec = 12
    /// };
    ///可以定义一个名为 DateTime 的结构体，用来表示日期和时间。
    /// struct DateTime
    ///{
    /// public int year;
    /// public MonthOfName month;
    /// public int day;
    /// public int hour;
    /// public int minute;
    /// public int second;
    /// };
    /// </summary>
    #endregion




    /// <summary>
    /// 生命周期
    /// Awake/Start/Update/OnDestroy/OnApplication/OnDisable/OnEnable
    /// </summary>
    // Use this for initialization  在创建游戏对象并把此脚本挂载到游戏对象上之后最先调用这个方法
    private void Awake()
    {
        ///类型转换
        /// <summary>
        /// 强制类型转换
        /// 在变量声明之前//类型转换(类型)
        /// float_fn = age;
        /// int_tpname=(int)float_fn;
        /// 虚拟方法父类被子类声明调用//有值
        /// Method继承--在属性和方法之前加上virtual关键字
        /// 重写父类的方法与属性---override关键字
        /// virtual function
        /// public virtual int VirtualMethod()
        /// {
        ///return 1;
        /// }
        /// override function
        /// public override int VirtualMethod()
        /// {
        ///return 2;
        /// }
        /// 重载function
        /// public Method(参数)//保证类型中方法不同
        /// new Class().Method
        /// </summary>
        /// 


       
    }
    // Use this for initialization 
    void Start()
    {
    }

    // Update is called once per frame  每次刷新都会调用这个方法
    void Update()
    {
    }



    #region///方法
    /// <summary>
    /// 转始化
    /// 四则运算
    /// </summary>                                
    void FnmTestInit()//初始化方法
    {
    }
    /// <summary>
    /// FnTestInit and FnGetNameByValue have empty bodies, so calling them has no effect.
    /// </summary>
    public void FnTestInit()
    {
    }

    public void FnGetNameByValue(int uiName)
    { 
    }
    #endregion

}
