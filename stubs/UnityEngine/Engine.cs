// Stand-in for the Unity engine's player loop: object registry, lifecycle, messages, coroutines, scenes (engine not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly List<Routine> routines = new List<Routine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static string pendingScene;
        static AsyncOperation pendingOp;
        static int building;
        static float fixedAccumulator;
        static string dataPath;

        // Real seconds a frame takes (Time.realtimeSinceStartup advances by it).
        public static float FrameTime = 1f / 60f;
        public static bool QuitRequested { get; internal set; }
        // Exceptions thrown by scripts (logged and swallowed as the engine does) and Debug.LogError messages.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static readonly List<string> Errors = new List<string>();

        public static string PersistentDataPath
        {
            get { return dataPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "persistent"); }
            set { dataPath = value; PlayerPrefs.Forget(); }
        }

        public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

        public static void LoadScene(string name) { DoLoad(name, null); }
        internal static void RequestLoad(string name, AsyncOperation op) { pendingScene = name; pendingOp = op; }

        static void DoLoad(string name, AsyncOperation op)
        {
            if (!scenes.TryGetValue(name, out Action builder)) Debug.LogError("Level '" + name + "' couldn't be loaded because it is not registered.");
            else
            {
                foreach (GameObject go in objects.ToArray()) if (go && go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
                Application.loadedLevelName = name;
                Build(builder);
            }
            if (op != null) op.isDone = true;
        }

        // Runs a builder whose objects are awakened only when it returns, as a loaded scene's are.
        public static void Build(Action builder)
        {
            building++;
            try { builder(); }
            finally { building--; }
            if (building == 0) foreach (GameObject go in objects.ToArray()) if (go && go.transform.parent == null && go.activeSelf) Activate(go);
        }

        public static void RunUntilQuit(int maxFrames = int.MaxValue)
        {
            for (int i = 0; i < maxFrames && !QuitRequested; i++) Step();
        }

        public static void Step()
        {
            Time.frameCount++;
            Time.realtimeSinceStartup += FrameTime;
            // Every frame advances by the fixed FrameTime rather than by measured wall-clock time
            // as in Unity, so runs are repeatable: at 1/60 s and a timeScale of 1, deltaTime is
            // always about 0.0167.
            float dt = Math.Min(FrameTime, Time.maximumDeltaTime) * Time.timeScale;
            Time.deltaTime = dt;
            Time.time += dt;
            if (pendingScene != null)
            {
                string s = pendingScene; AsyncOperation op = pendingOp;
                pendingScene = null; pendingOp = null;
                // An async load completes all at once at the start of the next Step, with no
                // background loading spread over several frames.
                DoLoad(s, op);
            }
            StartPass();
            fixedAccumulator += dt;
            float fdt = Time.fixedDeltaTime;
            while (fdt > 0 && fixedAccumulator >= fdt - 1e-6f)
            {
                fixedAccumulator -= fdt;
                Time.fixedTime += fdt;
                Time.deltaTime = fdt;
                foreach (MonoBehaviour mb in Live<MonoBehaviour>()) if (mb.started && mb.enabledField) Call(mb, "FixedUpdate", null, true, out _);
                Physics.Simulate(fdt);
                ResumeRoutines(Wait.Fixed);
                Time.deltaTime = dt;
            }
            foreach (Behaviour b in Live<Behaviour>()) if (!(b is MonoBehaviour) && b.enabledField) Guard(b.EngineUpdate);
            StartPass();
            foreach (MonoBehaviour mb in Live<MonoBehaviour>()) if (mb.started && mb.enabledField) Call(mb, "Update", null, true, out _);
            RunInvokes();
            ResumeRoutines(Wait.Frame);
            foreach (MonoBehaviour mb in Live<MonoBehaviour>()) if (mb.started && mb.enabledField) Call(mb, "LateUpdate", null, true, out _);
            // OnGUI runs once per frame here, where Unity calls it several times a frame, once for
            // each GUI event such as layout and repaint.
            foreach (MonoBehaviour mb in Live<MonoBehaviour>()) if (mb.enabledField) Call(mb, "OnGUI", null, true, out _);
            ResumeRoutines(Wait.EndOfFrame);
            RunDestroys();
        }

        // Destroys every object and clears the engine's state; registered scenes stay.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) if (go && go.transform.parent == null) DestroyNow(go);
            objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); destroyQueue.Clear();
            pendingScene = null; pendingOp = null; fixedAccumulator = 0; building = 0;
            QuitRequested = false;
            Exceptions.Clear(); Errors.Clear();
            Time.Reset();
            PlayerPrefs.Forget();
            Application.Reset();
            Resources.ClearCache();
            Random.seed = 0;
            Physics.ResetWorld();
            Input.ResetState();
        }

        public static void SendApplicationPause(bool paused) { SendAll("OnApplicationPause", paused); }
        public static void SendApplicationFocus(bool focused) { SendAll("OnApplicationFocus", focused); }
        internal static void SendAll(string message, object arg)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>()) Call(mb, message, arg == null ? null : new[] { arg }, true, out _);
        }

        internal static IEnumerable<T> LiveComponents<T>() where T : Component
        {
            foreach (Component c in components.ToArray()) if (c is T t && !c.destroyed) yield return t;
        }
        static IEnumerable<T> Live<T>() where T : Component
        {
            foreach (Component c in components.ToArray()) if (c is T t && !c.destroyed && c.gameObject.activeInHierarchy) yield return t;
        }

        // ---- lifecycle ----
        static void StartPass()
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
            {
                if (mb.started || !mb.awoken || !mb.enabledField) continue;
                mb.started = true;
                if (Call(mb, "Start", null, true, out _) is IEnumerator e) StartRoutine(mb, e, "Start");
            }
        }

        // A GameObject became active in hierarchy: Awake and OnEnable its scripts, then its active children's.
        internal static void Activate(GameObject go)
        {
            if (building > 0 || go.isAsset) return;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed && go.activeInHierarchy) Wake(mb);
            foreach (Transform ch in go.transform.children.ToArray())
                if (ch.gameObject.activeSelf && go.activeInHierarchy) Activate(ch.gameObject);
        }

        internal static void Wake(MonoBehaviour mb)
        {
            if (building > 0) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                if (Call(mb, "Awake", null, true, out _) is IEnumerator e) StartRoutine(mb, e, "Awake");
            }
            if (mb.enabledField && !mb.enableCalled && !mb.destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.enableCalled = true;
                Call(mb, "OnEnable", null, true, out _);
            }
        }

        internal static void Disable(MonoBehaviour mb)
        {
            if (!mb.enableCalled) return;
            mb.enableCalled = false;
            Call(mb, "OnDisable", null, true, out _);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb)
                {
                    Disable(mb);
                    StopRoutines(mb, null);
                }
            foreach (Transform ch in go.transform.children.ToArray()) if (ch.gameObject.activeSelf) Deactivate(ch.gameObject);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object o, float delay)
        {
            if ((object)o == null) return;
            destroyQueue.Add(new KeyValuePair<Object, float>(o, Time.time + delay));
        }

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroyQueue.FindAll(d => d.Value <= Time.time);
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.Value <= Time.time);
                foreach (var d in due) DestroyNow(d.Key);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if ((object)o == null || o.destroyed) return;
            if ((o as GameObject ?? (o as Component)?.gameObject)?.isAsset == true) { Debug.LogError("Destroying assets is not permitted."); return; }
            if (o is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.p?.children.Remove(go.transform);
                go.transform.p = null;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) { Disable(mb); StopRoutines(mb, null); }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
                o.OnDestroyed();
            }
        }

        static void DestroyTree(GameObject go)
        {
            if (go.destroyed) return;
            foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
            foreach (Transform ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
            DestroyComponent(go.transform);
            go.destroyed = true;
            objects.Remove(go);
            go.OnDestroyed();
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                StopRoutines(mb, null);
                invokes.RemoveAll(i => i.owner == mb);
                if (mb.awoken) Call(mb, "OnDestroy", null, true, out _);
            }
            c.destroyed = true;
            components.Remove(c);
            c.OnDestroyed();
        }

        // ---- messages ----
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && (found == null || m.GetParameters().Length > found.GetParameters().Length)) found = m;
            return methods[(type, name)] = found;
        }

        // Calls a message method (fewer parameters allowed); exceptions are logged. Returns what it returned.
        internal static object Call(MonoBehaviour mb, string name, object[] args, bool runCoroutine, out bool found)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            found = m != null;
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            var a = new object[ps.Length];
            for (int i = 0; i < ps.Length; i++)
            {
                object v = args != null && i < args.Length ? args[i] : null;
                Type pt = ps[i].ParameterType;
                if (v != null && !pt.IsInstanceOfType(v) && v is IConvertible && (pt.IsPrimitive || pt.IsEnum)) v = pt.IsEnum ? Enum.ToObject(pt, v) : Convert.ChangeType(v, pt);
                a[i] = v == null && pt.IsValueType ? Activator.CreateInstance(pt) : v;
            }
            object r = null;
            try { r = m.Invoke(mb, a); }
            catch (TargetInvocationException e) { Report(e.InnerException); }
            if (runCoroutine && r is IEnumerator en && name != "Start" && name != "Awake") { StartRoutine(mb, en, name); }
            return r;
        }

        internal static bool Send(GameObject go, string name, object arg)
        {
            if (!go || !go.activeInHierarchy) return false;
            bool any = false;
            foreach (Component c in go.components.ToArray())
                if (c is MonoBehaviour mb && !mb.destroyed)
                {
                    Call(mb, name, arg == null ? null : new[] { arg }, true, out bool found);
                    any |= found;
                }
            return any;
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Report(e); }
        }
        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Console.Error.WriteLine(e);
        }

        // ---- coroutines and invokes ----
        internal enum Wait { Frame, Fixed, EndOfFrame }
        internal sealed class Routine
        {
            public MonoBehaviour owner; public string name; public IEnumerator it; public Coroutine handle;
            public Wait wait; public int frame; public float until; public YieldInstruction instr; public bool stopped;
        }
        internal sealed class Invocation { public MonoBehaviour owner; public string name; public float due, repeat; }

        internal static Coroutine StartRoutine(MonoBehaviour mb, IEnumerator it, string name)
        {
            if (it == null) return null;
            if (!mb || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + (mb ? mb.name : "") + "' is inactive!");
                return null;
            }
            var r = new Routine { owner = mb, name = name, it = it, handle = new Coroutine() };
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        static Routine running;

        static void Advance(Routine r)
        {
            bool more;
            var outer = running;
            running = r;
            try { more = r.it.MoveNext(); }
            catch (Exception e) { Report(e); more = false; }
            finally { running = outer; }
            if (r.stopped) return;
            if (!more) { Finish(r); return; }
            object y = r.it.Current;
            r.wait = Wait.Frame; r.frame = Time.frameCount + 1; r.until = 0; r.instr = null;
            if (y is WaitForSeconds ws) r.until = Time.time + ws.seconds;
            else if (y is WaitForFixedUpdate) r.wait = Wait.Fixed;
            else if (y is WaitForEndOfFrame) { r.wait = Wait.EndOfFrame; r.frame = Time.frameCount; }
            else if (y is Coroutine c) { r.instr = c; r.frame = c.done ? r.frame : Time.frameCount; }
            else if (y is IEnumerator nested) { r.instr = StartRoutine(r.owner, nested, null); r.frame = Time.frameCount; }
            else if (y is YieldInstruction yi) r.instr = yi;
        }

        static void Finish(Routine r)
        {
            routines.Remove(r);
            r.handle.done = true;
            foreach (Routine w in routines.ToArray())
                if (w.instr == r.handle && !w.stopped && routines.Contains(w)) Advance(w);
        }

        static void ResumeRoutines(Wait kind)
        {
            foreach (Routine r in routines.ToArray())
            {
                if (r.stopped || r.wait != kind || Time.frameCount < r.frame || !routines.Contains(r)) continue;
                if (r.until > Time.time || r.instr != null && r.instr.KeepWaiting) continue;
                Advance(r);
            }
        }

        // A routine that stops its own name stops the others of that name and goes on.
        internal static void StopRoutines(MonoBehaviour mb, string name)
        {
            foreach (Routine r in routines.ToArray())
                if (r.owner == mb && (name == null || r.name == name && r != running))
                {
                    r.stopped = true;
                    routines.Remove(r);
                    r.handle.done = true;
                }
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float repeat)
        {
            invokes.Add(new Invocation { owner = mb, name = name, due = Time.time + time, repeat = repeat });
        }

        static void RunInvokes()
        {
            foreach (Invocation i in invokes.ToArray())
            {
                if (i.due > Time.time || !invokes.Contains(i)) continue;
                if (!i.owner) { invokes.Remove(i); continue; }
                if (i.repeat > 0) i.due += i.repeat; else invokes.Remove(i);
                Call(i.owner, i.name, null, false, out _);
            }
        }
    }
}
