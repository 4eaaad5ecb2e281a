// The engine stand-in's frame loop (stubs/UnityEngine), standing in for Unity's player loop: it keeps the
// live objects, calls the MonoBehaviour messages in Unity's order, runs coroutines and Invoke timers,
// advances the simulated clock by a fixed 1/60 s a frame, steps rigidbodies after FixedUpdate, loads scene
// views, keeps the texts that OnGUI's labels drew, and destroys at frame end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        /// <summary>
        /// Each frame moves the clock by exactly this step and runs FixedUpdate and the physics
        /// step exactly once, while Unity's frame time varies and its fixed step can run zero, one
        /// or several times in a frame.
        /// </summary>
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> behaviours = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> destroyQueue = new List<(Object, float)>();
        static readonly List<Timer> timers = new List<Timer>();
        static readonly Dictionary<(Type, string), MethodInfo> messageCache = new Dictionary<(Type, string), MethodInfo>();
        static int suspendAwake;
        static string resourcesRoot;

        class Timer
        {
            public MonoBehaviour owner;
            public string method;
            public float at, repeat;
        }

        /// <summary>True while a view is built as a prefab asset: its objects stay out of the scene.</summary>
        internal static bool BuildingAsset;

        /// <summary>Set by Application.Quit; the player stops its loop when it is set.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>The texts that GUI labels drew in the last frame's OnGUI.</summary>
        public static List<string> GuiLabels { get; } = new List<string>();

        /// <summary>The game's Resources folder (001_Game/Resources), found above the program or the working folder.</summary>
        public static string ResourcesRoot
        {
            get => resourcesRoot ??= FindResourcesRoot();
            set => resourcesRoot = value;
        }

        static string FindResourcesRoot()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    var candidate = Path.Combine(dir.FullName, "001_Game", "Resources");
                    if (Directory.Exists(candidate)) return candidate;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "001_Game", "Resources");
        }

        internal static IEnumerable<GameObject> SceneObjects() => objects.Where(g => !g.destroyed).ToArray();

        internal static void Register(GameObject go)
        {
            go.sceneName = SceneManager.GetActiveScene().name;
            objects.Add(go);
        }

        internal static void SuspendAwake() => suspendAwake++;

        internal static void ResumeAwake() => suspendAwake--;

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && !c.gameObject.isAsset)
            {
                behaviours.Add(b);
                if (suspendAwake == 0 && c.gameObject.activeInHierarchy) Wake(b);
            }
        }

        internal static void SwapToRectTransform(GameObject go)
        {
            var old = go.transform;
            var rt = new RectTransform();
            rt.go = go;
            go.components[0] = rt;
            rt.parentTransform = old.parentTransform;
            rt.localPosition = old.localPosition;
            rt.localRotation = old.localRotation;
            rt.localScale = old.localScale;
            if (old.parentTransform != null) old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rt;
            foreach (var child in old.children) { child.parentTransform = rt; rt.children.Add(child); }
            old.destroyed = true;
        }

        static void Wake(Behaviour b)
        {
            if (b.destroyed) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Invoke(b, "Awake");
            }
            if (b.enabled && !b.enabledCalled && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.enabledCalled = true;
                Invoke(b, "OnEnable");
            }
        }

        static void Sleep(Behaviour b)
        {
            if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Invoke(b, "OnDisable");
            }
            if (b is MonoBehaviour mb) StopCoroutines(mb);
        }

        /// <summary>Calls Awake and OnEnable on every behaviour below an object that has become active.</summary>
        public static void Activate(GameObject root)
        {
            if (root.isAsset || !root.activeInHierarchy) return;
            foreach (var b in Walk(root, true).SelectMany(g => g.components.OfType<Behaviour>()).ToArray()) Wake(b);
        }

        static IEnumerable<GameObject> Walk(GameObject root, bool activeOnly)
        {
            yield return root;
            foreach (var child in root.transform.children.ToArray())
                if (!activeOnly || child.gameObject.activeSelf)
                    foreach (var g in Walk(child.gameObject, activeOnly)) yield return g;
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            if (go.isAsset || suspendAwake > 0) return;
            bool now = go.activeInHierarchy;
            if (now == wasActive) return;
            if (now) Activate(go);
            else foreach (var b in Walk(go, true).SelectMany(g => g.components.OfType<Behaviour>()).ToArray()) Sleep(b);
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || !b.awoken || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Wake(b);
            else if (b.enabledCalled)
            {
                b.enabledCalled = false;
                Invoke(b, "OnDisable");
            }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messageCache.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1 && !x.IsGenericMethod);
                if (m != null) break;
            }
            return messageCache[(type, name)] = m;
        }

        internal static bool HasMessage(object target, string name) => FindMessage(target.GetType(), name) != null;

        /// <summary>Calls a message like Unity: a missing method is ignored and an exception is logged, not thrown.</summary>
        public static object Invoke(object target, string name, object arg = null)
        {
            var m = FindMessage(target.GetType(), name);
            if (m == null) return null;
            try
            {
                var args = m.GetParameters().Length == 0 ? null : new[] { arg ?? DefaultOf(m.GetParameters()[0].ParameterType) };
                var result = m.Invoke(target, args);
                if (name == "Start" && result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                return result;
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        static object DefaultOf(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{owner.name}' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine) { lastStepFrame = Time.frameCount };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            co.waiting = null;
            while (co.stack.Count > 0 && !co.done)
            {
                var top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    co.done = true;
                    break;
                }
                if (!moved)
                {
                    co.stack.Pop();
                    continue;
                }
                var current = top.Current;
                if (current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.waiting = current is WaitForSeconds w ? (object)(Time.time + w.seconds) : current;
                return;
            }
            co.done = true;
            coroutines.Remove(co);
        }

        enum Phase { Fixed, Update, EndOfFrame }

        static bool Ready(Coroutine co, Phase phase)
        {
            switch (co.waiting)
            {
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Phase.Fixed;
                case float until: return phase == Phase.Update && Time.time >= until - 1e-5f;
                case Coroutine other: return phase == Phase.Update && other.done;
                case AsyncOperation op: return phase == Phase.Update && op.isDone;
                default: return phase == Phase.Update && co.lastStepFrame < Time.frameCount;
            }
        }

        static void RunCoroutines(Phase phase)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                    coroutines.Remove(co);
                    continue;
                }
                if (!Ready(co, phase)) continue;
                co.lastStepFrame = Time.frameCount;
                Step(co);
            }
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var co in coroutines.Where(c => c.owner == owner && c.stack.Contains(routine)).ToArray()) StopCoroutine(owner, co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToArray()) StopCoroutine(owner, co);
        }

        internal static void Schedule(MonoBehaviour owner, string method, float delay, float repeat)
            => timers.Add(new Timer { owner = owner, method = method, at = Time.time + delay, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour owner, string method)
            => timers.RemoveAll(t => ReferenceEquals(t.owner, owner) && (method == null || t.method == method));

        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => timers.Any(t => ReferenceEquals(t.owner, owner) && t.method == method);

        static void RunTimers()
        {
            foreach (var t in timers.ToArray())
            {
                if (t.owner.destroyed) { timers.Remove(t); continue; }
                if (Time.time < t.at - 1e-5f || !t.owner.gameObject.activeInHierarchy) continue;
                if (t.repeat > 0) t.at += t.repeat; else timers.Remove(t);
                Invoke(t.owner, t.method);
            }
        }

        internal static void QueueDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        internal static void DestroyNow(Object obj)
        {
            if (Object.IsNull(obj)) return;
            switch (obj)
            {
                case GameObject go:
                    if (go.activeInHierarchy)
                        foreach (var b in Walk(go, true).SelectMany(g => g.components.OfType<Behaviour>()).ToArray()) Sleep(b);
                    var all = Walk(go, false).ToArray();
                    foreach (var b in all.SelectMany(g => g.components.OfType<Behaviour>()).ToArray())
                        if (b.awoken) Invoke(b, "OnDestroy");
                    go.transform.parentTransform?.children.Remove(go.transform);
                    go.transform.parentTransform = null;
                    foreach (var g in all)
                    {
                        foreach (var c in g.components) Forget(c);
                        g.destroyed = true;
                        objects.Remove(g);
                    }
                    break;
                // Destroying a Transform in this stub destroys its whole game object; Unity
                // refuses to destroy a Transform and logs an error instead.
                case Transform t:
                    DestroyNow(t.gameObject);
                    break;
                case Component c:
                    if (c is Behaviour b2)
                    {
                        Sleep(b2);
                        if (b2.awoken) Invoke(b2, "OnDestroy");
                    }
                    c.gameObject.components.Remove(c);
                    Forget(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is Behaviour b) behaviours.Remove(b);
            if (c is MonoBehaviour mb)
            {
                StopCoroutines(mb);
                CancelInvoke(mb, null);
            }
        }

        static void RunDestroyQueue()
        {
            var due = destroyQueue.Where(d => d.at <= Time.time + 1e-5f).ToArray();
            foreach (var d in due)
            {
                destroyQueue.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static void Broadcast(string message, Func<Behaviour, bool> filter, object arg = null)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && filter(b)) Invoke(b, message, arg);
        }

        /// <summary>Runs one frame: scene loads, Start, FixedUpdate, Update, coroutines, LateUpdate, OnGUI, end of frame.</summary>
        public static void Frame()
        {
            Time.Advance();
            SceneManager.ProcessPending();
            Input.BeginFrame();
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Invoke(b, "Start");
                }
            Broadcast("FixedUpdate", b => b.isActiveAndEnabled && b.started);
            Physics.AutoSimulate();
            RunCoroutines(Phase.Fixed);
            Broadcast("Update", b => b.isActiveAndEnabled && b.started);
            RunTimers();
            RunCoroutines(Phase.Update);
            Broadcast("LateUpdate", b => b.isActiveAndEnabled && b.started);
            GuiLabels.Clear();
            // OnGUI is sent once per frame in this stub, while Unity sends it once per GUI event,
            // at least once for layout and once for repaint, so code that counts or relies on
            // OnGUI calls sees fewer of them here.
            Broadcast("OnGUI", b => b.isActiveAndEnabled && b.started);
            RunCoroutines(Phase.EndOfFrame);
            RunDestroyQueue();
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !QuitRequested; i++) Frame();
        }

        /// <summary>Runs frames until the simulated clock has moved on by the given seconds.</summary>
        public static void RunSeconds(float seconds) => RunFrames(Mathf.CeilToInt(seconds / FrameTime - 1e-3f));

        internal static void Quit()
        {
            if (QuitRequested) return;
            Broadcast("OnApplicationQuit", b => b.awoken);
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        /// <summary>Sends OnApplicationPause/OnApplicationFocus to every awake behaviour.</summary>
        public static void SendApplicationPause(bool paused)
        {
            Broadcast("OnApplicationPause", b => b.awoken, paused);
            Broadcast("OnApplicationFocus", b => b.awoken, !paused);
        }

        /// <summary>Raised by Reset, for stand-ins that keep process-wide state (an SDK's agent) to start afresh too.</summary>
        public static event Action Resetting;

        /// <summary>Destroys every object and clears the clock, input and scenes: a fresh start (tests use it).</summary>
        public static void Reset()
        {
            Resetting?.Invoke();
            foreach (var go in objects.Where(g => g.transform.parent == null).ToArray()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            timers.Clear();
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            Resources.ClearCache();
        }
    }
}
