// Stand-in for the Unity engine (UnityEngine): Object, GameObject, Component, Behaviour, MonoBehaviour and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        [NonSerialized] int id;
        [NonSerialized] internal bool dead, dying;
        internal string nm = "";

        public virtual string name { get => nm; set => nm = value; }
        public int GetInstanceID() => id != 0 ? id : (id = ++lastId);
        public Object() { GetInstanceID(); }

        static bool Alive(Object o) => !(o is null) && !o.dead;
        public static implicit operator bool(Object o) => Alive(o);
        // Destroyed objects compare equal to null.
        public static bool operator ==(Object a, Object b) => Alive(a) ? Alive(b) && ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => ReferenceEquals(this, o) || (o == null && dead);
        public override int GetHashCode() => GetInstanceID();
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // Destroyed at the end of the frame.
        public static void Destroy(Object obj) { if (obj) PlayerLoop.destroyQueue.Add(obj); }
        public static void DestroyImmediate(Object obj) => PlayerLoop.DestroyNow(obj);

        // Marks the object's root: it survives scene loads with its whole hierarchy.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g) g.transform.root.gameObject.keep = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original);
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed class GameObject : Object
    {
        internal List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool act = true;
        public int layer;
        // asset: a loaded view (not in the scene); keep: DontDestroyOnLoad; waking: Awake pending.
        [NonSerialized] internal bool asset, keep, waking;

        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            nm = name;
            this.asset = asset;
            tr = new Transform { go = this };
            comps.Add(tr);
            if (!asset) PlayerLoop.scene.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => tr;
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();
        public Animation animation => GetComponent<Animation>();

        // Unity 3.5: the object's own flag only.
        public bool active
        {
            get => act;
            set { if (act == value) return; act = value; PlayerLoop.ActiveChanged(this); }
        }

        public void SetActiveRecursively(bool state)
        {
            var all = new List<GameObject>();
            Collect(tr, all);
            foreach (GameObject g in all) g.act = state;
            foreach (GameObject g in all) PlayerLoop.ActiveChanged(g);
        }

        static void Collect(Transform t, List<GameObject> all)
        {
            all.Add(t.go);
            foreach (Transform k in t.kids) Collect(k, all);
        }

        // Adds the component (and first any RequireComponent types that are missing); Awake runs now on an active object.
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (r.type != null && GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Cloner.Create(componentType);
            c.go = this;
            comps.Add(c);
            if (c is MonoBehaviour m) PlayerLoop.Added(this, m);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) => comps.FirstOrDefault(type.IsInstanceOfType);
        public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));
        public Component GetComponent(string type) => comps.FirstOrDefault(c => c.GetType().Name == type);
        public T[] GetComponents<T>() where T : Component => comps.OfType<T>().ToArray();
        public T GetComponentInChildren<T>() where T : Component => GetComponentsInChildren<T>().FirstOrDefault();

        // This object and its descendants, depth first; inactive objects (own flag) only if asked.
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component
        {
            var list = new List<T>();
            Gather(tr, includeInactive, list);
            return list.ToArray();
        }

        static void Gather<T>(Transform t, bool inactive, List<T> list) where T : Component
        {
            if (inactive || t.go.act) list.AddRange(t.go.comps.OfType<T>());
            foreach (Transform k in t.kids) Gather(k, inactive, list);
        }

        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the method on every MonoBehaviour here: a one-argument form that takes the value, else a no-argument form.
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            // Inactive objects get the message too in this stub; Unity sends messages to no
            // inactive object.
            foreach (MonoBehaviour m in comps.OfType<MonoBehaviour>().ToArray())
            {
                MethodInfo mi = PlayerLoop.FindMessage(m.GetType(), methodName, value);
                if (mi == null) continue;
                received = true;
                PlayerLoop.Invoke(m, mi, mi.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Console.Error.WriteLine("SendMessage " + methodName + " has no receiver! (" + this + ")");
        }

        // An active scene object by name; by "a/b" (b whose parent is a) or "/root/b" path the first
        // named object must be active and the rest are found as Transform.Find finds them.
        public static GameObject Find(string name)
        {
            bool rooted = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in PlayerLoop.scene)
            {
                if (g.dead) continue;
                Transform t = g.tr, top = null;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.go.nm == parts[i]) { top = t; t = t.par; i--; }
                if (i < 0 && (!rooted || t == null) && top.go.act) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;
        public override string name { get => go != null ? go.nm : nm; set { if (go != null) go.nm = value; else nm = value; } }
        public Animation animation => GetComponent<Animation>();
        public Camera camera => GetComponent<Camera>();
        public Collider collider => GetComponent<Collider>();
        public Renderer renderer => GetComponent<Renderer>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();

        public T GetComponent<T>() where T : Component => go.GetComponent<T>();
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() where T : Component => go.GetComponents<T>();
        public T GetComponentInChildren<T>() where T : Component => go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component => go.GetComponentsInChildren<T>(includeInactive);

        // Engine parts advance their own state here (called by PlayerLoop after the scripts' Update / FixedUpdate).
        internal virtual void EngineUpdate() { }
        internal virtual void EngineFixedUpdate() { }
    }

    public class Behaviour : Component
    {
        internal bool en = true;

        public bool enabled
        {
            get => en;
            set { if (en == value) return; en = value; if (this is MonoBehaviour m) PlayerLoop.EnabledChanged(m); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        // awoken: Awake ran; isOn: OnEnable ran without OnDisable after it; started: Start ran.
        [NonSerialized] internal bool awoken, isOn, started;

        public Coroutine StartCoroutine(IEnumerator routine) => PlayerLoop.StartCoroutine(this, routine);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type type;
        public RequireComponent(Type requiredComponent) { type = requiredComponent; }
    }
}
