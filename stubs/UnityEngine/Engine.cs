// Stand-in for the Unity player loop (no such class exists in Unity): the host and the tests call
// Engine.Step(dt) to run pending Starts, FixedUpdate (with the physics step), Update, Invokes,
// coroutines, LateUpdate, scene loads, end-of-frame coroutines and destroys, and advance Time.
// Messages are found by reflection on the component's type, private ones included.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float unscaledTime { get; internal set; }
        /// <summary>
        /// Advances only by the dt passed to Step, unlike Unity, where it follows the real clock.
        /// </summary>
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
    }

    public static class Engine
    {
        internal sealed class Invocation
        {
            public string method;
            public float time;
            public float rate;
        }

        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static Action<float> FixedStep;
        internal static Action EndOfFrame;
        public static bool QuitRequested;
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static float fixed_time;

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += dt;
            Time.realtimeSinceStartup += dt;
            Time.timeSinceLevelLoad += Time.deltaTime;
            RunStarts();
            fixed_time += Time.deltaTime;
            float frame_delta = Time.deltaTime;
            // Catching up runs any number of fixed steps here; Unity limits how much time one
            // frame may catch up through Time.maximumDeltaTime.
            while (Time.fixedDeltaTime > 0f && fixed_time >= Time.fixedDeltaTime)
            {
                fixed_time -= Time.fixedDeltaTime;
                // Only deltaTime switches to the fixed step here; in Unity, Time.time inside
                // FixedUpdate also reads Time.fixedTime, which this stub does not do.
                Time.deltaTime = Time.fixedDeltaTime;
                Broadcast("FixedUpdate");
                FixedStep?.Invoke(Time.fixedDeltaTime);
            }
            Time.deltaTime = frame_delta;
            Broadcast("Update");
            foreach (var mb in Behaviours(false))
                RunInvokes(mb);
            foreach (var mb in Behaviours(false))
                foreach (var c in mb.coroutines.ToArray())
                    c.Step(false);
            Broadcast("LateUpdate");
            SceneManagement.SceneManager.LoadPending();
            foreach (var mb in Behaviours(false))
            {
                foreach (var c in mb.coroutines.ToArray())
                    c.Step(true);
                mb.coroutines.RemoveAll(c => c.done);
            }
            RunDestroys();
            EndOfFrame?.Invoke();
        }

        public static void Frames(int count, float dt = 1f / 60f)
        {
            for (int i = 0; i < count; i++)
                Step(dt);
        }

        // Destroys every object of the scene at once (a fresh start for a test or a run).
        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            Objects.Clear();
            destroys.Clear();
            SceneManagement.SceneManager.Reset();
            Time.timeScale = 1f;
        }

        static IEnumerable<MonoBehaviour> Behaviours(bool enabled_only)
        {
            foreach (var go in Objects.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed && mb.awakened && (!enabled_only || mb.enabled))
                            yield return mb;
        }

        static void RunStarts()
        {
            for (int pass = 0; pass < 10; pass++)
            {
                var pending = Behaviours(true).Where(mb => !mb.started).ToList();
                if (pending.Count == 0)
                    return;
                foreach (var mb in pending)
                    if (!mb.started && !mb.destroyed)
                    {
                        mb.started = true;
                        Call(mb, "Start");
                    }
            }
        }

        static void Broadcast(string message)
        {
            foreach (var mb in Behaviours(true))
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    Call(mb, message);
        }

        static void RunInvokes(MonoBehaviour mb)
        {
            foreach (var inv in mb.invokes.ToArray())
            {
                if (inv.time > Time.time || mb.destroyed)
                    continue;
                if (inv.rate > 0f)
                    inv.time += inv.rate;
                else
                    mb.invokes.Remove(inv);
                Call(mb, inv.method);
            }
        }

        internal static void Activate(GameObject root)
        {
            foreach (var go in root.Tree().ToArray())
                if (go.activeInHierarchy && !go.destroyed)
                    foreach (var c in go.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.destroyed)
                        {
                            if (!mb.awakened)
                                Wake(mb);
                            else if (mb.enabled)
                                Call(mb, "OnEnable");
                        }
        }

        internal static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awakened)
                return;
            mb.awakened = true;
            Call(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
                Call(mb, "OnEnable");
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var c in go.components.ToArray())
                if (c is MonoBehaviour mb && mb.awakened && !mb.destroyed)
                {
                    mb.StopAllCoroutines();
                    if (mb.enabled)
                        Call(mb, "OnDisable");
                }
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.active_self)
                    Deactivate(child.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t)
        {
            destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        static void RunDestroys()
        {
            foreach (var d in destroys.ToArray())
                if (d.Value <= Time.time)
                {
                    destroys.Remove(d);
                    DestroyNow(d.Key);
                }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            if (obj is GameObject root)
            {
                bool active = root.activeInHierarchy && root.registered;
                foreach (var go in root.Tree().ToArray())
                {
                    foreach (var c in go.components.ToArray())
                        DestroyComponent(c, active && go.activeInHierarchy);
                    go.destroyed = true;
                    Objects.Remove(go);
                }
                if (root.transform.parent != null)
                    root.transform.parent.children.Remove(root.transform);
            }
            else if (obj is Component c && !(c is Transform))
            {
                // A Transform skips this branch and is only marked destroyed below, staying on its
                // object; Unity refuses to destroy a Transform and logs an error.
                DestroyComponent(c, c.gameObject.activeInHierarchy && c.gameObject.registered);
                c.gameObject.components.Remove(c);
            }
            else
                obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour mb && mb.awakened && !mb.destroyed)
            {
                mb.StopAllCoroutines();
                if (active && mb.enabled)
                    Call(mb, "OnDisable");
                Call(mb, "OnDestroy");
            }
            c.destroyed = true;
        }

        internal static MethodInfo Find(Type type, string name, int argc)
        {
            string key = type.FullName + ":" + name + ":" + argc;
            if (methods.TryGetValue(key, out var found))
                return found;
            for (var t = type; t != null && found == null; t = t.BaseType)
            {
                var candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1).ToArray();
                found = candidates.FirstOrDefault(m => m.GetParameters().Length == argc) ?? candidates.FirstOrDefault();
            }
            methods[key] = found;
            return found;
        }

        internal static bool Call(MonoBehaviour mb, string name, object arg = null, bool has_arg = false)
        {
            var m = Find(mb.GetType(), name, has_arg ? 1 : 0);
            if (m == null)
                return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                if (m.Invoke(mb, args) is IEnumerator routine && !mb.destroyed)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
