// Stand-in for the Unity engine (UnityEngine): only the members the game's scripts call, and a frame
// loop (Engine) that the start and the tests run. Unity itself is not rebuilt.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public static bool operator ==(Object a, Object b) => a ? (bool)b && ReferenceEquals(a, b) : !b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object o) => Engine.doomed.Add(o);
        public static void DestroyImmediate(Object o) => Engine.Kill(o);
        /// <summary>
        /// Empty in this stub; in Unity it keeps the object alive when another scene loads, and
        /// SceneManager here has no members.
        /// </summary>
        public static void DontDestroyOnLoad(Object o) { }
        /// <summary>
        /// Only components of active objects are searched, so asking for GameObject finds nothing
        /// here, unlike Unity, where GameObject is a valid type to find.
        /// </summary>
        public static T[] FindObjectsOfType<T>() =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        bool active = true;
        public Transform transform { get; }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public void SetActive(bool value) => active = value;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (!components.Any(t.IsInstanceOfType)) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                Engine.behaviours.Add(b);
                // Awake runs at once even when the object or a parent is inactive; Unity holds
                // Awake back until the object first becomes active.
                Engine.Call(b, "Awake");
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            T found = GetComponent<T>();
            foreach (GameObject child in Engine.objects.Where(o => o.transform.parent == transform).ToArray())
                if (found == null) found = child.GetComponentInChildren<T>();
            return found;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain field: moving a parent leaves its children where they are, whereas Unity carries
        /// children along with their parent.
        /// </summary>
        public Vector3 position;
        public Quaternion localRotation = Quaternion.identity;
        public Transform parent;
        public void SetParent(Transform p) => parent = p;
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// Setting this only flips the flag; no OnEnable or OnDisable is called, unlike Unity.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var co = new Coroutine { owner = this, routine = routine };
            co.Step();
            if (!co.done) Engine.coroutines.Add(co);
            return co;
        }

        public void Invoke(string methodName, float delay) => Engine.invokes.Add((this, methodName, Time.time + delay));
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        int frame;
        float time;
        WWW www;

        internal bool Ready => frame <= Time.frameCount && Time.time >= time && (www == null || www.isDone);

        internal void Step()
        {
            try { done = !routine.MoveNext(); }
            catch (Exception e) { Debug.LogError(e); done = true; }
            if (done) return;
            frame = Time.frameCount + 1;
            time = routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            www = routine.Current as WWW;
        }
    }

    /// <summary>The frame loop that the Unity player would run: the start and the tests call Frame or Run.</summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<(MonoBehaviour b, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        internal static List<Object> doomed = new List<Object>();

        /// <summary>True once Application.Quit has run OnApplicationQuit; no more frames run.</summary>
        public static bool quit { get; private set; }

        /// <summary>Destroys every object and restarts game time, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (GameObject o in objects.ToArray()) Kill(o);
            coroutines.Clear();
            invokes.Clear();
            doomed.Clear();
            quit = Application.quitting = false;
            Time.frameCount = 0;
        }

        public static void Frame()
        {
            Time.frameCount++;
            Input.NextFrame();
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour b = behaviours[i];
                if (!b.started && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b && b.started && b.isActiveAndEnabled) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner && c.Ready) c.Step();
                if (!c.owner || c.done) coroutines.Remove(c);
            }
            foreach (var i in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(i);
                if (i.b) Call(i.b, i.method);
            }
            foreach (Object o in doomed.ToArray()) Kill(o);
            doomed.Clear();
            if (Application.quitting)
            {
                foreach (MonoBehaviour b in behaviours.ToArray()) Call(b, "OnApplicationQuit");
                quit = true;
            }
        }

        /// <summary>Runs frames for that much game time, or until the game quits.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Round(seconds / Time.deltaTime); n > 0 && !quit; n--) Frame();
        }

        internal static void Kill(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (GameObject child in objects.Where(c => c.transform.parent == g.transform).ToArray()) Kill(child);
                foreach (Component c in g.components.ToArray()) Kill(c);
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour b)
                {
                    Call(b, "OnDestroy");
                    behaviours.Remove(b);
                }
                c.gameObject.components.Remove(c);
            }
            o.destroyed = true;
        }

        /// <summary>
        /// Only Awake, Start, Update, OnDestroy, OnApplicationQuit and the names given to Invoke
        /// are ever called, by reflection with no arguments; OnEnable, OnDisable, LateUpdate and
        /// FixedUpdate, which Unity calls, never run here.
        /// </summary>
        internal static void Call(object target, string method)
        {
            MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            try { m?.Invoke(target, null); }
            catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
        }
    }

    public static class Time
    {
        /// <summary>A fixed step of game time, not the wall clock.</summary>
        public static float deltaTime => 0.05f;
        public static int frameCount { get; internal set; }
        public static float time => frameCount * deltaTime;
    }

    public enum KeyCode { Escape }

    public static class Input
    {
        static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), released = new HashSet<KeyCode>();

        /// <summary>Presses a key; it is released (GetKeyUp) during the next frame.</summary>
        public static void Press(KeyCode key) => pressed.Add(key);
        public static bool GetKeyUp(KeyCode key) => released.Contains(key);

        internal static void NextFrame()
        {
            released = pressed;
            pressed = new HashSet<KeyCode>();
        }
    }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MineTo");
        internal static bool quitting;
        public static void Quit() => quitting = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message, Object context = null) => Console.WriteLine("Error: " + message);
    }

    public static class Random
    {
        static System.Random random = new System.Random();
        public static void InitState(int seed) => random = new System.Random(seed);
        public static int Range(int min, int max) => max > min ? random.Next(min, max) : min;
        public static float Range(float min, float max) => min + (max - min) * (float)random.NextDouble();
        public static float value => (float)random.NextDouble();
    }

    public static class Mathf
    {
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static int CeilToInt(float f) => (int)Math.Ceiling(f);
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type[] types;
        public RequireComponent(params Type[] types) { this.types = types; }
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WWW
    {
        readonly Task<string> request;

        /// <summary>A web address is fetched in the background; a file:// address is read from disk at once.</summary>
        public WWW(string url)
        {
            if (!url.StartsWith("file://")) request = new HttpClient().GetStringAsync(url);
            else try { request = Task.FromResult(File.ReadAllText(new Uri(url).LocalPath)); }
                catch (Exception e) { request = Task.FromException<string>(e); }
        }

        public bool isDone => request.IsCompleted;
        public string text => request.IsCompletedSuccessfully ? request.Result : "";
        public string error => request.IsFaulted ? request.Exception.InnerException.Message : null;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
