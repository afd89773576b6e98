// Stand-in for the engine's player loop: fixed 0.02 s frames (Start, Update, invokes, coroutines, LateUpdate,
// end-of-frame destroys and scene loads). The host (or a test) drives it with RunFrame and builds scene roots in SceneHook.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameTime = 0.02f;

        // Called with a scene's name after the old scene's objects are gone: builds that scene's root object.
        public static Action<string> SceneHook;
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");
        // Exceptions thrown by scripts during messages and frames; the engine logs them and goes on, as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested;

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Component> s_startQueue = new List<Component>();
        static readonly List<Action> s_posted = new List<Action>();
        static readonly List<Invocation> s_invokes = new List<Invocation>();
        static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> s_destroyQueue = new List<KeyValuePair<Object, float>>();
        static readonly List<string> s_sceneNames = new List<string>();
        static string s_pendingScene;
        static AsyncOperation s_pendingLoad;
        internal static string s_loadedScene = "";

        class Invocation
        {
            public Component owner;
            public string method;
            public float due;
            public float repeat;
        }

        public static IEnumerable<GameObject> Roots
        {
            get
            {
                foreach (GameObject go in s_objects.ToArray())
                {
                    if (go.transform.parent == null && !go.m_destroyed)
                    {
                        yield return go;
                    }
                }
            }
        }

        // A scene root object that stands for a scene's missing content: scripts added to it get blank placeholders.
        public static GameObject CreateBlankRoot(string name)
        {
            GameObject go = new GameObject(name);
            go.m_blankBacked = true;
            return go;
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            s_objects.Remove(go);
        }

        internal static IEnumerable<GameObject> ActiveObjects()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (!go.m_destroyed && go.activeInHierarchy)
                {
                    yield return go;
                }
            }
        }

        internal static IEnumerable<Object> SceneObjects(Type type)
        {
            foreach (GameObject go in ActiveObjects())
            {
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go.m_components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c.m_destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void Report(Exception e)
        {
            Exceptions.Add(e);
            Debug.LogError(e.ToString());
        }

        internal static void Post(Action a)
        {
            s_posted.Add(a);
        }

        internal static void QueueStart(Component c)
        {
            s_startQueue.Add(c);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static AsyncOperation LoadScene(string name)
        {
            s_pendingScene = name;
            s_pendingLoad = new AsyncOperation();
            return s_pendingLoad;
        }

        static bool Runs(Component c)
        {
            return !c.m_destroyed && c.m_gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
        }

        public static void RunFrame()
        {
            Time.Advance();
            List<Action> posted = new List<Action>(s_posted);
            s_posted.Clear();
            foreach (Action a in posted)
            {
                Guard(a);
            }
            foreach (Component c in s_startQueue.ToArray())
            {
                if (c.m_destroyed)
                {
                    s_startQueue.Remove(c);
                }
                else if (Runs(c))
                {
                    s_startQueue.Remove(c);
                    c.m_started = true;
                    Lifecycle.Call(c, "Start");
                }
            }
            // Only Update and LateUpdate are sent each frame; Unity also sends FixedUpdate, which
            // no script gets here.
            Each("Update");
            foreach (Invocation inv in s_invokes.ToArray())
            {
                if (inv.owner.m_destroyed)
                {
                    s_invokes.Remove(inv);
                }
                else if (inv.due <= Time.time + 0.0001f && s_invokes.Contains(inv))
                {
                    if (inv.repeat > 0f)
                    {
                        inv.due += inv.repeat;
                    }
                    else
                    {
                        s_invokes.Remove(inv);
                    }
                    Messages.CallByName(inv.owner, inv.method);
                }
            }
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.Ready())
                {
                    Advance(co);
                }
            }
            Each("LateUpdate");
            foreach (KeyValuePair<Object, float> d in s_destroyQueue.ToArray())
            {
                if (d.Value <= Time.time + 0.0001f)
                {
                    s_destroyQueue.Remove(d);
                    d.Key.DestroyNow();
                }
            }
            if (s_pendingScene != null)
            {
                FinishSceneLoad();
            }
        }

        static void Each(string message)
        {
            foreach (GameObject go in ActiveObjects())
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is MonoBehaviour && c.m_started && Runs(c) && Messages.Has(c, message))
                    {
                        Lifecycle.Call(c, message);
                    }
                }
            }
        }

        static void Guard(Action a)
        {
            try
            {
                a();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        static void FinishSceneLoad()
        {
            string name = s_pendingScene;
            AsyncOperation op = s_pendingLoad;
            s_pendingScene = null;
            foreach (GameObject root in new List<GameObject>(Roots))
            {
                if (!root.m_keepOnLoad)
                {
                    root.DestroyNow();
                }
            }
            if (!s_sceneNames.Contains(name))
            {
                s_sceneNames.Add(name);
            }
            s_loadedScene = name;
            if (SceneHook != null)
            {
                Guard(() => SceneHook(name));
            }
            else
            {
                Debug.LogWarning("No scene hook: scene '" + name + "' has nothing to build");
            }
            op.isDone = true;
            // Unlike Unity's build index, the level number is the order in which each name was
            // first loaded: loading A, then B, then A again gives 0, 1, then 0.
            int index = s_sceneNames.IndexOf(name);
            foreach (GameObject go in ActiveObjects())
            {
                go.SendMessage("OnLevelWasLoaded", index, SendMessageOptions.DontRequireReceiver);
            }
        }

        internal static void AddInvoke(Component owner, string method, float time, float repeat)
        {
            s_invokes.Add(new Invocation { owner = owner, method = method, due = Time.time + time, repeat = repeat });
        }

        internal static void CancelInvokes(Component owner, string method)
        {
            s_invokes.RemoveAll(i => i.owner == (object)owner && (method == null || i.method == method));
        }

        internal static bool IsInvoking(Component owner, string method)
        {
            return s_invokes.Exists(i => i.owner == (object)owner && i.method == method);
        }

        internal static Coroutine StartCoroutine(Component owner, IEnumerator routine, string method)
        {
            Coroutine co = new Coroutine(owner, routine, method);
            s_coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutines(Component owner, string method)
        {
            foreach (Coroutine co in s_coroutines.ToArray())
            {
                if (co.owner == (object)owner && (method == null || co.method == method))
                {
                    co.done = true;
                    s_coroutines.Remove(co);
                }
            }
        }

        // Runs a coroutine to its next yield: a nested IEnumerator runs at once; anything else is waited for.
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    more = false;
                    co.stack.Clear();
                    co.stack.Push(top);
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        s_coroutines.Remove(co);
                    }
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    co.stack.Push(nested);
                    continue;
                }
                co.Wait(top.Current);
                return;
            }
        }
    }
}
