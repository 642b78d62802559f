// Stand-in for Unity's object model (UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour):
// names, tags, layers, activation with Unity's life cycle (Awake/OnEnable/Start/OnDisable), components,
// SendMessage, Invoke, Instantiate (deep clone with references remapped) and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Equals compares references only, so a destroyed object does not equal null here, while
        /// Unity's Equals applies the same null rule as ==.
        /// </summary>
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the bare name, whereas Unity's ToString appends the type in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject or a Component can be cloned here; any other Object fails the
            // cast, while Unity instantiates other Object types too.
            GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            GameObject clone = Clone(source, map);
            clone.name = source.name + "(Clone)";
            foreach (GameObject go in map.Keys.OfType<GameObject>().ToList())
                foreach (Component c in ((GameObject)map[go]).components) Remap(c, map);
            World.Transition(clone, () => clone.active = source.active);
            return original is Component ? (Object)map[original] : clone;
        }

        static GameObject Clone(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name, false);
            map[source] = go;
            go.tag = source.tag; go.layer = source.layer; go.active = false;
            foreach (Component c in source.components)
            {
                // Copy is a memberwise clone, so private and non-serialized fields carry over too;
                // Unity's Instantiate copies only serialized fields.
                Component copy = c is Transform ? go.transform : (Component)c.Copy();
                if (!(c is Transform)) { copy.Reset(go); go.components.Add(copy); }
                else { Transform t = (Transform)c; go.transform.localPosition = t.localPosition; go.transform.localRotation = t.localRotation; go.transform.localScale = t.localScale; }
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject cc = Clone(child.gameObject, map);
                cc.active = child.gameObject.active;
                cc.transform.AttachTo(go.transform);
            }
            return go;
        }

        // Fields pointing inside the original hierarchy point into the clone; lists are copied.
        static void Remap(Component c, Dictionary<object, object> map)
        {
            if (c is Transform) return;
            for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(c);
                    if (v == null) continue;
                    if (map.ContainsKey(v)) f.SetValue(c, map[v]);
                    else if (v is IList && v.GetType().IsGenericType)
                    {
                        IList copy = (IList)Activator.CreateInstance(v.GetType());
                        foreach (object item in (IList)v) copy.Add(item != null && map.ContainsKey(item) ? map[item] : item);
                        f.SetValue(c, copy);
                    }
                }
        }

        /// <summary>Components of that type on active objects, in scene order.</summary>
        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return World.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
        }

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        /// <summary>
        /// Destruction here sends neither OnDisable nor OnDestroy, which Unity calls on the
        /// destroyed scripts.
        /// </summary>
        public static void Destroy(Object obj, float t)
        {
            if ((object)obj != null) World.destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + t, obj));
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal readonly bool isAsset;
        Transform _transform;
        public string tag = "Untagged";
        public int layer;
        public override string name { get; set; }
        public Transform transform { get { return _transform; } }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, World.loadingAsset) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            _transform = new Transform();
            _transform.Reset(this);
            components.Add(_transform);
            if (!asset) World.objects.Add(this);
        }

        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy
        {
            get { return !isAsset && !destroyed && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active != value) World.Transition(this, () => active = value);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Reset(this);
            components.Add(c);
            if (activeInHierarchy) World.Enter(c);
            return c;
        }

        public T GetComponent<T>() where T : class { return GetComponent(typeof(T)) as T; }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        /// <summary>
        /// Searches inactive children too; Unity's GetComponentInChildren by default returns only
        /// components found on active objects.
        /// </summary>
        public T GetComponentInChildren<T>() where T : class
        {
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform.children)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return null;
        }

        internal List<Component> GetComponentsInHierarchy()
        {
            var all = new List<Component>(components);
            foreach (Transform child in transform.children) all.AddRange(child.gameObject.GetComponentsInHierarchy());
            return all;
        }

        /// <summary>Calls the named method, of any access, on every MonoBehaviour of this object.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            // Messages reach scripts on inactive objects and a missing method is silently skipped;
            // Unity's SendMessage skips inactive objects and by default reports an error when no
            // receiver exists.
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToList())
                World.Call(mb, methodName, value);
        }

        /// <summary>The first active object with that name.</summary>
        public static GameObject Find(string name)
        {
            return World.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        GameObject gameObjectRef;
        public GameObject gameObject { get { return gameObjectRef; } }
        public Transform transform { get { return gameObjectRef.transform; } }
        public override string name { get { return gameObjectRef.name; } set { gameObjectRef.name = value; } }
        public string tag { get { return gameObjectRef.tag; } set { gameObjectRef.tag = value; } }
        public T GetComponent<T>() where T : class { return gameObjectRef.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObjectRef.GetComponent(type); }
        public T GetComponentInChildren<T>() where T : class { return gameObjectRef.GetComponentInChildren<T>(); }
        public void SendMessage(string methodName, object value = null) { gameObjectRef.SendMessage(methodName, value); }

        internal bool awoken, started;
        internal Component Copy() { return (Component)MemberwiseClone(); }
        internal void Reset(GameObject go) { gameObjectRef = go; awoken = started = destroyed = false; }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (gameObject.activeInHierarchy && awoken) World.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }

        /// <summary>Runs on the frame clock; an invoke made on an inactive object never runs.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            if (gameObject.activeInHierarchy)
                World.invokes.Add(new World.Pending { target = this, method = methodName, time = Time.time + time, rate = repeatRate });
        }

        public void CancelInvoke() { World.invokes.RemoveAll(i => i.target == (object)this); }
        public void CancelInvoke(string methodName) { World.invokes.RemoveAll(i => i.target == (object)this && i.method == methodName); }
        public bool IsInvoking(string methodName) { return World.invokes.Any(i => i.target == (object)this && i.method == methodName); }
    }
}
