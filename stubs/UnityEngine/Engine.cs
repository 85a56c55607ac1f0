// Stand-in for the Unity engine's player loop (stand-in only: Unity has no such class). It holds
// the scene's roots, sends the lifecycle messages by reflection, runs coroutines and tweens frame
// by frame, and loads scenes through the scene builder that the start registers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        static string pendingScene;
        static bool building;
        static bool tapPending;
        internal static bool mouseDown;
        internal static double time;
        internal static float deltaTime;
        internal static int frame;

        /// <summary>
        /// Builds the named scene's roots and their scripts; registered by the start.
        /// </summary>
        public static Action<string> SceneBuilder;

        /// <summary>
        /// Set by Application.Quit: the player ends.
        /// </summary>
        public static bool QuitRequested;

        /// <summary>
        /// The roots of the loaded scene and of DontDestroyOnLoad, in their order.
        /// </summary>
        public static IList<GameObject> Roots
        {
            get { return roots.AsReadOnly(); }
        }

        /// <summary>
        /// Loads a scene at once: the start's first scene, or a test's.
        /// </summary>
        public static void Load(string sceneName)
        {
            pendingScene = sceneName;
            FinishFrame();
        }

        /// <summary>
        /// One frame: pending Starts, Updates, coroutines, tweens, then deferred destroys and scene
        /// loads.
        /// </summary>
        public static void Step(float dt)
        {
            frame++;
            deltaTime = dt;
            time += dt;
            mouseDown = tapPending;
            tapPending = false;
            List<Component> live = new List<Component>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, live);
            }
            foreach (Component c in live)
            {
                if (!c.started && !c.isDestroyed && !pendingDestroy.Contains(c) && !pendingDestroy.Contains(c.gameObject))
                {
                    c.started = true;
                    Send(c, "Start", new object[0]);
                }
            }
            foreach (Component c in live)
            {
                if (!c.isDestroyed && c.gameObject.activeInHierarchy && !(c is Behaviour b && !b.enabled))
                {
                    Send(c, "Update", new object[0]);
                }
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (!co.done && !co.owner.isDestroyed && co.lastFrame < frame && co.Ready())
                {
                    co.Advance();
                }
            }
            coroutines.RemoveAll(co => co.done || co.owner.isDestroyed);
            DG.Tweening.DOTween.Update(dt);
            mouseDown = false;
            FinishFrame();
        }

        /// <summary>
        /// The player's tap: Input.GetMouseButtonDown(0) is true for the next frame.
        /// </summary>
        public static void Tap()
        {
            tapPending = true;
        }

        /// <summary>
        /// Sends OnApplicationPause(pause) to every live component.
        /// </summary>
        public static void Pause(bool pause)
        {
            List<Component> live = new List<Component>();
            foreach (GameObject root in roots.ToArray())
            {
                Collect(root, live);
            }
            foreach (Component c in live)
            {
                Send(c, "OnApplicationPause", new object[] { pause });
            }
        }

        /// <summary>
        /// A prefab: it lives outside the scene, its components never wake, its clones do.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            return new GameObject(name, false) { isPrefab = true };
        }

        /// <summary>
        /// The player ends: every root is destroyed, DontDestroyOnLoad's too, and a later Load
        /// starts afresh.
        /// </summary>
        public static void Reset()
        {
            // An OnDestroy may make new objects (a singleton asked for); they go too.
            while (roots.Count > 0)
            {
                foreach (GameObject root in roots.ToArray())
                {
                    DestroyNow(root);
                }
            }
            pendingDestroy.Clear();
            coroutines.Clear();
            pendingScene = null;
            QuitRequested = false;
        }

        internal static void LoadScene(string sceneName)
        {
            pendingScene = sceneName;
        }

        static void FinishFrame()
        {
            DestroyPending();
            while (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                foreach (GameObject root in roots.ToArray())
                {
                    if (!root.keepOnLoad)
                    {
                        DestroyNow(root);
                    }
                }
                Debug.Log("[scene] " + scene);
                building = true;
                try
                {
                    SceneBuilder?.Invoke(scene);
                }
                finally
                {
                    building = false;
                }
                // A destroy that these Awakes ask for waits for the end of the next frame, as in
                // Unity, after the scene's Starts.
                foreach (GameObject root in roots.ToArray())
                {
                    AwakeTree(root);
                }
            }
        }

        static void Collect(GameObject go, List<Component> into)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components)
            {
                if (c.awoken)
                {
                    into.Add(c);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Collect(child.gameObject, into);
            }
        }

        internal static void AddRoot(GameObject go)
        {
            if (!roots.Contains(go))
            {
                roots.Add(go);
            }
        }

        /// <summary>
        /// Wakes every component of the tree whose object is now active, unless a scene is being
        /// built: then its roots wake together once their fields are set.
        /// </summary>
        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                Wake(c);
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        internal static void Wake(Component c)
        {
            if (building || c.awoken || c.isDestroyed)
            {
                return;
            }
            c.awoken = true;
            Send(c, "Awake", new object[0]);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !pendingDestroy.Contains(obj))
            {
                pendingDestroy.Add(obj);
            }
        }

        static void DestroyPending()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Component c && !c.isDestroyed)
                {
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.isDestroyed)
            {
                return;
            }
            Transform parent = go.transform.parent;
            if (parent != null)
            {
                parent.children.Remove(go.transform);
            }
            roots.Remove(go);
            DestroyTree(go);
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.isDestroyed = true;
            foreach (Transform child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.awoken)
            {
                Send(c, "OnDestroy", new object[0]);
            }
            c.isDestroyed = true;
        }

        /// <summary>
        /// Calls a message on the most derived type that declares it; an exception is printed and
        /// the frame goes on.
        /// </summary>
        internal static void Send(Component c, string method, object[] args)
        {
            (Type, string, int) key = (c.GetType(), method, args.Length);
            if (!messages.TryGetValue(key, out MethodInfo info))
            {
                for (Type t = c.GetType(); t != null && info == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == method && m.GetParameters().Length == args.Length)
                        {
                            info = m;
                            break;
                        }
                    }
                }
                messages[key] = info;
            }
            if (info != null)
            {
                Run(() => info.Invoke(c, args));
            }
        }

        /// <summary>
        /// Runs an action, printing an exception instead of passing it on.
        /// </summary>
        public static void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message + "\n" + inner.StackTrace);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine(owner, routine);
            co.Advance();
            if (!co.done)
            {
                coroutines.Add(co);
            }
            return co;
        }
    }
}
