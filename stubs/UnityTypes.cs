// Stand-in for the Unity engine's value types, assets and services (UnityEngine) that the scripts
// call: vectors, colours, Resources, PlayerPrefs, web requests. Animator and AudioSource only
// record what they are asked; nothing renders or sounds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator *(Vector3 a, float k) { return new Vector3(a.x * k, a.y * k, a.z * k); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Rect
    {
        public float x, y, width, height;
        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
        public Vector2 min { get { return new Vector2(x, y); } }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    }

    public static class Random
    {
        static System.Random source = new System.Random();
        public static void InitState(int seed) { source = new System.Random(seed); }
        public static int Range(int min, int max) { return max <= min ? min : source.Next(min, max); }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.time; } }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Engine.Logs.Add(message?.ToString());
            if (Engine.EchoLogs) Console.WriteLine(message);
        }

        /// <summary>
        /// Goes through Log, so errors land in the same list with an "Error: " prefix instead of
        /// being logged at error level as in Unity.
        /// </summary>
        public static void LogError(object message) { Log("Error: " + message); }
    }

    public static class Application
    {
        public static float splashSeconds = 1f;
        /// <summary>
        /// The splash counts as showing for the first splashSeconds of engine time, whatever the
        /// scene does; in Unity this reports whether the real splash screen is still showing.
        /// </summary>
        public static bool isShowingSplashScreen { get { return Engine.time < splashSeconds; } }
    }

    public class Camera : Behaviour { }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// Unlike Unity, this ignores the camera and the rect's pivot, rotation and scale,
        /// subtracts only the rect's position, and always returns true, where Unity returns false
        /// when the point cannot reach the rect's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = screenPoint - (Vector2)rect.position;
            return true;
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Texture2D : Object
    {
        public int width, height;
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }

        void Resize(int w, int h) { width = w; height = h; pixels = new Color[w * h]; }

        public Color GetPixel(int x, int y)
        {
            x = Math.Clamp(x, 0, width - 1);
            y = Math.Clamp(y, 0, height - 1);
            return pixels[x + y * width];
        }

        public void SetPixel(int x, int y, Color color) { pixels[x + y * width] = color; }

        /// <summary>Decodes PNG or JPG bytes; row 0 is the bottom, as in Unity.</summary>
        public bool LoadImage(byte[] data)
        {
            StbImageSharp.ImageResult img;
            try { img = StbImageSharp.ImageResult.FromMemory(data, StbImageSharp.ColorComponents.RedGreenBlueAlpha); }
            catch (Exception) { return false; }
            Resize(img.Width, img.Height);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                {
                    int i = ((height - 1 - y) * width + x) * 4;
                    SetPixel(x, y, new Color(img.Data[i] / 255f, img.Data[i + 1] / 255f, img.Data[i + 2] / 255f, img.Data[i + 3] / 255f));
                }
            return true;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;

        /// <summary>
        /// The pivot argument is ignored here, unlike Unity, where it sets the sprite's pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, name = texture.name };
        }
    }

    public static class Resources
    {
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

        /// <summary>Finds the file of that path under Resources, whatever its extension.</summary>
        public static Object Load(string path, Type type)
        {
            string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            string file = Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name) : null;
            if (file == null) return null;
            if (type == typeof(TextAsset)) return new TextAsset { name = name, text = File.ReadAllText(file) };
            Texture2D tex = new Texture2D(1, 1) { name = name };
            if (!tex.LoadImage(File.ReadAllBytes(file))) return null;
            if (type == typeof(Texture2D)) return tex;
            return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
        }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public List<string> played = new List<string>();
        public int stops;
        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip?.name);
            if (Engine.EchoLogs) Console.WriteLine("sound: " + clip?.name);
        }
        public void Stop() { stops++; }
        internal override void Cloned() { played = new List<string>(); }
    }

    public class Animator : Behaviour
    {
        public List<string> triggers = new List<string>();
        /// <summary>Set by the host: plays the animation events that a trigger's clip would call.</summary>
        public Action<string> onTrigger;

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            onTrigger?.Invoke(name);
        }

        internal override void Cloned() { triggers = new List<string>(); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this in-memory dictionary for the run, whereas Unity's PlayerPrefs
        /// persist between runs.
        /// </summary>
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        public static void SetInt(string key, int value) { ints[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) { return ints.TryGetValue(key, out int v) ? v : defaultValue; }
        public static void DeleteAll() { ints.Clear(); }
    }

    public static class JsonUtility
    {
        static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
        /// <summary>
        /// System.Text.Json with IncludeFields also writes public properties, while Unity's
        /// JsonUtility writes only serializable fields.
        /// </summary>
        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }
        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    /// <summary>
    /// A web request over real HTTP. hostMap points a host named in the code at another address
    /// (e.g. a server on this machine), as a setting.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        public static Dictionary<string, string> hostMap = new Dictionary<string, string>();
        static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        Task<byte[]> download;
        public string url;

        public WWW(string url)
        {
            this.url = url;
            UriBuilder uri = new UriBuilder(url);
            if (hostMap.TryGetValue(uri.Host, out string target))
            {
                string[] hostPort = target.Split(':');
                uri.Host = hostPort[0];
                if (hostPort.Length > 1) uri.Port = int.Parse(hostPort[1]);
            }
            download = client.GetByteArrayAsync(uri.Uri);
        }

        // The frame waits for the download, so a run stays in step with the clock.
        public override bool keepWaiting { get { try { download.Wait(); } catch (Exception) { } return false; } }
        public string error { get { return download.IsFaulted ? download.Exception.InnerException.Message : null; } }

        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(8, 8);
                if (error == null) tex.LoadImage(download.Result);
                return tex;
            }
        }
    }
}
