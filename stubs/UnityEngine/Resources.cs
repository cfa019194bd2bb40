// Stand-in for UnityEngine.Resources, TextAsset and ScriptableObject. Resources.Load(name) reads the
// folder Resources/ beside the program (or in the working directory):
//   <name>.json | <name>.txt  -> TextAsset
//   <name>.asset              -> ScriptableObject: an optional first line naming its type, then "Field: value" lines
//   <name>.prefab             -> GameObject prefab (outside the scene) in this stand-in's own plain text:
//       GameObject <name>            a child object when indented under another GameObject
//           active: false            object settings: active, tag, layer
//           <ComponentType>          a component (Transform means the object's own)
//               Field: value         a field or property of that component
// Values: numbers, true/false, text, enum names ("A|B" for flags), vectors and colours as "x y z" numbers,
// lists as "a, b", [] empty, @ the root object and @Child/Path an object of the prefab (a component field
// takes that object's component of the field's type), res:Name another resource, blank a placeholder
// object of the field's type (art). A field with no value takes the indented lines below it as a nested object.
// Any other type asked of Load (art: clips, materials, sprites) is a blank placeholder named after it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // Only the constructor runs, unlike Unity, which also calls the new instance's Awake
            // and OnEnable.
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static string Root
        {
            get
            {
                string beside = Path.Combine(AppContext.BaseDirectory, "Resources");
                return Directory.Exists(beside) ? beside : "Resources";
            }
        }

        public static T Load<T>(string name) where T : Object
        {
            return Load(name, typeof(T)) as T;
        }

        public static Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        public static Object Load(string name, Type type)
        {
            // The cache is keyed by name and type name, so Load(name) and Load<GameObject>(name)
            // build two separate copies of the same prefab, unlike Unity, where both calls give
            // the same asset object.
            string key = name + ":" + type.Name;
            if (cache.TryGetValue(key, out var found) && found != null)
                return found;
            string path = Path.Combine(Root, name);
            Object result = null;
            if (File.Exists(path + ".prefab"))
                result = LoadPrefab(File.ReadAllLines(path + ".prefab"));
            else if (File.Exists(path + ".asset"))
                result = LoadAsset(File.ReadAllLines(path + ".asset"), type);
            else if (File.Exists(path + ".json") || File.Exists(path + ".txt"))
                result = new TextAsset { text = File.ReadAllText(File.Exists(path + ".json") ? path + ".json" : path + ".txt") };
            else if (!typeof(GameObject).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type)
                && type != typeof(TextAsset) && type != typeof(Object) && !typeof(Component).IsAssignableFrom(type))
                result = (Object)Activator.CreateInstance(type, true);
            if (result == null)
                return null;
            result.name = Path.GetFileName(name);
            cache[key] = result;
            return result;
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out var t))
                return t;
            var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } }).ToArray();
            t = all.FirstOrDefault(x => x.FullName == name) ?? all.FirstOrDefault(x => x.Name == name && typeof(Object).IsAssignableFrom(x));
            if (t == null)
                throw new Exception("Resources: no type " + name);
            return types[name] = t;
        }

        sealed class Line
        {
            public int indent;
            public string key;
            public string value;
        }

        static List<Line> Parse(string[] text)
        {
            var lines = new List<Line>();
            foreach (var raw in text)
            {
                string trimmed = raw.Trim();
                if (trimmed.Length == 0 || trimmed.StartsWith("#"))
                    continue;
                int indent = raw.Replace("\t", "    ").Length - raw.Replace("\t", "    ").TrimStart().Length;
                int colon = trimmed.IndexOf(':');
                bool field = colon > 0 && !trimmed.StartsWith("GameObject ");
                lines.Add(new Line { indent = indent, key = field ? trimmed.Substring(0, colon).Trim() : trimmed, value = field ? trimmed.Substring(colon + 1).Trim() : null });
            }
            return lines;
        }

        static Object LoadAsset(string[] text, Type type)
        {
            var lines = Parse(text);
            int start = 0;
            if (lines.Count > 0 && lines[0].value == null)
                type = FindType(lines[start++].key);
            var asset = (Object)Activator.CreateInstance(type, true);
            var fills = new List<Action>();
            Fill(asset, lines, ref start, -1, null, fills);
            foreach (var fill in fills)
                fill();
            return asset;
        }

        static GameObject LoadPrefab(string[] text)
        {
            var lines = Parse(text);
            int i = 0;
            var fills = new List<Action>();
            GameObject root = null;
            ReadObject(lines, ref i, null, ref root, fills);
            foreach (var fill in fills)
                fill();
            return root;
        }

        static void ReadObject(List<Line> lines, ref int i, Transform parent, ref GameObject root, List<Action> fills)
        {
            Line head = lines[i++];
            var go = new GameObject(head.key.Substring("GameObject ".Length).Trim(), false);
            if (root == null)
                root = go;
            if (parent != null)
                go.transform.SetParent(parent, false);
            while (i < lines.Count && lines[i].indent > head.indent)
            {
                Line line = lines[i];
                if (line.key.StartsWith("GameObject "))
                    ReadObject(lines, ref i, go.transform, ref root, fills);
                else if (line.value != null)
                {
                    i++;
                    if (line.key == "active")
                        go.active_self = bool.Parse(line.value);
                    else if (line.key == "tag")
                        go.tag = line.value;
                    else if (line.key == "layer")
                        go.layer = int.Parse(line.value);
                }
                else
                {
                    i++;
                    Type type = FindType(line.key);
                    Component c = type == typeof(Transform) ? go.transform : go.GetComponent(type) ?? go.AddComponent(type);
                    Fill(c, lines, ref i, line.indent, root, fills);
                }
            }
        }

        // Sets the fields written under a block; references to objects of the prefab wait in fills
        // until the whole tree is read.
        static void Fill(object target, List<Line> lines, ref int i, int indent, GameObject root, List<Action> fills)
        {
            while (i < lines.Count && lines[i].indent > indent && lines[i].value != null)
            {
                Line line = lines[i++];
                Type type = MemberType(target.GetType(), line.key);
                if (line.value.Length == 0)
                {
                    object nested = Activator.CreateInstance(type, true);
                    Fill(nested, lines, ref i, line.indent, root, fills);
                    SetMember(target, line.key, nested);
                    continue;
                }
                GameObject r = root;
                if (line.value.Contains("@"))
                    fills.Add(() => SetMember(target, line.key, Value(type, line.value, r)));
                else
                    SetMember(target, line.key, Value(type, line.value, r));
            }
        }

        internal static Type MemberType(Type type, string name)
        {
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                    return f.FieldType;
                var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (p != null)
                    return p.PropertyType;
            }
            throw new Exception("Resources: " + type.Name + " has no member " + name);
        }

        internal static void SetMember(object target, string name, object value)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
                var p = t.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite)
                {
                    p.SetValue(target, value);
                    return;
                }
            }
        }

        // Turns the text of a value into a value of the given type (see the header for the forms).
        internal static object Value(Type type, string text, GameObject root)
        {
            text = text.Trim();
            if (type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type item = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = text == "[]" ? new string[0] : text.Split(',');
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(item));
                foreach (var s in items)
                    list.Add(Value(item, s, root));
                if (!type.IsArray)
                    return list;
                var array = Array.CreateInstance(item, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            if (text == "null")
                return null;
            if (typeof(Object).IsAssignableFrom(type))
            {
                if (text == "blank")
                    return Activator.CreateInstance(type, true);
                if (text.StartsWith("res:"))
                    return Load(text.Substring(4), type);
                if (text.StartsWith("@"))
                {
                    string path = text.Substring(1).Trim();
                    Transform t = path.Length == 0 ? root.transform : root.transform.Find(path);
                    if (type == typeof(GameObject))
                        return t.gameObject;
                    return t.gameObject.GetComponent(type);
                }
            }
            if (type == typeof(string))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text.Replace('|', ','), true);
            if (type.IsPrimitive)
                return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            var implicit_int = type.GetMethod("op_Implicit", new[] { typeof(int) });
            if (implicit_int != null && implicit_int.ReturnType == type)
                return implicit_int.Invoke(null, new object[] { int.Parse(text, CultureInfo.InvariantCulture) });
            if (type.IsValueType)
            {
                object v = Activator.CreateInstance(type);
                var parts = text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                var fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public).Where(f => f.FieldType == typeof(float)).ToArray();
                for (int k = 0; k < parts.Length && k < fields.Length; k++)
                    fields[k].SetValue(v, float.Parse(parts[k], CultureInfo.InvariantCulture));
                return v;
            }
            throw new Exception("Resources: cannot read " + type.Name + " from '" + text + "'");
        }
    }
}
