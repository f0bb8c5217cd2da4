// Stand-in for Unity's animation, audio, particle, rendering, asset, screen/touch and attribute types (Unity engine, not available here).
using System.Collections.Generic;

namespace UnityEngine
{
    // No state machine: Play/SetTrigger enter the named state at once; a state's normalizedTime grows
    // 1 per second and never loops. A state entered by a trigger returns to the default state "Stand"
    // once it has played (1 s), as a clip with an exit transition does. The clock of the default
    // state starts when the animator is first queried.
    public class Animator : Behaviour
    {
        string state = "Stand"; float entered = -1f; bool triggered;
        void Enter(string name, bool trigger) { state = name; entered = Time.time; triggered = trigger; }
        public void Play(string stateName) => Enter(stateName, false);
        public void SetTrigger(string name) => Enter(name, true);
        /// <summary>
        /// The value is dropped here; in Unity it sets an animator parameter that can drive
        /// transitions.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (entered < 0f) entered = Time.time;
            if (triggered && Time.time - entered >= 1f) Enter("Stand", false);
            return new AnimatorStateInfo(state, Time.time - entered);
        }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
        public float normalizedTime { get; }
        public bool loop => false;
        public bool IsName(string name) => name == state;
    }

    public class Animation : Component { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop, even with no clip; in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class AudioListener : Behaviour { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class Renderer : Component
    {
        Material[] mats;
        public Material[] materials => mats ?? (mats = new[] { new Material() });
        public Material material => materials[0];
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    public class SkinnedMeshRenderer : Renderer { }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public int renderQueue { get; set; }
        public void SetFloat(string name, float value) => floats[name] = value;
    }

    public class Mesh : Object
    {
        readonly Vector3[] verts = new Vector3[0];
        public Vector3[] vertices => (Vector3[])verts.Clone();
        public Color32[] colors32 { get; set; }
    }

    public class Sprite : Object
    {
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
        public Texture2D texture { get; private set; }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture
    {
        Color[] pixels = new Color[0];
        public Texture2D() { }
        public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
        public void Apply() { }
        public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
        {
            Color[] r = new Color[blockWidth * blockHeight];
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) r[j * blockWidth + i] = pixels[(y + j) * width + x + i];
            return r;
        }
        public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
        {
            for (int j = 0; j < blockHeight; j++)
                for (int i = 0; i < blockWidth; i++) pixels[(y + j) * width + x + i] = colors[j * blockWidth + i];
        }
    }

    public class TextMesh : Component
    {
        public string text { get; set; }
    }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
    }

    public static class Screen
    {
        /// <summary>
        /// Always 1280×720 here; Unity reports the real screen or window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum RuntimePlatform { Android = 11, LinuxPlayer = 13 }

    public class HeaderAttribute : System.Attribute { public HeaderAttribute(string header) { } }
    public class SerializeField : System.Attribute { }
    public class HideInInspector : System.Attribute { }
    public class RangeAttribute : System.Attribute { public RangeAttribute(float min, float max) { } }
    public class SpaceAttribute : System.Attribute { public SpaceAttribute(float height) { } }
    public class ContextMenu : System.Attribute { public ContextMenu(string itemName) { } }
    public class RequireComponent : System.Attribute { public RequireComponent(System.Type requiredComponent) { } }
}
