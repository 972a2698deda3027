// Stand-in for Unity's player loop (see Object.cs). The host (the example, a test) plays Unity's
// part: it runs frames and can clear the scene.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Scripts are driven by reflection through Awake, Start, FixedUpdate, Update, Invoke,
    /// coroutines and OnDestroy only; unlike Unity, OnEnable, OnDisable, LateUpdate and collision
    /// messages are never called.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<(MonoBehaviour script, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Routine> routines = new List<Routine>();
        private static readonly Dictionary<(System.Type, string), MethodInfo> methods = new Dictionary<(System.Type, string), MethodInfo>();
        private static float fixedTime;
        private static int frame;

        private class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resumeAt;
            public int lastFrame;
        }

        /// <summary>
        /// One frame: due Starts, FixedUpdate steps, Update, coroutines, Invokes, then the pending
        /// destroys. A mouse press lasts this one frame.
        /// </summary>
        public static void RunFrame(float deltaTime = 1f / 60f)
        {
            frame++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;

            MonoBehaviour[] due;
            while ((due = Running().Where(s => !s.started).ToArray()).Length > 0)
                foreach (MonoBehaviour script in due)
                {
                    script.started = true;
                    Call(script, "Start");
                }

            while (fixedTime + Time.fixedDeltaTime <= Time.time)
            {
                fixedTime += Time.fixedDeltaTime;
                // Time.time and Time.deltaTime keep the frame's values during these calls, while
                // Unity gives the fixed step's time and fixedDeltaTime inside FixedUpdate.
                foreach (MonoBehaviour script in Running()) Call(script, "FixedUpdate");
            }

            foreach (MonoBehaviour script in Running().Where(s => s.started)) Call(script, "Update");

            foreach (Routine routine in routines.ToArray())
            {
                if (routine.owner == null || !routine.owner.gameObject.activeInHierarchy) routines.Remove(routine);
                else if (routine.lastFrame != frame && Time.time >= routine.resumeAt) Step(routine);
            }

            foreach (var invoke in invokes.Where(i => i.time <= Time.time).ToArray())
            {
                invokes.Remove(invoke);
                if (invoke.script != null) Call(invoke.script, invoke.method);
            }

            while (pendingDestroys.Count > 0)
            {
                Object[] batch = pendingDestroys.ToArray();
                pendingDestroys.Clear();
                foreach (Object obj in batch) DestroyNow(obj);
            }
            Input.EndFrame();
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            float end = Time.time + seconds - deltaTime / 2f;
            while (Time.time < end) RunFrame(deltaTime);
        }

        /// <summary>Destroys every object of the scene and starts time and input afresh.</summary>
        public static void Clear()
        {
            foreach (GameObject obj in objects.ToArray()) DestroyNow(obj);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            invokes.Clear();
            pendingDestroys.Clear();
            Time.time = Time.deltaTime = fixedTime = 0f;
            Input.Reset();
        }

        internal static void Register(MonoBehaviour script)
        {
            behaviours.Add(script);
            if (script.gameObject.activeInHierarchy) Awake(script);
        }

        internal static void Awake(MonoBehaviour script)
        {
            if (script.awoken) return;
            script.awoken = true;
            Call(script, "Awake");
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
            return new Coroutine();
        }

        private static void Step(Routine routine)
        {
            routine.lastFrame = frame;
            if (!routine.steps.MoveNext()) routines.Remove(routine);
            else routine.resumeAt = Time.time + (routine.steps.Current is WaitForSeconds wait ? wait.seconds : 0f);
        }

        private static MonoBehaviour[] Running() =>
            behaviours.Where(s => s.awoken && s.enabled && s.gameObject.activeInHierarchy).ToArray();

        private static void Call(MonoBehaviour script, string methodName)
        {
            if (script.destroyed) return;
            System.Type type = script.GetType();
            if (!methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                for (System.Type t = type; method == null && t != null; t = t.BaseType)
                    method = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, System.Type.EmptyTypes, null);
                methods[(type, methodName)] = method;
            }
            // An exception from a script method leaves RunFrame and ends the frame, whereas Unity
            // logs it and goes on with the other scripts.
            method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        private static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject gameObject)
            {
                gameObject.transform.SetParent(null, false);
                foreach (Transform child in gameObject.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component component in gameObject.components.ToArray()) DestroyNow(component);
                objects.Remove(gameObject);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour script && script.awoken) Call(script, "OnDestroy");
                component.gameObject.components.Remove(component);
                if (component is MonoBehaviour) behaviours.Remove((MonoBehaviour)component);
            }
            obj.destroyed = true;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
    }
}
