// Stand-in for the Unity player's frame loop: Start, FixedUpdate, physics, Update, coroutines, LateUpdate, destroys, fixed time step.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();   // the scene's GameObjects, in creation order
        internal static readonly List<(Object obj, double time)> destroyQueue = new List<(Object, double)>();
        internal static long frame;
        internal static double now => frame * (double)Time.deltaTime;
        internal static int assets, loading;

        // The project's script execution order, which Unity keeps in the scripts' import settings: lower runs first, 0 unless set.
        public static readonly Dictionary<Type, int> executionOrder = new Dictionary<Type, int>();

        // The host's prefabs: objects made inside build are assets, outside every scene (no messages, not found), as Unity's prefab files.
        public static GameObject Prefab(Func<GameObject> build)
        {
            assets++;
            try { return build(); }
            finally { assets--; }
        }

        // Objects made inside build get Awake / OnEnable only when it is done, as when Unity loads a scene.
        internal static void Load(Action build)
        {
            loading++;
            try { build(); }
            finally { loading--; }
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parentTransform == null && !g.destroyed) g.Refresh();
            }
        }

        // One frame.
        public static void Step()
        {
            Settle();
            ForEachScript(m =>
            {
                if (m.started) return;
                m.started = true;
                Send(m, "Start");
            });
            Call("FixedUpdate");
            Physics.Step();
            Call("Update");
            Coroutines.Step();
            Call("LateUpdate");
            Input.EndFrame();
            Settle();
            frame++;
        }

        // The player closing, once: OnApplicationQuit to every script, then every object is destroyed (OnDisable, OnDestroy).
        public static void Quit()
        {
            Call("OnApplicationQuit");
            foreach (GameObject g in objects.ToArray())
            {
                if (g.transform.parentTransform == null) DestroyNow(g);
            }
        }

        static void Settle()
        {
            DestroyDue();
            SceneManagement.SceneManager.LoadPending();
        }

        static void Call(string message) => ForEachScript(m => { if (m.started) Send(m, message); });

        static void ForEachScript(Action<MonoBehaviour> action)
        {
            var scripts = new List<MonoBehaviour>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.activeInHierarchy) scripts.AddRange(g.components.OfType<MonoBehaviour>());
            }
            foreach (MonoBehaviour m in scripts.OrderBy(m => executionOrder.GetValueOrDefault(m.GetType())))
            {
                if (m.live && !m.destroyed && m.gameObject.activeInHierarchy) action(m);
            }
        }

        static void DestroyDue()
        {
            for (int i; (i = destroyQueue.FindIndex(d => d.time <= now + 1e-6)) >= 0;)
            {
                Object o = destroyQueue[i].obj;
                destroyQueue.RemoveAt(i);
                DestroyNow(o);
            }
            objects.RemoveAll(g => g.destroyed);
        }

        // OnDisable, then OnDestroy on every script that was awake; the object leaves its parent and counts as null.
        internal static void DestroyNow(Object o)
        {
            if (!o || o is Transform) return;
            var scripts = new List<Component>();
            if (o is GameObject g) scripts.AddRange(g.Down(true));
            else if (o is Component c) scripts.Add(c);
            foreach (Component c in scripts)
            {
                if (c is MonoBehaviour m && m.live)
                {
                    m.live = false;
                    Send(m, "OnDisable");
                }
            }
            foreach (Component c in scripts)
            {
                if (c is MonoBehaviour m && m.awoken) Send(m, "OnDestroy");
            }
            foreach (Component c in scripts)
            {
                c.destroyed = true;
                if (o is GameObject) c.gameObject.destroyed = true;
            }
            if (o is Component single) single.gameObject.components.Remove(single);
            else
            {
                Transform t = ((GameObject)o).transform;
                t.parentTransform?.children.Remove(t);
                t.parentTransform = null;
            }
            o.destroyed = true;
        }

        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();

        // Calls a message method the script's class declares, whatever its access; an exception is logged, as Unity does.
        internal static void Send(Object target, string message, params object[] args)
        {
            Type type = target.GetType();
            if (!messages.TryGetValue((type, message, args.Length), out MethodInfo method))
            {
                for (Type t = type; method == null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == message && m.GetParameters().Length == args.Length) method = m;
                    }
                }
                messages[(type, message, args.Length)] = method;
            }
            if (method == null) return;
            try { method.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time => (float)EngineLoop.now;
    }
}
