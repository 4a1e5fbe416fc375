// Stand-in for Unity's services (UnityEngine, UnityEngine.SceneManagement): logging, application
// paths, PlayerPrefs, Resources, JsonUtility, touch input, the orthographic camera, 2D point
// raycasts, sprites, audio (printed, no device), WWW downloads, GUI labels (nothing drawn) and
// scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Engine.Log("log: " + message);
        public static void LogWarning(object message) => Engine.Log("warning: " + message);
        public static void LogError(object message) => Engine.Log("error: " + message);
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always reports a local network, whatever the machine's connection; Unity reports the
        /// device's actual reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "PipeGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>DATA_PATH, else the checkout's src/ folder found above the running program.</summary>
        public static string dataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("DATA_PATH");
                if (!string.IsNullOrEmpty(path)) return path;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                    if (File.Exists(Path.Combine(d.FullName, "src", "Resources", "levels.json")))
                        return Path.Combine(d.FullName, "src");
                return Path.Combine(Environment.CurrentDirectory, "src");
            }
        }

        /// <summary>
        /// Only logs the URL, while Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Engine.Log("open: " + url);
    }

    public static class PlayerPrefs
    {
        static string File => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, int> prefs;

        /// <summary>Read from the file once; every SetInt writes it back.</summary>
        static Dictionary<string, int> Prefs => prefs ??= System.IO.File.Exists(File)
            ? JsonSerializer.Deserialize<Dictionary<string, int>>(System.IO.File.ReadAllText(File))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetInt(string key, int value)
        {
            Prefs[key] = value;
            System.IO.File.WriteAllText(File, JsonSerializer.Serialize(prefs));
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

        /// <summary>Takes a game object out of the scene as a prefab asset: no messages until cloned.</summary>
        public static GameObject Asset(GameObject prefab)
        {
            prefab.isAsset = true;
            Engine.roots.Remove(prefab);
            return prefab;
        }

        /// <summary>Registers a prefab asset under the path that Load finds it by.</summary>
        public static GameObject Add(string path, GameObject prefab) => prefabs[path] = Asset(prefab);

        public static Object Load(string path)
        {
            if (prefabs.TryGetValue(path, out GameObject prefab)) return prefab;
            foreach (string ext in new[] { ".json", ".txt" })
            {
                string file = Path.Combine(Application.dataPath, "Resources", path + ext);
                if (System.IO.File.Exists(file)) return new TextAsset { name = Path.GetFileName(path), text = System.IO.File.ReadAllText(file) };
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields adds public fields, but public properties are still serialized and private
        /// fields marked SerializeField are not, the reverse of Unity's JsonUtility on both counts.
        /// </summary>
        static readonly JsonSerializerOptions plain = new JsonSerializerOptions { IncludeFields = true };
        static readonly JsonSerializerOptions pretty = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, plain);
        public static string ToJson(object obj, bool prettyPrint = false) => JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : plain);
    }

    public enum TouchPhase { Began, Stationary }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        /// <summary>The touches that the host gives for the next frame; cleared after it.</summary>
        public static List<Touch> touches = new List<Touch>();
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 720 by 1280 screen, unlike Unity's, which reports the real window or display
        /// size.
        /// </summary>
        public static int width => 720;
        public static int height => 1280;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Whether the Camera component is enabled is not checked, while Unity's Camera.main only
        /// returns an enabled camera.
        /// </summary>
        public static Camera main => Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        /// <summary>100 pixels a unit, the screen's centre at the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p) =>
            new Vector3(transform.position.x + (p.x - Screen.width / 2f) / 100f, transform.position.y + (p.y - Screen.height / 2f) / 100f, p.z);

        public Vector3 WorldToScreenPoint(Vector3 p) =>
            new Vector3((p.x - transform.position.x) * 100f + Screen.width / 2f, (p.y - transform.position.y) * 100f + Screen.height / 2f, p.z);
    }

    public class AudioListener : Behaviour { }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics2D
    {
        /// <summary>A point test: the active box collider whose world box holds the origin.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            foreach (BoxCollider2D box in Engine.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).ToList())
            {
                if (!box.enabled) continue;
                // The box is tested as axis-aligned, ignoring the transform's rotation, and the
                // offset is added unscaled; Unity rotates the box and scales the offset with the
                // transform.
                Vector3 centre = box.transform.position + (Vector3)box.offset, scale = box.transform.lossyScale;
                if (Math.Abs(origin.x - centre.x) <= Math.Abs(box.size.x * scale.x) / 2 && Math.Abs(origin.y - centre.y) <= Math.Abs(box.size.y * scale.y) / 2)
                    return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }
    }

    public class Texture2D : Object
    {
        public int width, height;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Reads the size from a PNG's header; null for anything else.</summary>
        internal static Texture2D FromPng(byte[] png)
        {
            if (png == null || png.Length < 24 || png[1] != 'P' || png[2] != 'N' || png[3] != 'G') return null;
            int Int(int at) => png[at] << 24 | png[at + 1] << 16 | png[at + 2] << 8 | png[at + 3];
            return new Texture2D(Int(16), Int(20));
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public float pixelsPerUnit = 100;
        public Bounds bounds => new Bounds { size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0) };

        /// <summary>
        /// The pivot argument is ignored, so the sprite keeps no pivot, while Unity stores it and
        /// uses it to place the sprite around its transform.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, name = texture?.name };
    }

    public class SpriteRenderer : Behaviour
    {
        public Sprite sprite;
    }

    public class AudioClip : Object { }

    /// <summary>No sound device: playing prints what would be heard.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool isPlaying { get; private set; }

        public void PlayOneShot(AudioClip clip) => Engine.Log("sound: " + clip.name);

        public void Play()
        {
            if (!isPlaying) Engine.Log("music: on");
            isPlaying = true;
        }

        public void Stop()
        {
            if (isPlaying) Engine.Log("music: off");
            isPlaying = false;
        }
    }

    /// <summary>A real GET: http and https through HttpClient, file:// from disk.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> task;
        /// <summary>Requests in flight; while there are any, each frame lasts its real time.</summary>
        internal static int pending;

        public WWW(string url)
        {
            Interlocked.Increment(ref pending);
            task = Task.Run(async () =>
            {
                Uri uri = new Uri(url);
                if (uri.IsFile) return await File.ReadAllBytesAsync(uri.LocalPath);
                return await http.GetByteArrayAsync(uri);
            });
            task.ContinueWith(_ => Interlocked.Decrement(ref pending));
        }

        public bool isDone => task.IsCompleted;
        public byte[] bytes => task.IsCompletedSuccessfully ? task.Result : null;
        public string text => bytes == null ? null : System.Text.Encoding.UTF8.GetString(bytes);
        public string error => !task.IsCompleted || task.IsCompletedSuccessfully ? null : task.Exception.InnerException.Message;
        public Texture2D texture => Texture2D.FromPng(bytes) ?? new Texture2D(8, 8);
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    /// <summary>No renderer: labels draw nothing.</summary>
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public class AsyncOperation
    {
        public bool isDone;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        /// <summary>Registers the code that builds the scene of that name.</summary>
        public static void Add(string name, Action build) => scenes[name] = build;

        /// <summary>At the end of the frame, the named scene replaces the current one.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            Engine.afterFrame += () =>
            {
                foreach (GameObject root in Engine.roots.ToList()) Engine.DestroyNow(root);
                scenes[sceneName]();
                op.isDone = true;
            };
            return op;
        }
    }
}
