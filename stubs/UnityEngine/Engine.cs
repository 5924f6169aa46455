// Stand-in for the Unity engine's player loop: Awake, Start, Update, coroutines, deferred Destroy,
// OnApplicationPause and OnApplicationQuit, called by reflection as Unity does. Its public members are
// the stand-in's own, for the host (the start and the tests): load a scene built in code, run a frame,
// press a key, go to the background, quit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waitingFor;
        internal int frame;
        internal float resumeAt;
        internal bool done;
    }

    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;

        /// <summary>Set by Application.Quit; the host then calls Quit.</summary>
        public static bool quitRequested { get; internal set; }

        /// <summary>Host: destroys every object, coroutine and setting, as a new process would start.</summary>
        public static void Reset()
        {
            foreach (var go in Roots()) DestroyNow(go);
            coroutines.Clear();
            doomed.Clear();
            Time.time = Time.deltaTime = 0;
            Time.frameCount = 0;
            quitRequested = false;
            AudioListener.pause = false;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }

        /// <summary>Host: replaces the scene (objects kept by DontDestroyOnLoad stay), builds the new one, then wakes it.</summary>
        public static void LoadScene(Action build)
        {
            foreach (var go in Roots().Where(o => !o.persistent)) DestroyNow(go);
            loading = true;
            try { build(); }
            finally { loading = false; }
            foreach (var c in components.ToArray()) Awake(c);
        }

        /// <summary>Host: one frame: Start, Update, coroutines, end of frame, then the deferred destroys.</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            foreach (var b in Behaviours())
            {
                if (b.started || !Live(b)) continue;
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Behaviours()) if (b.started && Live(b)) Call(b, "Update");
            foreach (var c in coroutines.ToArray())
            {
                if (c.waitingFor is WaitForEndOfFrame) continue;
                if (c.waitingFor is WaitForSeconds ? Time.time >= c.resumeAt : c.frame < Time.frameCount) Step(c);
            }
            foreach (var c in coroutines.ToArray()) if (c.waitingFor is WaitForEndOfFrame) Step(c);
            coroutines.RemoveAll(c => c.done);
            foreach (var o in doomed.ToArray()) DestroyNow(o);
            doomed.Clear();
            Input.keysUp.Clear();
        }

        /// <summary>Host: the scene's root objects, in creation order.</summary>
        public static GameObject[] Roots() { return objects.Where(o => o.transform.parent is null).ToArray(); }

        /// <summary>Host: the key goes up during the next frame.</summary>
        public static void PressKey(KeyCode key) { Input.keysUp.Add(key); }

        /// <summary>Host: the application closes: OnApplicationQuit on every live component.</summary>
        public static void Quit()
        {
            foreach (var b in Behaviours()) if (!b.destroyed) Call(b, "OnApplicationQuit");
        }

        /// <summary>Host: the application goes to the background (true) or comes back: OnApplicationPause on every live component.</summary>
        public static void Pause(bool paused)
        {
            foreach (var b in Behaviours()) if (!b.destroyed) Call(b, "OnApplicationPause", paused);
        }

        static MonoBehaviour[] Behaviours() { return components.OfType<MonoBehaviour>().ToArray(); }

        static bool Live(MonoBehaviour b) { return !b.destroyed && b.awoken && b.gameObject.activeInHierarchy; }

        internal static Component Attach(GameObject go, Component c)
        {
            c.gameObject = go;
            go.components.Add(c);
            components.Add(c);
            if (!loading && go.activeInHierarchy) Awake(c);
            return c;
        }

        internal static void AwakeUnder(GameObject go)
        {
            if (!loading) foreach (var c in go.GetComponentsInChildren<Component>(false)) Awake(c);
        }

        static void Awake(Component c)
        {
            if (c is MonoBehaviour b && !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
        }

        /// <summary>Calls the most derived method of that name, public or not, as Unity's messages do; an exception is logged and the loop goes on.</summary>
        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var key = (b.GetType(), name);
            if (!methods.TryGetValue(key, out var method))
            {
                for (var t = b.GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    method = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Array.ConvertAll(args, a => a.GetType()), null);
                methods[key] = method;
            }
            try { method?.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in coroutines) if (c.owner == owner && (routine == null || c.routine == routine)) c.done = true;
        }

        static void Step(Coroutine c)
        {
            if (c.done || c.owner.destroyed) { c.done = true; return; }
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                c.done = true;
                Debug.LogException(e);
                return;
            }
            c.waitingFor = c.routine.Current;
            c.frame = Time.frameCount;
            if (c.waitingFor is WaitForSeconds wait) c.resumeAt = Time.time + wait.seconds;
        }

        /// <summary>Destroy takes effect at the end of the frame, as in Unity.</summary>
        internal static void Destroy(Object o)
        {
            if (!(o is null) && !o.destroyed && !doomed.Contains(o)) doomed.Add(o);
        }

        static void DestroyNow(Object o)
        {
            var go = o as GameObject;
            if (go is null)
            {
                var c = (Component)o;
                c.gameObject.components.Remove(c);
                Forget(c);
                return;
            }
            if (go.destroyed) return;
            go.transform.parent?.children.Remove(go.transform);
            Forget(go);
        }

        static void Forget(Component c)
        {
            if (c is MonoBehaviour b && b.awoken && !b.destroyed) Call(b, "OnDestroy");
            c.destroyed = true;
            components.Remove(c);
        }

        static void Forget(GameObject go)
        {
            foreach (var c in go.components.ToArray()) Forget(c);
            foreach (var child in go.transform.children.ToArray()) Forget(child.gameObject);
            go.destroyed = go.transform.destroyed = true;
            objects.Remove(go);
        }

        internal static GameObject Clone(GameObject original, Transform parent, bool worldPositionStays)
        {
            bool wasLoading = loading;
            loading = true;
            GameObject clone = CloneTree(original, parent, worldPositionStays);
            loading = wasLoading;
            AwakeUnder(clone);
            return clone;
        }

        static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays)
        {
            var clone = new GameObject(original.name) { tag = original.tag, active = original.active };
            clone.transform.CopyPose(original.transform);
            clone.transform.SetParent(parent, worldPositionStays);
            foreach (var c in original.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                for (var t = c.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        f.SetValue(copy, f.GetValue(c));
                Attach(clone, copy);
            }
            foreach (var child in original.transform.children) CloneTree(child.gameObject, clone.transform, false);
            return clone;
        }
    }
}
