// Stand-in for UnityEngine.GameObject: components, active flags, lookups, messages and the blank-placeholder rule.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal bool m_keepOnLoad;
        internal bool m_inScene;
        // Blank-backed: stands for missing prefab content; scripts added here get placeholders for empty fields.
        internal bool m_blankBacked;
        // A blank placeholder: GetComponent<T>() adds T, as the missing prefab would have had it (one game script at most).
        internal bool m_placeholder;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_components.Add(new Transform { m_gameObject = this });
            if (inScene)
            {
                m_inScene = true;
                EngineLoop.Register(this);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return m_activeSelf; }
        }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.gameObject.m_activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public void SetActive(bool value)
        {
            if (value == m_activeSelf)
            {
                return;
            }
            bool wasActive = activeInHierarchy;
            m_activeSelf = value;
            if (m_inScene && wasActive != activeInHierarchy)
            {
                Lifecycle.ActiveChanged(this, value);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            // Unlike Unity, whose AddComponent also adds the components named by a
            // RequireComponent attribute on the type, this stub creates only the one component
            // asked for.
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            if (m_blankBacked)
            {
                Placeholders.Fill(c);
            }
            if (m_inScene && activeInHierarchy)
            {
                Lifecycle.Awaken(c);
            }
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c) && !c.m_destroyed)
                {
                    return c;
                }
            }
            // Unity's GetComponent never adds anything and gives null when nothing matches; on a
            // placeholder object this stub creates a concrete component of the asked type instead,
            // e.g. GetComponent<Camera>() on an empty placeholder returns a new Camera, unless the
            // type is a game script and the object already carries one.
            if (m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !(IsGameScript(type) && m_components.Exists(IsGameScript)))
            {
                return AddComponent(type);
            }
            return null;
        }

        // A placeholder that already carries one of the game's scripts stands for that script's object: it has no other.
        static bool IsGameScript(object typeOrComponent)
        {
            Type t = typeOrComponent as Type ?? typeOrComponent.GetType();
            return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(GameObject).Assembly;
        }

        public T[] GetComponents<T>()
        {
            List<T> found = new List<T>();
            foreach (Component c in m_components)
            {
                if (c is T t && !c.m_destroyed)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            foreach (GameObject go in Walk(true))
            {
                foreach (Component c in go.m_components)
                {
                    if (c is T t && !c.m_destroyed)
                    {
                        return t;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Walk(true))
            {
                foreach (Component c in go.m_components)
                {
                    if (c is T t && !c.m_destroyed)
                    {
                        found.Add(t);
                    }
                }
            }
            return found.ToArray();
        }

        // This object and its descendants, depth first (only active ones when activeOnly).
        internal IEnumerable<GameObject> Walk(bool activeOnly)
        {
            if (activeOnly && !activeInHierarchy)
            {
                return new GameObject[0];
            }
            return WalkFrom(activeOnly);
        }

        IEnumerable<GameObject> WalkFrom(bool activeOnly)
        {
            yield return this;
            foreach (Transform child in transform.m_children.ToArray())
            {
                if (!activeOnly || child.gameObject.m_activeSelf)
                {
                    foreach (GameObject go in child.gameObject.WalkFrom(activeOnly))
                    {
                        yield return go;
                    }
                }
            }
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, object value)
        {
            SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            Messages.Send(new[] { this }, methodName, value, options);
        }

        public void SendMessageUpwards(string methodName)
        {
            SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, object value)
        {
            SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        }

        public void SendMessageUpwards(string methodName, SendMessageOptions options)
        {
            SendMessageUpwards(methodName, null, options);
        }

        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            List<GameObject> chain = new List<GameObject>();
            for (Transform t = transform; t != null; t = t.parent)
            {
                chain.Add(t.gameObject);
            }
            Messages.Send(chain, methodName, value, options);
        }

        public void BroadcastMessage(string methodName)
        {
            BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, object parameter)
        {
            BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        }

        public void BroadcastMessage(string methodName, SendMessageOptions options)
        {
            BroadcastMessage(methodName, null, options);
        }

        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            Messages.Send(new List<GameObject>(Walk(true)), methodName, parameter, options);
        }

        // Finds an active object by name, or by a slash path ("A/B/C": C under B under an object A anywhere;
        // "/A/B": from a root). Under a blank-backed object a missing rest of the path is made as a placeholder.
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            GameObject partial = null;
            foreach (GameObject go in EngineLoop.ActiveObjects())
            {
                if (go.name != parts[0] || (fromRoot && go.transform.parent != null))
                {
                    continue;
                }
                if (parts.Length == 1)
                {
                    return go;
                }
                Transform found = go.transform.FindExisting(parts, 1);
                if (found != null && found.gameObject.activeInHierarchy)
                {
                    return found.gameObject;
                }
                if (partial == null && go.m_blankBacked)
                {
                    partial = go;
                }
            }
            if (partial != null)
            {
                return partial.transform.FindChild(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
            }
            return null;
        }

        internal void MarkBlankBacked(bool blank)
        {
            foreach (GameObject go in Walk(false))
            {
                go.m_blankBacked |= blank;
            }
        }

        // Puts a hierarchy made outside the scene (a copy of a prefab) into the scene and wakes its scripts.
        internal void EnterScene()
        {
            foreach (GameObject go in Walk(false))
            {
                go.m_inScene = true;
                EngineLoop.Register(go);
            }
            if (activeInHierarchy)
            {
                Lifecycle.ActiveChanged(this, true);
            }
        }

        internal override void DestroyNow()
        {
            if (m_destroyed)
            {
                return;
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            bool active = m_inScene && activeInHierarchy;
            foreach (Component c in m_components.ToArray())
            {
                Lifecycle.Destroying(c, active);
                c.m_destroyed = true;
            }
            transform.SetParentRaw(null);
            EngineLoop.Unregister(this);
            m_destroyed = true;
        }
    }
}
