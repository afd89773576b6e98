// Stand-in for UnityEngine.Resources: loads from the Resources folder beside the build. A .prefab file is a prefab
// description (one script a line on the root, "child/path: Type" on a child, "Type.field = value" or "= [n]" for a field);
// .txt/.json/.bytes give a TextAsset, .png/.jpg a Texture2D, .ogg/.wav an AudioClip; nothing there gives null.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_extensions = { ".prefab", ".txt", ".json", ".bytes", ".png", ".jpg", ".ogg", ".wav" };
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static Object Load(string path)
        {
            Object asset;
            if (s_loaded.TryGetValue(path, out asset) && asset)
            {
                return asset;
            }
            asset = null;
            foreach (string ext in s_extensions)
            {
                string file = Path.Combine(EngineLoop.ResourcesRoot, path + ext);
                if (File.Exists(file))
                {
                    asset = LoadFile(path, file, ext);
                    break;
                }
            }
            s_loaded[path] = asset;
            return asset;
        }

        static Object LoadFile(string path, string file, string ext)
        {
            Object asset;
            switch (ext)
            {
                case ".prefab":
                    return BuildPrefab(path, File.ReadAllLines(file));
                case ".png":
                case ".jpg":
                    Texture2D tex = new Texture2D();
                    tex.LoadImage(File.ReadAllBytes(file));
                    asset = tex;
                    break;
                case ".ogg":
                case ".wav":
                    asset = new AudioClip();
                    break;
                default:
                    asset = new TextAsset(File.ReadAllBytes(file));
                    break;
            }
            asset.name = Path.GetFileName(path);
            return asset;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            return new AsyncOperation { isDone = true };
        }

        public static void UnloadAsset(Object assetToUnload)
        {
        }

        static GameObject BuildPrefab(string path, string[] lines)
        {
            GameObject root = new GameObject(Path.GetFileName(path), false);
            root.m_blankBacked = true;
            List<string> values = new List<string>();
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith("#") || line.StartsWith("//"))
                {
                    continue;
                }
                if (line.Contains("="))
                {
                    values.Add(line);
                    continue;
                }
                int colon = line.IndexOf(':');
                GameObject target = colon < 0 ? root : root.transform.FindChild(line.Substring(0, colon).Trim()).gameObject;
                target.AddComponent(FindType(line.Substring(colon + 1).Trim()));
            }
            foreach (string line in values)
            {
                int eq = line.IndexOf('='), dot = line.LastIndexOf('.', eq);
                Type type = FindType(line.Substring(0, dot).Trim());
                string fieldName = line.Substring(dot + 1, eq - dot - 1).Trim();
                Component c = null;
                foreach (GameObject go in root.Walk(false))
                {
                    // The script already there: GetComponent on a blank placeholder would add one.
                    c = c ?? Array.Find(go.GetComponents<Component>(), x => type.IsInstanceOfType(x));
                }
                FieldInfo f = type.GetField(fieldName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (c == null || f == null)
                {
                    throw new InvalidDataException(path + ".prefab: no " + type.Name + "." + fieldName);
                }
                f.SetValue(c, Parse(line.Substring(eq + 1).Trim(), f, c.gameObject));
            }
            return root;
        }

        static object Parse(string text, FieldInfo f, GameObject owner)
        {
            Type t = f.FieldType;
            if (t.IsArray && text.StartsWith("[") && text.EndsWith("]"))
            {
                int n = int.Parse(text.Substring(1, text.Length - 2), CultureInfo.InvariantCulture);
                Type element = t.GetElementType();
                Array array = Array.CreateInstance(element, n);
                for (int i = 0; typeof(Object).IsAssignableFrom(element) && i < n; i++)
                {
                    array.SetValue(Placeholders.Make(owner, f.Name + i, element), i);
                }
                return array;
            }
            if (t == typeof(string))
            {
                return text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\"") ? text.Substring(1, text.Length - 2) : text;
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, text);
            }
            return Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
        }

        internal static Type FindType(string name)
        {
            Type found;
            if (s_types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                foreach (Type t in SafeTypes(a))
                {
                    if ((t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t))
                    {
                        found = t;
                    }
                }
            }
            if (found == null)
            {
                throw new TypeLoadException("No script named " + name);
            }
            s_types[name] = found;
            return found;
        }

        static Type[] SafeTypes(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }
    }
}
