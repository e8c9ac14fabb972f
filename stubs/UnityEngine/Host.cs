// Stand-in for Unity's player loop and scene loading, so that the game's scripts run without the engine.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Networking;

namespace UnityEngine
{
    /// <summary>
    /// The host-facing side of the stand-in: the program that plays Unity's part builds scenes
    /// into Scenes and runs Frame.
    /// </summary>
    public static class Host
    {
        internal class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
        }

        class Destruction
        {
            public Object target;
            public double due;
        }

        static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Destruction> destroys = new List<Destruction>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time;
        internal static int frameCount;
        internal static int? pendingScene;

        /// <summary>The scenes of the build, by build index: each builds its objects.</summary>
        public static readonly Dictionary<int, Action> Scenes = new Dictionary<int, Action>();
        public static int ActiveScene { get; internal set; }

        internal static void Add(GameObject go) { if (!objects.Contains(go)) objects.Add(go); }

        internal static IEnumerable<GameObject> Objects() { return objects.Where(g => g.inScene && !g.destroyed).ToList(); }

        internal static IEnumerable<GameObject> Tree(GameObject root)
        {
            yield return root;
            foreach (var child in root.transform.children.ToList())
                foreach (var go in Tree(child.gameObject)) yield return go;
        }

        /// <summary>Every object in the scene, active or not, in the order it was made.</summary>
        public static IEnumerable<GameObject> All() { return Objects(); }

        /// <summary>A GameObject kept out of the scene, as a prefab: it is only copied by Instantiate.</summary>
        public static GameObject Prefab(string name)
        {
            var go = new GameObject(name);
            go.inScene = false;
            objects.Remove(go);
            return go;
        }

        /// <summary>Loads a scene of the build at once, as the player does at its start.</summary>
        public static void Load(int buildIndex)
        {
            pendingScene = buildIndex;
            LoadPending();
        }

        /// <summary>Empties the scene and the clock, kept objects too: a fresh start for a test.</summary>
        public static void Reset()
        {
            foreach (var go in Objects().Where(g => g.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Scenes.Clear();
            pendingScene = null;
            time = 0; frameCount = 0; ActiveScene = 0;
            Input.Clear();
            GUI.labels.Clear();
            AudioSource.played.Clear();
            NetworkServer.active = NetworkClient.active = false;
        }

        /// <summary>One frame of the given length in seconds.</summary>
        public static void Frame(float seconds)
        {
            frameCount++;
            time += seconds;
            Time.deltaTime = Time.fixedDeltaTime = seconds;
            StartNew();
            foreach (var mb in Behaviours().Where(b => b.started)) Call(mb, "FixedUpdate");
            Physics2D.Simulate(seconds);
            foreach (var mb in Behaviours().Where(b => b.started)) Call(mb, "Update");
            foreach (var inv in invokes.Where(i => i.due <= time + 1e-6).ToList())
            {
                invokes.Remove(inv);
                if (inv.owner) Call(inv.owner, inv.method);
            }
            foreach (var c in coroutines.ToList()) Step(c);
            coroutines.RemoveAll(c => c.done);
            GUI.labels.Clear();
            foreach (var mb in Behaviours()) Call(mb, "OnGUI");
            DestroyDue();
            LoadPending();
            Input.Clear();
        }

        /// <summary>
        /// Runs Start on the behaviours that have not started: the host calls it before it passes in
        /// a click, typing or a collision, which Unity delivers inside a frame, after those Starts.
        /// </summary>
        public static void StartNew()
        {
            foreach (var mb in Behaviours().Where(b => !b.started)) { mb.started = true; Call(mb, "Start"); }
        }

        /// <summary>Calls OnApplicationQuit on every behaviour, as Unity does when the player quits.</summary>
        public static void Quit()
        {
            foreach (var mb in Objects().SelectMany(g => g.components).OfType<MonoBehaviour>().ToList()) Call(mb, "OnApplicationQuit");
        }

        static List<MonoBehaviour> Behaviours()
        {
            return Objects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>()
                .Where(b => b.enabled && b.Alive).ToList();
        }

        static MethodInfo Find(Type type, string name, int args)
        {
            if (methods.TryGetValue((type, name + args), out var found)) return found;
            for (var t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
            return methods[(type, name + args)] = found;
        }

        /// <summary>Calls a method by name, private ones too, as Unity calls its messages.</summary>
        public static void Call(MonoBehaviour target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Unity logs an exception in a script and goes on with the next one.
                Debug.LogError(e.InnerException);
            }
        }

        // A coroutine goes on in a later frame than the one it stopped in, once what it waits on is over.
        internal static void Step(Coroutine c)
        {
            if (c.done) return;
            if (!c.owner || !c.owner.gameObject.activeInHierarchy) { c.done = true; return; }
            var current = c.routine.Current;
            if (c.frame == frameCount || current is WaitForSeconds w && w.due > time + 1e-6 || current is AsyncOperation op && !op.isDone) return;
            Run(c);
        }

        internal static void Run(Coroutine c)
        {
            c.frame = frameCount;
            try
            {
                if (c.routine.MoveNext())
                {
                    if (c.routine.Current is WaitForSeconds w) w.due = time + w.seconds;
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
            c.done = true;
        }

        internal static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add(new Destruction { target = obj, due = time + t });
        }

        static void DestroyDue()
        {
            for (var due = destroys.Where(d => d.due <= time + 1e-6).ToList(); due.Count > 0; due = destroys.Where(d => d.due <= time + 1e-6).ToList())
                foreach (var d in due)
                {
                    destroys.Remove(d);
                    DestroyNow(d.target);
                }
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is GameObject go)
            {
                foreach (var g in Tree(go).ToList())
                    foreach (var c in g.components.ToList()) DestroyNow(c);
                foreach (var g in Tree(go).ToList()) { g.destroyed = true; objects.Remove(g); }
                go.transform.parent = null;
                return;
            }
            var component = (Component)obj;
            if (component is MonoBehaviour mb && mb.awoken) Call(mb, "OnDestroy");
            component.destroyed = true;
        }

        static void LoadPending()
        {
            if (pendingScene == null) return;
            int index = pendingScene.Value;
            pendingScene = null;
            foreach (var go in Objects().Where(g => g.transform.parent == null && !g.kept).ToList()) DestroyNow(go);
            DestroyDue();
            ActiveScene = index;
            Scenes[index]();
        }
    }
}
