// Stand-in for UnityEngine.Application: scene loading through the host's scene hook, fixed platform values,
// and the persistent data folder (GAME_DATA_DIR, else the user's data folder).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        static string s_dataPath;
        public static bool runInBackground;
        public static int targetFrameRate = -1;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static string loadedLevelName
        {
            get { return EngineLoop.s_loadedScene; }
        }

        public static string persistentDataPath
        {
            get
            {
                if (s_dataPath == null)
                {
                    string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(dir))
                    {
                        dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "CardGame");
                    }
                    Directory.CreateDirectory(dir);
                    s_dataPath = dir;
                }
                return s_dataPath;
            }
        }

        // Loads at the end of the frame: old roots go (but DontDestroyOnLoad ones), the host builds the scene, OnLevelWasLoaded follows.
        public static void LoadLevel(string name)
        {
            EngineLoop.LoadScene(name);
        }

        public static AsyncOperation LoadLevelAsync(string name)
        {
            return EngineLoop.LoadScene(name);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            EngineLoop.QuitRequested = true;
        }
    }
}
