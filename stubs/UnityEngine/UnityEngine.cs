// Stand-in for the Unity engine: objects, components and the hierarchy, input, time, cameras,
// canvases and layers, reduced to what the plugin reads and what the host needs to drive it.
// Nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
    public enum KeyCode {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        KeypadEnter = 271, RightShift = 303, LeftShift = 304, Mouse0 = 323
    }

    // The host sets the keys and buttons down this frame.
    public static class Input {
        public static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();
        /// <summary>
        /// A key stays down here until the host clears Input.Down, so GetKeyDown and anyKeyDown
        /// keep answering true on later calls and frames, unlike Unity, where they are true only on
        /// the frame the key was pressed.
        /// </summary>
        public static bool GetKeyDown(KeyCode key) => Down.Contains(key);
        public static bool anyKeyDown => Down.Count > 0;
    }

    public static class Time {
        public static int frameCount;
        public static float unscaledTime;
    }

    public static class Mathf {
        public static float Clamp01(float v) => v < 0f ? 0f : v > 1f ? 1f : v;
    }

    public static class LayerMask {
        // The project's layer names; the host fills them in.
        public static readonly Dictionary<string, int> Layers = new Dictionary<string, int>();
        public static int NameToLayer(string name) => Layers.TryGetValue(name, out int l) ? l : -1;
    }

    public class Object {
        // Every object made, for FindObjectsOfTypeAll.
        public static readonly List<Object> All = new List<Object>();

        public Object() { All.Add(this); }

        public virtual string name { get; set; }

        public static void DontDestroyOnLoad(Object o) { } // no scene is ever unloaded here
    }

    public static class Resources {
        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.All.OfType<T>().ToArray();
    }

    public class GameObject : Object {
        readonly List<Component> components = new List<Component>();
        public int layer;
        public Transform transform { get; }

        public GameObject(string name, params Type[] types) {
            this.name = name;
            transform = (Transform)AddComponent(types.Contains(typeof(RectTransform)) ? typeof(RectTransform) : typeof(Transform));
            foreach (var t in types.Where(t => !typeof(Transform).IsAssignableFrom(t))) AddComponent(t);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // As Unity does, a new component's Awake runs at once.
        public Component AddComponent(Type type) {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, null);
            return c;
        }

        internal T Find<T>() => components.OfType<T>().FirstOrDefault();

        internal T FindInChildren<T>() where T : class
            => Find<T>() ?? transform.children.Select(t => t.gameObject.FindInChildren<T>()).FirstOrDefault(f => f != null);
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.Find<T>();
        /// <summary>
        /// includeInactive is ignored: there is no inactive state here, so every child is searched,
        /// where Unity by default skips inactive children.
        /// </summary>
        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class => gameObject.FindInChildren<T>();
    }

    public class Transform : Component {
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        /// <summary>
        /// worldPositionStays is ignored, as nothing here has a position; only the parent and child
        /// lists change.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchorMin, anchorMax, pivot, anchoredPosition, sizeDelta, offsetMin, offsetMax;
    }

    public class Behaviour : Component {
        public bool enabled = true;
        /// <summary>
        /// Only enabled counts in this stub; Unity also requires the GameObject to be active in the
        /// hierarchy.
        /// </summary>
        public bool isActiveAndEnabled => enabled;
    }

    public class MonoBehaviour : Behaviour { }

    public class Camera : Behaviour {
        public int cullingMask = -1;
        public static Camera[] allCameras => Object.All.OfType<Camera>().Where(c => c.enabled).ToArray();
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour {
        public RenderMode renderMode;
        public Camera worldCamera;
        public float planeDistance = 100f;
        public int sortingOrder;
    }

    public class Sprite : Object {
        public Vector4 border;
    }

    public class SpriteRenderer : Component { }

    public class Material : Object {
        public Color color = Color.white;
    }

    public struct Color {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1f, 1f, 1f);
    }

    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new Vector2(0f, 0f);
        public static Vector2 one => new Vector2(1f, 1f);
    }

    public struct Vector4 {
        public float x, y, z, w;
        public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public float sqrMagnitude => x * x + y * y + z * z + w * w;
    }
}

namespace UnityEngine.UI {
    public class Graphic : Behaviour {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Image : Graphic {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite;
        public Type type;
    }

    public class CanvasScaler : Behaviour {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution;
        public float matchWidthOrHeight;
    }
}

namespace TMPro {
    public enum TextAlignmentOptions { Left, Center, Right }

    public class TMP_FontAsset : UnityEngine.Object { }

    public class TextMeshProUGUI : UnityEngine.UI.Graphic {
        public TMP_FontAsset font;
        public float fontSize;
        public TextAlignmentOptions alignment;
        public bool enableWordWrapping, richText;
        public string text;
    }
}
