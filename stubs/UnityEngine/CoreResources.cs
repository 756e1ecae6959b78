// Stand-in for the Unity engine (UnityEngine): Resources (views read from text files), TextAsset, AssetBundle, WWW, WWWForm.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Serves Resources, TextAsset, AssetBundle, WWW and WWWForm from files next to the running
    /// assembly. ViewReader parses each view's .prefab text once into a GameObject tree, which is
    /// cached by name. Text assets and named blank assets are cached alongside the views, and Reset
    /// clears both caches.
    /// </summary>
    public static class Resources
    {
        // Views (<Name>.prefab) and text assets (<Name>.txt ...): src/Resources, copied next to the running assembly.
        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<string, GameObject> views = new Dictionary<string, GameObject>();
        static readonly Dictionary<string, Object> blanks = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        // The view's root (or its component of the asked type), or a text asset; null when there is none.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance;
            if (typeof(TextAsset).IsAssignableFrom(type)) return Text(path);
            GameObject g = View(path);
            if (g == null) return type == typeof(Object) ? Text(path) : null;
            if (type == typeof(Object) || type == typeof(GameObject)) return g;
            return typeof(Component).IsAssignableFrom(type) ? g.GetComponent(type) : null;
        }

        /// <summary>
        /// Only objects this stub knows are found: those PlayerLoop tracks, the cached views with
        /// all their children, and the blank and text assets. Unity also returns every other loaded
        /// asset.
        /// </summary>
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            IEnumerable<GameObject> objs = PlayerLoop.AllObjects.Concat(views.Values.Where(g => g != null).SelectMany(g => g.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject));
            return objs.Cast<Object>().Concat(objs.SelectMany(g => g.comps)).Concat(blanks.Values)
                .Where(o => o && type.IsInstanceOfType(o)).Distinct().ToArray();
        }

        /// <summary>
        /// Finished at once and unloads nothing, whereas Unity unloads unreferenced assets
        /// asynchronously.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

        internal static void Reset()
        {
            views.Clear();
            blanks.Clear();
        }

        internal static GameObject View(string name)
        {
            if (views.TryGetValue(name, out GameObject g)) return g;
            string file = Path.Combine(Folder, name + ".prefab");
            if (!File.Exists(file)) return views[name] = null;
            return ViewReader.Read(name, file, views);
        }

        static TextAsset Text(string path)
        {
            string key = "text:" + path;
            if (blanks.TryGetValue(key, out Object o)) return (TextAsset)o;
            string full = Path.Combine(Folder, path), dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".prefab")).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault()
                : null;
            if (file == null) return null;
            var t = new TextAsset { bytes = File.ReadAllBytes(file), name = Path.GetFileName(path) };
            blanks[key] = t;
            return t;
        }

        // A blank asset of the type named "Name" or "Name:length" (clips); shared by name.
        internal static Object Blank(Type type, string text)
        {
            string key = type.FullName + ":" + text;
            if (blanks.TryGetValue(key, out Object o)) return o;
            string name = text;
            float length = -1f;
            int colon = text.LastIndexOf(':');
            if (colon > 0 && float.TryParse(text.Substring(colon + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out float l))
            {
                name = text.Substring(0, colon);
                length = l;
            }
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                var g = new GameObject(name, true);
                o = type == typeof(GameObject) ? g : g.AddComponent(type);
            }
            else
            {
                o = (Object)Cloner.Create(type);
                o.name = name;
                if (length >= 0f) type.GetProperty("length")?.SetValue(o, length);
            }
            return blanks[key] = o;
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text => Encoding.UTF8.GetString(bytes ?? new byte[0]);
    }

    // The view format (see the README's paragraph on the view files): an indented tree of object names, "+ Type field=value ..." component lines.
    static class ViewReader
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static int assemblies;

        internal static GameObject Read(string name, string file, Dictionary<string, GameObject> cache)
        {
            string[] lines = File.ReadAllLines(file);
            var stack = new List<GameObject>();
            var sets = new List<(Object target, string args, int line)>();
            var added = new HashSet<Component>();
            var included = new HashSet<GameObject>();
            for (int i = 0; i < lines.Length; i++)
            {
                string raw = lines[i].TrimEnd(), text = raw.Trim();
                if (text.Length == 0 || text[0] == '#') continue;
                int depth = (raw.Length - raw.TrimStart(' ').Length) / 2;
                string where = file + ":" + (i + 1) + ": ";
                if (text.StartsWith("+"))
                {
                    if (depth < 1 || depth > stack.Count) throw new FormatException(where + "component line outside an object");
                    GameObject owner = stack[depth - 1];
                    text = text.Substring(1).Trim();
                    int sp = text.IndexOf(' ');
                    string typeName = sp < 0 ? text : text.Substring(0, sp);
                    Object target = typeName == "GameObject" ? owner : typeName == "Transform" ? owner.tr : Add(owner, typeName, added, where);
                    sets.Add((target, sp < 0 ? "" : text.Substring(sp + 1), i + 1));
                }
                else
                {
                    if (depth > stack.Count || (depth == 0 && stack.Count > 0)) throw new FormatException(where + "bad indentation");
                    // "Name : View" makes the object a copy of another view; lines below it set or add to the copy.
                    int include = text.IndexOf(" : ", StringComparison.Ordinal);
                    Transform same = depth > 0 && included.Contains(stack[depth - 1]) ? stack[depth - 1].tr.kids.FirstOrDefault(k => k.go.nm == text) : null;
                    GameObject g = same != null ? same.go : include > 0 ? (GameObject)Cloner.Clone(Resources.View(text.Substring(include + 3)) ?? throw new FormatException(where + "no view " + text.Substring(include + 3)), true) : new GameObject(text, true);
                    if (include > 0)
                    {
                        g.nm = text.Substring(0, include);
                        foreach (Transform t in g.GetComponentsInChildren<Transform>(true)) included.Add(t.go);
                    }
                    if (depth > 0 && same == null) g.tr.Attach(stack[depth - 1].tr);
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(g);
                }
            }
            if (stack.Count == 0) throw new FormatException(file + ": empty view");
            GameObject root = stack[0];
            cache[name] = root;
            foreach (var (target, args, line) in sets)
                foreach (string pair in Split(args))
                {
                    int eq = pair.IndexOf('=');
                    string where = file + ":" + line + ": ";
                    try
                    {
                        if (eq <= 0) throw new FormatException("expected field=value");
                        Set(target, pair.Substring(0, eq), pair.Substring(eq + 1), root);
                    }
                    catch (Exception e)
                    {
                        cache.Remove(name);
                        throw new FormatException(where + pair + ": " + e.Message, e);
                    }
                }
            return root;
        }

        // A component line adds a component, or takes one that RequireComponent added before.
        static Component Add(GameObject owner, string typeName, HashSet<Component> added, string where)
        {
            Type t = FindType(typeName) ?? throw new FormatException(where + "unknown component type " + typeName);
            Component c = owner.comps.FirstOrDefault(x => x.GetType() == t && !added.Contains(x)) ?? owner.AddComponent(t);
            added.Add(c);
            return c;
        }

        // By simple name: global namespace first, then UnityEngine.
        static Type FindType(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (!types.ContainsKey(name) && all.Length != assemblies)
            {
                assemblies = all.Length;
                types.Clear();
                foreach (string ns in new[] { null, "UnityEngine" })
                    foreach (Assembly a in all)
                    {
                        Type[] ts;
                        try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException e) { ts = e.Types.Where(x => x != null).ToArray(); }
                        foreach (Type t in ts)
                            if (t.Namespace == ns && !t.IsNested && typeof(Component).IsAssignableFrom(t) && !types.ContainsKey(t.Name)) types[t.Name] = t;
                    }
            }
            return types.TryGetValue(name, out Type found) ? found : null;
        }

        // A field of that name (any visibility, base classes too), else a settable property.
        static void Set(Object target, string name, string value, GameObject root)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, all);
                if (f != null) { f.SetValue(target, Value(value, f.FieldType, root)); return; }
            }
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(name, all);
                if (p != null && p.SetMethod != null) { p.SetValue(target, Value(value, p.PropertyType, root)); return; }
            }
            throw new FormatException("no field or settable property '" + name + "' on " + target.GetType().Name);
        }

        static object Value(string s, Type t, GameObject root)
        {
            bool quoted = s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"';
            if (!quoted && s == "null") return null;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type et = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                List<string> items = s.StartsWith("[") && s.EndsWith("]") ? Split(s.Substring(1, s.Length - 2)) : new List<string> { s };
                IList list = t.IsArray ? Array.CreateInstance(et, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++)
                {
                    object v = Value(items[i], et, root);
                    if (t.IsArray) list[i] = v; else list.Add(v);
                }
                return list;
            }
            if (quoted) s = Unquote(s);
            Type nt = Nullable.GetUnderlyingType(t);
            if (nt != null) t = nt;
            if (t == typeof(string) || t == typeof(object)) return s;
            if (t.IsEnum) return Enum.Parse(t, s);
            if (t == typeof(bool)) return bool.Parse(s);
            if (t.IsPrimitive) return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (typeof(Object).IsAssignableFrom(t)) return Reference(s, t, root);
            if (t.IsValueType)
            {
                float[] f = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                if (t == typeof(Quaternion)) return Quaternion.Euler(f[0], f[1], f[2]);
                ConstructorInfo ctor = t.GetConstructor(Enumerable.Repeat(typeof(float), f.Length).ToArray());
                if (ctor != null) return ctor.Invoke(f.Cast<object>().ToArray());
            }
            throw new FormatException("cannot read '" + s + "' as " + t.Name);
        }

        // "#path" inside this view, "$Name" another view or a blank asset, "Name:length" a blank clip.
        static object Reference(string s, Type t, GameObject root)
        {
            GameObject g;
            if (s.StartsWith("#"))
            {
                Transform tr = s.Length == 1 ? root.tr : root.tr.Find(s.Substring(1));
                g = tr != null ? tr.go : throw new FormatException("no object " + s + " in this view");
            }
            else if (s.StartsWith("$") && (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)))
                g = Resources.View(s.Substring(1)) ?? throw new FormatException("no view " + s.Substring(1));
            else if (s.StartsWith("$")) return Resources.Blank(t, s.Substring(1));
            else if (typeof(AnimationClip).IsAssignableFrom(t)) return Resources.Blank(t, s);
            else throw new FormatException("expected #path or $Name: " + s);
            if (t == typeof(GameObject) || t == typeof(Object)) return g;
            return g.GetComponent(t) ?? throw new FormatException("no " + t.Name + " on " + s);
        }

        // Space-separated tokens; quotes and [lists] kept whole.
        internal static List<string> Split(string s)
        {
            var list = new List<string>();
            int i = 0;
            while (i < s.Length)
            {
                if (char.IsWhiteSpace(s[i])) { i++; continue; }
                int start = i, depth = 0;
                bool quote = false;
                for (; i < s.Length; i++)
                {
                    char c = s[i];
                    if (quote) { if (c == '\\') i++; else if (c == '"') quote = false; }
                    else if (c == '"') quote = true;
                    else if (c == '[') depth++;
                    else if (c == ']') depth--;
                    else if (char.IsWhiteSpace(c) && depth == 0) break;
                }
                list.Add(s.Substring(start, Math.Min(i, s.Length) - start));
            }
            return list;
        }

        static string Unquote(string s)
        {
            var b = new StringBuilder();
            for (int i = 1; i < s.Length - 1; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length - 1) i++;
                b.Append(s[i]);
            }
            return b.ToString();
        }
    }

    /// <summary>
    /// Unlike Unity, Load here never gives null for a name the bundle lacks. Unload ignores its
    /// argument, so loaded objects are not destroyed even when it is true.
    /// </summary>
    public class AssetBundle : Object
    {
        // The view of that name, or a blank asset of the asked type.
        public Object Load(string name, Type type) => Resources.Load(name, type) ?? Resources.Blank(type, name);
        // Gone afterwards: it compares equal to null, as a destroyed object does.
        public void Unload(bool unloadAllLoadedObjects) => dead = true;
    }

    // No network: a web address is reported to the host with the form it posts, and fails; a local or jar:file address gives a plain AssetBundle at once.
    public class WWW : IDisposable
    {
        public readonly string url;
        public readonly byte[] postData;
        /// <summary>
        /// Kept but never sent, unlike Unity, which adds these headers to the request.
        /// </summary>
        public readonly Hashtable headers;
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public AssetBundle assetBundle { get; private set; }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Hashtable headers)
        {
            this.url = url;
            this.postData = postData;
            this.headers = headers;
            if (url.StartsWith("http://") || url.StartsWith("https://"))
            {
                PlayerLoop.Report("www " + url + (postData == null ? "" : " " + Encoding.UTF8.GetString(postData)));
                error = "no network";
            }
            else assetBundle = new AssetBundle { name = url.Substring(url.LastIndexOf('/') + 1) };
            // Set in the constructor, so isDone is already true when the object is returned; in
            // Unity it turns true only when the download ends.
            isDone = true;
        }

        /// <summary>
        /// The version is ignored and nothing is cached, whereas Unity uses the version to choose
        /// between a cached copy and a fresh download.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version) => new WWW(url);

        /// <summary>
        /// Empty body, whereas Unity's Dispose aborts an unfinished request and releases its data.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) => fields.Add(Uri.EscapeDataString(fieldName) + "=" + Uri.EscapeDataString(value));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
