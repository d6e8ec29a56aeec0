// The host: plays the part of the Unity player. It registers the game's scenes with the engine
// stand-in, loads the first one (or the one named by --scene), then runs frames and feeds input
// from a command script, printing what the screen shows.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        string sceneName = null;
        string scriptPath = null;
        // An argument after "--scene" names the scene to load, and any other argument becomes the
        // script path, with the last one winning; a trailing "--scene" with nothing after it is
        // taken as the script path.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--scene" && i + 1 < args.Length) { sceneName = args[++i]; }
            else { scriptPath = args[i]; }
        }

        Directory.CreateDirectory(Application.persistentDataPath);
        EngineHost.Reset();
        Scenes.GameScenes.Register();
        if (sceneName != null) { SceneManager.LoadScene(sceneName); }
        else { SceneManager.LoadScene(0); }
        // Runs one frame once the scene has loaded, before the first script line is read.
        EngineHost.Frame();

        TextReader script = scriptPath != null ? new StreamReader(scriptPath) : Console.In;
        string line;
        while ((line = script.ReadLine()) != null)
        {
            // Text after '#' is a comment, and lines left blank are skipped without being echoed.
            int hash = line.IndexOf('#');
            if (hash >= 0) { line = line.Substring(0, hash); }
            // A null separator splits on any whitespace, so "touch  down 1" still yields three
            // words.
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) { continue; }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "frames": EngineHost.Frames(int.Parse(words[1])); break;
                case "wait": EngineHost.Wait(Number(words[1])); break;
                case "touch":
                    int id = int.Parse(words[2]);
                    if (words[1] == "down") { EngineHost.TouchDown(id, Number(words[3]), Number(words[4])); }
                    else if (words[1] == "move") { EngineHost.TouchMove(id, Number(words[3]), Number(words[4])); }
                    else { EngineHost.TouchUp(id); }
                    break;
                // The key name is matched case-insensitively, so "space" gives KeyCode.Space.
                case "key": EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true)); break;
                case "click":
                    // The path is everything after "click" with inner spaces kept: "click
                    // Menu/Play Button" gives "Menu/Play Button".
                    string path = line.Trim().Substring(5).Trim();
                    if (!EngineHost.Click(path)) { Console.WriteLine("nothing to click at " + path); }
                    break;
                case "screen": Console.Write(EngineHost.DescribeScreen()); break;
                default: Console.WriteLine("unknown command: " + words[0]); break;
            }
        }
        // The process exits with 1 when the engine counted any error.
        return EngineHost.ErrorCount == 0 ? 0 : 1;
    }

    static float Number(string text)
    {
        // The invariant culture makes "0.5" parse the same under every locale.
        return float.Parse(text, CultureInfo.InvariantCulture);
    }
}
