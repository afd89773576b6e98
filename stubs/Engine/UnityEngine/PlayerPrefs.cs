// Stand-in for UnityEngine.PlayerPrefs: typed values kept as a JSON file, PlayerPrefs.json under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        // Each value keeps its type (int, float or string); a getter of another type gives its default, as in Unity.
        static Dictionary<string, object> s_values;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        /// <summary>
        /// The file is read on the first use of any member, Save included.
        /// </summary>
        static Dictionary<string, object> Values => s_values ?? (s_values = Load());

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();

        public static void SetInt(string key, int value) => Values[key] = value;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void SetString(string key, string value) => Values[key] = value ?? "";

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        public static int GetInt(string key) => GetInt(key, 0);
        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        public static string GetString(string key) => GetString(key, "");

        // The file: {"int": {key: n}, "float": {key: x}, "string": {key: "s"}}.
        public static void Save()
        {
            using (FileStream stream = File.Create(FilePath))
            using (Utf8JsonWriter w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                w.WriteStartObject();
                foreach (string type in new[] { "int", "float", "string" })
                {
                    w.WriteStartObject(type);
                    foreach (KeyValuePair<string, object> kv in Values)
                    {
                        if (kv.Value is int i && type == "int")
                        {
                            w.WriteNumber(kv.Key, i);
                        }
                        else if (kv.Value is float f && type == "float")
                        {
                            // Utf8JsonWriter rejects NaN and infinities, so such a float is
                            // written as 0 and reads back as 0 after a reload.
                            w.WriteNumber(kv.Key, float.IsFinite(f) ? f : 0f);
                        }
                        else if (kv.Value is string s && type == "string")
                        {
                            w.WriteString(kv.Key, s);
                        }
                    }
                    w.WriteEndObject();
                }
                w.WriteEndObject();
            }
        }

        static Dictionary<string, object> Load()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            if (!File.Exists(FilePath))
            {
                return values;
            }
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(File.ReadAllBytes(FilePath)))
                {
                    foreach (JsonProperty section in doc.RootElement.EnumerateObject())
                    {
                        foreach (JsonProperty p in section.Value.EnumerateObject())
                        {
                            switch (section.Name)
                            {
                                case "int": values[p.Name] = p.Value.GetInt32(); break;
                                case "float": values[p.Name] = p.Value.GetSingle(); break;
                                case "string": values[p.Name] = p.Value.GetString(); break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Any failure drops the whole file rather than the bad entry, for example an "int"
                // entry outside the Int32 range, which makes GetInt32 throw.
                Debug.LogWarning("PlayerPrefs: " + FilePath + " is unreadable, starting empty (" + e.Message + ")");
                values.Clear();
            }
            return values;
        }
    }
}
