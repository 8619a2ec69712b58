// Stand-in for the Unity engine (UnityEngine): the frame loop, lifecycle messages, scene loading and the host's entry points. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>What Unity's player does around the scripts; the host drives it.</summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();      // scene objects, creation order
        internal static readonly List<Component> components = new List<Component>();    // their components, creation order
        static readonly List<Component> unstarted = new List<Component>(), updaters = new List<Component>(),
            lateUpdaters = new List<Component>(), tickers = new List<Component>();       // subsets of components
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        static readonly HashSet<GameObject> pendingWake = new HashSet<GameObject>();
        static int building;

        internal sealed class PendingInvoke { public MonoBehaviour owner; public string method; public float due, rate; }

        /// <summary>Where Debug.Log and engine-caught exceptions go.</summary>
        public static Action<string> Log = Console.WriteLine;
        /// <summary>Runs each frame after the EngineUpdate pass, before LateUpdate (tweens, physics triggers).</summary>
        public static event Action SystemsUpdate;

        #region Host API
        public static void RegisterScene(string name, Action build) => scenes[name] = build;

        /// <summary>Loads a scene now: a single load first destroys every root not kept by DontDestroyOnLoad.</summary>
        public static void LoadScene(string name, bool additive)
        {
            // Unity logs an error and loads nothing for a scene that was not added to the build;
            // this stub throws instead.
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            if (!additive)
            {
                foreach (var go in objects.ToArray())
                    if (!go.destroyed && go.transform.parentRef == null && !go.dontDestroy) DestroyNow(go);
                Compact();
            }
            Build(build);
        }

        /// <summary>Runs <paramref name="build"/> with Awake/OnEnable deferred, then wakes what it made in creation order.</summary>
        static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building > 0) return;
            Compact();
            var list = new GameObject[pendingWake.Count];
            pendingWake.CopyTo(list);
            pendingWake.Clear();
            // Unity guarantees no Awake order between the objects of a loaded scene; here it
            // always follows creation order, with each component's Awake followed by its OnEnable
            // before the next component.
            Array.Sort(list, (a, b) => a.id.CompareTo(b.id));
            foreach (var go in list)
                if (go.activeInHierarchy && !go.isAsset)
                    foreach (var c in go.components.ToArray()) if (!c.destroyed) Wake(c);
        }

        /// <summary>Turns a built hierarchy into a prefab asset: out of the scene, no lifecycle, survives loads.</summary>
        public static void MakePrefab(GameObject root)
        {
            root.transform.SetParentInternal(null, false);
            MarkAsset(root);
            if (building == 0) Compact();
        }
        internal static void MarkAsset(GameObject go)
        {
            go.isAsset = true;
            pendingWake.Remove(go);
            foreach (var ch in go.transform.children) MarkAsset(ch.gameObject);
        }

        /// <summary>Runs one whole frame of <paramref name="deltaTime"/> seconds (unscaled).</summary>
        public static void Frame(float deltaTime)
        {
            Time.Advance(deltaTime);
            for (int i = 0, n = unstarted.Count; i < n; i++)
            {
                var c = unstarted[i];
                if (c.started || !c.awoken || !c.IsEnabled || !Live(c)) continue;
                c.started = true;
                if (Send(c, "Start") is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            unstarted.RemoveAll(c => c.started || c.destroyed);
            for (int i = 0, n = updaters.Count; i < n; i++)
            {
                var c = updaters[i];
                if (c.started && c.IsEnabled && Live(c)) Guard(c.update);
            }
            RunCoroutines();
            foreach (var i in invokes.ToArray())
            {
                if (!Object.Alive(i.owner)) { invokes.Remove(i); continue; }
                if (Time.time < i.due || !invokes.Contains(i)) continue;
                if (i.rate < 0f) invokes.Remove(i); else i.due += Mathf.Max(i.rate, 1e-4f);
                Send(i.owner, i.method);
            }
            for (int i = 0, n = tickers.Count; i < n; i++)
                if (tickers[i].IsEnabled && Live(tickers[i])) Guard(tickers[i].EngineUpdate);
            Guard(() => SystemsUpdate?.Invoke());
            for (int i = 0, n = lateUpdaters.Count; i < n; i++)
            {
                var c = lateUpdaters[i];
                if (c.started && c.IsEnabled && Live(c)) Guard(c.lateUpdate);
            }
            for (bool any = true; any;)
            {
                any = false;
                foreach (var d in destroyQueue.ToArray())
                    if (d.at <= Time.time) { destroyQueue.Remove(d); DestroyNow(d.obj); any = true; }
            }
            Compact();
            foreach (var op in loads.ToArray())
            {
                // An async load here takes exactly two of these end-of-frame passes: the first
                // only sets progress to 0.9, and the second builds the scene and marks it done.
                // Unity's frame count depends on the scene, and its hold on activation is not
                // modelled.
                if (op.progress < 0.9f) { op.progress = 0.9f; continue; }
                loads.Remove(op);
                LoadScene(op.scene, op.additive);
                op.progress = 1f; op.isDone = true;
            }
            Input.EndFrame();
        }

        /// <summary>Destroys everything and clears all engine state (time, input, PlayerPrefs cache); keeps registered scenes.</summary>
        public static void Reset()
        {
            foreach (var go in objects) { go.destroyed = true; foreach (var c in go.components) c.destroyed = true; }
            objects.Clear(); coroutines.Clear(); invokes.Clear();
            foreach (var l in Lists) l.Clear();
            destroyQueue.Clear(); loads.Clear(); pendingWake.Clear();
            building = 0;
            Time.Reset(); Input.Reset(); Screen.Reset(); Random.Reset(); PlayerPrefs.DropCache();
            Resetting?.Invoke();
        }
        /// <summary>For other stand-ins: clear your static state when the engine is reset.</summary>
        internal static event Action Resetting;

        /// <summary>Calls a method by name (any access, base classes too) if the component has it.</summary>
        public static object SendMessageTo(Component c, string method, params object[] args) => Send(c, method, args);
        #endregion

        #region Messages
        static readonly Dictionary<(Type, string), (MethodInfo m, int n)[]> methodCache = new Dictionary<(Type, string), (MethodInfo, int)[]>();
        static (MethodInfo m, int n)[] Methods(Type t, string name)
        {
            if (methodCache.TryGetValue((t, name), out var ms)) return ms;
            var list = new List<(MethodInfo m, int n)>();
            for (var k = t; k != null && k != typeof(Object); k = k.BaseType)
                foreach (var m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && !m.IsGenericMethodDefinition && !list.Exists(o => o.m.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add((m, m.GetParameters().Length));
            return methodCache[(t, name)] = list.ToArray();
        }

        /// <summary>Calls the named method: the overload taking all args, else one taking none. Exceptions are logged.</summary>
        internal static object Send(Component c, string name, params object[] args)
        {
            (MethodInfo m, int n) best = default;
            foreach (var x in Methods(c.GetType(), name))
            {
                if (x.n == args.Length) { best = x; break; }
                if (x.n == 0 && best.m == null) best = x;
            }
            if (best.m == null) return null;
            try { return best.m.Invoke(c, best.n == 0 ? null : args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        internal static void LogException(Exception e) => Log("[Exception] " + e);
        static void Guard(Action a) { try { a(); } catch (Exception e) { LogException(e); } }

        /// <summary>A bound call of the component's parameterless void method, or null.</summary>
        static Action Bind(Component c, string name)
        {
            foreach (var x in Methods(c.GetType(), name))
                if (x.n == 0) return x.m.ReturnType == typeof(void) ? (Action)x.m.CreateDelegate(typeof(Action), c) : () => Send(c, name);
            return null;
        }
        static readonly Dictionary<Type, bool> ticks = new Dictionary<Type, bool>();
        static bool Ticks(Type t)
        {
            if (!ticks.TryGetValue(t, out bool v))
                ticks[t] = v = t.GetMethod("EngineUpdate", BindingFlags.Instance | BindingFlags.NonPublic).DeclaringType != typeof(Component);
            return v;
        }

        #endregion

        #region Lifecycle
        static readonly HashSet<Type> coreTypes = new HashSet<Type> { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };
        internal static bool IsCoreType(Type t) => coreTypes.Contains(t);

        internal static bool Live(Component c) => !c.destroyed && !c.go.isAsset && c.go.activeInHierarchy;

        static IEnumerable<List<Component>> Lists => new[] { components, unstarted, updaters, lateUpdaters, tickers };
        static void Track(Component c)
        {
            components.Add(c);
            if (c is Transform) return;
            unstarted.Add(c);
            if ((c.update = Bind(c, "Update")) != null) updaters.Add(c);
            if ((c.lateUpdate = Bind(c, "LateUpdate")) != null) lateUpdaters.Add(c);
            if (Ticks(c.GetType())) tickers.Add(c);
        }

        internal static void Register(GameObject go)
        {
            if (go.isAsset) return;
            objects.Add(go);
            foreach (var c in go.components) Track(c);
            if (building > 0) pendingWake.Add(go);
        }
        internal static void ReplaceComponent(Component old, Component now)
        {
            int i = components.IndexOf(old);
            if (i >= 0) components[i] = now;
        }
        internal static void ComponentAdded(Component c)
        {
            if (c.go.isAsset) return;
            Track(c);
            if (building > 0) pendingWake.Add(c.go);
            else if (c.go.activeInHierarchy) Wake(c);
        }

        /// <summary>Awake (once) then OnEnable (if enabled) for a component of an active object.</summary>
        internal static void Wake(Component c)
        {
            if (c.go.isAsset) return;
            if (building > 0) { pendingWake.Add(c.go); return; }
            if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
            if (!c.enableSent && c.IsEnabled && !c.destroyed && c.go.activeInHierarchy) { c.enableSent = true; Send(c, "OnEnable"); }
        }

        /// <summary>An object became active in the hierarchy: wake its components and active children.</summary>
        internal static void Activate(GameObject go)
        {
            if (go.isAsset || !go.activeInHierarchy) return;
            if (building > 0) { MarkPending(go); return; }
            foreach (var c in go.components.ToArray()) if (!c.destroyed && go.activeInHierarchy) Wake(c);
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.active) Activate(ch.gameObject);
        }
        static void MarkPending(GameObject go)
        {
            pendingWake.Add(go);
            foreach (var ch in go.transform.children) MarkPending(ch.gameObject);
        }

        /// <summary>An object stopped being active in the hierarchy: OnDisable and stop its coroutines.</summary>
        internal static void Deactivate(GameObject go)
        {
            Disable(go);
            foreach (var co in coroutines) if (!co.owner.go.activeInHierarchy) co.Stop();
        }
        static void Disable(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
            foreach (var ch in go.transform.children.ToArray()) if (ch.gameObject.active) Disable(ch.gameObject);
        }

        internal static void QueueDestroy(Object o, float t) => destroyQueue.Add((o, Time.time + t));

        internal static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.parentRef?.children.Remove(go.transform);
                go.transform.parentRef = null;
            }
            else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'");
            else if (o is Component c)
            {
                if (c.enableSent) { c.enableSent = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }
        static void DestroyTree(GameObject go)
        {
            foreach (var ch in go.transform.children.ToArray()) DestroyTree(ch.gameObject);
            foreach (var c in go.components.ToArray()) if (c.awoken && !c.destroyed) Send(c, "OnDestroy");
            go.destroyed = true;
            foreach (var c in go.components) c.destroyed = true;
        }
        /// <summary>Drops destroyed entries from the scene lists (every walk skips them until then).</summary>
        internal static void Compact()
        {
            foreach (var l in Lists) l.RemoveAll(c => c.destroyed || c.go.isAsset);
            objects.RemoveAll(g => g.destroyed || g.isAsset);
        }

        internal static List<Object> FindAll(Type t)
        {
            var l = new List<Object>();
            if (t == typeof(GameObject)) { foreach (var go in objects) if (go.activeInHierarchy && !go.isAsset) l.Add(go); }
            else foreach (var c in components) if (t.IsInstanceOfType(c) && Live(c)) l.Add(c);
            return l;
        }
        #endregion

        #region Coroutines
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            var co = new Coroutine { owner = owner, routine = routine };
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) { co.done = true; return; }
            }
            catch (Exception e) { co.done = true; LogException(e); return; }
            var y = co.routine.Current;
            co.wait = y; co.waitFrame = Time.frameCount;
            if (y is WaitForSeconds w) co.waitUntil = Time.time + w.seconds;
            else if (y is IEnumerator e) co.wait = co.child = StartCoroutine(co.owner, e);
        }

        static bool Ready(Coroutine co)
        {
            if (co.waitFrame >= Time.frameCount) return false;   // at most one resume a frame
            if (co.wait is Coroutine c) return c.done;
            if (co.wait is AsyncOperation op) return op.isDone;
            return !(co.wait is WaitForSeconds) || Time.time >= co.waitUntil;
        }

        /// <summary>Resumes every coroutine whose wait is over; a parent resumes in the frame its child ends.</summary>
        static void RunCoroutines()
        {
            for (bool any = true; any;)
            {
                any = false;
                foreach (var co in coroutines.ToArray())
                    if (!co.done && Object.Alive(co.owner) && Ready(co)) { Step(co); any = true; }
                coroutines.RemoveAll(co => co.done || !Object.Alive(co.owner));
            }
        }
        #endregion

        #region Scene loading (Application)
        internal static AsyncOperation RequestLoad(string scene, bool additive)
        {
            var op = new AsyncOperation { scene = scene, additive = additive };
            loads.Add(op);
            return op;
        }
        #endregion
    }
}
