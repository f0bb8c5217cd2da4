// Stand-in for the Unity engine's object model (Unity engine, not available here): Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform, RectTransform and the coroutine yield types. The runtime is in Runtime.cs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        string m_Name = "";
        internal bool destroyed;

        public string name { get { return GetName(); } set { SetName(value); } }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) { m_Name = value; }

        // "Fake null": a destroyed object equals null and tests false.
        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object exists) => !IsNull(exists);
        public override bool Equals(object other) => other is null ? IsNull(this) : other is Object o && this == o;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().FullName + ")";

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        public static void Destroy(Object obj) => EngineRuntime.DestroyLater(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineRuntime.DestroyLater(obj, t);
        public static void DestroyObject(Object obj) => EngineRuntime.DestroyLater(obj, 0f);
        public static void DestroyImmediate(Object obj) => EngineRuntime.DestroyNow(obj);

        // Marks the root of the object (or of the component's object) as kept across scene loads.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.go;
            if (go is null) return;
            // Unity only warns and ignores a target whose object is not a root; this stub keeps
            // that object's whole root across scene loads instead.
            go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)EngineRuntime.Clone(original, null, null, default);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineRuntime.Clone(original, parent, null, default);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)EngineRuntime.Clone(original, null, position, rotation);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();  // [0] is the Transform
        internal bool isAsset, keep, m_Active = true;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false, false) { }
        internal GameObject(string name, bool asset, bool rect)
        {
            this.name = name;
            isAsset = asset;
            Transform t = rect ? new RectTransform() : new Transform();
            t.go = this;
            components.Add(t);
            if (!asset) EngineRuntime.objects.Add(this);
        }

        /// <summary>
        /// Any string is accepted here, whereas Unity throws when the tag is not defined in the
        /// project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => !isAsset && ActiveChain;
        internal bool ActiveChain
        {
            get { for (Transform t = transform; t != null; t = t.m_Parent) if (!t.go.m_Active) return false; return true; }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            bool was = activeInHierarchy;
            m_Active = value;
            EngineRuntime.ActiveChanged(this, was);
        }

        public void SetActiveRecursively(bool state)
        {
            bool was = activeInHierarchy;
            foreach (Transform t in transform.Subtree()) t.go.m_Active = state;
            if (state) { if (activeInHierarchy) EngineRuntime.Activate(this); }
            else if (was) EngineRuntime.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)EngineRuntime.AddComponent(this, typeof(T));

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t) return t;
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!ActiveChain) return default(T);
            foreach (Transform t in transform.Subtree(false)) foreach (Component c in t.go.components) if (c is T r) return r;
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || ActiveChain)
                foreach (Transform t in transform.Subtree(includeInactive)) foreach (Component c in t.go.components) if (c is T r) list.Add(r);
            return list.ToArray();
        }

        // Active scene objects only. "a/b" matches an object b whose parent is a; a leading "/" anchors at a root.
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool anchored = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in EngineRuntime.ActiveObjects())
            {
                Transform t = go.transform;
                int i = parts.Length - 1;
                for (; i >= 0 && !(t is null) && t.go.name == parts[i]; i--) t = t.m_Parent;
                if (i < 0 && (!anchored || t is null)) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go.transform;
        internal override string GetName() => go is null ? base.GetName() : go.name;
        internal override void SetName(string value) { if (go is null) base.SetName(value); else go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        internal bool m_Enabled = true;
        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; EngineRuntime.EnabledChanged(this); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, live;  // live: OnEnable delivered and still enabled and active

        public static void print(object message) => Debug.Log(message);

        public void Invoke(string methodName, float time) => EngineRuntime.AddInvoke(this, methodName, time);

        public Coroutine StartCoroutine(IEnumerator routine) => EngineRuntime.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = EngineRuntime.FindMethod(GetType(), methodName);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            return EngineRuntime.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(Coroutine routine) => EngineRuntime.StopCoroutines(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => EngineRuntime.StopCoroutines(this, c => ReferenceEquals(c.root, routine));
        public void StopCoroutine(string methodName) => EngineRuntime.StopCoroutines(this, c => c.method == methodName);
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        // World position is kept simple: parent's position plus the local one (rotation and scale ignored).
        public Vector3 position
        {
            get { return m_Parent is null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent is null ? value : value - m_Parent.position; }
        }
        public Quaternion rotation
        {
            get { return m_Parent is null ? localRotation : m_Parent.rotation * localRotation; }
            set { Quaternion p = m_Parent is null ? Quaternion.identity : m_Parent.rotation; localRotation = new Quaternion(-p.x, -p.y, -p.z, p.w) * value; }
        }

        public Transform parent => m_Parent;
        internal Transform root { get { Transform t = this; while (!(t.m_Parent is null)) t = t.m_Parent; return t; } }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays) => EngineRuntime.Reparent(this, p, worldPositionStays);

        public void SetAsLastSibling()
        {
            if (m_Parent is null) return;
            m_Parent.children.Remove(this);
            m_Parent.children.Add(this);
        }

        // Relative path "a/b" over children by name, inactive ones included.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = t.children.Find(c => c.go.name == part);
                if (t is null) return null;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { for (int i = 0; i < children.Count; i++) yield return children[i]; }

        // Depth-first, self first; inactive subtrees skipped unless includeInactive.
        internal List<Transform> Subtree(bool includeInactive = true)
        {
            var list = new List<Transform>();
            void Walk(Transform t) { list.Add(t); foreach (Transform c in t.children) if (includeInactive || c.go.m_Active) Walk(c); }
            Walk(this);
            return list;
        }

        internal virtual void CopyFrom(Transform s) { localPosition = s.localPosition; localRotation = s.localRotation; localScale = s.localScale; }
    }

    public sealed class RectTransform : Transform
    {
        // As Unity's: the lower-left and upper-right corners from the anchors; setting one moves that edge alone.
        public Vector2 offsetMin
        {
            get { return new Vector2(anchoredPosition.x - sizeDelta.x * pivot.x, anchoredPosition.y - sizeDelta.y * pivot.y); }
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += new Vector2(d.x * (1 - pivot.x), d.y * (1 - pivot.y)); }
        }
        public Vector2 offsetMax
        {
            get { return new Vector2(anchoredPosition.x + sizeDelta.x * (1 - pivot.x), anchoredPosition.y + sizeDelta.y * (1 - pivot.y)); }
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += new Vector2(d.x * pivot.x, d.y * pivot.y); }
        }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        internal override void CopyFrom(Transform s)
        {
            base.CopyFrom(s);
            if (s is RectTransform r) { pivot = r.pivot; sizeDelta = r.sizeDelta; }
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour host;
        internal IEnumerator root;
        internal string method;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object wait;      // what the coroutine waits for (null: next frame)
        internal int frame;        // frame of the yield
        internal double until;     // WaitForSeconds: simulated time to resume at
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
}
