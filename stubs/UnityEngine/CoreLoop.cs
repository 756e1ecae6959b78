// Stand-in for the Unity engine (UnityEngine): the player loop the host steps (script messages, coroutines, destroy, scene loads), Time and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        // Scene name -> builder the host registers; Application.LoadLevel calls it.
        public static Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();
        // Lines for the host (open url, quit, www, analytics); the host prints and clears them.
        public static List<string> Reports = new List<string>();
        // Each stand-in with static state adds its reset here; Reset() runs them.
        public static List<Action> ResetActions = new List<Action>();
        public static bool QuitRequested;

        internal static List<GameObject> scene = new List<GameObject>();
        internal static List<Object> destroyQueue = new List<Object>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<GameObject> pendingWake = new List<GameObject>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        static int building;
        static string pendingLevel;
        static AsyncOperation pendingOp;
        static double fixedAcc;

        public static void Report(string line) => Reports.Add(line);

        // Live scene objects, active or not (not the loaded views).
        public static IEnumerable<GameObject> AllObjects => scene.Where(g => !g.dead).ToArray();

        // One frame of dt seconds (unscaled).
        public static void Step(float dt)
        {
            FlushWake();
            Time.Advance(dt);
            RunStarts();
            float frameDelta = Time.deltaTime;
            fixedAcc += frameDelta;
            while (Time.fixedDeltaTime > 0f && fixedAcc >= Time.fixedDeltaTime - 1e-6)
            {
                fixedAcc -= Time.fixedDeltaTime;
                // Only deltaTime changes for the fixed steps; Time.time stays at the frame's time,
                // whereas Unity returns the fixed step's time inside FixedUpdate.
                Time.deltaTime = Time.fixedDeltaTime;
                Scripts("FixedUpdate");
                Engine(true);
            }
            Time.deltaTime = frameDelta;
            RunStarts();
            Scripts("Update");
            Engine(false);
            RunCoroutines();
            Scripts("LateUpdate");
            Render();
            // Destruction comes after the render messages in this stub, so a script destroyed
            // during Update still gets OnPreRender and OnPostRender; Unity destroys before
            // rendering.
            while (destroyQueue.Count > 0)
            {
                Object[] list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                AsyncOperation op = pendingOp;
                pendingLevel = null;
                pendingOp = null;
                LoadScene(level);
                if (op != null) op.isDone = true;
            }
            Input.EndFrame();
        }

        // Now: destroys every root not marked DontDestroyOnLoad and runs the scene's builder; Awake follows the build.
        public static void LoadScene(string name)
        {
            if (!SceneBuilders.TryGetValue(name, out Action build))
            {
                Console.Error.WriteLine("Level '" + name + "' couldn't be loaded: no scene builder registered.");
                return;
            }
            foreach (GameObject g in scene.ToArray())
                if (!g.dead && g.tr.par == null && !g.keep) DestroyNow(g);
            Application.loadedLevelName = name;
            building++;
            try { build(); }
            finally { building--; }
            // No OnLevelWasLoaded is sent in this stub; Unity sends it to the scripts after a
            // level loads.
            FlushWake();
        }

        internal static void RequestLoad(string name, AsyncOperation op)
        {
            pendingOp?.Done();
            pendingLevel = name;
            pendingOp = op;
        }

        // What the OS does when the app ends / goes to the background.
        public static void Quit() { foreach (MonoBehaviour m in AwakeScripts()) Call(m, "OnApplicationQuit"); }
        public static void Pause(bool paused) { foreach (MonoBehaviour m in AwakeScripts()) Call(m, "OnApplicationPause", paused); }

        static MonoBehaviour[] AwakeScripts() =>
            scene.Where(g => !g.dead && g.act).SelectMany(g => g.comps.OfType<MonoBehaviour>()).Where(m => m.awoken).ToArray();

        // Destroys everything (no messages) and resets the engine's and the stand-ins' static state.
        public static void Reset()
        {
            foreach (GameObject g in scene) { g.dead = true; foreach (Component c in g.comps) c.dead = true; }
            scene.Clear();
            destroyQueue.Clear();
            coroutines.Clear();
            pendingWake.Clear();
            pendingLevel = null;
            pendingOp = null;
            building = 0;
            fixedAcc = 0;
            Reports.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            Screen.Reset();
            Random.Reset();
            QualitySettings.Reset();
            Application.Reset();
            Resources.Reset();
            foreach (Action a in ResetActions.ToArray()) a();
        }

        // ---- activation: Awake once, OnEnable/OnDisable as the object's own flag and the behaviour's enabled change ----

        internal static void ActiveChanged(GameObject g)
        {
            if (g.asset || g.dead) return;
            if (g.act) Added(g); else Sleep(g);
        }

        // An object became active or was created, or got a new component (only that one wakes then).
        internal static void Added(GameObject g, MonoBehaviour only = null)
        {
            if (g.asset || g.dead || !g.act) return;
            if (building == 0) { Wake(g, only); return; }
            if (!g.waking) { g.waking = true; pendingWake.Add(g); }
        }

        static void FlushWake()
        {
            while (pendingWake.Count > 0)
            {
                GameObject[] list = pendingWake.ToArray();
                pendingWake.Clear();
                foreach (GameObject g in list) { g.waking = false; if (g.act && !g.dead) Wake(g); }
            }
        }

        static void Wake(GameObject g, MonoBehaviour only = null)
        {
            foreach (MonoBehaviour m in only != null ? new[] { only } : g.comps.OfType<MonoBehaviour>().ToArray())
            {
                if (!g.act || g.dead) return;
                if (m.dead) continue;
                if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
                if (m.en && !m.isOn && g.act && !m.dead) { m.isOn = true; Call(m, "OnEnable"); }
            }
        }

        static void Sleep(GameObject g)
        {
            foreach (MonoBehaviour m in g.comps.OfType<MonoBehaviour>().ToArray())
                if (m.isOn) { m.isOn = false; Call(m, "OnDisable"); }
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner.go, g)) c.done = true;
        }

        internal static void EnabledChanged(MonoBehaviour m)
        {
            GameObject g = m.go;
            if (g == null || g.asset || g.dead || !g.act || !m.awoken) return;
            if (m.en && !m.isOn) { m.isOn = true; Call(m, "OnEnable"); }
            else if (!m.en && m.isOn) { m.isOn = false; Call(m, "OnDisable"); }
        }

        internal static void DestroyNow(Object o)
        {
            if (!o || o.dying) return;
            o.dying = true;
            if (o is GameObject g)
            {
                foreach (MonoBehaviour m in g.comps.OfType<MonoBehaviour>().ToArray()) End(m);
                foreach (Transform k in g.tr.kids.ToArray()) DestroyNow(k.go);
                g.tr.par?.kids.Remove(g.tr);
                scene.Remove(g);
                foreach (Component c in g.comps) c.dead = true;
            }
            else if (o is Transform)
            {
                o.dying = false;
                Console.Error.WriteLine("Destroying the transform component is not allowed.");
                return;
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour m) End(m);
                c.go?.comps.Remove(c);
            }
            o.dead = true;
        }

        static void End(MonoBehaviour m)
        {
            if (m.isOn) { m.isOn = false; Call(m, "OnDisable"); }
            if (m.awoken) Call(m, "OnDestroy");
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, m)) c.done = true;
        }

        // ---- the frame's phases ----

        static bool Runs(Component c) => !c.dead && c.go != null && !c.go.dead && c.go.act && !(c is Behaviour b && !b.en);

        static List<Component> Live()
        {
            var list = new List<Component>();
            foreach (GameObject g in scene) if (g.act && !g.dead) list.AddRange(g.comps);
            return list;
        }

        static void RunStarts()
        {
            foreach (Component c in Live())
                if (c is MonoBehaviour m && m.awoken && !m.started && Runs(m)) { m.started = true; Call(m, "Start"); }
        }

        static void Scripts(string message)
        {
            foreach (Component c in Live())
                if (c is MonoBehaviour m && m.started && Runs(m)) Call(m, message);
        }

        static void Engine(bool fixedStep)
        {
            foreach (Component c in Live())
            {
                if (!Runs(c) || (c is MonoBehaviour m && !m.started)) continue;
                try { if (fixedStep) c.EngineFixedUpdate(); else c.EngineUpdate(); }
                catch (Exception e) { Log(e); }
            }
        }

        // OnPreRender/OnPostRender on the scripts of each enabled camera's object, by camera depth.
        static void Render()
        {
            // Nothing is drawn and OnGUI is never called in this stub, while Unity calls OnGUI on
            // enabled scripts every frame.
            foreach (Camera cam in Live().OfType<Camera>().Where(Runs).OrderBy(c => c.depth).ToArray())
                foreach (string msg in new[] { "OnPreRender", "OnPostRender" })
                    foreach (MonoBehaviour m in cam.go.comps.OfType<MonoBehaviour>().ToArray())
                        if (m.awoken && Runs(m) && Runs(cam)) Call(m, msg);
        }

        // ---- messages ----

        internal static void Call(MonoBehaviour m, string message, params object[] args)
        {
            MethodInfo mi = Method(m.GetType(), message, args.Length);
            if (mi != null) Invoke(m, mi, args.Length > 0 ? args : null);
        }

        // A script's method by name and parameter count, private ones and base classes' included (most derived first).
        static MethodInfo Method(Type type, string name, int argc)
        {
            var key = (type, name, argc);
            if (methods.TryGetValue(key, out MethodInfo found)) return found;
            foreach (MethodInfo mi in Methods(type, name))
                if (mi.GetParameters().Length == argc) { found = mi; break; }
            return methods[key] = found;
        }

        static IEnumerable<MethodInfo> Methods(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && !mi.ContainsGenericParameters) yield return mi;
        }

        // SendMessage's receiver: a one-parameter form that accepts the value, else a parameterless form.
        internal static MethodInfo FindMessage(Type type, string name, object value)
        {
            MethodInfo none = null;
            foreach (MethodInfo mi in Methods(type, name))
            {
                ParameterInfo[] ps = mi.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) return mi;
                if (ps.Length == 0 && none == null) none = mi;
            }
            return none;
        }

        // Exceptions from scripts are written to stderr and the loop goes on, as Unity does.
        internal static void Invoke(MonoBehaviour m, MethodInfo mi, object[] args)
        {
            // Any message returning IEnumerator becomes a coroutine in this stub; Unity does not
            // run Awake, Update, LateUpdate or FixedUpdate as coroutines.
            try { if (mi.Invoke(m, args) is IEnumerator e) StartCoroutine(m, e); }
            catch (TargetInvocationException e) { Log(e.InnerException ?? e); }
            catch (Exception e) { Log(e); }
        }

        internal static void Log(Exception e) => Console.Error.WriteLine(e.ToString());

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
        {
            // Starts even for a script on an inactive object, running to its first yield; Unity
            // refuses with an error when the object is inactive.
            var c = new Coroutine { owner = m, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Log(e); c.done = true; return; }
            c.wait = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.wait is WaitForSeconds w) c.until = Time.t + w.seconds;
        }

        static bool Ready(Coroutine c) => Time.frameCount > c.frame && c.wait switch
        {
            WaitForSeconds _ => Time.t >= c.until - 1e-6,
            AsyncOperation a => a.isDone,
            WWW w => w.isDone,
            Coroutine n => n.done,
            _ => true,
        };

        // Repeated while some coroutine moves on, so one waiting for a coroutine that just ended goes on in the same frame.
        static void RunCoroutines()
        {
            for (bool moved = true; moved;)
            {
                moved = false;
                foreach (Coroutine c in coroutines.ToArray())
                {
                    if (c.done) continue;
                    if (!c.owner || !c.owner.go || !c.owner.go.act) { c.done = true; continue; }
                    if (Ready(c)) { Advance(c); moved = true; }
                }
            }
            coroutines.RemoveAll(c => c.done);
        }
    }

    // The simulated clock: advanced only by PlayerLoop.Step.
    public static class Time
    {
        internal static double t, rt;
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float time => (float)t;
        public static float realtimeSinceStartup => (float)rt;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            rt += dt;
            // dt is taken as given; Unity caps deltaTime at Time.maximumDeltaTime, which also
            // bounds how many fixed steps one frame runs.
            deltaTime = dt * timeScale;
            t += deltaTime;
        }

        internal static void Reset()
        {
            t = rt = 0;
            deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        internal void Done() => isDone = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }
}
