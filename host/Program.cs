// The host: loads the first scene, runs frames at 50 fps, and reads a player's commands from the console:
// show | send <object path> <Method> [arg] | type <object path> <text> | wait <seconds> | quit
// A path with spaces is written in double quotes.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program
{
    /// <summary>
    /// Lines move from the console reader thread to the frame loop through this queue. Lines typed
    /// during a wait stay queued in their order until the wait is over.
    /// </summary>
    static readonly BlockingCollection<string> s_commands = new BlockingCollection<string>();

    public static int Main(string[] args)
    {
        Scenes.Install();
        // Install must come first so that the scene hook builds the scene being loaded. With no
        // argument, the "logo" scene loads.
        Application.LoadLevel(args.Length > 0 ? args[0] : "logo");
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                s_commands.Add(line);
            }
            s_commands.CompleteAdding();
        });
        // As a background thread, a ReadLine that is still blocked does not keep the process alive
        // once the frame loop ends.
        reader.IsBackground = true;
        reader.Start();
        float waitUntil = 0f;
        while (!EngineLoop.QuitRequested)
        {
            EngineLoop.RunFrame();
            // FrameTime is in seconds and is turned into milliseconds, so 0.02 sleeps 20 ms after
            // each frame.
            Thread.Sleep((int)(EngineLoop.FrameTime * 1000));
            string command;
            // At most one command runs per frame, and none runs while Time.time is still before
            // the deadline returned by a wait.
            if (Time.time >= waitUntil && s_commands.TryTake(out command))
            {
                waitUntil = Run(command);
            }
            else if (Time.time >= waitUntil && s_commands.IsCompleted)
            {
                // The loop ends without a quit only when input has closed, the queue is empty and
                // any pending wait has passed.
                break;
            }
        }
        // Unity writes the player's prefs when the application quits.
        PlayerPrefs.Save();
        return 0;
    }

    // Runs one command; returns the frame time until which the next command waits.
    static float Run(string line)
    {
        List<string> words = Split(line);
        // A blank or all-space line splits into no words and is ignored. It returns 0, so it sets
        // no wait.
        if (words.Count == 0)
        {
            return 0f;
        }
        try
        {
            switch (words[0])
            {
                case "show":
                    Console.Write(Show());
                    break;
                case "send":
                    // Needs at least a path and a method. A fourth word becomes the argument, and
                    // any later words are dropped.
                    Send(Require(words, 3), words[2], words.Count > 3 ? words[3] : null);
                    break;
                case "type":
                    GameObject field = Require(words, 3);
                    // The text is every word after the path, joined by single spaces. For example,
                    // `type Name a  b` sets "a b", because Split drops the extra space.
                    field.GetComponent<UIInput>().text = string.Join(" ", words.GetRange(2, words.Count - 2));
                    break;
                case "wait":
                    // Returns a deadline, not a duration. At Time.time 3.5, "wait 2" gives 5.5.
                    // Invariant culture makes "0.5" parse the same in every locale. A missing or
                    // malformed number throws and is reported below.
                    return Time.time + float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture);
                case "quit":
                    EngineLoop.QuitRequested = true;
                    break;
                default:
                    Console.WriteLine("commands: show | send <path> <Method> [arg] | type <path> <text> | wait <seconds> | quit");
                    break;
            }
        }
        catch (Exception e)
        {
            // Any failure, including a bad path, a bad number or an exception from SendMessage, is
            // printed after "!", and the loop goes on.
            Console.WriteLine("! " + e.Message);
        }
        return 0f;
    }

    static GameObject Require(List<string> words, int count)
    {
        // count includes the command word itself, so 3 means the command, a path and one more
        // word.
        if (words.Count < count)
        {
            throw new ArgumentException("too few words for " + words[0]);
        }
        // GameObject.Find returns only active objects, so an inactive object is reported as
        // missing.
        GameObject go = GameObject.Find(words[1]);
        if (go == null)
        {
            throw new ArgumentException("no active object " + words[1]);
        }
        return go;
    }

    // What a tap on a button wired to that method does: the method is called by name, with the argument if one is given
    // (a number, an active object's path, or else the text itself).
    static void Send(GameObject target, string method, string arg)
    {
        object value = arg;
        int number;
        // The argument is tried as an integer first, then as the path of an active object, and
        // otherwise is sent as text. For example, "3" is sent as the int 3 even if an object named
        // "3" exists.
        if (arg != null && int.TryParse(arg, out number))
        {
            value = number;
        }
        else if (arg != null && GameObject.Find(arg) != null)
        {
            value = GameObject.Find(arg);
        }
        // RequireReceiver has Unity report an error when no component on the target has the
        // method, instead of ignoring the call.
        target.SendMessage(method, value, SendMessageOptions.RequireReceiver);
    }

    public static string Show()
    {
        StringBuilder text = new StringBuilder();
        // Only the tree under the UI root that Scenes.Build creates is printed. Without that root,
        // the result is empty.
        GameObject root = GameObject.Find("UI Root (2D)");
        if (root != null)
        {
            Show(root.transform, 0, text);
        }
        return text.ToString();
    }

    static void Show(Transform t, int depth, StringBuilder text)
    {
        // Children are not visited, so an inactive object hides its whole subtree.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        // Each object gets one line: its name indented two spaces per depth level, followed by the
        // value of every label, sprite, input and html component it carries.
        text.Append(' ', depth * 2).Append(t.name);
        foreach (UILabel label in t.gameObject.GetComponents<UILabel>())
        {
            text.Append("  label \"").Append(label.text).Append('"');
        }
        foreach (UISprite sprite in t.gameObject.GetComponents<UISprite>())
        {
            text.Append("  sprite ").Append(sprite.spriteName);
        }
        foreach (UIInput input in t.gameObject.GetComponents<UIInput>())
        {
            text.Append("  input \"").Append(input.text).Append('"');
        }
        foreach (NGUIHTML html in t.gameObject.GetComponents<NGUIHTML>())
        {
            text.Append("  html \"").Append(html.html).Append('"');
        }
        text.Append('\n');
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), depth + 1, text);
        }
    }

    /// <summary>
    /// Spaces outside quotes separate words. A quote toggles quoting and is itself dropped. For
    /// example, `send "UI Root (2D)/Camera" OnClick` gives three words.
    /// </summary>
    static List<string> Split(string line)
    {
        List<string> words = new List<string>();
        StringBuilder word = null;
        bool quoted = false;
        foreach (char ch in line.Trim())
        {
            if (ch == '"')
            {
                quoted = !quoted;
                // A quote starts a word, so "" yields an empty word instead of nothing.
                word = word ?? new StringBuilder();
            }
            else if (ch == ' ' && !quoted)
            {
                if (word != null)
                {
                    words.Add(word.ToString());
                }
                word = null;
            }
            else
            {
                (word = word ?? new StringBuilder()).Append(ch);
            }
        }
        // The last word is added here. A quote that is never closed simply runs to the end of the
        // line.
        if (word != null)
        {
            words.Add(word.ToString());
        }
        return words;
    }
}
