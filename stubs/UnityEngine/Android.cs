// Stand-in for UnityEngine's Android bridge (AndroidJavaObject, AndroidJavaClass): no Java here, each call is logged and answered with a default.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        private readonly string m_ClassName;

        internal AndroidJavaObject(string className)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[Android] " + m_ClassName + "." + methodName + "(" + Describe(args) + ")");
        }

        public T GetStatic<T>(string fieldName)
        {
            Debug.Log("[Android] static get " + m_ClassName + "." + fieldName);
            return Answer<T>(m_ClassName + "." + fieldName);
        }

        // A Java object answer is a new stand-in object named after what produced it; anything else is the type's default.
        private static T Answer<T>(string source)
        {
            if (typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(source);
            }
            return default(T);
        }

        private static string Describe(object[] args)
        {
            if (args == null || args.Length == 0)
            {
                return "";
            }
            string[] parts = new string[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                parts[i] = args[i] == null ? "null" : args[i].ToString();
            }
            return string.Join(", ", parts);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            Debug.Log("[Android] class " + className);
        }
    }
}
