// Stands in for the Unity engine: the frame loop, messages, coroutines, scenes, and the host members
// (Engine.Step, Engine.Draw, SceneManager.Register, Input.SetHeldKeys) that the start and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<Component> components = new List<Component>();
        internal static List<Object> pendingDestroy = new List<Object>();
        static List<Routine> routines = new List<Routine>();
        static Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static bool inFrame;

        class Routine
        {
            public MonoBehaviour owner;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public float resumeAt;
        }

        public static void Step()
        {
            inFrame = true;
            Time.frame++;
            Input.BeginFrame();
            foreach (AudioSource source in Live<AudioSource>()) {
                source.Advance(Time.deltaTime);
            }
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
                EnsureStarted(b);
            }
            // One FixedUpdate runs per Step, unlike Unity, which runs as many fixed steps as
            // elapsed time calls for; with the fixed 0.02 s frame this matches Unity's default
            // fixed timestep.
            Broadcast("FixedUpdate");
            Physics2D.Step();
            Broadcast("Update");
            foreach (Routine r in routines.ToList()) {
                if (!Alive(r.owner)) {
                    routines.Remove(r);
                } else if (Time.time >= r.resumeAt - 0.0001f && !Advance(r)) {
                    routines.Remove(r);
                }
            }
            EndOfFrame();
            inFrame = false;
        }

        static IEnumerable<T> Live<T>() where T : Behaviour
        {
            return components.OfType<T>().Where(b => b.isActiveAndEnabled).ToList();
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Live<MonoBehaviour>()) {
                if (b.isActiveAndEnabled) {
                    EnsureStarted(b);
                    Send(b, message);
                }
            }
        }

        static void EnsureStarted(MonoBehaviour b)
        {
            if (!b.started && b.isActiveAndEnabled) {
                b.started = true;
                Send(b, "Start");
            }
        }

        static bool Alive(MonoBehaviour b)
        {
            return !b.destroyed && b.gameObject.activeInHierarchy;
        }

        // Finds a message by name whatever its access; one with a parameter is also called without it.
        internal static void Send(Component target, string message, object argument = null)
        {
            if (!(target is MonoBehaviour) || target.destroyed) {
                return;
            }
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message), out MethodInfo method)) {
                for (Type t = type; method == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == message && m.GetParameters().Length <= 1)
                        .OrderByDescending(m => m.GetParameters().Length).FirstOrDefault();
                }
                messages[(type, message)] = method;
            }
            if (method == null) {
                return;
            }
            try {
                method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
            } catch (TargetInvocationException e) {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        internal static void SendToObject(GameObject target, string message, object argument)
        {
            foreach (Component c in target.components.ToList()) {
                Send(c, message, argument);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var r = new Routine { owner = owner };
            r.stack.Push(routine);
            if (Advance(r)) {
                routines.Add(r);
            }
            return new Coroutine();
        }

        // Runs the routine up to its next yield; false once it has ended.
        static bool Advance(Routine r)
        {
            while (r.stack.Count > 0) {
                IEnumerator top = r.stack.Peek();
                bool more;
                try {
                    more = top.MoveNext();
                } catch (Exception e) {
                    Console.Error.WriteLine(e);
                    return false;
                }
                if (!more) {
                    r.stack.Pop();
                    continue;
                }
                if (top.Current is IEnumerator nested) {
                    r.stack.Push(nested);
                    continue;
                }
                r.resumeAt = top.Current is WaitForSeconds wait ? Time.time + wait.seconds : Time.time;
                return true;
            }
            return false;
        }

        static void EndOfFrame()
        {
            while (pendingDestroy.Count > 0) {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj is GameObject go) {
                    DestroyObject(go);
                } else if (obj is Component c && !c.destroyed) {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
            }
            components.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
            if (SceneManager.pending != null) {
                LoadPendingScene();
            }
        }

        static void DestroyObject(GameObject go)
        {
            if (go.destroyed) {
                return;
            }
            foreach (Transform child in go.transform.children.ToList()) {
                DestroyObject(child.gameObject);
            }
            foreach (Component c in go.components.ToList()) {
                DestroyComponent(c);
            }
            go.destroyed = true;
            if (go.transform.parentTransform != null) {
                go.transform.parentTransform.children.Remove(go.transform);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is Behaviour b) {
                if (b.isActiveAndEnabled) {
                    Send(b, "OnDisable");
                }
                if (b.everEnabled) {
                    Send(b, "OnDestroy");
                }
            }
            c.destroyed = true;
        }

        internal static void RequestLoad()
        {
            if (!inFrame) {
                LoadPendingScene();
            }
        }

        static void LoadPendingScene()
        {
            Scene scene = SceneManager.pending.Value;
            SceneManager.pending = null;
            foreach (GameObject go in objects.ToList()) {
                if (go.transform.parentTransform == null) {
                    DestroyObject(go);
                }
            }
            objects.Clear();
            components.Clear();
            routines.Clear();
            pendingDestroy.Clear();
            Physics2D.Reset();
            SceneManager.active = scene;
            SceneManager.builds[scene.buildIndex].Item2();
        }

        // The renderer's stand-in: one line for each active object that shows a sprite or a text.
        public static void Draw(TextWriter writer)
        {
            CultureInfo c = CultureInfo.InvariantCulture;
            writer.WriteLine(string.Format(c, "== t={0:0.00} {1}", Time.time, SceneManager.active.name));
            foreach (GameObject go in objects.Where(o => o.activeInHierarchy)) {
                var renderer = go.GetComponent<SpriteRenderer>();
                var text = go.GetComponent<UI.Text>();
                var image = go.GetComponent<UI.Image>();
                if (renderer == null && text == null && image == null) {
                    continue;
                }
                Vector3 p = go.transform.position;
                string line = string.Format(c, "{0} ({1:0.##}, {2:0.##})", go.name, p.x, p.y);
                if (renderer != null) {
                    line += " " + SpriteName(renderer.sprite);
                }
                if (image != null) {
                    line += " " + SpriteName(image.sprite) + (image.enabled ? "" : " -");
                }
                if (text != null) {
                    line += " \"" + text.text + "\"";
                }
                var animator = go.GetComponent<Animator>();
                if (animator != null && animator.lastTrigger != null) {
                    line += " " + animator.lastTrigger;
                }
                writer.WriteLine(line);
            }
        }

        static string SpriteName(Sprite sprite)
        {
            return sprite == null ? "none" : sprite.name;
        }
    }

    public static class Time
    {
        internal static int frame;

        /// <summary>
        /// Every frame lasts exactly 0.02 s, unlike Unity, where deltaTime is the measured length
        /// of the last frame; after 50 Steps time reads 1.00.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
        public static float time { get { return frame * 0.02f; } }
    }

    public enum KeyCode
    {
        None, Space, X, Z, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow, Alpha1, Alpha4
    }

    public static class Input
    {
        static HashSet<KeyCode> next = new HashSet<KeyCode>();
        static HashSet<KeyCode> held = new HashSet<KeyCode>();
        static HashSet<KeyCode> down = new HashSet<KeyCode>();

        // Host member: the keys held from the next frame on.
        public static void SetHeldKeys(params KeyCode[] keys) { next = new HashSet<KeyCode>(keys); }

        internal static void BeginFrame()
        {
            down = new HashSet<KeyCode>(next.Except(held));
            held = new HashSet<KeyCode>(next);
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

        public static float GetAxisRaw(string axis)
        {
            if (axis == "Horizontal") {
                return Axis(KeyCode.RightArrow, KeyCode.D) - Axis(KeyCode.LeftArrow, KeyCode.A);
            }
            // Any axis name other than "Horizontal" is read as the vertical axis, unlike Unity,
            // which throws ArgumentException for an axis not set up in its Input Manager.
            return Axis(KeyCode.UpArrow, KeyCode.W) - Axis(KeyCode.DownArrow, KeyCode.S);
        }

        static float Axis(KeyCode arrow, KeyCode letter) { return GetKey(arrow) || GetKey(letter) ? 1 : 0; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine(message); }
    }

    public static class Random
    {
        /// <summary>
        /// The generator starts with seed 1, so runs repeat, unlike Unity, which seeds with an
        /// arbitrary value at startup.
        /// </summary>
        static System.Random random = new System.Random(1);

        public static void InitState(int seed) { random = new System.Random(seed); }

        public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

        public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

        public static Vector2 insideUnitCircle
        {
            get {
                while (true) {
                    var v = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1) {
                        return v;
                    }
                }
            }
        }

        public static Vector3 onUnitSphere
        {
            get {
                while (true) {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1 && v.magnitude > 0.001f) {
                        return v.normalized;
                    }
                }
            }
        }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;

        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sign(float f) { return f >= 0 ? 1 : -1; }
        public static float Round(float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
        public static float Floor(float f) { return (float)Math.Floor(f); }
        public static float Ceil(float f) { return (float)Math.Ceiling(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static List<(string, Action)> builds = new List<(string, Action)>();
        internal static Scene active;
        internal static Scene? pending;

        // Host member: adds a scene to the build list; loading it runs build.
        public static void Register(string name, Action build)
        {
            int index = builds.FindIndex(b => b.Item1 == name);
            if (index < 0) {
                builds.Add((name, build));
            } else {
                builds[index] = (name, build);
            }
        }

        public static Scene GetActiveScene() { return active; }

        public static void LoadScene(string name) { LoadScene(builds.FindIndex(b => b.Item1 == name)); }

        public static void LoadScene(int buildIndex)
        {
            pending = new Scene { name = builds[buildIndex].Item1, buildIndex = buildIndex };
            Engine.RequestLoad();
        }
    }
}
