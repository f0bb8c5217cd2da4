// Stand-in for the Unity player's input and screen (Unity engine, not available here): the commands
// screen, tree, click, tap, drag, scroll, load, wait, quit. Each command runs one frame after it; wait runs more.
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class PlayerCommands
{
    /// <summary>Runs one command line; returns false after quit.</summary>
    public static bool Run(string line, TextWriter o)
    {
        string[] a = line.Trim().Split((char[])null, System.StringSplitOptions.RemoveEmptyEntries);
        if (a.Length == 0 || a[0].StartsWith("#")) return true;
        string arg = a.Length > 1 ? line.Trim().Substring(a[0].Length).Trim() : null;
        try { return Do(a, arg, o); }
        catch (System.FormatException e) { o.WriteLine(a[0] + ": not a number: " + e.Message); return true; }
    }

    static bool Do(string[] a, string arg, TextWriter o)
    {
        switch (a[0])
        {
            case "screen": Screen(o); break;
            case "tree":
                if (arg == null) { foreach (GameObject r in EngineRuntime.Roots) Tree(r, 0, o); break; }
                GameObject t = Find(arg, "tree", o);
                if (t != null) Tree(t, 0, o);
                break;
            case "click": Click(arg, o); break;
            case "tap": Tap(arg, o); return true;
            case "drag": Drag(Num(a, 1), Num(a, 2)); return true;
            case "scroll": Scroll(a.Length > 1 ? a[1] : null, Num(a, 2), o); return true;
            case "load": SceneManager.LoadScene(arg); break;
            case "wait": EngineRuntime.Run(Num(a, 1)); return true;
            case "quit": EngineRuntime.Quit(); return false;
            default: o.WriteLine("unknown command: " + a[0]); return true;
        }
        EngineRuntime.Step();
        return true;
    }

    static float Num(string[] a, int i)
    {
        float v = 0f;
        if (a.Length > i && !float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out v)) throw new System.FormatException(a[i]);
        return v;
    }

    static GameObject Find(string path, string cmd, TextWriter o)
    {
        GameObject go = string.IsNullOrEmpty(path) ? null : GameObject.Find(path);
        if (go == null) o.WriteLine(cmd + ": no active object '" + path + "'");
        return go;
    }

    /// <summary>The scene name, then every active canvas root (UIRoot; the Update scene's canvas) as a tree.</summary>
    public static void Screen(TextWriter o)
    {
        o.WriteLine("scene: " + SceneManager.GetActiveScene().name);
        foreach (GameObject r in EngineRuntime.Roots)
            if (r.activeInHierarchy && r.GetComponent<Canvas>() != null) ScreenTree(r.transform, 0, o);
    }

    static void ScreenTree(Transform t, int depth, TextWriter o)
    {
        if (!t.gameObject.activeInHierarchy) return;
        StringBuilder sb = new StringBuilder(new string(' ', depth * 2)).Append(t.name);
        Text text = t.GetComponent<Text>();
        if (text != null) sb.Append(" \"").Append((text.text ?? "").Replace("\n", "\\n")).Append('"');
        Slider slider = t.GetComponent<Slider>();
        if (slider != null) sb.Append(' ').Append(slider.value.ToString(CultureInfo.InvariantCulture))
            .Append('/').Append(slider.maxValue.ToString(CultureInfo.InvariantCulture));
        Button button = t.GetComponent<Button>();
        if (button != null) sb.Append(button.enabled && button.interactable ? " [button]" : " [button off]");
        else if (t.GetComponent<EventTrigger>() != null) sb.Append(" [button]");
        o.WriteLine(sb);
        for (int i = 0; i < t.childCount; i++) ScreenTree(t.GetChild(i), depth + 1, o);
    }

    static void Tree(GameObject go, int depth, TextWriter o)
    {
        if (!go.activeInHierarchy) return;
        string comps = string.Join(", ", Own<Component>(go).Where(c => !(c is Transform))
            .Select(c => c.GetType().Name + (c is Behaviour && !((Behaviour)c).enabled ? "(off)" : "")));
        o.WriteLine(new string(' ', depth * 2) + go.name + (comps.Length > 0 ? ": " + comps : ""));
        for (int i = 0; i < go.transform.childCount; i++) Tree(go.transform.GetChild(i).gameObject, depth + 1, o);
    }

    /// <summary>As Unity's UI: the nearest object up from PATH with an enabled click handler gets the click;
    /// its Button fires if interactable, its EventTriggers always. No click without an enabled EventSystem.</summary>
    public static void Click(string path, TextWriter o)
    {
        GameObject go = Find(path, "click", o);
        if (go != null) Click(go, o);
    }

    public static void Click(GameObject go, TextWriter o)
    {
        string path = go.name;
        EventSystem es = ActiveEventSystem();
        if (es == null) { o.WriteLine("click: ignored, no enabled EventSystem"); return; }
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            Behaviour[] handlers = Own<Behaviour>(t.gameObject).Where(c => c.enabled && (c is Button || c is EventTrigger)).ToArray();
            if (handlers.Length == 0) continue;
            bool done = false;
            foreach (Behaviour h in handlers)
            {
                Button b = h as Button;
                if (b != null && !b.interactable) continue;
                done = true;
                try   // as Unity's event system: a handler's exception is logged, the others still run
                {
                    if (b != null) b.onClick.Invoke();
                    else ((EventTrigger)h).OnPointerClick(new PointerEventData(es) { clickCount = 1 });
                }
                catch (System.Exception e) { Debug.LogException(e); }
            }
            if (!done) o.WriteLine("click: '" + path + "' is not interactable");
            return;
        }
        o.WriteLine("click: '" + path + "' has no enabled Button or EventTrigger");
    }

    static T[] Own<T>(GameObject go) where T : Component
    {
        return go.GetComponentsInChildren<T>(true).Where(c => c.gameObject == go).ToArray();
    }

    static EventSystem ActiveEventSystem()
    {
        foreach (GameObject r in EngineRuntime.Roots)
            foreach (EventSystem es in r.GetComponentsInChildren<EventSystem>(false))
                if (es.enabled && es.gameObject.activeInHierarchy) return es;
        return null;
    }

    /// <summary>As a finger on a UI list: the nearest enabled ScrollRect up from PATH is dragged by dy over five
    /// frames. No drag without an enabled EventSystem.</summary>
    public static void Scroll(string path, float dy, TextWriter o)
    {
        GameObject go = Find(path, "scroll", o);
        if (go == null) return;
        EventSystem es = ActiveEventSystem();
        ScrollRect list = null;
        for (Transform t = go.transform; t != null && list == null; t = t.parent)
            list = Own<ScrollRect>(t.gameObject).FirstOrDefault(s => s.enabled);
        if (es == null) o.WriteLine("scroll: ignored, no enabled EventSystem");
        else if (list == null) o.WriteLine("scroll: '" + path + "' is in no enabled ScrollRect");
        else for (int i = 0; i < 5; i++)
        {
            list.OnDrag(new PointerEventData(es) { delta = new Vector2(0, dy / 5) });
            EngineRuntime.Step();
        }
    }

    /// <summary>Puts the object under the pointer, presses the mouse for one frame and releases it the next.</summary>
    public static void Tap(string name, TextWriter o)
    {
        GameObject go = Find(name, "tap", o);
        if (go == null) return;
        Physics.pointerTarget = go;
        Input.SetMousePosition(Camera.main != null ? Camera.main.WorldToScreenPoint(go.transform.position) : Vector3.zero);
        Input.SetMouseButton(0, true);
        EngineRuntime.Step();
        Input.SetMouseButton(0, false);
        EngineRuntime.Step();
        Physics.pointerTarget = null;
    }

    /// <summary>Holds the mouse over nothing and moves it by (dx, dy) over five frames.</summary>
    public static void Drag(float dx, float dy)
    {
        Physics.pointerTarget = null;
        Input.SetMouseButton(0, true);
        for (int i = 0; i < 5; i++)
        {
            Input.SetAxis("Mouse X", dx / 5);
            Input.SetAxis("Mouse Y", dy / 5);
            EngineRuntime.Step();
        }
        Input.SetAxis("Mouse X", 0);
        Input.SetAxis("Mouse Y", 0);
        Input.SetMouseButton(0, false);
        EngineRuntime.Step();
    }
}
