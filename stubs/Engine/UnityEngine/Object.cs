// Stand-in for UnityEngine.Object: names, Unity's rule that a destroyed object equals null, Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        readonly int m_id = ++s_nextId;
        internal bool m_destroyed;
        [SerializeField] string m_name = "";

        public string name
        {
            get { return this is Component c && c.m_gameObject != null ? c.m_gameObject.name : m_name; }
            set
            {
                if (this is Component c && c.m_gameObject != null)
                {
                    c.m_gameObject.name = value;
                }
                else
                {
                    m_name = value ?? "";
                }
            }
        }

        public int GetInstanceID()
        {
            return m_id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        static bool IsNull(Object o)
        {
            return (object)o == null || o.m_destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return !IsNull(o);
        }

        public override bool Equals(object o)
        {
            return o is Object other ? this == other : o == null && IsNull(this);
        }

        public override int GetHashCode()
        {
            return m_id;
        }

        public static Object Instantiate(Object original)
        {
            if (IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                return original.CloneAsset();
            }
            GameObject copy = Cloner.CloneHierarchy(go);
            copy.name = go.name + "(Clone)";
            copy.transform.SetParentRaw(null);
            copy.MarkBlankBacked(go.m_blankBacked);
            copy.EnterScene();
            if (original is Component c)
            {
                // Unity returns the copy's own counterpart of the given component, but this stub
                // returns the first live component on the copy that is assignable to that type,
                // which can be a different one when the object carries several such components.
                return copy.GetComponent(c.GetType());
            }
            return copy;
        }

        internal virtual Object CloneAsset()
        {
            // MemberwiseClone also copies m_id and m_name, so the copy reports the original's
            // instance ID and hash code and keeps its name, whereas Unity gives an instantiated
            // asset a new instance ID and a "(Clone)" suffix.
            Object copy = (Object)MemberwiseClone();
            return copy;
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void Destroy(Object obj, float t)
        {
            if (!IsNull(obj))
            {
                EngineLoop.ScheduleDestroy(obj, t);
            }
        }

        public static void DestroyObject(Object obj)
        {
            Destroy(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (!IsNull(obj))
            {
                obj.DestroyNow();
            }
        }

        internal virtual void DestroyNow()
        {
            m_destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
            {
                // Unity accepts only root objects here and warns for others; this stub marks the
                // root of the given object's hierarchy instead.
                go.transform.root.gameObject.m_keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineLoop.SceneObjects(type))
            {
                return o;
            }
            return null;
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>(EngineLoop.SceneObjects(type));
            Array result = Array.CreateInstance(type, found.Count);
            for (int i = 0; i < found.Count; i++)
            {
                result.SetValue(found[i], i);
            }
            return (Object[])result;
        }
    }
}
