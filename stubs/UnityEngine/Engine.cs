// Stand-in for Unity's engine services (Debug, Application, Input, Time, scenes, audio, animation, cameras, GUI, GL, 2D physics), so that the game's scripts run without the engine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        /// <summary>
        /// Always LinuxPlayer here; Unity reports the platform actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        /// <summary>
        /// Always false here; Unity returns true when running inside the editor.
        /// </summary>
        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Settable here and defaults to the program's base folder; Unity's dataPath is read-only.
        /// </summary>
        public static string dataPath { get; set; } = AppContext.BaseDirectory.TrimEnd('/');
        /// <summary>
        /// Creates and returns a folder named persistent beside dataPath on each read; Unity
        /// returns a per-user, platform-specific folder.
        /// </summary>
        public static string persistentDataPath { get { return Directory.CreateDirectory(Path.Combine(Path.GetDirectoryName(dataPath), "persistent")).FullName; } }
    }

    public class WWW
    {
        /// <summary>
        /// Reads the local file the URL names at once, so isDone is always true; Unity's WWW
        /// downloads asynchronously and can fetch remote URLs.
        /// </summary>
        public WWW(string url) { text = File.ReadAllText(new Uri(url).LocalPath); }
        public bool isDone { get { return true; } }
        public string text { get; private set; }
    }

    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>Host-facing: the next frame sees the button pressed, released, or the key pressed.</summary>
        public static void Press(string buttonName) { down.Add(buttonName); }
        public static void Release(string buttonName) { up.Add(buttonName); }
        public static void Key(KeyCode key) { keys.Add(key); }

        internal static void Clear() { down.Clear(); up.Clear(); keys.Clear(); }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
        public static float time { get { return (float)Host.time; } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        internal double due;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        // Missing art is a blank placeholder: every path loads an empty controller named after it.
        public static ResourceRequest LoadAsync(string path)
        {
            // Always done at once and always a RuntimeAnimatorController, whatever the path; Unity
            // loads asynchronously and gives a null asset when nothing is at the path.
            return new ResourceRequest { isDone = true, asset = new RuntimeAnimatorController { name = path } };
        }
    }

    public class RuntimeAnimatorController : Object { }

    public class Animator : Behaviour
    {
        /// <summary>The bools, ints and triggers set on it, by name.</summary>
        public readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>();
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void SetBool(string name, bool value) { values[name] = value; }
        public void SetInteger(string name, int value) { values[name] = value; }
        public void SetTrigger(string name) { values[name] = "trigger"; }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        /// <summary>What every source played, oldest first, for the host to show.</summary>
        public static readonly List<string> played = new List<string>();
        public AudioClip clip;
        /// <summary>
        /// Stays true until Stop is called; in Unity it turns false when the clip finishes.
        /// </summary>
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; played.Add(clip ? clip.name : name); }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip sound) { played.Add(sound ? sound.name : "(no clip)"); }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public int passCount { get { return 1; } }
        public bool SetPass(int pass) { return pass < passCount; }
    }

    public class Renderer : Component
    {
        public Bounds bounds;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        /// <summary>
        /// Fixed unless it is set; Unity derives the aspect from the screen or target size.
        /// </summary>
        public float aspect = 16f / 9f;

        public static Camera main
        {
            get
            {
                return GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>())
                    .FirstOrDefault(c => c && c.enabled);
            }
        }
    }

    public static class GUI
    {
        /// <summary>The labels drawn in the last frame, for the host to show.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text) { labels.Add(text); }
    }

    /// <summary>Draws nothing: it remembers the vertices of the last quads it was given.</summary>
    public static class GL
    {
        public const int QUADS = 7;
        public static readonly List<Vector3> vertices = new List<Vector3>();
        public static void PushMatrix() { vertices.Clear(); }
        public static void PopMatrix() { }
        public static void LoadOrtho() { }
        public static void Begin(int mode) { }
        public static void End() { }
        public static void TexCoord2(float x, float y) { }
        public static void Vertex3(float x, float y, float z) { vertices.Add(new Vector3(x, y, z)); }
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool simulated = true;
        public float gravityScale = 1f;
        public float mass = 1f;
        // Unity's default force mode: the force acts for one physics step.
        public void AddForce(Vector2 force) { velocity = velocity + force * (Time.fixedDeltaTime / mass); }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public Vector2 offset;
        public bool isTrigger;

        internal float Left { get { return transform.position.x + offset.x - size.x / 2; } }
        internal float Right { get { return Left + size.x; } }
        internal float Bottom { get { return transform.position.y + offset.y - size.y / 2; } }
        internal float Top { get { return Bottom + size.y; } }

        internal bool Overlaps(BoxCollider2D other)
        {
            return Left < other.Right && other.Left < Right && Bottom < other.Top && other.Bottom < Top;
        }
    }

    public class Collision2D
    {
        public Collision2D(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; private set; }
    }

    public static class Physics2D
    {
        static readonly HashSet<(Collider2D, Collider2D)> ignored = new HashSet<(Collider2D, Collider2D)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>
        /// One plain step: bodies fall and move, a box falling onto a solid box (one without a body)
        /// stops on its top, and trigger boxes hear when they start, go on and stop overlapping a solid box.
        /// </summary>
        internal static void Simulate(float step)
        {
            var boxes = Object.FindObjectsOfType<BoxCollider2D>().Where(b => b.enabled).ToList();
            var solids = boxes.Where(b => !b.isTrigger && !b.GetComponent<Rigidbody2D>()).ToList();
            foreach (var body in Object.FindObjectsOfType<Rigidbody2D>().Where(b => b.simulated))
            {
                body.velocity = body.velocity + gravity * (body.gravityScale * step);
                Vector3 move = body.velocity * step;
                var box = body.GetComponent<BoxCollider2D>();
                if (box && move.y < 0)
                    foreach (var solid in solids.Where(s => box.Left < s.Right && s.Left < box.Right && box.Bottom >= s.Top - 1e-4f))
                        if (box.Bottom + move.y < solid.Top)
                        {
                            move.y = solid.Top - box.Bottom;
                            body.velocity = new Vector2(body.velocity.x, 0);
                        }
                // Children move with their body.
                foreach (var go in Host.Tree(body.gameObject)) go.transform.position = go.transform.position + move;
            }
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>(
                boxes.Where(b => b.isTrigger).SelectMany(t => solids.Where(t.Overlaps).Select(s => (t, s))));
            foreach (var (trigger, solid) in now)
                trigger.gameObject.SendMessage(touching.Contains((trigger, solid)) ? "OnTriggerStay2D" : "OnTriggerEnter2D", solid);
            foreach (var (trigger, solid) in touching.Where(p => !now.Contains(p) && p.Item1))
                trigger.gameObject.SendMessage("OnTriggerExit2D", solid);
            touching = now;
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }

        public static bool GetIgnoreCollision(Collider2D collider1, Collider2D collider2) { return ignored.Contains((collider1, collider2)); }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    /// <summary>
    /// These attributes drop their arguments; Unity's keep them for the inspector.
    /// </summary>
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    public sealed class ExecuteInEditMode : Attribute { }
    public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public sealed class SpaceAttribute : Attribute { public SpaceAttribute(float height) { } }
    public sealed class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { buildIndex = Host.ActiveScene }; }

        /// <summary>The load happens at the end of the frame; an index not in the build is refused, as Unity does.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            if (!Host.Scenes.ContainsKey(sceneBuildIndex))
            {
                Debug.LogError("Cannot load scene: Invalid scene name (empty string) and invalid build index " + sceneBuildIndex);
                return;
            }
            Host.pendingScene = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// One instance always exists here; Unity's current is the active EventSystem in the scene,
        /// or null when there is none.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();
        public GameObject currentSelectedGameObject { get; set; }
    }
}
