// Stand-in for the rest of UnityEngine that the game calls: cameras (orthographic), resources loaded from
// files under <output>/Resources (text, WAV clips, placeholder prefabs), audio, animator, light, renderers,
// quality, device, player prefs (in memory, or in a plain-text file when the host names one), application
// and log. Nothing is rendered or heard.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5;
        public static Camera main
        {
            get
            {
                var cams = World.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).Where(c => c != null).ToList();
                // With no camera tagged MainCamera this falls back to the first active camera,
                // whereas Unity returns null.
                return cams.FirstOrDefault(c => c.tag == "MainCamera") ?? cams.FirstOrDefault();
            }
        }
        public Rect pixelRect { get { return new Rect(0, 0, Screen.width, Screen.height); } }
        float UnitsPerPixel { get { return orthographicSize * 2 / Screen.height; } }

        /// <summary>
        /// The ray is always orthographic, even when orthographic is false; Unity fans rays out
        /// from a perspective camera.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 offset = new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, 0) * UnitsPerPixel;
            return new Ray(transform.position + transform.rotation * offset, transform.forward);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (w - transform.position);
            return new Vector3(local.x / UnitsPerPixel + Screen.width / 2f, local.y / UnitsPerPixel + Screen.height / 2f, local.z);
        }
    }

    public class TextAsset : Object { public string text; }

    public class AudioClip : Object
    {
        public float length;
        // Length from the WAV header: data bytes over bytes per second.
        internal static AudioClip FromWav(string name, byte[] b)
        {
            int byteRate = 1, data = 0;
            for (int i = 12; i + 8 <= b.Length;)
            {
                string id = System.Text.Encoding.ASCII.GetString(b, i, 4);
                int size = BitConverter.ToInt32(b, i + 4);
                if (id == "fmt ") byteRate = BitConverter.ToInt32(b, i + 16);
                if (id == "data") { data = size; break; }
                i += 8 + size;
            }
            return new AudioClip { name = name, length = (float)data / byteRate };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1, pitch = 1, spatialBlend;
        public bool loop;
        bool playing; float startTime;
        public void Play() { playing = true; startTime = Time.time; }
        public void Stop() { playing = false; }
        public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startTime < clip.length / pitch); } }
    }

    public class Animator : Behaviour
    {
        /// <summary>The state last asked for (the clips themselves are missing art).</summary>
        public string state;
        public void Play(string stateName) { state = stateName; }
    }

    public enum LightShadows { None, Hard, Soft }
    public class Light : Behaviour { public LightShadows shadows; }
    public class Material : Object { }
    public class Renderer : Component { public bool enabled = true; }
    public class SpriteRenderer : Renderer { public Color color = Color.white; }

    public static class QualitySettings
    {
        static int level;
        public static int GetQualityLevel() { return level; }
        public static void SetQualityLevel(int index) { level = index; }
    }

    /// <summary>
    /// Fixed value here; Unity reports the running device's model.
    /// </summary>
    public static class SystemInfo { public static string deviceModel = "PC"; }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        static string file;
        static bool loaded = true;

        /// <summary>Keeps the prefs in the plain-text file path, read on first use and written on each change;
        /// null keeps them in memory. Either way the prefs held so far are dropped.</summary>
        internal static void UseFile(string path) { file = path; prefs.Clear(); loaded = path == null; }

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (!loaded && File.Exists(file))
                    foreach (string[] f in File.ReadAllLines(file).Select(l => l.Split(new[] { '\t' }, 3)))
                        prefs[f[1]] = f[0] == "int" ? (object)int.Parse(f[2], CultureInfo.InvariantCulture) : f[2];
                loaded = true;
                return prefs;
            }
        }

        static void Set(string key, object value)
        {
            Prefs[key] = value;
            if (file != null)
                File.WriteAllLines(file, prefs.Select(p => (p.Value is int ? "int" : "string") + "\t" + p.Key + "\t"
                    + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }

        public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
        public static int GetInt(string key, int defaultValue = 0) { object v; return Prefs.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static string GetString(string key, string defaultValue = "") { object v; return Prefs.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    public enum SystemLanguage
    {
        Chinese, ChineseSimplified, ChineseTraditional, Dutch, English, French, German, Italian, Japanese, Korean,
        Portuguese, Russian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Application
    {
        internal static bool quitting;
        /// <summary>From the LANG environment variable (e.g. de_DE.UTF-8); English when unset or unknown.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = (Environment.GetEnvironmentVariable("LANG") ?? "").ToLowerInvariant();
                if (lang.StartsWith("zh")) return lang.Contains("tw") || lang.Contains("hk") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
                string[] codes = { "nl", "fr", "de", "it", "ja", "ko", "pt", "ru", "es", "sv", "th", "tr", "uk", "vi" };
                SystemLanguage[] langs = { SystemLanguage.Dutch, SystemLanguage.French, SystemLanguage.German, SystemLanguage.Italian,
                    SystemLanguage.Japanese, SystemLanguage.Korean, SystemLanguage.Portuguese, SystemLanguage.Russian, SystemLanguage.Spanish,
                    SystemLanguage.Swedish, SystemLanguage.Thai, SystemLanguage.Turkish, SystemLanguage.Ukrainian, SystemLanguage.Vietnamese };
                int i = Array.FindIndex(codes, c => lang.StartsWith(c));
                return i < 0 ? SystemLanguage.English : langs[i];
            }
        }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        /// <summary>
        /// Only sets the flag here; Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { quitting = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        /// <summary>path.txt as TextAsset, path.wav as AudioClip, path.prefab as a placeholder prefab; else null.</summary>
        public static Object Load(string path)
        {
            Object found;
            if (cache.TryGetValue(path, out found)) return found;
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string name = Path.GetFileName(path);
            if (File.Exists(file + ".txt")) found = new TextAsset { name = name, text = File.ReadAllText(file + ".txt") };
            else if (File.Exists(file + ".wav")) found = AudioClip.FromWav(name, File.ReadAllBytes(file + ".wav"));
            else if (File.Exists(file + ".prefab")) found = LoadPrefab(name, File.ReadAllLines(file + ".prefab"));
            return cache[path] = found;
        }

        static Type ComponentType(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = a.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type type = types.FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                if (type != null) return type;
            }
            throw new ArgumentException("No component type " + name);
        }

        // One item a line: "tag NAME", "layer NAME", "child NAME" (starts a child of the root), or a component
        // type name, "trigger" after it for a collider. Null public Component fields then get the first
        // component of their type in the prefab, as the inspector would hold.
        static GameObject LoadPrefab(string name, string[] lines)
        {
            World.loadingAsset = true;
            try
            {
                GameObject root = new GameObject(name), go = root;
                foreach (string[] w in lines.Select(l => l.Trim().Split(' ')).Where(w => w[0] != ""))
                {
                    if (w[0] == "tag") go.tag = w[1];
                    else if (w[0] == "layer") go.layer = LayerMask.NameToLayer(w[1]);
                    else if (w[0] == "child") { go = new GameObject(w[1]); go.transform.AttachTo(root.transform); }
                    else
                    {
                        Component c = go.AddComponent(ComponentType(w[0]));
                        if (w.Length > 1 && w[1] == "trigger") ((Collider)c).isTrigger = true;
                    }
                }
                var all = root.GetComponentsInHierarchy();
                foreach (Component c in all)
                    foreach (var f in c.GetType().GetFields().Where(f => typeof(Component).IsAssignableFrom(f.FieldType) && f.GetValue(c) == null))
                        f.SetValue(c, all.FirstOrDefault(x => f.FieldType.IsInstanceOfType(x)));
                return root;
            }
            finally { World.loadingAsset = false; }
        }
    }
}
