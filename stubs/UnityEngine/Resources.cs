// Stand-in for UnityEngine's Resources: reads one JSON file an asset under Resources.Root (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public static class Resources
    {
        public static string Root { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        internal static bool loading;

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
        /// <summary>
        /// Unlike Unity, which loads assets built into the player, this parses the text file
        /// Root/path.json, accepting comments and trailing commas. It builds the object from that
        /// file and caches it under the slash-normalized path. A cached object that tests false is
        /// read from disk again.
        /// </summary>
        public static Object Load(string path, Type type)
        {
            type = type ?? typeof(Object);
            path = path.Replace('\\', '/').Trim('/');
            if (!cache.TryGetValue(path, out Object asset) || !asset)
            {
                string file = Path.Combine(Root, path + ".json");
                if (!File.Exists(file)) return null;
                bool was = loading;
                loading = true;
                try
                {
                    using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }))
                        asset = ReadAsset(doc.RootElement, type, Path.GetFileName(path));
                }
                finally { loading = was; }
                if (asset == null) return null;
                cache[path] = asset;
            }
            if (type.IsInstanceOfType(asset)) return asset;
            return asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
        }

        public static Object[] LoadAll(string folder) { return LoadAll(folder, typeof(Object)); }
        public static Object[] LoadAll(string folder, Type type)
        {
            string dir = Path.Combine(Root, folder);
            if (!Directory.Exists(dir)) return new Object[0];
            return Directory.GetFiles(dir, "*.json", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal)
                .Select(f => Load(Path.GetRelativePath(Root, f).Replace('\\', '/').Substring(0, Path.GetRelativePath(Root, f).Length - 5), type))
                .Where(o => o != null).ToArray();
        }

        /// <summary>
        /// This frees nothing and returns an operation already marked done, whereas Unity unloads
        /// unreferenced assets asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
        internal static void ClearCache() { cache.Clear(); }

        static Object ReadAsset(JsonElement e, Type requested, string fileName)
        {
            bool prefab = e.TryGetProperty("components", out _) || e.TryGetProperty("children", out _)
                || requested == typeof(GameObject) || typeof(Component).IsAssignableFrom(requested);
            if (prefab)
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = ReadObject(e, null, pending, fileName);
                foreach (var p in pending) Fill(p.Key, p.Value, root);
                return root;
            }
            Type t = e.TryGetProperty("type", out JsonElement tn) ? FindType(tn.GetString()) : requested;
            if (t == null || t == typeof(Object) || t.IsAbstract) return null;
            var asset = (Object)Cloner.New(t);
            asset.name = fileName;
            Fill(asset, e, null);
            return asset;
        }

        static GameObject ReadObject(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string defaultName)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : defaultName);
            if (e.TryGetProperty("layer", out JsonElement l)) go.layer = l.GetInt32();
            if (e.TryGetProperty("tag", out JsonElement tag)) go.tag = tag.GetString();
            if (e.TryGetProperty("isStatic", out JsonElement st)) go.isStatic = st.GetBoolean();
            if (e.TryGetProperty("active", out JsonElement a)) go.activeField = a.GetBoolean();
            go.transform.SetParent(parent, false);
            SetTransform(go.transform, e);
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonProperty c in comps.EnumerateObject())
                {
                    Type t = FindType(c.Name);
                    if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogWarning("Resources: unknown component " + c.Name); continue; }
                    if (t == typeof(Transform)) SetTransform(go.transform, c.Value);
                    else pending.Add(new KeyValuePair<Component, JsonElement>(go.GetComponent(t) ?? go.AddComponent(t), c.Value));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement c in children.EnumerateArray()) ReadObject(c, go.transform, pending, "GameObject");
            return go;
        }

        static void SetTransform(Transform t, JsonElement e)
        {
            if (e.TryGetProperty("position", out JsonElement p)) t.lp = (Vector3)Value(p, typeof(Vector3), null);
            if (e.TryGetProperty("rotation", out JsonElement r)) t.lr = (Quaternion)Value(r, typeof(Quaternion), null);
            if (e.TryGetProperty("scale", out JsonElement s)) t.ls = (Vector3)Value(s, typeof(Vector3), null);
        }

        internal static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found)) return found;
            try { Assembly.Load("Game"); } catch (Exception) { }
            Type best = null;
            foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException ex) { all = ex.Types.Where(x => x != null).ToArray(); }
                foreach (Type t in all)
                    if ((t.FullName == name || t.Name == name) && typeof(Object).IsAssignableFrom(t))
                        if (best == null || asm.GetName().Name == "Game") best = t;
            }
            return types[name] = best;
        }

        // Sets fields (or properties) of obj from a JSON object; root is the prefab that object paths are relative to.
        static void Fill(object obj, JsonElement e, GameObject root)
        {
            foreach (JsonProperty p in e.EnumerateObject())
            {
                if (p.Name == "type" && obj is Object) continue;
                Type t = obj.GetType();
                MemberInfo m = Member(t, p.Name, StringComparison.Ordinal) ?? Member(t, p.Name, StringComparison.OrdinalIgnoreCase);
                if (m is FieldInfo f) f.SetValue(obj, Value(p.Value, f.FieldType, root));
                else if (m is PropertyInfo pi) pi.SetValue(obj, Value(p.Value, pi.PropertyType, root));
                else if (obj is Object) Debug.LogWarning("Resources: " + t.Name + " has no member " + p.Name);
            }
            Defaults(obj, 0);
        }

        // As Unity's serializer does, a loaded object's serialized arrays and [Serializable] class fields are never null.
        static void Defaults(object obj, int depth)
        {
            foreach (FieldInfo f in obj.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                Type t = f.FieldType;
                if (f.GetValue(obj) != null || !(f.IsPublic || f.IsDefined(typeof(SerializeField), true)) || f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                if (t.IsArray && t.GetArrayRank() == 1) f.SetValue(obj, Array.CreateInstance(t.GetElementType(), 0));
                else if (depth < 7 && t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(Type.EmptyTypes) != null)
                {
                    object o = Activator.CreateInstance(t);
                    Defaults(o, depth + 1);
                    f.SetValue(obj, o);
                }
            }
        }

        static MemberInfo Member(Type type, string name, StringComparison cmp)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetFields(flags).FirstOrDefault(x => string.Equals(x.Name, name, cmp));
                if (f != null) return f;
            }
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperties(flags).FirstOrDefault(x => string.Equals(x.Name, name, cmp) && x.CanWrite && x.GetIndexParameters().Length == 0);
                if (p != null) return p;
            }
            return null;
        }

        static float[] Floats(JsonElement e) { return e.EnumerateArray().Select(x => x.GetSingle()).ToArray(); }

        static object Value(JsonElement e, Type t, GameObject root)
        {
            if (e.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return e.ValueKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
            if (t == typeof(bool)) return e.ValueKind == JsonValueKind.Number ? e.GetDouble() != 0 : e.GetBoolean();
            if (t.IsEnum) return e.ValueKind == JsonValueKind.String ? Enum.Parse(t, e.GetString(), true) : Enum.ToObject(t, e.GetInt64());
            if (t.IsPrimitive) return Convert.ChangeType(e.ValueKind == JsonValueKind.String ? double.Parse(e.GetString(), System.Globalization.CultureInfo.InvariantCulture) : e.GetDouble(), t);
            if (t == typeof(Vector3)) { float[] v = Floats(e); return new Vector3(v[0], v[1], v.Length > 2 ? v[2] : 0); }
            if (t == typeof(Vector2)) { float[] v = Floats(e); return new Vector2(v[0], v[1]); }
            if (t == typeof(Vector4)) { float[] v = Floats(e); return new Vector4(v[0], v[1], v[2], v[3]); }
            if (t == typeof(Color)) { float[] v = Floats(e); return new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1); }
            if (t == typeof(Rect)) { float[] v = Floats(e); return new Rect(v[0], v[1], v[2], v[3]); }
            if (t == typeof(Quaternion)) { float[] v = Floats(e); return v.Length == 4 ? new Quaternion(v[0], v[1], v[2], v[3]) : Quaternion.Euler(v[0], v[1], v[2]); }
            if (t.Name == "AnimationCurve" && e.ValueKind == JsonValueKind.Array)
            {
                Type kt = t.Assembly.GetType("UnityEngine.Keyframe");
                Array keys = Array.CreateInstance(kt, e.GetArrayLength());
                int i = 0;
                foreach (JsonElement k in e.EnumerateArray()) keys.SetValue(Activator.CreateInstance(kt, k[0].GetSingle(), k[1].GetSingle()), i++);
                return Activator.CreateInstance(t, new object[] { keys });
            }
            if (t.IsArray || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
                foreach (JsonElement x in e.EnumerateArray()) list.Add(Value(x, et, root));
                if (!t.IsArray) return list;
                Array arr = Array.CreateInstance(et, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (typeof(Object).IsAssignableFrom(t) && e.ValueKind == JsonValueKind.String)
            {
                string s = e.GetString();
                if (s.StartsWith("res:")) return Load(s.Substring(4), t);
                Transform tr = root == null ? null : s == "." ? root.transform : root.transform.Find(s);
                if (tr == null) { Debug.LogWarning("Resources: no object at " + s); return null; }
                return t == typeof(GameObject) ? tr.gameObject : t.IsInstanceOfType(tr.gameObject) ? tr.gameObject : (object)tr.gameObject.GetComponent(t);
            }
            if (e.ValueKind == JsonValueKind.Object)
            {
                Type ct = t;
                if (e.TryGetProperty("type", out JsonElement tn) && typeof(Object).IsAssignableFrom(t)) ct = FindType(tn.GetString()) ?? t;
                object o = Cloner.New(ct);
                Fill(o, e, root);
                return o;
            }
            throw new FormatException("Resources: cannot read " + e.GetRawText() + " as " + t.Name);
        }
    }
}
