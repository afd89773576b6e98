// Stand-in for the engine's message calls: methods reached by name (any visibility, the overload chosen by the argument)
// for SendMessage and its kin, and the lifecycle messages (Awake, OnEnable, Start, OnDisable, OnDestroy).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<string, MethodInfo> s_cache = new Dictionary<string, MethodInfo>();

        // The method a message reaches: with an argument, a one-parameter overload that takes it, else a parameterless one.
        internal static MethodInfo Find(Type type, string name, object value)
        {
            string key = type.FullName + ":" + name + ":" + (value == null ? "" : value.GetType().FullName);
            MethodInfo found;
            if (s_cache.TryGetValue(key, out found))
            {
                return found;
            }
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(Component) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name)
                    {
                        continue;
                    }
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null)
                    {
                        none = m;
                    }
                    else if (ps.Length == 1 && one == null && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    {
                        one = m;
                    }
                }
                found = value == null ? none ?? one : one ?? none;
            }
            s_cache[key] = found;
            return found;
        }

        internal static void Send(IEnumerable<GameObject> targets, string name, object value, SendMessageOptions options)
        {
            bool answered = false;
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.m_destroyed)
                    {
                        continue;
                    }
                    MethodInfo m = Find(c.GetType(), name, value);
                    if (m != null)
                    {
                        answered = true;
                        Run(c, m, value);
                    }
                }
            }
            if (!answered && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + name + " has no receiver!");
            }
        }

        static object Run(Component c, MethodInfo m, object value)
        {
            try
            {
                return m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                EngineLoop.Report(e.InnerException);
                return null;
            }
        }

        // Calls a parameterless method by name (Invoke, StartCoroutine(string), lifecycle messages); false when there is none.
        internal static object CallByName(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, null);
            if (m == null || m.GetParameters().Length != 0)
            {
                return null;
            }
            return Run(c, m, null);
        }

        internal static bool Has(Component c, string name)
        {
            MethodInfo m = Find(c.GetType(), name, null);
            return m != null && m.GetParameters().Length == 0;
        }
    }

    internal static class Lifecycle
    {
        internal static void Call(Component c, string name)
        {
            if (c is MonoBehaviour)
            {
                Messages.CallByName(c, name);
            }
        }

        internal static void Awaken(Component c)
        {
            if (c.m_awake || c.m_destroyed)
            {
                return;
            }
            c.m_awake = true;
            Call(c, "Awake");
            Enable(c);
            EngineLoop.QueueStart(c);
        }

        static void Enable(Component c)
        {
            if (c is Behaviour b && b.enabled && !c.m_enabledCalled && !c.m_destroyed)
            {
                c.m_enabledCalled = true;
                Call(c, "OnEnable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (active)
                {
                    if (!c.m_awake)
                    {
                        Awaken(c);
                    }
                    else
                    {
                        Enable(c);
                    }
                }
                else if (c.m_enabledCalled)
                {
                    c.m_enabledCalled = false;
                    Call(c, "OnDisable");
                    EngineLoop.StopCoroutines(c, null);
                }
            }
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                if (child.gameObject.activeSelf)
                {
                    ActiveChanged(child.gameObject, active);
                }
            }
        }

        internal static void Destroying(Component c, bool active)
        {
            if (active && c.m_enabledCalled)
            {
                c.m_enabledCalled = false;
                Call(c, "OnDisable");
            }
            if (c.m_awake)
            {
                Call(c, "OnDestroy");
            }
            EngineLoop.StopCoroutines(c, null);
            EngineLoop.CancelInvokes(c, null);
        }
    }
}
