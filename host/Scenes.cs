// The scenes the game loads, built as Unity would from the missing scene files: a UI root with its camera,
// and the scene's root object carrying its script.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Scenes
{
    // Each scene's root script.
    public static readonly Dictionary<string, string> Scripts = new Dictionary<string, string>
    {
        { "logo", "LogoScene" },
        { "login", "LoginRegisterUI" },
    };

    public static void Install()
    {
        EngineLoop.SceneHook = Build;
    }

    public static void Build(string scene)
    {
        GameObject uiRoot = new GameObject("UI Root (2D)");
        GameObject camera = new GameObject("Camera");
        camera.transform.parent = uiRoot.transform;
        camera.AddComponent<Camera>();
        GameObject root = EngineLoop.CreateBlankRoot(scene);
        root.transform.parent = camera.transform;
        string name;
        if (!Scripts.TryGetValue(scene, out name))
        {
            Debug.LogWarning("scene " + scene + " is unknown");
            return;
        }
        Type script = Type.GetType(name + ", Assembly-CSharp");
        if (script == null)
        {
            Debug.LogWarning("scene " + scene + ": " + name + " is not in the build yet");
            return;
        }
        root.AddComponent(script);
        if (scene == "login")
        {
            // The login scene's server panel, found by both sign-in paths as "PW/OpenAcrSeverPanel".
            GameObject panel = UnityEngine.Object.Instantiate(Resources.Load("GUI/PWlogin/PwLoginPanel")) as GameObject;
            panel.name = "PW";
            panel.transform.parent = root.transform;
        }
    }
}
