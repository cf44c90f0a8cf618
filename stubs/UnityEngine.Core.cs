// Stand-in for the Unity 5 engine (UnityEngine): objects, components, transforms, scripts and
// their messages, coroutines, scenes, time, input and logging, as src/ uses them. Engine (at the
// end) is the host side: the player and the tests build scenes in code and step frames in
// simulated time with it; nothing here reads the wall clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int count;
        internal int id = ++count;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static implicit operator bool(Object o) { return !(o is null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        /// <summary>
        /// Returns only the name in this stub, while Unity's Object.ToString also appends the type
        /// in parentheses after the name.
        /// </summary>
        public override string ToString() { return name; }

        internal Object ShallowCopy() { Object o = (Object)MemberwiseClone(); o.destroyed = false; o.id = ++count; return o; }

        public static void Destroy(Object obj, float t = 0f) { Engine.QueueDestroy(obj, t); }
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component).gameObject;
            go.transform.root.gameObject.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, null); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, position, rotation);
        }
        /// <summary>
        /// Only the components of active scene objects are searched, so
        /// FindObjectsOfType&lt;GameObject&gt;() gives an empty array in this stub, while Unity
        /// returns the active GameObjects themselves.
        /// </summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.SceneObjects().SelectMany(g => g.components).OfType<T>().ToArray();
        }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool self = true, keep, prefab;

        public Transform transform { get; internal set; }
        public GameObject gameObject { get { return this; } }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] types) : this(name, types.Contains(typeof(RectTransform)), true)
        {
            foreach (Type t in types)
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool rect, bool root)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            if (root) Engine.roots.Add(this);
        }

        public bool activeSelf { get { return self; } }
        public bool activeInHierarchy
        {
            get { return self && !destroyed && (transform.parentT is null || transform.parentT.gameObject.activeInHierarchy); }
        }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        internal bool inScene { get { return !prefab && !destroyed; } }

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            if (was != activeInHierarchy) Engine.ActivationChanged(this, !was);
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            // TextMesh is the only type that gets another component added here; Unity adds every
            // component named by a RequireComponent attribute, and this stub reads no such
            // attribute.
            if (c is TextMesh && GetComponent<MeshRenderer>() == null) AddComponent<MeshRenderer>();
            c.gameObject = this;
            components.Add(c);
            Engine.Register(c);
            return c;
        }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.destroyed); }
        public T GetComponent<T>() { return (T)(object)components.FirstOrDefault(c => c is T && !c.destroyed); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform child in transform)
            {
                T found = child.gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default(T);
        }

        public static GameObject Find(string name) { return Engine.Find(name); }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        internal virtual Component CloneFor(GameObject go) { Component c = (Component)ShallowCopy(); c.gameObject = go; return c; }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb != null && mb.awoken && gameObject.activeInHierarchy) Engine.Send(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public static void print(object message) { Debug.Log(message); }

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName, object value = null)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, value == null ? 0 : 1);
            IEnumerator routine = (IEnumerator)m.Invoke(this, value == null ? new object[0] : new[] { value });
            return Engine.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(c => c.owner == this && c.routine == routine); }
        public void StopCoroutine(Coroutine routine) { Engine.StopCoroutines(c => c == routine); }
        public void StopCoroutine(string methodName) { Engine.StopCoroutines(c => c.owner == this && c.method == methodName); }
        public void StopAllCoroutines() { Engine.StopCoroutines(c => c.owner == this); }
        public void Invoke(string methodName, float time) { Engine.invokes.Add(new Engine.Invocation { owner = this, method = methodName, time = Engine.now + time }); }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal double until;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        Vector3 lp, ls = Vector3.one;
        Quaternion lr = Quaternion.identity;

        public Vector3 localPosition { get { return lp; } set { lp = value; } }
        public Quaternion localRotation { get { return lr; } set { lr = value; } }
        public Vector3 localScale { get { return ls; } set { ls = value; } }
        public Vector3 localEulerAngles { get { return lr.eulerAngles; } set { lr = Quaternion.Euler(value); } }
        public Vector3 position
        {
            get { return parentT is null ? lp : parentT.TransformPoint(lp); }
            set { lp = parentT is null ? value : parentT.InverseTransformPoint(value); }
        }
        public Quaternion rotation
        {
            get { return parentT is null ? lr : parentT.rotation * lr; }
            set { lr = parentT is null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 lossyScale { get { return parentT is null ? ls : Vector3.Scale(parentT.lossyScale, ls); } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }
        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 v = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public Transform parent { get { return parentT; } set { SetParent(value, true); } }
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 p = position, s = lossyScale;
            Quaternion r = rotation;
            if (parentT is null) Engine.roots.Remove(gameObject); else parentT.children.Remove(this);
            parentT = newParent;
            if (newParent is null) { if (!gameObject.prefab) Engine.roots.Add(gameObject); }
            else newParent.children.Add(this);
            if (!worldPositionStays) return;
            position = p;
            rotation = r;
            Vector3 ps = newParent is null ? Vector3.one : newParent.lossyScale;
            ls = new Vector3(ps.x == 0 ? s.x : s.x / ps.x, ps.y == 0 ? s.y : s.y / ps.y, ps.z == 0 ? s.z : s.z / ps.z);
        }
        public Transform root { get { return parentT is null ? this : parentT.root; } }
        public Transform GetChild(int index) { return children[index]; }
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part && !c.destroyed);
                if (t is null) return null;
            }
            return t;
        }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

        public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
        public void LookAt(Vector3 worldPosition, Vector3 worldUp)
        {
            Vector3 d = worldPosition - position;
            if (d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
        }
        public void Rotate(Vector3 eulers) { lr = lr * Quaternion.Euler(eulers); }

        internal override Component CloneFor(GameObject go)
        {
            Transform t = (Transform)base.CloneFor(go);
            t.parentT = null;
            t.children = new List<Transform>();
            return t;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(LogType.Log, message); }
        public static void LogWarning(object message) { Engine.Write(LogType.Warning, message); }
        public static void LogError(object message) { Engine.Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Engine.Write(LogType.Exception, exception); }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.now; } }
        public static float deltaTime { get { return Engine.frameTime; } }
        /// <summary>
        /// Gives the simulated time, the same value as Time.time, while in Unity this value keeps
        /// counting real time even when the game is paused or slowed.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Engine.now; } }
    }

    public static class Screen
    {
        public static int width { get { return Engine.screenWidth; } }
        public static int height { get { return Engine.screenHeight; } }
    }

    /// <summary>
    /// This stub has only six keys, numbered from 0, so casts between KeyCode and int do not match
    /// Unity's values, where Return is 13.
    /// </summary>
    public enum KeyCode
    {
        Return, F1, F2, F4, F5, F8,
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Quaternion attitude { get { return Engine.gyroAttitude; } }
    }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();
        public static bool GetKeyDown(KeyCode key) { return Engine.keysDown.Contains(key); }
        /// <summary>
        /// An unknown key name returns false in this stub, while Unity throws an ArgumentException
        /// for a key name it does not know.
        /// </summary>
        public static bool GetKeyDown(string name) { return Engine.keysDown.Any(k => k.ToString().ToLowerInvariant() == name.ToLowerInvariant()); }
        /// <summary>
        /// Only button 0 can report a press, and only in the frame after a host Engine.Tap; buttons
        /// 1 and 2 are always false here, unlike Unity, which reads the real mouse.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.tapped; }
        public static Vector3 mousePosition { get { return Engine.mousePosition; } }
        public static int touchCount { get { return Engine.touchCount; } }
        public static Gyroscope gyro { get { return gyroscope; } }
    }

    public static class Application
    {
        public static int loadedLevel { get { return Engine.level; } }
        public static void LoadLevel(int index) { Engine.pendingLoad = index; }
        /// <summary>
        /// An unknown scene name gives index -1, which leaves pendingLoad at -1, so nothing loads
        /// and nothing is logged; Unity logs an error saying the level is not in the build
        /// settings.
        /// </summary>
        public static void LoadLevel(string name) { LoadLevel(Engine.SceneIndex(name)); }
        public static AsyncOperation LoadLevelAsync(int index) { LoadLevel(index); return Engine.pendingOperation = new AsyncOperation(); }
        public static AsyncOperation LoadLevelAsync(string name) { return LoadLevelAsync(Engine.SceneIndex(name)); }
    }

    /// <summary>
    /// The host side of the engine stand-in: scenes built in code, the frame loop in simulated time,
    /// the visitor's input, and the log.
    /// </summary>
    public static class Engine
    {
        internal class Invocation { public MonoBehaviour owner; public string method; public double time; }

        public static float frameTime = 0.02f;
        public static int screenWidth = 1920, screenHeight = 1080;
        public static Quaternion gyroAttitude = Quaternion.identity;
        public static int touchCount;
        public static string resourcesPath = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
        public static readonly List<string> logLines = new List<string>();
        public static event Action<LogType, string> OnLog;
        public static event Action<string> OnSceneLoaded;
        public static event Action OnReset;

        internal static double now;
        internal static int frame, level = -1, pendingLoad = -1;
        internal static AsyncOperation pendingOperation;
        internal static List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        internal static List<GameObject> roots = new List<GameObject>();
        internal static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static bool tapped;
        internal static Vector3 mousePosition;
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static List<Component> physical = new List<Component>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static List<MonoBehaviour> toAwake;
        static readonly List<Action> updaters = new List<Action>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

        /// <summary>Drops every object, scene, coroutine and input, and sets time back to 0.</summary>
        public static void Reset()
        {
            now = 0; frame = 0; level = -1; pendingLoad = -1; pendingOperation = null;
            scenes.Clear(); roots.Clear(); keysDown.Clear(); invokes.Clear(); behaviours.Clear();
            physical.Clear(); coroutines.Clear(); doomed.Clear(); logLines.Clear();
            tapped = false; touchCount = 0; toAwake = null; gyroAttitude = Quaternion.identity;
            screenWidth = 1920; screenHeight = 1080;
            Physics.gravity = new Vector3(0, -9.81f, 0);
            Random.InitState(1);
            if (OnReset != null) OnReset();
        }

        /// <summary>Adds a scene to the build list; its index is its place in the list.</summary>
        public static void AddScene(string name, Action build) { scenes.Add(new KeyValuePair<string, Action>(name, build)); }

        /// <summary>Loads scene 0, as the engine does when the application starts.</summary>
        public static void Boot() { Load(0); }

        /// <summary>Builds objects as a scene does: their scripts wake once the whole build is done.</summary>
        public static void Build(Action build)
        {
            List<MonoBehaviour> outer = toAwake;
            toAwake = new List<MonoBehaviour>();
            build();
            List<MonoBehaviour> list = toAwake;
            toAwake = outer;
            foreach (MonoBehaviour mb in list) Wake(mb);
        }

        /// <summary>Takes an object out of every scene: it is only copied with Instantiate.</summary>
        public static void MakePrefab(GameObject go)
        {
            roots.Remove(go);
            foreach (GameObject g in Hierarchy(go)) g.prefab = true;
        }

        public static void AddUpdater(Action update) { updaters.Add(update); }
        public static int SceneIndex(string name) { return scenes.FindIndex(s => s.Key == name); }
        public static string SceneName { get { return level < 0 ? null : scenes[level].Key; } }
        public static float Now { get { return (float)now; } }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void Tap(float x, float y) { tapped = true; mousePosition = new Vector3(x, y, 0); }

        public static void Run(float seconds)
        {
            int n = (int)Math.Ceiling(seconds / frameTime - 1e-4);
            for (int i = 0; i < n; i++) Step();
        }

        /// <summary>Runs frames until the condition holds or the time is up; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = now + maxSeconds;
            while (!condition())
            {
                if (now >= end) return false;
                Step();
            }
            return true;
        }

        /// <summary>One frame: physics, Start, Update, coroutines and invokes, tweens, then the
        /// destroys and the scene load asked for during the frame.</summary>
        public static void Step()
        {
            frame++;
            now += frameTime;
            // FixedUpdate runs exactly once per frame and uses the same frame time, unlike Unity,
            // whose fixed timestep can run it zero or several times in one frame.
            Each("FixedUpdate", true);
            Physics.Simulate(Live(physical).ToList());
            Each("Update", false);
            RunInvokes();
            RunCoroutines();
            foreach (Action u in updaters.ToList()) Call(u);
            keysDown.Clear();
            tapped = false;
            RunDestroys();
            if (pendingLoad >= 0) Load(pendingLoad);
        }

        static void Each(string message, bool fixedStep)
        {
            foreach (MonoBehaviour mb in behaviours.ToList())
            {
                if (!mb.awoken || mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                if (!mb.started)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
                if (!mb.destroyed) Send(mb, message);
            }
            if (!fixedStep) return;
            behaviours.RemoveAll(b => b.destroyed);
            physical.RemoveAll(c => c.destroyed);
        }

        internal static IEnumerable<Collider> Colliders() { return Live(physical).OfType<Collider>(); }

        static IEnumerable<T> Live<T>(List<T> list) where T : Component
        {
            return list.Where(c => !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy);
        }

        internal static void Write(LogType type, object message)
        {
            string text = message is Exception ? message.ToString() : message == null ? "Null" : message.ToString();
            logLines.Add(text);
            if (OnLog != null) OnLog(type, text);
        }

        static void Call(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }

        internal static MethodInfo FindMethod(Type type, string name, int arguments)
        {
            string key = type.FullName + ":" + name + ":" + arguments;
            MethodInfo m;
            if (methods.TryGetValue(key, out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == arguments);
            return methods[key] = m;
        }

        /// <summary>Sends a message to a script as the engine does: by name, found by reflection.</summary>
        public static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo m = FindMethod(mb.GetType(), message, args.Length);
            if (m == null) return;
            Call(() =>
            {
                object result = m.Invoke(mb, args);
                if (result is IEnumerator) StartCoroutine(mb, (IEnumerator)result, null);
            });
        }

        internal static void Register(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                behaviours.Add(mb);
                if (toAwake != null) toAwake.Add(mb); else Wake(mb);
            }
            else if (c is Rigidbody || c is Collider || c is NavMeshAgent) physical.Add(c);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed || !mb.gameObject.inScene || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed) Send(mb, "OnEnable");
        }

        internal static IEnumerable<GameObject> Hierarchy(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToList())
                foreach (GameObject g in Hierarchy(child.gameObject)) yield return g;
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return roots.ToList().SelectMany(Hierarchy).Where(g => g.activeInHierarchy && g.inScene);
        }

        /// <summary>Host: finds an object by name or path, inactive ones too.</summary>
        public static GameObject FindAny(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in roots.ToList().SelectMany(Hierarchy).Where(g => g.name == parts[0]))
            {
                Transform t = parts.Length == 1 ? g.transform : g.transform.Find(parts[1]);
                if (!(t is null)) return t.gameObject;
            }
            return null;
        }

        internal static GameObject Find(string path)
        {
            string[] parts = path.Trim('/').Split(new[] { '/' }, 2);
            foreach (GameObject g in SceneObjects())
            {
                if (g.name != parts[0]) continue;
                if (parts.Length == 1) return g;
                Transform t = g.transform.Find(parts[1]);
                if (!(t is null) && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (nowActive)
                {
                    if (!mb.awoken) Wake(mb);
                    else if (mb.enabled) Send(mb, "OnEnable");
                }
                else if (mb.awoken)
                {
                    if (mb.enabled) Send(mb, "OnDisable");
                    StopCoroutines(c => c.owner == mb);
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.self) ActivationChanged(child.gameObject, nowActive);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine { owner = owner, routine = routine, method = method };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(Func<Coroutine, bool> which)
        {
            foreach (Coroutine c in coroutines.Where(which).ToList()) { c.done = true; coroutines.Remove(c); }
        }

        static bool Ready(Coroutine c)
        {
            if (c.wait is Coroutine) return ((Coroutine)c.wait).done;
            if (c.wait is AsyncOperation) return ((AsyncOperation)c.wait).isDone;
            return frame >= c.frame && now >= c.until - 1e-6;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    break;
                }
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                object y = top.Current;
                c.wait = y;
                c.frame = frame + 1;
                c.until = 0;
                if (y is WaitForSeconds) c.until = now + ((WaitForSeconds)y).seconds;
                else if (y is WWW) ((WWW)y).WaitForCompletion();
                else if (y is IEnumerator) { c.stack.Push((IEnumerator)y); continue; }
                return;
            }
            coroutines.Remove(c);
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed) { c.done = true; coroutines.Remove(c); continue; }
                if (Ready(c)) Advance(c);
            }
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.Where(i => now >= i.time - 1e-6).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.destroyed) Send(i.owner, i.method);
            }
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!(obj is null)) doomed.Add(new KeyValuePair<Object, double>(obj, now + t));
        }

        static void RunDestroys()
        {
            foreach (var d in doomed.Where(d => now >= d.Value - 1e-6).ToList())
            {
                doomed.Remove(d);
                DestroyNow(d.Key);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                Retire(c);
                c.gameObject.components.Remove(c);
                return;
            }
            foreach (GameObject g in Hierarchy(go).Reverse().ToList())
            {
                foreach (Component c in g.components.ToList()) Retire(c);
                g.destroyed = true;
            }
            Transform p = go.transform.parentT;
            if (p is null) roots.Remove(go); else p.children.Remove(go.transform);
        }

        static void Retire(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null && mb.awoken)
            {
                if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                Send(mb, "OnDestroy");
                StopCoroutines(x => x.owner == mb);
            }
            c.destroyed = true;
        }

        static void Load(int index)
        {
            pendingLoad = -1;
            foreach (GameObject go in roots.Where(g => !g.keep).ToList()) DestroyNow(go);
            level = index;
            Build(scenes[index].Value);
            if (OnSceneLoaded != null) OnSceneLoaded(scenes[index].Key);
            if (frame > 0)
                foreach (MonoBehaviour mb in behaviours.ToList())
                    if (mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnLevelWasLoaded", index);
            if (pendingOperation != null) pendingOperation.isDone = true;
            pendingOperation = null;
        }

        /// <summary>Instantiate: copies a hierarchy with its components; references inside the
        /// copy point into the copy.</summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var scripts = new List<KeyValuePair<MonoBehaviour, MonoBehaviour>>();
            GameObject copy = Copy(source, map, scripts);
            copy.name = source.name + "(Clone)";
            roots.Add(copy);
            copy.transform.position = position ?? source.transform.position;
            copy.transform.rotation = rotation ?? source.transform.rotation;
            foreach (var s in scripts) CopyFields(s.Key, s.Value, map);
            foreach (var s in scripts) Register(s.Value);
            return map[original];
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<MonoBehaviour, MonoBehaviour>> scripts)
        {
            GameObject go = new GameObject(source.name, false, false);
            go.components.Clear();
            go.self = source.self;
            map[source] = go;
            foreach (Component c in source.components.Where(c => !c.destroyed))
            {
                Component copy;
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObject = go;
                    ((Behaviour)copy).enabled = mb.enabled;
                    scripts.Add(new KeyValuePair<MonoBehaviour, MonoBehaviour>(mb, (MonoBehaviour)copy));
                }
                else
                {
                    copy = c.CloneFor(go);
                    if (!(c is Transform)) Register(copy);
                }
                if (c is Transform) go.transform = (Transform)copy;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children.Where(t => !t.destroyed))
            {
                GameObject cc = Copy(child.gameObject, map, scripts);
                cc.transform.parentT = go.transform;
                go.transform.children.Add(cc.transform);
            }
            return go;
        }

        static void CopyFields(MonoBehaviour from, MonoBehaviour to, Dictionary<Object, Object> map)
        {
            // Unlike Unity's Instantiate, private fields marked SerializeField are not copied
            // here. A public field holding a plain class instance ends up shared by the copy,
            // where Unity gives a serializable class its own copy. Public fields whose types Unity
            // cannot serialize, such as a Dictionary, are shared here too, where Unity leaves the
            // copy's own initial value.
            for (Type t = from.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic) continue;
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            Object mapped;
            if (!(o is null)) return map.TryGetValue(o, out mapped) ? mapped : o;
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            IList list = value as IList;
            if (list != null && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Empty in this stub; Unity's SceneManager has static members such as LoadScene and
    /// GetActiveScene.
    /// </summary>
    public static class SceneManager { }
}

namespace UnityEngine.VR
{
    /// <summary>
    /// Empty in this stub; Unity's VRSettings has static members such as enabled and
    /// loadedDeviceName.
    /// </summary>
    public static class VRSettings { }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// A concrete class with no members in this stub; Unity's BaseInputModule is abstract, derives
    /// from UIBehaviour and declares an abstract Process method.
    /// </summary>
    public class BaseInputModule : MonoBehaviour { }
}
