// Stand-in for the Unity player (stubs/Player): loads the first scene view, runs frames on the engine
// stand-in and plays the commands read from standard input, one a line (README lists them):
//   frames N | wait SECONDS | click PATH | tap PATH | hold PATH SECONDS | drag X1 Y1 X2 Y2 | type PATH TEXT | key NAME | shake | screen | quit
// Options: --data DIR (the device's storage: PlayerPrefs and files; default .player-data), --scene NAME (first scene,
// default Boot), --no-server (do not start the server stand-in, stubs/GameServer, on the port of the local property server.url),
// --development (a development build: Debug.isDebugBuild is on from the first scene).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

static class Program
{
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static int Main(string[] args)
    {
        string data = ".player-data", scene = "Boot";
        for (int i = 0; i + 1 < args.Length; i++)
        {
            if (args[i] == "--data") data = args[++i];
            else if (args[i] == "--scene") scene = args[++i];
        }
        Console.OutputEncoding = Encoding.UTF8;
        Application.persistentDataPath = Path.GetFullPath(data);
        Directory.CreateDirectory(Application.persistentDataPath);
        Debug.isDebugBuild = args.Contains("--development");
        // The server's users are kept beside the device's storage, so the next start finds the player's account.
        using var server = args.Contains("--no-server") ? null
            : GameServer.Server.Start(new Uri(Game.Settings.GameSettings.ServerUrl).Port, Path.Combine(Application.persistentDataPath, "server-state.json"));
        SceneManager.LoadScene(scene);
        Engine.RunFrames(2);

        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Run(line); }
            catch (Exception e) { Console.WriteLine("player: " + e.Message); }
        }
        if (!Engine.QuitRequested) Application.Quit();
        return 0;
    }

    static void Run(string line)
    {
        var parts = line.Split(' ', 2);
        var arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        switch (parts[0].ToLowerInvariant())
        {
            case "frames": Engine.RunFrames(int.Parse(arg, Inv)); break;
            case "wait": Engine.RunSeconds(float.Parse(arg, Inv)); break;
            case "click":
            {
                var target = Find(arg);
                var clicked = Pointer.Click(target);
                // A receiver destroyed by its own click (a button that closed its screen) still took it.
                if ((object)clicked == null) Console.WriteLine("player: the click on " + arg + " reached nothing that takes clicks");
                else if (clicked != null && !clicked.transform.IsChildOf(target.transform) && !target.transform.IsChildOf(clicked.transform))
                    Console.WriteLine("player: the click on " + arg + " reached " + clicked.name);
                break;
            }
            case "tap": Pointer.Press(Pointer.ScreenPoint(Find(arg))); break;
            case "hold":
            {
                int cut = arg.LastIndexOf(' ');
                Pointer.Press(Pointer.ScreenPoint(Find(arg.Substring(0, cut))), float.Parse(arg.Substring(cut + 1), Inv));
                break;
            }
            case "drag":
            {
                var n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, Inv)).ToArray();
                Pointer.Drag(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]));
                break;
            }
            case "drag2":
            {
                var n = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(x => float.Parse(x, Inv)).ToArray();
                Pointer.Drag2(new Vector2(n[0], n[1]), new Vector2(n[2], n[3]), new Vector2(n[4], n[5]), new Vector2(n[6], n[7]));
                break;
            }
            case "key":
            {
                var key = Enum.GetNames(typeof(KeyCode)).First(k => string.Equals(k, arg, StringComparison.OrdinalIgnoreCase));
                Device.Next(new UnityEngine.Touch[0], (KeyCode)Enum.Parse(typeof(KeyCode), key));
                Engine.RunFrames(2);
                break;
            }
            case "type":
            {
                int cut = arg.IndexOf(' ');
                while (GameObject.Find(arg.Substring(0, cut)) == null && arg.IndexOf(' ', cut + 1) > 0) cut = arg.IndexOf(' ', cut + 1); // a path may hold spaces
                var field = Find(arg.Substring(0, cut));
                var input = field.GetComponent<UnityEngine.UI.InputField>();
                if (input != null) { input.ActivateInputField(); input.TypeText(arg.Substring(cut + 1)); }
                else field.GetComponent<TMPro.TMP_InputField>().text = arg.Substring(cut + 1);
                Engine.RunFrames(2);
                break;
            }
            case "shake":
                Input.acceleration = new Vector3(0f, 3f, 0f);
                Engine.RunSeconds(0.3f);
                Input.acceleration = new Vector3(0f, -1f, 0f);
                break;
            case "screen": PrintScreen(); break;
            case "quit": Application.Quit(); break;
            default: Console.WriteLine("player: unknown command " + parts[0]); break;
        }
    }

    /// <summary>An active object by hierarchy path; a step "Name[n]" takes the n-th active child of that name (from 0), for clones that share one.</summary>
    static GameObject Find(string path)
    {
        if (!path.Contains('[')) return GameObject.Find(path) ?? throw new ArgumentException("no active object at " + path);
        IEnumerable<Transform> level = UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null);
        Transform found = null;
        foreach (var step in path.Split('/'))
        {
            var open = step.IndexOf('[');
            var name = open < 0 ? step : step.Substring(0, open);
            var index = open < 0 ? 0 : int.Parse(step.Substring(open + 1, step.Length - open - 2), Inv);
            found = level.Where(t => t.name == name && t.gameObject.activeInHierarchy).Skip(index).FirstOrDefault()
                ?? throw new ArgumentException("no active object at " + path);
            level = found.Cast<Transform>();
        }
        return found.gameObject;
    }

    static void PrintScreen()
    {
        foreach (var root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
            Print(root.gameObject, 0);
        foreach (var label in Engine.GuiLabels) Console.WriteLine("OnGUI \"" + label.Replace("\n", "\\n") + "\"");
    }

    static void Print(GameObject go, int depth)
    {
        if (!go.activeInHierarchy) return;
        var sb = new StringBuilder(new string(' ', depth * 2)).Append(go.name);
        foreach (var c in go.GetComponents<Component>())
        {
            if (c is Transform) continue;
            var text = c.GetType().GetField("text")?.GetValue(c) as string;
            if (text != null) sb.Append(" \"").Append(text).Append('"');
            else if (c is UnityEngine.EventSystems.IPointerClickHandler) sb.Append(" [").Append(c.GetType().Name).Append(']');
        }
        Console.WriteLine(sb);
        foreach (Transform child in go.transform) Print(child.gameObject, depth + 1);
    }
}
