// Stand-in for the missing prefab and scene content: blank placeholders for a script's empty serialized fields,
// and Instantiate's copy of a hierarchy (serialized fields only; references inside the copy point at the copies).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // A game script added to a blank-backed object: each empty serialized field of an engine object type gets a placeholder.
        internal static void Fill(Component c)
        {
            if (c.GetType().Assembly == typeof(Object).Assembly)
            {
                return;
            }
            foreach (FieldInfo f in Cloner.SerializedFields(c.GetType()))
            {
                if (typeof(Object).IsAssignableFrom(f.FieldType) && (object)f.GetValue(c) == null)
                {
                    Object made = Make(c.gameObject, f.Name, f.FieldType);
                    if ((object)made != null)
                    {
                        f.SetValue(c, made);
                    }
                }
            }
        }

        internal static Object Make(GameObject owner, string name, Type type)
        {
            if (type == typeof(GameObject))
            {
                return MakeChild(owner, name);
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type == typeof(Transform))
                {
                    return MakeChild(owner, name).transform;
                }
                if (type.IsAbstract || Repeats(owner, type))
                {
                    // A field of a script type standing above points back at it, as a prefab's child scripts do.
                    return type.IsAbstract ? null : Above(owner, type);
                }
                GameObject child = MakeChild(owner, name);
                return child.GetComponent(type) ?? child.AddComponent(type);
            }
            try
            {
                Object asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            catch (MissingMethodException)
            {
                return null;
            }
        }

        static Component Above(GameObject owner, Type type)
        {
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.m_components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        return c;
                    }
                }
            }
            return null;
        }

        // A script type already standing on the owner or above it would fill its fields without end.
        static bool Repeats(GameObject owner, Type type)
        {
            int depth = 0;
            for (Transform t = owner.transform; t != null; t = t.parent, depth++)
            {
                foreach (Component c in t.gameObject.m_components)
                {
                    if (c.GetType() == type)
                    {
                        return true;
                    }
                }
            }
            return depth > 12;
        }

        internal static GameObject MakeChild(GameObject owner, string name)
        {
            Transform existing = owner.transform.Child(name);
            if (existing != null)
            {
                return existing.gameObject;
            }
            GameObject go = new GameObject(name, owner.m_inScene);
            go.m_blankBacked = true;
            go.m_placeholder = true;
            go.transform.SetParentRaw(owner.transform);
            return go;
        }
    }

    internal static class Cloner
    {
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        internal static List<FieldInfo> SerializedFields(Type type)
        {
            List<FieldInfo> list;
            if (s_fields.TryGetValue(type, out list))
            {
                return list;
            }
            list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool marked = f.IsPublic ? !f.IsNotSerialized && !f.IsInitOnly : f.IsDefined(typeof(SerializeField), false);
                    if (marked && Serializable(f.FieldType))
                    {
                        list.Add(f);
                    }
                }
            }
            s_fields[type] = list;
            return list;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray)
            {
                return Serializable(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Serializable(t.GetGenericArguments()[0]);
            }
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsInterface);
        }

        internal static GameObject CloneHierarchy(GameObject source)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    foreach (FieldInfo f in SerializedFields(c.GetType()))
                    {
                        f.SetValue(pair.Value, CopyValue(f.GetValue(c), map));
                    }
                }
            }
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name, false);
            go.m_activeSelf = source.m_activeSelf;
            go.m_blankBacked = source.m_blankBacked;
            go.m_placeholder = source.m_placeholder;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localScale = source.transform.localScale;
            go.transform.SetParentRaw(parent);
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed)
                {
                    Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
                    nc.m_gameObject = go;
                    go.m_components.Add(nc);
                    map[c] = nc;
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                CopyTree(child.gameObject, go.transform, map);
            }
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(CopyValue(item, map));
                }
                return copy;
            }
            return value;
        }
    }
}
