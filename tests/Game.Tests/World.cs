// The one world the tests share, as the program joins it: the stand-in server (HTTP and chat) started in this process on free ports,
// http_proxy pointing the game's hosts at it, the player's data in a folder of its own, the host's scenes, and frames.
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test class starts from the shared world.
public abstract class GameTest
{
    protected GameTest()
    {
        World.Start();
        EngineLoop.Exceptions.Clear();
        Application.LoadLevel("test");
        World.Frames(1);
    }
}

public static class World
{
    static Running s_server;

    public static Running Server
    {
        get
        {
            Start();
            return s_server;
        }
    }

    public static void Start()
    {
        if (s_server == null)
        {
            string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
            s_server = StartServer(StandInServer.DefaultDataDir());
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + s_server.Port);
            Scenes.Install();
            Assert.NotNull(GameClient.Instance);
            Frames(2);
        }
    }

    static int s_servers;

    // A stand-in server over those data folders, with its chat part on a free port: a folder of its own in front of
    // them holds their login data naming that port, so the game's chat connects to it.
    static Running StartServer(string data)
    {
        string own = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId + "-chat" + ++s_servers);
        Running server = StandInServer.Start(own + Path.PathSeparator + data, 0, 0);
        string login = Path.Combine("mpassport", "plogin.json");
        foreach (string folder in data.Split(Path.PathSeparator))
        {
            if (File.Exists(Path.Combine(folder, login)))
            {
                Directory.CreateDirectory(Path.Combine(own, "mpassport"));
                string text = File.ReadAllText(Path.Combine(folder, login));
                File.WriteAllText(Path.Combine(own, login), Regex.Replace(text, "\"GS_CHAT_PORT\": *\"\\d+\"", "\"GS_CHAT_PORT\": \"" + server.ChatPort + "\""));
                break;
            }
        }
        return server;
    }

    public static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.RunFrame();
        }
    }

    // The newest layer or box of that name under the UI camera, or null.
    public static GameObject Ui(string name)
    {
        GameObject camera = GameObject.Find("UI Root (2D)/Camera");
        GameObject found = null;
        for (int i = 0; camera != null && i < camera.transform.childCount; i++)
        {
            GameObject child = camera.transform.GetChild(i).gameObject;
            found = child.name == name && child.activeSelf ? child : found;
        }
        return found;
    }

    // The text shown by the label on the object or any object under it.
    public static string Text(GameObject go)
    {
        string text = "";
        foreach (UILabel label in go.GetComponentsInChildren<UILabel>())
        {
            text += label.text + "\n";
        }
        return text;
    }

    // Fails when a script of that type has thrown since the test began (the engine logs it and goes on, as Unity does).
    public static void NoneThrown(Type script)
    {
        Assert.DoesNotContain(EngineLoop.Exceptions, e => e.TargetSite?.DeclaringType == script);
    }

    // The last request sent for <file>.php?do=<name>.
    public static ReceivedRequest Sent(Running server, string file, string name)
    {
        ReceivedRequest found = null;
        foreach (ReceivedRequest request in server.Requests)
        {
            string doName;
            if (request.Path.EndsWith("/" + file + ".php") && request.QueryArgs.TryGetValue("do", out doName) && doName == name)
            {
                found = request;
            }
        }
        Assert.True(found != null, "no request " + file + ".php?do=" + name);
        return found;
    }

    public static ReceivedRequest Sent(string file, string name)
    {
        return Sent(Server, file, name);
    }

    // Runs the body against a server whose replies come from that folder first, then from the shared data. The server
    // stays up: requests still on their way to it must not fail into the next test.
    public static void WithData(string folder, Action<Running> body)
    {
        Running server = StartServer(folder + Path.PathSeparator + StandInServer.DefaultDataDir());
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + server.Port);
        try
        {
            body(server);
        }
        finally
        {
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + Server.Port);
        }
    }

    // The tests' own data folder of that name.
    public static string TestData(string name)
    {
        return Path.Combine(AppContext.BaseDirectory, "data", name);
    }

    // From the logo scene, a tap, to the login scene.
    public static void ToLogin()
    {
        Application.LoadLevel("logo");
        Until(() => Ui("logo") != null);
        Frames(60);
        Ui("logo").SendMessage("OnClick");
        Until(() => Ui("login") != null);
    }

    // On through sign-in and game login to the main hub, loaded.
    public static GameObject ToHub()
    {
        ToLogin();
        Until(() => Ui("MainInterface") != null && Ui("Loading") == null, 90);
        Frames(2);
        return Ui("MainInterface");
    }

    // Runs frames until the condition holds (replies arrive on other threads, so this also waits in real time).
    public static void Until(Func<bool> condition, double seconds = 60)
    {
        DateTime end = DateTime.UtcNow.AddSeconds(seconds);
        while (!condition())
        {
            Assert.True(DateTime.UtcNow < end, "timed out waiting");
            EngineLoop.RunFrame();
            Thread.Sleep(1);
        }
    }
}
