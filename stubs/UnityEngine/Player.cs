// Stand-in for the parts of the Unity player that the host sets (Time, Screen, Input, Application),
// the renderers and audio (plain state, nothing drawn or heard), Camera, 2D physics, PlayerPrefs
// kept in a file, Gizmos and Debug.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float time;
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public static class Application
    {
        public static bool isEditor;
    }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        internal static bool mouseDown;

        /// <summary>The host presses (or releases) the mouse button; GetMouseButtonDown holds for that frame.</summary>
        public static void SetMouse(bool held)
        {
            mouseDown = held && !mouseHeld;
            mouseHeld = held;
        }

        /// <summary>
        /// The button number is ignored, so every button reads as the one mouse button, unlike
        /// Unity, which tracks each button separately.
        /// </summary>
        public static bool GetMouseButton(int button) { return mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return mouseDown; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Picks the first enabled camera of any tag, where Unity returns the first enabled
            // camera tagged MainCamera.
            get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled); }
        }

        /// <summary>
        /// Treats the camera as orthographic and unrotated, unlike Unity, which uses the camera's
        /// projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return transform.position + new Vector3((p.x / Screen.width - 0.5f) * 2 * halfWidth, (p.y / Screen.height - 0.5f) * 2 * orthographicSize, p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = p - transform.position;
            float halfWidth = orthographicSize * Screen.width / Screen.height;
            return new Vector3((d.x / halfWidth / 2 + 0.5f) * Screen.width, (d.y / orthographicSize / 2 + 0.5f) * Screen.height, d.z);
        }
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1);
    }

    public class Sprite : Object
    {
        public Vector2 size = Vector2.one;
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        public Bounds bounds
        {
            get
            {
                Vector2 size = sprite == null ? new Vector2(0, 0) : sprite.size;
                // Only the size is filled in, from the sprite size times local scale, and the
                // centre stays at zero, whereas Unity's bounds are centred on the renderer in
                // world space.
                return new Bounds { size = new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y) };
            }
        }
    }

    public class LineRenderer : Renderer
    {
        public float widthMultiplier = 1;
        public float startWidth;
        public int numCornerVertices;
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
            set { Array.Resize(ref positions, value); }
        }

        public void SetPositions(Vector3[] points) { Array.Copy(points, positions, Math.Min(points.Length, positions.Length)); }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class TrailRenderer : Renderer { }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying stays true until Stop is called, while in Unity it turns false once the clip
        /// ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { bool value; return bools.TryGetValue(name, out value) && value; }
    }

    public class Rigidbody2D : Component { }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        internal virtual Vector2 Size { get { return Vector2.one; } }

        /// <summary>The world-space box around the collider, scaled and turned with its transform.</summary>
        internal void Box(out Vector3 min, out Vector3 max)
        {
            Vector3 half = new Vector3(Size.x * transform.localScale.x, Size.y * transform.localScale.y) * 0.5f;
            min = max = transform.position;
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var corner in new[] { half, new Vector3(-half.x, half.y), new Vector3(half.x, -half.y), half * -1 })
            {
                Vector3 p = transform.rotation * corner;
                minX = Math.Min(minX, p.x); maxX = Math.Max(maxX, p.x);
                minY = Math.Min(minY, p.y); maxY = Math.Max(maxY, p.y);
            }
            min += new Vector3(minX, minY);
            max += new Vector3(maxX, maxY);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override Vector2 Size { get { return size; } }
    }

    public static class Gizmos
    {
        public static Color color;
        public static Matrix4x4 matrix;
        /// <summary>What was drawn, in world space: each line's two ends and each sphere's centre.</summary>
        public static readonly List<Vector3[]> lines = new List<Vector3[]>();
        public static readonly List<Vector3> spheres = new List<Vector3>();

        public static void DrawLine(Vector3 from, Vector3 to) { lines.Add(new[] { matrix.MultiplyPoint(from), matrix.MultiplyPoint(to) }); }
        public static void DrawSphere(Vector3 center, float radius) { spheres.Add(matrix.MultiplyPoint(center)); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }

    /// <summary>Saved values, kept in playerprefs.txt in the working directory (or the file named by
    /// the environment variable PLAYERPREFS_FILE), one "key TAB value" a line.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;

        static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(FilePath)
                        ? File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 2).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Rewrites the whole file on each set, where Unity keeps changes in memory until
            // PlayerPrefs.Save or quitting.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            string s; int i;
            return Values.TryGetValue(key, out s) && int.TryParse(s, out i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string s;
            return Values.TryGetValue(key, out s) ? s : defaultValue;
        }

        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }
    }
}
