// Stand-in for Unity's object model (Object, GameObject, Component, MonoBehaviour, Transform), so that the game's scripts run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string ownName;
        internal bool destroyed;

        public virtual string name { get { return ownName; } set { ownName = value; } }

        internal virtual bool Alive { get { return !destroyed; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || !o.Alive; }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static bool operator ==(Object a, Object b)
        {
            return IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        internal Object Copy() { return (Object)MemberwiseClone(); }

        public static void Destroy(Object obj, float t = 0f) { Host.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object obj)
        {
            // A child object is walked up to its root, and that whole root is kept, unlike Unity,
            // which only warns and keeps nothing when DontDestroyOnLoad is given an object that
            // has a parent.
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            while (go.transform.parent != null) go = go.transform.parent.gameObject;
            go.kept = true;
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            var copy = original.CopyTree(null, map);
            foreach (var c in map.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && map.TryGetValue(o, out var mapped) && f.FieldType.IsInstanceOfType(mapped))
                            f.SetValue(c, mapped);
            // The rotation argument is ignored, and the copy keeps the original's name; Unity
            // applies the rotation and names the copy with "(Clone)" added.
            copy.transform.position = position;
            copy.Enter();
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, kept, inScene;
        public string tag = "Untagged";
        public Transform transform { get; private set; }

        public GameObject(string name = "GameObject") : this(name, true) { }

        GameObject(string name, bool enter)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
            if (enter) Enter();
        }

        void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { tag = tag, active = active };
            map[this] = copy;
            copy.components.Clear();
            foreach (var c in components)
            {
                var cc = (Component)c.Copy();
                if (cc is MonoBehaviour mb) mb.awoken = mb.started = false;
                if (cc is Transform t) { t.children = new List<Transform>(); copy.transform = t; }
                copy.Attach(cc);
                map[c] = cc;
            }
            copy.transform.parent = parent;
            foreach (var child in transform.children.ToList())
                child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }

        // Puts this object and its children into the scene, waking what is active.
        internal void Enter()
        {
            inScene = true;
            Host.Add(this);
            foreach (var child in transform.children) child.gameObject.Enter();
            Wake();
        }

        internal void Wake()
        {
            if (!inScene || !activeInHierarchy) return;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                if (!mb.awoken) { mb.awoken = true; Host.Call(mb, "Awake"); }
        }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Activating runs only Awake on components that have not woken; Unity also calls
            // OnEnable on activation and OnDisable on deactivation, which this stub never does.
            active = value;
            if (value) foreach (var go in Host.Tree(this)) go.Wake();
        }

        public T GetComponent<T>()
        {
            return components.Where(c => c.Alive).OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => c.Alive && type.IsInstanceOfType(c));
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(c => r.type.IsInstanceOfType(c))) AddComponent(r.type);
            var component = (Component)Activator.CreateInstance(type, true);
            Attach(component);
            Wake();
            return component;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return Host.Objects().Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return FindGameObjectsWithTag(tag).FirstOrDefault();
        }

        public void SendMessage(string methodName, object value)
        {
            // A component without a matching method is skipped silently, unlike Unity, whose
            // default option logs an error when no component receives the message.
            foreach (var mb in components.OfType<MonoBehaviour>().ToList())
                Host.Call(mb, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        // A component that was made with new and never added to a GameObject counts as null, as in Unity.
        internal override bool Alive { get { return !destroyed && !ReferenceEquals(gameObject, null) && !gameObject.destroyed; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal bool done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine { owner = this, routine = routine };
            Host.Run(c);
            if (!c.done) Host.coroutines.Add(c);
            return c;
        }

        public void Invoke(string methodName, float time)
        {
            Host.invokes.Add(new Host.Invocation { owner = this, method = methodName, due = Host.time + time });
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        /// <summary>
        /// Position is stored on its own, so moving a parent leaves its children where they were,
        /// unlike Unity, where children move with their parent.
        /// </summary>
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 eulerAngles { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Transform GetChild(int index) { return children[index]; }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = eulerAngles + new Vector3(xAngle, yAngle, zAngle);
        }
    }
}
