// Stand-in of the Unity engine: the scene, the frame loop, coroutines, destroys, box physics, input,
// time, screen, PlayerPrefs and level loading; Engine holds the host's entry points.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        static List<(Collider, Collider)> touching = new List<(Collider, Collider)>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static double now;
        internal static string pending;

        // What the scripts threw, as the engine's console shows it.
        public static readonly List<Exception> Thrown = new List<Exception>();

        public static void Register(string scene, Action build) { scenes[scene] = build; }

        public static void Load(string scene)
        {
            Clear();
            scenes[scene]();
        }

        // Sets the object aside: it gets no calls, and Instantiate makes live copies of it.
        public static void Prefab(GameObject original) { original.prefab = true; }

        public static void Clear()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            objects.Clear();
            coroutines.Clear();
            destroys.Clear();
            touching.Clear();
            ignored.Clear();
        }

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        static void Frame()
        {
            now += Time.deltaTime;
            StartAll();
            foreach (var b in Behaviours(true)) if (Runs(b)) Call(b, "FixedUpdate");
            Step();
            foreach (var b in Behaviours(true)) if (Runs(b)) Call(b, "Update");
            // A coroutine that yields null gets until = now, so one started during Start or Update
            // resumes again in this same frame, while Unity resumes it in the next frame.
            foreach (var c in coroutines.ToArray()) if (c.until <= now + 1e-6) Resume(c);
            foreach (var d in destroys.ToArray())
                if (d.at <= now + 1e-6)
                {
                    destroys.Remove(d);
                    Kill(d.obj);
                }
            Input.EndFrame();
            if (pending != null)
            {
                var scene = pending;
                pending = null;
                Load(scene);
                StartAll();
            }
        }

        // Start runs once for each new behaviour; a loaded scene's run before the host can show or press anything.
        static void StartAll()
        {
            for (var todo = Behaviours(false); todo.Count > 0; todo = Behaviours(false))
                foreach (var b in todo)
                    if (Runs(b))
                    {
                        b.started = true;
                        if (Call(b, "Start") is IEnumerator routine) b.StartCoroutine(routine);
                    }
        }

        // A press of a button on the screen: what its handler throws is logged and the game goes on.
        public static void Click(Action handler)
        {
            try { handler(); }
            catch (Exception e) { Log(e); }
        }

        internal static bool Live(GameObject g)
        {
            if (g.destroyed || !g.activeInHierarchy) return false;
            for (var t = g.transform; t != null; t = t.parent) if (t.gameObject.prefab) return false;
            return true;
        }

        static bool Runs(MonoBehaviour b) { return !b.destroyed && b.enabled && Live(b.gameObject); }

        static List<MonoBehaviour> Behaviours(bool started)
        {
            var list = new List<MonoBehaviour>();
            foreach (var g in objects.ToArray())
                if (Live(g))
                    foreach (var c in g.components)
                        if (c is MonoBehaviour b && b.enabled && b.started == started) list.Add(b);
            return list;
        }

        static MethodInfo Method(Type type, string name, int parameters)
        {
            var key = (type, name, parameters);
            if (!methods.TryGetValue(key, out var method))
                methods[key] = method = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic),
                    m => m.Name == name && m.GetParameters().Length == parameters);
            return method;
        }

        // A script callback: what it throws is written to standard error and the frame goes on.
        internal static object Call(MonoBehaviour b, string method, params object[] args)
        {
            var m = Method(b.GetType(), method, args.Length);
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
        }

        static void Log(Exception e)
        {
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
            Thrown.Add(e);
        }

        internal static void Send(GameObject g, string method, object value)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour b)) continue;
                var m = value == null ? Method(b.GetType(), method, 0) : Method(b.GetType(), method, 1) ?? Method(b.GetType(), method, 0);
                if (m == null) continue;
                try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value }); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }

        internal static void Enable(GameObject g)
        {
            if (!Live(g)) return;
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b && b.enabled) Call(b, "OnEnable");
            foreach (var child in g.transform.children.ToArray()) Enable(child.gameObject);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Resume(c);
            return c;
        }

        static void Resume(Coroutine c)
        {
            bool more = false;
            // Only a destroyed owner stops a coroutine in this stub; in Unity, deactivating the
            // owner's object also stops it.
            if (!c.owner.destroyed)
            {
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { Log(e); }
            }
            if (!more) coroutines.Remove(c);
            else c.until = now + (c.routine.Current is WaitForSeconds w ? w.seconds : 0);
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add((obj, now + delay));
        }

        static void Kill(Object obj)
        {
            // Kill calls no OnDisable or OnDestroy on the removed behaviours, unlike Unity.
            if (obj is GameObject g)
            {
                foreach (var child in g.transform.children.ToArray()) Kill(child.gameObject);
                g.transform.SetParent(null);
                objects.Remove(g);
                foreach (var c in g.components) c.destroyed = true;
            }
            else if (obj is Component component) component.gameObject.components.Remove(component);
            obj.destroyed = true;
        }

        // Instantiate: the whole tree with every component and field; references inside the tree
        // point to the copies, references outside it stay.
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(original, map);
            foreach (var pair in map)
                if (pair.Key is Component c)
                    for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                        foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                            if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(pair.Value, Remap(f.GetValue(c), map));
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Enable(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject g, Dictionary<object, object> map)
        {
            var copy = new GameObject(g.name) { tag = g.tag, layer = g.layer };
            copy.SetActive(g.active);
            map[g] = copy;
            map[g.transform] = copy.transform;
            foreach (var c in g.components)
            {
                if (c is Transform) continue;
                var k = (Component)Activator.CreateInstance(c.GetType());
                k.go = copy;
                copy.components.Add(k);
                map[c] = k;
            }
            foreach (var child in g.transform.children) CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is Object o && map.TryGetValue(o, out var copy)) return copy;
            if (!(value is Array array)) return value;
            var n = (Array)array.Clone();
            for (int i = 0; i < n.Length; i++) n.SetValue(Remap(n.GetValue(i), map), i);
            return n;
        }

        internal static List<Collider> Colliders()
        {
            var list = new List<Collider>();
            foreach (var g in objects) if (Live(g)) foreach (var c in g.components) if (c is Collider k && k.enabled) list.Add(k);
            return list;
        }

        // Bodies move by their velocity; new overlaps of boxes send enter messages, ended ones exit.
        static void Step()
        {
            foreach (var g in objects.ToArray())
                if (Live(g) && g.GetComponent<Rigidbody>() is Rigidbody r && !r.isKinematic) g.transform.position += r.velocity * Time.deltaTime;
            var cols = Colliders();
            var overlaps = new List<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Any Rigidbody, kinematic or not, lets a pair report; in Unity, collision
                    // messages need at least one non-kinematic body.
                    if (a.gameObject == b.gameObject || a.GetComponent<Rigidbody>() == null && b.GetComponent<Rigidbody>() == null) continue;
                    if (!ignored.Contains((a, b)) && !ignored.Contains((b, a)) && Overlap(a, b)) overlaps.Add((a, b));
                }
            var before = touching;
            touching = overlaps;
            foreach (var p in overlaps) if (!before.Contains(p)) Touch(p.Item1, p.Item2, "Enter");
            // No Stay messages and no OnCollisionExit are sent, though Unity sends both.
            foreach (var p in before) if (!overlaps.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)) Touch(p.Item1, p.Item2, "Exit");
        }

        static bool Overlap(Collider a, Collider b)
        {
            a.Bounds(out Vector3 amin, out Vector3 amax);
            b.Bounds(out Vector3 bmin, out Vector3 bmax);
            return amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z;
        }

        static bool Usable(Collider c) { return !c.destroyed && c.enabled && Live(c.gameObject); }

        static void Touch(Collider a, Collider b, string phase)
        {
            if (!Usable(a) || !Usable(b)) return;
            if (a.isTrigger || b.isTrigger)
            {
                Message(a.gameObject, "OnTrigger" + phase, b);
                Message(b.gameObject, "OnTrigger" + phase, a);
            }
            else if (phase == "Enter")
            {
                Message(a.gameObject, "OnCollisionEnter", new Collision(b.gameObject));
                Message(b.gameObject, "OnCollisionEnter", new Collision(a.gameObject));
            }
        }

        // Physics messages reach disabled behaviours too, as in Unity.
        static void Message(GameObject g, string method, object arg)
        {
            foreach (var c in g.components.ToArray()) if (c is MonoBehaviour b) Call(b, method, arg);
        }
    }

    public static class Time
    {
        /// <summary>
        /// A fixed 0.02 for every frame, and FixedUpdate runs once per frame; in Unity, deltaTime
        /// varies with the frame rate and FixedUpdate may run zero or several times per frame.
        /// </summary>
        public static float deltaTime { get { return 0.02f; } }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 800;
        public static int height { get; private set; } = 480;

        // The stand-in has no window, so fullscreen changes nothing.
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept only in memory, so values are lost when the process ends; Unity's PlayerPrefs
        /// persist between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key) { return ints.TryGetValue(key, out var v) ? v : 0; }
        public static void SetInt(string key, int value) { ints[key] = value; }
    }

    public static class Application
    {
        // The scene ends and the named one, as the host registered it, is built at the end of the frame.
        public static void LoadLevel(string name) { Engine.pending = name; }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27, Menu = 319 }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    // Input is state the host sets between frames; what lasts one frame is cleared after it.
    public static class Input
    {
        static readonly HashSet<string> down = new HashSet<string>(), up = new HashSet<string>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static bool GetButtonDown(string buttonName) { return down.Contains(buttonName); }
        public static bool GetButtonUp(string buttonName) { return up.Contains(buttonName); }
        public static bool GetKey(KeyCode key) { return keys.Contains(key); }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }
        public static Touch GetTouch(int index) { return touchList[index]; }

        // The host's entry points.
        public static void SetButton(string buttonName, bool pressed) { (pressed ? down : up).Add(buttonName); }
        public static void SetKey(KeyCode key, bool held) { if (held) keys.Add(key); else keys.Remove(key); }
        public static void SetTouch(Vector2 position, TouchPhase phase)
        {
            touchList.Clear();
            touchList.Add(new Touch { position = position, phase = phase });
        }

        internal static void EndFrame()
        {
            down.Clear();
            up.Clear();
            touchList.RemoveAll(t => t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled);
            for (int i = 0; i < touchList.Count; i++) touchList[i] = new Touch { position = touchList[i].position, phase = TouchPhase.Stationary };
        }
    }
}
