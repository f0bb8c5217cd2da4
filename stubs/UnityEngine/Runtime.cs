// Stand-in for the Unity engine's player loop (Unity engine, not available here): frames, message dispatch,
// coroutines, Invoke timers, Destroy, Instantiate, scene loading; also Time and UnityEngine.SceneManagement.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    // Stand-in runtime; not a Unity API. The host (stubs/Player) and the tests drive it.
    public static class EngineRuntime
    {
        const double Dt = 1.0 / 30, Eps = 1e-6;
        internal static double simTime;
        internal static int frame;                    // number of frames begun
        static bool pastEof, building;
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();   // live scene objects, creation order
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(MonoBehaviour host, MethodInfo method, double due, int frame)> invokes = new List<(MonoBehaviour, MethodInfo, double, int)>();
        static readonly List<(Object obj, double due)> doomed = new List<(Object, double)>();
        internal static string activeScene = "";
        static string pendingScene;
        static AsyncOperation pendingOp;

        public static event Action OnFrame;

        static EngineRuntime() { System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(typeof(Application).TypeHandle); }

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static IEnumerable<GameObject> Roots => objects.Where(g => !g.destroyed && g.transform.m_Parent is null).ToList();

        public static void Step()
        {
            frame++;
            simTime += Dt;
            pastEof = false;
            if (pendingScene != null)
            {
                if (pendingOp == null || pendingOp.allowSceneActivation) LoadPending();
                else pendingOp.progress = 0.9f;
            }
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                    if (!mb.destroyed && mb.live && !mb.started)
                    {
                        any = mb.started = true;
                        if (Send(mb, "Start") is IEnumerator e) StartCoroutine(mb, e, null);
                    }
            }
            // FixedUpdate runs exactly once per frame here, just before Update; Unity runs it on
            // its own fixed timestep, zero or more times per frame.
            Broadcast("FixedUpdate");
            // Unlike Unity, no LateUpdate message follows; only FixedUpdate and Update are
            // broadcast each frame.
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && !(c.wait is WaitForEndOfFrame) && Ready(c)) Advance(c);
            foreach (var t in invokes.ToArray())
            {
                if (t.host.destroyed) { invokes.Remove(t); continue; }
                if (frame <= t.frame || simTime + Eps < t.due) continue;
                invokes.Remove(t);
                Call(t.host, t.method);
            }
            if (OnFrame != null)
                foreach (Action a in OnFrame.GetInvocationList())
                    try { a(); } catch (Exception ex) { Debug.LogException(ex); }
            pastEof = true;
            foreach (Coroutine c in coroutines.ToArray())
                if (!c.done && c.wait is WaitForEndOfFrame && c.frame <= frame) Advance(c);
            coroutines.RemoveAll(c => c.done);
            var due = new List<Object>();
            doomed.RemoveAll(d => { bool now = d.due <= simTime + Eps; if (now) due.Add(d.obj); return now; });
            foreach (Object o in due) DestroyNow(o);
        }

        public static void Run(float seconds)
        {
            double end = simTime + seconds;
            while (simTime + Eps < end) Step();
        }

        public static void Quit()
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.awoken && mb.go.activeInHierarchy) Send(mb, "OnApplicationQuit");
            PlayerPrefs.Save();
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.m_Parent is null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); doomed.Clear();
            simTime = 0; frame = 0; pastEof = false; building = false;
            pendingScene = null; pendingOp = null; activeScene = "";
            Input.Clear();
            Physics.pointerTarget = null;
            Resources.ClearCache();
            PlayerPrefs.Reload();
        }

        // ---- scenes ----
        internal static bool RequestLoad(string name, AsyncOperation op)
        {
            if (name == null || !scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return false;
            }
            pendingScene = name; pendingOp = op;
            return true;
        }

        static void LoadPending()
        {
            string name = pendingScene; AsyncOperation op = pendingOp;
            pendingScene = null; pendingOp = null;
            foreach (GameObject g in Roots) if (!g.keep) DestroyNow(g);
            activeScene = name;
            // Like a scene file: every object exists before the first Awake/OnEnable.
            building = true;
            try { scenes[name](); }
            catch (Exception ex) { Debug.LogException(ex); }
            finally { building = false; }
            foreach (GameObject g in Roots) if (g.m_Active) Activate(g);
            if (op != null) { op.progress = 1f; op.isDone = true; }
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // The most-derived declaration wins, whatever its access.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(type, name)] = m;
        }

        static object Call(MonoBehaviour mb, MethodInfo m)
        {
            try { return m.Invoke(mb, null); }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
            return null;
        }

        static object Send(MonoBehaviour mb, string message)
        {
            MethodInfo m = FindMethod(mb.GetType(), message);
            return m == null ? null : Call(mb, m);
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.destroyed && mb.live && mb.started) Send(mb, message);
        }

        static void Wake(MonoBehaviour mb)
        {
            GameObject go = mb.go;
            if (!mb.awoken) { mb.awoken = true; Send(mb, "Awake"); }
            if (mb.m_Enabled && !mb.live && !mb.destroyed && go.activeInHierarchy) { mb.live = true; Send(mb, "OnEnable"); }
        }

        // Awake (once) and OnEnable for every behaviour of an object that is now active in the scene, then its children.
        internal static void Activate(GameObject go)
        {
            if (building || go.destroyed || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                if (c is MonoBehaviour mb && !mb.destroyed) Wake(mb);
            }
            foreach (Transform t in go.transform.children.ToArray()) if (t.go.m_Active) Activate(t.go);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Transform t in go.transform.Subtree())
                foreach (Component c in t.go.components)
                    if (c is MonoBehaviour mb) { mb.live = false; StopCoroutines(mb, _ => true); }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) Activate(go);
            else if (wasActive && !now) Deactivate(go);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (!(b is MonoBehaviour mb)) return;
            // Disabling only clears live here; Unity would also send OnDisable.
            if (!mb.m_Enabled) mb.live = false;
            else if (!building && mb.awoken && !mb.destroyed && mb.go.activeInHierarchy) Wake(mb);
        }

        // ---- components and hierarchy ----
        static bool NeedsRect(Type t) => typeof(UI.Graphic).IsAssignableFrom(t) || typeof(Canvas).IsAssignableFrom(t);

        // UI components live on a RectTransform: the plain Transform is replaced in place.
        static void UpgradeToRect(GameObject go)
        {
            Transform old = go.transform;
            if (old is RectTransform) return;
            var rt = new RectTransform { go = go };
            rt.CopyFrom(old);
            rt.m_Parent = old.m_Parent;
            rt.children.AddRange(old.children);
            foreach (Transform c in rt.children) c.m_Parent = rt;
            if (!(old.m_Parent is null)) old.m_Parent.children[old.m_Parent.children.IndexOf(old)] = rt;
            go.components[0] = rt;
            old.destroyed = true;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform)) UpgradeToRect(go);
                return go.transform;
            }
            if (NeedsRect(type)) UpgradeToRect(go);
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb && !go.isAsset)
            {
                behaviours.Add(mb);
                if (!building && go.activeInHierarchy) Wake(mb);
            }
            return c;
        }

        internal static void Reparent(Transform t, Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(t.m_Parent, p)) return;
            bool was = t.go.activeInHierarchy;
            Vector3 world = t.position;
            t.m_Parent?.children.Remove(t);
            t.m_Parent = p;
            p?.children.Add(t);
            if (worldPositionStays) t.position = world;
            ActiveChanged(t.go, was);
        }

        // Active objects, depth first from the roots: the loaded scene's roots before the kept (DontDestroyOnLoad) ones.
        internal static List<GameObject> ActiveObjects()
        {
            var list = new List<GameObject>();
            foreach (GameObject g in Roots.OrderBy(g => g.keep)) if (g.m_Active) foreach (Transform t in g.transform.Subtree(false)) list.Add(t.go);
            return list;
        }

        // ---- destroy ----
        static bool IsAsset(Object o)
        {
            GameObject go = o as GameObject ?? (o as Component)?.go;
            if (go is null || !go.isAsset) return false;
            Debug.LogError("Destroying assets is not permitted to avoid data loss.");
            return true;
        }

        internal static void DestroyLater(Object obj, float t)
        {
            if (obj is null || obj.destroyed || IsAsset(obj)) return;
            doomed.Add((obj, simTime + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed || IsAsset(obj)) return;
            if (obj is GameObject go)
            {
                go.transform.m_Parent?.children.Remove(go.transform);
                foreach (Transform t in go.transform.Subtree())
                {
                    t.go.destroyed = true;
                    foreach (Component c in t.go.components) Kill(c);
                }
                objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform) Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
            else if (obj is Component c) { Kill(c); c.go.components.Remove(c); }
            else obj.destroyed = true;
            behaviours.RemoveAll(b => b.destroyed);
        }

        static void Kill(Component c)
        {
            c.destroyed = true;
            // No OnDisable or OnDestroy message is sent here, unlike Unity, which sends both to a
            // destroyed enabled behaviour.
            if (c is MonoBehaviour mb) { mb.live = false; StopCoroutines(mb, _ => true); }
        }

        // ---- Instantiate ----
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, Vector3? position, Quaternion rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.go;
            if (src is null)
            {
                Object o = original.ShallowCopy();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            GameObject CloneTree(GameObject s)
            {
                var g = new GameObject(s.name, false, s.transform is RectTransform) { m_Active = s.m_Active, tag = s.tag };
                map[s] = g; map[s.transform] = g.transform;
                g.transform.CopyFrom(s.transform);
                foreach (Component sc in s.components.Skip(1))
                {
                    var c = (Component)Activator.CreateInstance(sc.GetType(), true);
                    c.go = g;
                    if (sc is Behaviour sb) ((Behaviour)c).m_Enabled = sb.m_Enabled;
                    g.components.Add(c);
                    map[sc] = c;
                    pairs.Add((sc, c));
                }
                foreach (Transform st in s.transform.children)
                {
                    Transform ct = CloneTree(st.go).transform;
                    ct.m_Parent = g.transform;
                    g.transform.children.Add(ct);
                }
                return g;
            }
            GameObject root = CloneTree(src);
            root.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            if (!(parent is null)) { root.transform.m_Parent = parent; parent.children.Add(root.transform); }
            if (position.HasValue) { root.transform.position = position.Value; root.transform.rotation = rotation; }
            foreach (var (_, to) in pairs) if (to is MonoBehaviour mb) behaviours.Add(mb);
            if (root.activeInHierarchy) Activate(root);
            return original is GameObject ? root : map[original];
        }

        // Copies the component's own fields (engine base classes excluded); references into the cloned
        // hierarchy are remapped to the clones, arrays and lists are copied, delegates and other class
        // instances keep what the new instance's constructor made (if it made one).
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Type type = from.GetType();
            if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    list.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
                fieldCache[type] = fields = list.ToArray();
            }
            object Remap(object v) => v is Object o && map.TryGetValue(o, out Object r) ? r : v;
            // Every own instance field is copied, private ones included, and plain class instances
            // are not deep-copied; Unity's Instantiate copies only serialized fields and
            // duplicates serializable class instances.
            foreach (FieldInfo f in fields)
            {
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                object v = f.GetValue(from);
                if (v == null || v is Object || v is string || v.GetType().IsValueType) f.SetValue(to, Remap(v));
                else if (v is Array a)
                {
                    var copy = (Array)a.Clone();
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i)), i);
                    f.SetValue(to, copy);
                }
                else if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
                {
                    var copy = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) copy.Add(Remap(e));
                    f.SetValue(to, copy);
                }
                else if (f.GetValue(to) == null) f.SetValue(to, v);
            }
        }

        // ---- coroutines and Invoke ----
        internal static Coroutine StartCoroutine(MonoBehaviour host, IEnumerator routine, string method)
        {
            if (!host.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + host.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { host = host, root = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour host, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines) if (c.host == host && !c.done && match(c)) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return frame > c.frame && simTime + Eps >= c.until;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone;
                case WWW www: if (frame <= www.frame) return false; www.Wait(); return true;
                default: return frame > c.frame;
            }
        }

        // Runs the coroutine up to its next yield; nested enumerators run in place.
        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) { c.done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                if (y is Coroutine other && other.done) continue;
                c.wait = y;
                c.frame = y is WaitForEndOfFrame && pastEof ? frame + 1 : frame;
                if (y is WaitForSeconds w) c.until = simTime + w.seconds;
                return;
            }
        }

        internal static void AddInvoke(MonoBehaviour host, string methodName, float time)
        {
            MethodInfo m = FindMethod(host.GetType(), methodName);
            if (m == null) { Debug.LogError("Trying to Invoke method: " + host.GetType().Name + "." + methodName + " couldn't be called."); return; }
            invokes.Add((host, m, simTime + time, frame));
        }
    }

    public static class Time
    {
        /// <summary>
        /// Always one thirtieth of a second, matching the fixed step of each frame; in Unity it is
        /// the measured duration of the last frame.
        /// </summary>
        public static float deltaTime => 1f / 30f;
        public static float time => (float)EngineRuntime.simTime;
        /// <summary>
        /// Simulated time here, so it stands still while no frames run; Unity's is measured
        /// wall-clock time since startup.
        /// </summary>
        public static float realtimeSinceStartup => time;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = EngineRuntime.activeScene };
        public static void LoadScene(string sceneName) => EngineRuntime.RequestLoad(sceneName, null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            return EngineRuntime.RequestLoad(sceneName, op) ? op : null;
        }
    }
}
