// Stand-in for Unity's prefab import: reads the text prefab format of DESIGN.md into a template hierarchy outside the scene.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    internal static class PrefabFile
    {
        private sealed class Assignment
        {
            internal object Target;
            internal GameObject Owner;
            internal string Member;
            internal string Value;
        }

        private static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        // Each line: indent (2 spaces a level), "Name[!]: Component Component(member=value; member=value)".
        internal static GameObject Parse(string assetName, string text)
        {
            List<GameObject> stack = new List<GameObject>();
            List<Assignment> assignments = new List<Assignment>();
            Dictionary<Component, HashSet<string>> setByFile = new Dictionary<Component, HashSet<string>>(ReferenceEqualityComparer.Instance);
            GameObject root = null;
            int lineNumber = 0;
            foreach (string rawLine in text.Replace("\r", "").Split('\n'))
            {
                lineNumber++;
                if (rawLine.Trim().Length == 0)
                {
                    continue;
                }
                int spaces = rawLine.Length - rawLine.TrimStart(' ').Length;
                int level = spaces / 2;
                string line = rawLine.Trim();
                int colon = line.IndexOf(':');
                string name = colon < 0 ? line : line.Substring(0, colon).Trim();
                string rest = colon < 0 ? "" : line.Substring(colon + 1).Trim();
                bool inactive = name.EndsWith("!", StringComparison.Ordinal);
                if (inactive)
                {
                    name = name.Substring(0, name.Length - 1);
                }
                List<KeyValuePair<string, string>> components = SplitComponents(rest);
                bool rect = components.Exists(c => c.Key == "RectTransform");
                GameObject go = new GameObject(name, true, rect);
                go.m_ActiveSelf = !inactive;
                if (root == null)
                {
                    root = go;
                    go.name = assetName;
                    level = 0;
                }
                else
                {
                    if (level < 1)
                    {
                        level = 1;
                    }
                    if (level > stack.Count)
                    {
                        level = stack.Count;
                    }
                    Transform parent = stack[level - 1].m_Transform;
                    go.m_Transform.m_Parent = parent;
                    parent.m_Children.Add(go.m_Transform);
                }
                stack.RemoveRange(level, stack.Count - level);
                stack.Add(go);

                foreach (KeyValuePair<string, string> entry in components)
                {
                    object target;
                    if (entry.Key == "GameObject")
                    {
                        target = go;
                    }
                    else if (entry.Key == "Transform" || entry.Key == "RectTransform")
                    {
                        target = go.m_Transform;
                    }
                    else
                    {
                        Type type = FindType(entry.Key);
                        if (type == null)
                        {
                            Debug.LogError("Prefab " + assetName + " line " + lineNumber + ": no component type " + entry.Key);
                            continue;
                        }
                        target = go.CreateComponent(type);
                    }
                    HashSet<string> names = new HashSet<string>();
                    foreach (KeyValuePair<string, string> member in SplitMembers(entry.Value))
                    {
                        assignments.Add(new Assignment { Target = target, Owner = go, Member = member.Key, Value = member.Value });
                        names.Add(member.Key);
                    }
                    if (target is Component)
                    {
                        setByFile[(Component)target] = names;
                    }
                }
            }
            if (root == null)
            {
                root = new GameObject(assetName, true, false);
            }
            foreach (Assignment a in assignments)
            {
                try
                {
                    Assign(a, root);
                }
                catch (Exception e)
                {
                    Debug.LogError("Prefab " + assetName + ": cannot set " + a.Member + "=" + a.Value + " on " + a.Target.GetType().Name + ": " + e.Message);
                }
            }
            Bind(root, setByFile);
            return root;
        }

        // "A B(x=1; y=2) C" -> (A, ""), (B, "x=1; y=2"), (C, "").
        private static List<KeyValuePair<string, string>> SplitComponents(string rest)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            int i = 0;
            while (i < rest.Length)
            {
                while (i < rest.Length && rest[i] == ' ')
                {
                    i++;
                }
                int start = i;
                while (i < rest.Length && rest[i] != ' ' && rest[i] != '(')
                {
                    i++;
                }
                string typeName = rest.Substring(start, i - start);
                string args = "";
                if (i < rest.Length && rest[i] == '(')
                {
                    int depth = 0;
                    int open = i;
                    for (; i < rest.Length; i++)
                    {
                        if (rest[i] == '(')
                        {
                            depth++;
                        }
                        else if (rest[i] == ')')
                        {
                            depth--;
                            if (depth == 0)
                            {
                                break;
                            }
                        }
                    }
                    if (depth != 0)
                    {
                        int last = rest.LastIndexOf(')');
                        i = last > open ? last : rest.Length;
                    }
                    args = rest.Substring(open + 1, Math.Min(i, rest.Length) - open - 1);
                    i++;
                }
                if (typeName.Length > 0)
                {
                    list.Add(new KeyValuePair<string, string>(typeName, args));
                }
            }
            return list;
        }

        private static List<KeyValuePair<string, string>> SplitMembers(string args)
        {
            List<KeyValuePair<string, string>> list = new List<KeyValuePair<string, string>>();
            foreach (string part in args.Split(';'))
            {
                int eq = part.IndexOf('=');
                if (eq <= 0)
                {
                    continue;
                }
                list.Add(new KeyValuePair<string, string>(part.Substring(0, eq).Trim(), part.Substring(eq + 1).Trim()));
            }
            return list;
        }

        // A component type by simple name over every loaded assembly (the game's and the stand-ins').
        internal static Type FindType(string simpleName)
        {
            lock (s_Types)
            {
                Type found;
                if (s_Types.TryGetValue(simpleName, out found) && found != null)
                {
                    return found;
                }
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try
                    {
                        types = assembly.GetTypes();
                    }
                    catch (ReflectionTypeLoadException e)
                    {
                        types = e.Types;
                    }
                    foreach (Type t in types)
                    {
                        if (t != null && t.Name == simpleName && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                        {
                            if (found == null || (found.Assembly == typeof(Object).Assembly && t.Assembly != typeof(Object).Assembly))
                            {
                                found = t;
                            }
                        }
                    }
                }
                s_Types[simpleName] = found;
                return found;
            }
        }

        private static void Assign(Assignment a, GameObject root)
        {
            GameObject go = a.Target as GameObject;
            if (go != null)
            {
                if (a.Member == "layer")
                {
                    go.layer = int.Parse(a.Value, CultureInfo.InvariantCulture);
                }
                else if (a.Member == "tag")
                {
                    go.tag = a.Value;
                }
                else
                {
                    throw new ArgumentException("unknown GameObject member");
                }
                return;
            }
            Type memberType;
            Action<object> setter = FindSetter(a.Target, a.Member, out memberType);
            if (setter == null)
            {
                throw new ArgumentException("no such member");
            }
            setter(Convert(a.Value, memberType, a.Owner, root));
        }

        private static Action<object> FindSetter(object target, string member, out Type memberType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                foreach (PropertyInfo p in t.GetProperties(flags))
                {
                    if (p.Name == member && p.GetIndexParameters().Length == 0 && p.GetSetMethod(true) != null)
                    {
                        memberType = p.PropertyType;
                        return v => p.SetValue(target, v);
                    }
                }
                FieldInfo f = t.GetField(member, flags);
                if (f != null && !f.IsStatic)
                {
                    memberType = f.FieldType;
                    return v => f.SetValue(target, v);
                }
            }
            memberType = null;
            return null;
        }

        private static object Convert(string value, Type type, GameObject owner, GameObject root)
        {
            if (type == typeof(string))
            {
                return value.Replace("\\n", "\n");
            }
            if (type == typeof(bool))
            {
                return bool.Parse(value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value, true);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return System.Convert.ChangeType(double.Parse(value, CultureInfo.InvariantCulture), type, CultureInfo.InvariantCulture);
            }
            if (type == typeof(Sprite))
            {
                // A sprite or clip reference becomes a blank placeholder of that name, not the
                // asset itself, whereas a Unity prefab links to the real imported sprite or clip.
                return value.Length == 0 ? null : AssetFiles.PlaceholderSprite(value);
            }
            if (type == typeof(AudioClip))
            {
                return value.Length == 0 ? null : AssetFiles.PlaceholderClip(value);
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                return ResolveObject(value, type, owner, root);
            }
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                string[] parts = value.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                IList list = type.IsArray ? (IList)Array.CreateInstance(element, parts.Length) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < parts.Length; i++)
                {
                    object item = Convert(parts[i], element, owner, root);
                    if (type.IsArray)
                    {
                        list[i] = item;
                    }
                    else
                    {
                        list.Add(item);
                    }
                }
                return list;
            }
            if (type.IsValueType)
            {
                return ParseStruct(value, type);
            }
            throw new ArgumentException("no value of type " + type.Name);
        }

        // "x,y" / "x,y,z" / "r,g,b,a": the struct's constructor taking that many floats.
        private static object ParseStruct(string value, Type type)
        {
            string[] parts = value.Split(',');
            object[] numbers = new object[parts.Length];
            for (int i = 0; i < parts.Length; i++)
            {
                numbers[i] = float.Parse(parts[i].Trim(), CultureInfo.InvariantCulture);
            }
            foreach (ConstructorInfo ctor in type.GetConstructors())
            {
                ParameterInfo[] ps = ctor.GetParameters();
                if (ps.Length == numbers.Length && Array.TrueForAll(ps, p => p.ParameterType == typeof(float)))
                {
                    return ctor.Invoke(numbers);
                }
            }
            if (type == typeof(Quaternion) && numbers.Length == 3)
            {
                return Rotation.FromEuler(new Vector3((float)numbers[0], (float)numbers[1], (float)numbers[2]));
            }
            throw new ArgumentException(type.Name + " takes no " + numbers.Length + " numbers");
        }

        // A path of an object in this prefab: from the owner, then from each ancestor up to the root,
        // else any object whose path ends so; the object itself or its component of the wanted type.
        private static Object ResolveObject(string path, Type type, GameObject owner, GameObject root)
        {
            // A Unity prefab refers to an object by its file ID, but here a reference is a name
            // path, so when several objects match, the first candidate in the order built below
            // wins.
            if (path.Length == 0 || path == "null")
            {
                return null;
            }
            string trimmed = path.Trim('/');
            List<Transform> candidates = new List<Transform>();
            for (Transform t = owner.m_Transform; t != null; t = t.m_Parent)
            {
                Transform found = t.Find(trimmed);
                if (found != null)
                {
                    candidates.Add(found);
                }
            }
            if (trimmed == root.name)
            {
                candidates.Add(root.m_Transform);
            }
            else if (trimmed.StartsWith(root.name + "/", StringComparison.Ordinal))
            {
                Transform found = root.m_Transform.Find(trimmed.Substring(root.name.Length + 1));
                if (found != null)
                {
                    candidates.Add(found);
                }
            }
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(root.m_Transform);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (PathOf(t).EndsWith("/" + trimmed, StringComparison.Ordinal))
                {
                    candidates.Add(t);
                }
                foreach (Transform child in t.m_Children)
                {
                    queue.Enqueue(child);
                }
            }
            foreach (Transform t in candidates)
            {
                Object result = ObjectOfType(t.m_GameObject, type);
                if (!ReferenceEquals(result, null))
                {
                    return result;
                }
            }
            throw new ArgumentException("no object " + path + " with a " + type.Name);
        }

        private static string PathOf(Transform t)
        {
            StringBuilder path = new StringBuilder(t.m_GameObject.name);
            for (Transform p = t.m_Parent; p != null; p = p.m_Parent)
            {
                path.Insert(0, p.m_GameObject.name + "/");
            }
            return "/" + path;
        }

        private static Object ObjectOfType(GameObject go, Type type)
        {
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                return go;
            }
            if (typeof(Component).IsAssignableFrom(type) || type.IsInterface)
            {
                return go.GetComponent(type);
            }
            return null;
        }

        // UIKit's binding rule: a Component/GameObject field the file left unset gets the nearest
        // descendant (breadth-first) named like the field.
        private static void Bind(GameObject root, Dictionary<Component, HashSet<string>> setByFile)
        {
            // Unity's own prefab loading fills no field by matching names and leaves unassigned
            // references null. This pass goes beyond Unity and can fill fields that a real load
            // would leave empty.
            List<GameObject> all = new List<GameObject>();
            Queue<Transform> queue = new Queue<Transform>();
            queue.Enqueue(root.m_Transform);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                all.Add(t.m_GameObject);
                foreach (Transform child in t.m_Children)
                {
                    queue.Enqueue(child);
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_Components)
                {
                    if (c is Transform)
                    {
                        continue;
                    }
                    HashSet<string> set;
                    setByFile.TryGetValue(c, out set);
                    foreach (FieldInfo field in Serialization.Fields(c.GetType()))
                    {
                        Type ft = field.FieldType;
                        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft))
                        {
                            continue;
                        }
                        if ((set != null && set.Contains(field.Name)) || !ReferenceEquals(field.GetValue(c), null))
                        {
                            continue;
                        }
                        Object found = NearestNamed(go, field.Name, ft);
                        if (!ReferenceEquals(found, null))
                        {
                            field.SetValue(c, found);
                        }
                    }
                }
            }
        }

        private static Object NearestNamed(GameObject go, string name, Type type)
        {
            Queue<Transform> queue = new Queue<Transform>(go.m_Transform.m_Children);
            while (queue.Count > 0)
            {
                Transform t = queue.Dequeue();
                if (t.m_GameObject.name == name)
                {
                    Object result = ObjectOfType(t.m_GameObject, type);
                    if (!ReferenceEquals(result, null))
                    {
                        return result;
                    }
                }
                foreach (Transform child in t.m_Children)
                {
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }
}
