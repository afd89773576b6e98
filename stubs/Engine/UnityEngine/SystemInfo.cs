// Stand-in for UnityEngine.SystemInfo: a stable device id kept in the file "device-id" under Application.persistentDataPath.
using System;
using System.IO;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_deviceId == null)
                {
                    string path = Path.Combine(Application.persistentDataPath, "device-id");
                    string id = File.Exists(path) ? File.ReadAllText(path).Trim() : "";
                    if (id.Length == 0)
                    {
                        id = Guid.NewGuid().ToString("N");
                        File.WriteAllText(path, id);
                    }
                    s_deviceId = id;
                }
                return s_deviceId;
            }
        }
    }
}
