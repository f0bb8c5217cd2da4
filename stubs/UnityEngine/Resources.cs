// Stand-in for Unity's asset loading (Unity engine, not available here): Resources (with the view-file reader
// for prefabs), TextAsset, AssetBundle and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        // <root>/Assets/Resources/<path>.*, case-insensitive. A view (.prefab) is a GameObject asset, any other file a
        // TextAsset. A missing path gives a blank placeholder of the requested type (none for TextAsset or components).
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            bool wantsGo = type.IsAssignableFrom(typeof(GameObject)), wantsText = type.IsAssignableFrom(typeof(TextAsset));
            string file = Locate(path, wantsGo);
            if (file != null)
            {
                bool view = file.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase);
                if (view ? wantsGo : wantsText)
                {
                    if (!cache.TryGetValue(file, out Object asset))
                        cache[file] = asset = view ? ViewFile.Read(file) : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
                    return asset;
                }
                if (wantsGo || wantsText) return null;
            }
            // In Unity every path that isn't found yields null; here only TextAsset and component
            // requests do, and other types get the cached placeholder below.
            if (type == typeof(TextAsset) || typeof(Component).IsAssignableFrom(type)) return null;
            string key = path.ToLowerInvariant() + "|" + type.FullName;
            if (!cache.TryGetValue(key, out Object p))
                cache[key] = p = Placeholder(type, path.Replace('\\', '/').TrimEnd('/').Split('/').Last());
            return p;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string k in cache.Where(kv => ReferenceEquals(kv.Value, assetToUnload)).Select(kv => kv.Key).ToList()) cache.Remove(k);
        }

        /// <summary>
        /// Unloads nothing and returns an operation that is already done; Unity's call frees assets
        /// that are no longer referenced and completes on a later frame.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true, progress = 1f };

        internal static void ClearCache() => cache.Clear();

        internal static Object Placeholder(Type type, string name)
        {
            Object o = type == typeof(Object) || type == typeof(GameObject)
                ? new GameObject(name, true, false)
                : (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        static string Locate(string path, bool preferView)
        {
            string dir = Path.Combine(Application.dataPath, "Resources");
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 0 || !Directory.Exists(dir)) return null;
            for (int i = 0; i < parts.Length - 1 && dir != null; i++)
                dir = Directory.GetDirectories(dir).OrderBy(d => Path.GetFileName(d) == parts[i] ? 0 : 1)
                    .FirstOrDefault(d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase));
            if (dir == null) return null;
            string last = parts[parts.Length - 1];
            return Directory.GetFiles(dir)
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), last, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => f.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase) == preferView ? 0 : 1)
                .ThenBy(f => f, StringComparer.Ordinal).FirstOrDefault();
        }
    }

    // Reads a view file (see the project's DESIGN.md): one object per line, two spaces of indent per level,
    // "[-]Name: Component, Component(member=value; list=a,b)". The result is an asset, not in the scene.
    static class ViewFile
    {
        static Dictionary<string, List<Type>> types;
        static int assemblyCount;
        static bool referencesLoaded;

        internal static GameObject Read(string file)
        {
            GameObject root = null;
            var stack = new List<GameObject>();
            var values = new List<(Component c, string member, string value, int line)>();
            string[] lines = File.ReadAllLines(file);
            for (int n = 1; n <= lines.Length; n++)
            {
                string raw = lines[n - 1].TrimEnd();
                if (raw.Trim().Length == 0) continue;
                try
                {
                    int indent = raw.Length - raw.TrimStart(' ').Length;
                    string s = raw.Substring(indent);
                    int depth = indent / 2;
                    if (indent % 2 != 0 || depth > stack.Count || (depth == 0 && root != null))
                        throw new FormatException("bad indent");
                    bool inactive = s.StartsWith("-");
                    if (inactive) s = s.Substring(1).TrimStart();
                    int colon = s.IndexOf(':');
                    string name = (colon < 0 ? s : s.Substring(0, colon)).Trim();
                    var specs = Split(colon < 0 ? "" : s.Substring(colon + 1), ',');
                    var go = new GameObject(name, true, specs.Any(c => c.Split('(')[0].Trim() == nameof(RectTransform))) { m_Active = !inactive };
                    if (depth > 0)
                    {
                        Transform p = stack[depth - 1].transform;
                        go.transform.m_Parent = p;
                        p.children.Add(go.transform);
                    }
                    else root = go;
                    stack.RemoveRange(depth, stack.Count - depth);
                    stack.Add(go);
                    foreach (string spec in specs)
                    {
                        int open = spec.IndexOf('(');
                        Type t = FindType((open < 0 ? spec : spec.Substring(0, open)).Trim());
                        Component c = EngineRuntime.AddComponent(go, t);
                        if (open < 0) continue;
                        if (!spec.EndsWith(")")) throw new FormatException("missing ')' in " + spec);
                        foreach (string arg in Split(spec.Substring(open + 1, spec.Length - open - 2), ';'))
                        {
                            int eq = arg.IndexOf('=');
                            if (eq < 0) throw new FormatException("expected member=value: " + arg);
                            values.Add((c, arg.Substring(0, eq).Trim(), arg.Substring(eq + 1).Trim(), n));
                        }
                    }
                }
                catch (Exception ex) when (!(ex is InvalidDataException)) { throw Fail(file, n, ex.Message); }
            }
            if (root == null) throw Fail(file, 1, "empty view");
            foreach (var (c, member, value, line) in values)
            {
                try { Assign(root, c, member, value); }
                catch (Exception ex) { throw Fail(file, line, ex.Message); }
            }
            return root;
        }

        static Exception Fail(string file, int line, string message) => new InvalidDataException(file + ":" + line + ": " + message);

        // Splits at separators outside parentheses; trims, drops empty parts.
        static List<string> Split(string s, char sep)
        {
            var parts = new List<string>();
            int depth = 0, start = 0;
            for (int i = 0; i <= s.Length; i++)
            {
                if (i < s.Length && s[i] == '(') depth++;
                else if (i < s.Length && s[i] == ')') depth--;
                else if (i == s.Length || (s[i] == sep && depth == 0))
                {
                    string p = s.Substring(start, i - start).Trim();
                    if (p.Length > 0) parts.Add(p);
                    start = i + 1;
                }
            }
            return parts;
        }

        // Component types by simple name (or full name) across all loaded assemblies.
        static Type FindType(string name)
        {
            List<Type> found = Lookup(name);
            if (found == null && !referencesLoaded)
            {
                referencesLoaded = true;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies().ToList())
                    foreach (AssemblyName r in a.GetReferencedAssemblies())
                        try { Assembly.Load(r); } catch (Exception) { }
                found = Lookup(name);
            }
            if (found == null) throw new FormatException("unknown component type '" + name + "'");
            if (found.Count > 1) throw new FormatException("ambiguous type '" + name + "': " + string.Join(", ", found.Select(t => t.FullName)));
            return found[0];
        }

        static List<Type> Lookup(string name)
        {
            Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
            if (types == null || all.Length != assemblyCount)
            {
                assemblyCount = all.Length;
                types = new Dictionary<string, List<Type>>();
                foreach (Assembly a in all)
                {
                    Type[] ts;
                    try { ts = a.GetTypes(); } catch (ReflectionTypeLoadException ex) { ts = ex.Types.Where(t => t != null).ToArray(); }
                    foreach (Type t in ts)
                        if (typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition)
                            foreach (string key in new[] { t.Name, t.FullName }.Distinct())
                            {
                                if (!types.TryGetValue(key, out List<Type> l)) types[key] = l = new List<Type>();
                                l.Add(t);
                            }
                }
            }
            return types.TryGetValue(name, out List<Type> r) ? r : null;
        }

        static void Assign(GameObject root, Component c, string member, string value)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = c.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(member, flags);
                if (f != null) { f.SetValue(c, Convert(value, f.FieldType, root)); return; }
                PropertyInfo p = t.GetProperty(member, flags);
                if (p != null && p.CanWrite) { p.SetValue(c, Convert(value, p.PropertyType, root)); return; }
            }
            throw new FormatException(c.GetType().Name + " has no member '" + member + "'");
        }

        static object Convert(string s, Type t, GameObject root)
        {
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
            {
                Type e = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var items = Split(s, ',').Select(x => Convert(x, e, root)).ToList();
                IList list = t.IsArray ? Array.CreateInstance(e, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++) if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (typeof(Object).IsAssignableFrom(t))
            {
                Transform tr = root.transform.Find(s);
                if (tr != null)
                {
                    if (t.IsAssignableFrom(typeof(GameObject))) return tr.go;
                    Component comp = tr.go.components.FirstOrDefault(t.IsInstanceOfType);
                    if (comp != null) return comp;
                }
                if (typeof(Component).IsAssignableFrom(t)) throw new FormatException("no object '" + s + "' with a " + t.Name + " in the view");
                return Resources.Placeholder(t, s);
            }
            if (t == typeof(Vector3) || t == typeof(Vector2))
            {
                float[] v = s.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                return t == typeof(Vector2) ? (object)new Vector2(v[0], v[1]) : new Vector3(v[0], v[1], v[2]);
            }
            return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
        }
    }

    public class TextAsset : Object
    {
        readonly byte[] m_Bytes;
        public TextAsset() : this("") { }
        public TextAsset(string text) : this(Encoding.UTF8.GetBytes(text)) { }
        internal TextAsset(byte[] bytes) { m_Bytes = bytes; }
        public string text => WWW.Decode(m_Bytes);
        public byte[] bytes => m_Bytes;
    }

    // A stand-in bundle is a UTF-8 text file holding one text asset named after the bundle: Monster.assetbundle holds Monster.csv.
    public class AssetBundle : Object
    {
        readonly byte[] data;
        internal AssetBundle(string bundleName, byte[] data) { name = bundleName; this.data = data; }

        public T LoadAsset<T>(string name) where T : Object
        {
            if (!string.Equals(Path.GetFileNameWithoutExtension(name), this.name, StringComparison.OrdinalIgnoreCase)) return null;
            return new TextAsset(data) { name = Path.GetFileName(name) } as T;
        }

        /// <summary>
        /// Does nothing here; Unity frees the bundle and, when the argument is true, also the
        /// objects loaded from it.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects) { }
    }

    // The request runs on a task at once; isDone turns true from the next frame on once it has finished, and a
    // coroutine that yields it waits (on the wall clock) for the I/O. Only loopback hosts are reachable.
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly string url;
        readonly Task task;
        internal readonly int frame;
        byte[] data = new byte[0];
        string err;

        public WWW(string url)
        {
            this.url = url;
            frame = EngineRuntime.frame;
            task = Task.Run(Fetch);
        }

        void Fetch()
        {
            try
            {
                if (url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
                    data = File.ReadAllBytes("/" + url.Substring(5).TrimStart('/'));
                else if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                {
                    if (!new Uri(url).IsLoopback) throw new HttpRequestException("Cannot connect to destination host (only loopback is reachable here)");
                    using (HttpResponseMessage r = client.GetAsync(url).GetAwaiter().GetResult())
                    {
                        if (!r.IsSuccessStatusCode) { err = (int)r.StatusCode + " " + r.ReasonPhrase; return; }
                        data = r.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    }
                }
                else err = "Unsupported URL";
            }
            catch (Exception ex) { err = ex.Message; data = new byte[0]; }
        }

        internal void Wait() => task.Wait();
        internal static string Decode(byte[] b) => Encoding.UTF8.GetString(b).TrimStart('\uFEFF');

        public bool isDone => task.IsCompleted && EngineRuntime.frame > frame;
        public string error { get { Wait(); return err; } }
        public byte[] bytes { get { Wait(); return err == null ? data : new byte[0]; } }
        public string text { get { Wait(); return err == null ? Decode(data) : ""; } }
        public AssetBundle assetBundle
        {
            get { Wait(); return err == null ? new AssetBundle(Path.GetFileNameWithoutExtension(url.Split('?')[0]), data) : null; }
        }
        /// <summary>
        /// Does nothing here; Unity's Dispose stops a running download and frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
