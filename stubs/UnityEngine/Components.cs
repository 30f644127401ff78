// A stand-in for Unity's engine, not the engine: time, input, the camera, renderers, 2D colliders,
// PlayerPrefs, Resources and scene loading, with just the members the game's scripts call.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>50 frames a second of unscaled time.</summary>
    public static class Time
    {
        public static float timeScale = 1;
        /// <summary>
        /// Always 0.02 s times timeScale, while Unity measures the real frame time.
        /// </summary>
        public static float deltaTime { get { return 0.02f * timeScale; } }
        public static float unscaledDeltaTime { get { return 0.02f; } }
    }

    /// <summary>What the start has set for this frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static Touch[] touches = new Touch[0];
        internal static bool wasHeld;
        /// <summary>
        /// Only button 0 is modelled: any other index gives false, while Unity also reports the
        /// right and middle buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseHeld && !wasHeld; }
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static int touchCount { get { return touches.Length; } }
        public static Touch GetTouch(int index) { return touches[index]; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 x 1080 here; Unity reports the actual window or display size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    /// <summary>Orthographic, centred on the camera: 2 x orthographicSize world units to Screen.height.</summary>
    public class Camera : Component
    {
        public float orthographicSize = 5;
        /// <summary>
        /// Returns any Camera found, while Unity's gives the first enabled camera tagged
        /// MainCamera.
        /// </summary>
        public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            float unit = 2 * orthographicSize / Screen.height;
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / unit + Screen.width / 2f, (w.y - c.y) / unit + Screen.height / 2f, w.z - c.z);
        }
    }

    /// <summary>Keeps the parameters it is given; plays nothing.</summary>
    public class Animator : Component
    {
        private Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && (bool)v; }
        public void SetFloat(string name, float value) { parameters[name] = value; }
        public void SetInteger(string name, int value) { parameters[name] = value; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
        private Material[] shared = { new Material() };
        /// <summary>A copy of the array, as Unity gives it.</summary>
        public Material[] materials { get { return (Material[])shared.Clone(); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        public float startWidth, endWidth;
        /// <summary>Draws nothing.</summary>
        public void SetPosition(int index, Vector3 position) { }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always gives a new Shader with that name, while Unity returns null for a shader it
        /// cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }
    }

    public class Canvas : Component
    {
        public bool overrideSorting;
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    /// <summary>
    /// Empty: no gravity or velocity is simulated, unlike Unity's Rigidbody2D.
    /// </summary>
    public class Rigidbody2D : Component { }

    public abstract class Collider2D : Component
    {
        public bool isTrigger;
        public Vector2 offset;

        internal Vector2 Centre() { return transform.TransformPoint(offset); }
        internal abstract bool Contains(Vector2 point);
        internal abstract bool Overlaps(Collider2D other);
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>radius x the largest world scale.</summary>
        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Mathf.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override bool Contains(Vector2 point) { return (point - Centre()).magnitude <= WorldRadius(); }

        internal override bool Overlaps(Collider2D other)
        {
            if (other is CircleCollider2D c) return (c.Centre() - Centre()).magnitude <= WorldRadius() + c.WorldRadius();
            return ((BoxCollider2D)other).Distance(Centre()) <= WorldRadius();
        }
    }

    /// <summary>A box with offset, size, the object's scale and its z turn.</summary>
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        private void Axes(out Vector2 centre, out Vector2 ux, out Vector2 uy, out float ex, out float ey)
        {
            centre = Centre();
            Vector2 ax = (Vector2)transform.TransformPoint(offset + new Vector2(1, 0)) - centre;
            Vector2 ay = (Vector2)transform.TransformPoint(offset + new Vector2(0, 1)) - centre;
            ex = size.x / 2 * ax.magnitude;
            ey = size.y / 2 * ay.magnitude;
            ux = ax; ux.Normalize();
            uy = ay; uy.Normalize();
        }

        /// <summary>How far a world point lies from the box; 0 inside.</summary>
        internal float Distance(Vector2 point)
        {
            Axes(out Vector2 centre, out Vector2 ux, out Vector2 uy, out float ex, out float ey);
            Vector2 d = point - centre;
            float px = Mathf.Clamp(d.x * ux.x + d.y * ux.y, -ex, ex), py = Mathf.Clamp(d.x * uy.x + d.y * uy.y, -ey, ey);
            return (point - (centre + ux * px + uy * py)).magnitude;
        }

        internal override bool Contains(Vector2 point) { return Distance(point) <= 0; }

        internal override bool Overlaps(Collider2D other) { return other is CircleCollider2D c && c.Overlaps(this); }

        public Bounds bounds
        {
            get
            {
                Axes(out Vector2 centre, out Vector2 ux, out Vector2 uy, out float ex, out float ey);
                float hx = Math.Abs(ux.x) * ex + Math.Abs(uy.x) * ey, hy = Math.Abs(ux.y) * ex + Math.Abs(uy.y) * ey;
                return new Bounds { min = new Vector3(centre.x - hx, centre.y - hy), max = new Vector3(centre.x + hx, centre.y + hy) };
            }
        }
    }

    public class Coroutine { }
    public class WaitForEndOfFrame { }
    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    /// <summary>Draws nothing.</summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }

    /// <summary>Keeps its keys in memory for the run.</summary>
    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, object> keys = new Dictionary<string, object>();
        public static bool HasKey(string key) { return keys.ContainsKey(key); }
        public static void DeleteAll() { keys.Clear(); }
        public static void SetFloat(string key, float value) { keys[key] = value; }
        public static float GetFloat(string key) { return keys.TryGetValue(key, out object v) && v is float f ? f : 0; }
        public static void SetInt(string key, int value) { keys[key] = value; }
        public static int GetInt(string key) { return keys.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static void SetString(string key, string value) { keys[key] = value; }
        public static string GetString(string key) { return keys.TryGetValue(key, out object v) && v is string s ? s : ""; }
    }

    /// <summary>Prefabs are built once by the start, kept outside the scene; an unknown path gives null.</summary>
    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            if (loaded.TryGetValue(path, out Object o)) return o;
            Engine.prefabMode++;
            try { o = Engine.prefabs?.Invoke(path); }
            finally { Engine.prefabMode--; }
            return loaded[path] = o;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>The load takes effect at the end of the frame.</summary>
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { Engine.Load(sceneName); }
    }
}
