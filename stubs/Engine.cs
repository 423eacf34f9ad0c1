// Stand-in for the Unity engine (UnityEngine): frame loop, lifecycle, coroutines, invokes, Instantiate/Destroy, Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public static bool CreatingAssets;
        public static readonly List<string> errors = new List<string>();

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        static readonly List<(Object obj, double due)> destroys = new List<(Object, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double now;
        internal static int frame;
        static bool inFrame, inEndOfFrame;
        internal const double Dt = 1.0 / 60, Eps = 1e-5;

        class InvokeEntry { public MonoBehaviour owner; public string name; public double due; public float rate; public int frame; }

        public static void Step()
        {
            inFrame = true;
            frame++;
            now = frame * Dt;
            foreach (var mb in pendingStart.ToArray())
            {
                if (mb.destroyed) { pendingStart.Remove(mb); continue; }
                if (!mb.isActiveAndEnabled) continue;
                pendingStart.Remove(mb);
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator e) mb.StartCoroutine(e);
            }
            Pass("Update");
            // Runs FixedUpdate exactly once per frame, after Update. Unity calls it before Update,
            // on its own fixed timestep, zero or several times a frame.
            Pass("FixedUpdate");
            foreach (var c in coroutines.ToArray())
            {
                if (c.stopped || c.done || c.waitingOn != null || c.wait is WaitForEndOfFrame || frame < c.resumeFrame) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                if (c.wait is WaitForSeconds && now < c.resumeAt - Eps) continue;
                Advance(c);
            }
            foreach (var e in invokes.ToArray())
            {
                if (!invokes.Contains(e) || frame <= e.frame || now < e.due - Eps) continue;
                if (e.rate < 0) invokes.Remove(e); else e.due += e.rate;
                var m = Method(e.owner.GetType(), e.name);
                if (m != null) Call(e.owner, m);
                else
                {
                    Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.name + " couldn't be called.");
                    invokes.Remove(e);
                }
            }
            inEndOfFrame = true;
            foreach (var c in coroutines.ToArray())
                if (!c.stopped && !c.done && c.wait is WaitForEndOfFrame && frame >= c.resumeFrame) Advance(c);
            inEndOfFrame = false;
            var due = destroys.FindAll(d => now >= d.due - Eps);
            destroys.RemoveAll(d => now >= d.due - Eps);
            foreach (var d in due) DestroyNow(d.obj);
            Input.Clear(false);
            inFrame = false;
        }

        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - Eps) Step();
        }

        public static void Reset()
        {
            foreach (var g in objects)
            {
                g.destroyed = true;
                foreach (var c in g.components) c.destroyed = true;
            }
            foreach (var c in coroutines) c.stopped = true;
            objects.Clear(); behaviours.Clear(); pendingStart.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            Resources.assets.Clear();
            Input.Clear(true);
            Debug.messages.Clear();
            errors.Clear();
            now = 0; frame = 0; inFrame = inEndOfFrame = false;
            CreatingAssets = false;
            Time.timeScale = 1;
            Random.rng = new System.Random(Random.Seed);
            Screen.width = 1080; Screen.height = 1920;
            Application.quitRequested = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        static void Pass(string name)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.started || !mb.isActiveAndEnabled) continue;
                var m = Method(mb.GetType(), name);
                if (m != null) Call(mb, m);
            }
        }

        internal static MethodInfo Method(Type t, string name)
        {
            if (methods.TryGetValue((t, name), out var m)) return m;
            for (var x = t; x != null && m == null; x = x.BaseType)
                m = x.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return methods[(t, name)] = m;
        }

        static object Call(MonoBehaviour mb, string name)
        {
            var m = Method(mb.GetType(), name);
            return m == null ? null : Call(mb, m);
        }

        static object Call(object target, MethodInfo m)
        {
            try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null); }
            catch (Exception e) { Report(e); return null; }
        }

        static void Report(Exception e)
        {
            errors.Add(e.ToString());
            Debug.LogError(e.ToString());
        }

        // ---- lifecycle ----

        internal static void Added(MonoBehaviour mb)
        {
            var g = mb.gameObject;
            if (g.isAsset) return;
            behaviours.Add(mb);
            pendingStart.Add(mb);
            if (!g.activeInHierarchy) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && g.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b is MonoBehaviour mb && !mb.gameObject.isAsset && mb.awoken && mb.gameObject.activeInHierarchy)
                Call(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        static void Collect(Transform t, List<GameObject> list)
        {
            list.Add(t.gameObject);
            foreach (var c in t.children) Collect(c, list);
        }

        internal static void ChangeActivation(GameObject root, Action change)
        {
            var list = new List<GameObject>();
            Collect(root.transform, list);
            var before = list.ConvertAll(g => g.activeInHierarchy);
            change();
            if (root.isAsset) return;
            var after = list.ConvertAll(g => g.activeInHierarchy);
            for (int i = 0; i < list.Count; i++)
            {
                if (before[i] == after[i]) continue;
                if (after[i]) Activate(list[i]);
                else
                    foreach (var c in list[i].components.ToArray())
                        if (c is MonoBehaviour mb)
                        {
                            if (mb.awoken && mb.enabled) Call(mb, "OnDisable");
                            StopCoroutines(mb, x => true);
                        }
            }
        }

        static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed || !g.activeInHierarchy) continue;
                if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
                if (mb.enabled && g.activeInHierarchy && !mb.destroyed) Call(mb, "OnEnable");
            }
        }

        // ---- Instantiate / Destroy ----

        internal static Object Clone(Object original, Vector3? position)
        {
            var src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = CloneTree(src, map);
            root.name = src.name + "(Clone)";
            root.transform.localPosition = position ?? src.transform.position;
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            if (!root.isAsset)
            {
                var all = new List<GameObject>();
                Collect(root.transform, all);
                foreach (var g in all)
                {
                    objects.Add(g);
                    foreach (var c in g.components)
                        if (c is MonoBehaviour mb) { behaviours.Add(mb); pendingStart.Add(mb); }
                }
                foreach (var g in all) if (g.activeInHierarchy) Activate(g);
            }
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, CreatingAssets) { tag = src.tag, layer = src.layer, active = src.active };
            map[src] = g;
            if (src.transform is RectTransform) g.ToRectTransform();
            map[src.transform] = g.transform;
            g.transform.localPosition = src.transform.localPosition;
            g.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.gameObject = g;
                g.components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CloneTree(ch.gameObject, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Transform)) continue;
                // Copies every instance field, private and non-serialized ones too, and shares
                // non-list, non-Object values by reference. Unity's Instantiate copies only
                // serialized fields and duplicates [Serializable] class instances.
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(dst, Remap(f.GetValue(src), map));
            }
            dst.Cloned();
        }

        // Object references into the cloned hierarchy are redirected; lists and 1-D arrays get their own copy.
        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v is Object o) return map.TryGetValue(o, out var r) ? r : v;
            if (v is Array a && a.Rank == 1)
            {
                var c = (Array)a.Clone();
                for (int i = 0; i < c.Length; i++) c.SetValue(Remap(c.GetValue(i), map), i);
                return c;
            }
            if (v is IList l && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var c = (IList)Activator.CreateInstance(v.GetType());
                foreach (var x in l) c.Add(Remap(x, map));
                return c;
            }
            return v;
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add((obj, now + delay));
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                foreach (var ch in g.transform.children.ToArray()) DestroyNow(ch.gameObject);
                foreach (var c in g.components.ToArray()) Kill(c);
                g.transform.parentT?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                if (c is Transform) { Debug.LogError("Can't destroy Transform component of '" + c.name + "'."); return; }
                c.gameObject.components.Remove(c);
                Kill(c);
            }
            else o.destroyed = true;
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (!mb.gameObject.isAsset && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                StopCoroutines(mb, x => true);
                CancelInvokes(mb, null);
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            c.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
        {
            if (mb.destroyed || mb.gameObject.isAsset || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = mb, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.running && !c.stopped && !c.done)
            {
                bool more;
                c.running = true;
                try { more = c.routine.MoveNext(); }
                catch (Exception e) { c.running = false; Report(e); Stop(c); return; }
                c.running = false;
                if (c.stopped) return;
                if (!more) { Finish(c); return; }
                object y = c.routine.Current;
                c.wait = y;
                c.nested = null;
                if (y is IEnumerator ie) y = c.nested = StartCoroutine(c.owner, ie);
                if (y is Coroutine w)
                {
                    if (w.done) continue;
                    c.waitingOn = w;
                    w.waiters.Add(c);
                    return;
                }
                c.resumeFrame = y is WaitForEndOfFrame && inFrame && !inEndOfFrame ? frame : frame + 1;
                // The wait is measured on the simulated clock and ignores timeScale, whereas
                // Unity's WaitForSeconds uses scaled time.
                if (y is WaitForSeconds s) c.resumeAt = now + s.seconds;
                return;
            }
        }

        static void Finish(Coroutine c)
        {
            c.done = true;
            coroutines.Remove(c);
            foreach (var w in c.waiters)
                if (w.waitingOn == c && !w.stopped) { w.waitingOn = null; Advance(w); }
        }

        internal static void Stop(Coroutine c)
        {
            if (c.done || c.stopped) return;
            c.stopped = true;
            coroutines.Remove(c);
            if (c.nested != null) Stop(c.nested);
        }

        internal static void StopCoroutines(MonoBehaviour mb, Predicate<Coroutine> match)
        {
            foreach (var c in coroutines.ToArray())
                if (ReferenceEquals(c.owner, mb) && match(c)) Stop(c);
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string name, float time, float rate) =>
            invokes.Add(new InvokeEntry { owner = mb, name = name, due = now + time, rate = rate, frame = frame });

        internal static void CancelInvokes(MonoBehaviour mb, string name) =>
            invokes.RemoveAll(e => ReferenceEquals(e.owner, mb) && (name == null || e.name == name));
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done, stopped, running;
        internal object wait;
        internal int resumeFrame;
        internal double resumeAt;
        internal Coroutine waitingOn, nested;
        internal readonly List<Coroutine> waiters = new List<Coroutine>();
        internal Coroutine() { }
    }

    public static class Time
    {
        public static float deltaTime => (float)Engine.Dt;
        /// <summary>
        /// Equals deltaTime here, 1/60 s, whereas Unity's default fixed timestep is 0.02 s.
        /// </summary>
        public static float fixedDeltaTime => (float)Engine.Dt;
        public static float time => (float)Engine.now;
        /// <summary>
        /// Gives simulated time, not wall-clock time as in Unity.
        /// </summary>
        public static float realtimeSinceStartup => (float)Engine.now;
        public static int frameCount => Engine.frame;
        /// <summary>
        /// Settable, but nothing here reads it, so deltaTime, time and waits never scale. In Unity
        /// it scales them.
        /// </summary>
        public static float timeScale { get; set; } = 1;
    }
}
