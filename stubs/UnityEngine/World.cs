// Stand-in for the Unity player loop. World keeps every live object and pending invoke and runs the life
// cycle; EngineHost is this stand-in's own small host interface (not Unity API): step one frame, set the
// mouse for the next frame, close the player, reset the whole world.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class World
    {
        internal class Pending { public MonoBehaviour target; public string method; public float time, rate; }
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Pending> invokes = new List<Pending>();
        internal static List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        internal static bool loadingAsset;
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        internal static void Call(Component c, string name, object arg)
        {
            string key = c.GetType().FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e)
            {
                EngineHost.Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
        }

        static IEnumerable<Component> Subtree(GameObject go)
        {
            foreach (Component c in go.components.ToList()) yield return c;
            foreach (Transform child in go.transform.children.ToList())
                foreach (Component c in Subtree(child.gameObject)) yield return c;
        }

        /// <summary>Applies a change to activation or parenting and runs Awake/OnEnable or OnDisable for
        /// every component whose activeInHierarchy changed; deactivation drops pending invokes.</summary>
        internal static void Transition(GameObject root, Action change)
        {
            var before = Subtree(root).Where(c => c.gameObject.activeInHierarchy).ToList();
            change();
            foreach (Component c in Subtree(root).ToList())
            {
                bool was = before.Contains(c), now = c.gameObject.activeInHierarchy;
                if (!was && now) Enter(c);
                else if (was && !now)
                {
                    invokes.RemoveAll(i => i.target == (object)c);
                    if (!(c is Behaviour) || ((Behaviour)c).enabled) Call(c, "OnDisable", null);
                }
            }
        }

        internal static void Enter(Component c)
        {
            if (!c.gameObject.activeInHierarchy) return;
            if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
            if (!(c is Behaviour) || ((Behaviour)c).enabled) Call(c, "OnEnable", null);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return objects.ToList().Where(o => o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());
        }

        internal static void Each(string message)
        {
            foreach (MonoBehaviour mb in Running().ToList())
                if (mb.enabled && mb.started && mb.gameObject.activeInHierarchy && !mb.destroyed) Call(mb, message, null);
        }

        internal static void Frame(float dt)
        {
            Time.time += dt;
            Time.frameCount++;
            foreach (Pending p in invokes.Where(i => i.time <= Time.time + 1e-5f).OrderBy(i => i.time).ToList())
            {
                if (!invokes.Contains(p)) continue;
                if (p.rate > 0) p.time += p.rate; else invokes.Remove(p);
                Time.deltaTime = dt;
                Call(p.target, p.method, null);
            }
            foreach (MonoBehaviour mb in Running().Where(m => m.enabled && !m.started).ToList())
            {
                mb.started = true;
                Call(mb, "Start", null);
            }
            fixedClock += dt;
            while (fixedClock >= Time.fixedDeltaTime - 1e-5f)
            {
                fixedClock -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.deltaTime = dt;
            Each("Update");
            Each("OnGUI");
            foreach (var d in destroyQueue.Where(d => d.Key <= Time.time + 1e-5f).ToList())
            {
                destroyQueue.Remove(d);
                Kill(d.Value);
            }
        }
        static float fixedClock;

        static void Kill(Object o)
        {
            if (o.destroyed) return;
            Component comp = o as Component;
            if (comp != null && !(comp is Transform))
            {
                comp.gameObject.components.Remove(comp);
                invokes.RemoveAll(i => i.target == (object)comp);
                comp.destroyed = true;
                return;
            }
            GameObject go = comp != null ? comp.gameObject : (GameObject)o;
            go.transform.AttachTo(null);
            foreach (Component c in Subtree(go).ToList())
            {
                invokes.RemoveAll(i => i.target == (object)c);
                c.destroyed = true;
                c.gameObject.destroyed = true;
                objects.Remove(c.gameObject);
            }
        }

        internal static void Reset()
        {
            objects.Clear(); invokes.Clear(); destroyQueue.Clear();
            fixedClock = 0;
        }
    }

    public static class EngineHost
    {
        /// <summary>Exceptions thrown by game scripts; as in Unity they are logged and the frame goes on.</summary>
        public static List<Exception> Errors = new List<Exception>();

        /// <summary>Runs one frame: due invokes, Start, fixed steps with physics, Update, OnGUI, destroys.</summary>
        public static void Step(float deltaTime)
        {
            Input.BeginFrame();
            World.Frame(deltaTime);
            Input.EndFrame();
        }

        /// <summary>Sets the mouse for the next frame; down presses button 0 for that frame only.</summary>
        public static void SetMouse(Vector3 screenPosition, bool down) { Input.Queue(screenPosition, down); }

        /// <summary>Keeps PlayerPrefs in a plain-text file from one start to the next (null: in memory).</summary>
        public static void UsePlayerPrefsFile(string path) { PlayerPrefs.UseFile(path); }

        public static bool QuitRequested { get { return Application.quitting; } }

        /// <summary>The player is closing, by Application.Quit or from outside: sends OnApplicationQuit.</summary>
        public static void Quit() { World.Each("OnApplicationQuit"); }

        /// <summary>Drops every object, invoke, saved pref, loaded resource and clock (for tests).</summary>
        public static void Reset()
        {
            World.Reset();
            Errors.Clear();
            PlayerPrefs.UseFile(null);
            Resources.cache.Clear();
            Time.time = Time.deltaTime = 0; Time.frameCount = 0;
            Input.Queue(Vector3.zero, false); Input.BeginFrame();
            Application.quitting = false;
            QualitySettings.SetQualityLevel(0);
            SystemInfo.deviceModel = "PC";
        }
    }

    public static class Time
    {
        public static float time, deltaTime;
        public static int frameCount;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Input
    {
        static Vector3 nextPosition; static bool nextDown, down;
        public static Vector3 mousePosition;
        internal static void Queue(Vector3 p, bool d) { nextPosition = p; nextDown = d; }
        internal static void BeginFrame() { mousePosition = nextPosition; down = nextDown; nextDown = false; }
        internal static void EndFrame() { down = false; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
    }

    public static class GUI
    {
        /// <summary>True when the mouse went down inside rect this frame (GUI y counts from the top).</summary>
        public static bool Button(Rect rect, string text)
        {
            return Input.GetMouseButtonDown(0) && rect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
        }
    }

    public static class Screen
    {
        public static int width = 1920, height = 1080;
    }
}
