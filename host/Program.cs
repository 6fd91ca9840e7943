// The start: the Unity player's part. Builds the first scene, runs the frame loop paced to real time and runs the
// commands typed on standard input between frames (DESIGN.md "The start").
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Threading;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

static class Program
{
    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
    /// <summary>
    /// Clock time in milliseconds when the next frame is due; it starts at 0, so the first frame
    /// runs at once.
    /// </summary>
    static double next;
    static bool quit;

    static int Main(string[] args)
    {
        string mode = args.Length > 0 ? args[0] : "";
        if (mode != "server" && mode != "client")
        {
            Console.Error.WriteLine("usage: Host server [--port N] [--data DIR] | client [--port N] [--account NAME] [--data DIR]");
            return 2;
        }
        // int.Parse throws on a port that is not a number, and this happens before any scene
        // exists.
        NetworkManager.Port = int.Parse(Option(args, "--port", "7777"));
        DatabaseManager.dataFolder = Option(args, "--data", "data");
        AccountManager.signedInAccount = Option(args, "--account", AccountManager.signedInAccount);
        Directory.CreateDirectory(DatabaseManager.dataFolder);
        // The server writes data/server.prefs.json, and each client account gets its own prefs
        // file, so clients sharing a data folder keep separate prefs.
        PlayerPrefs.path = Path.Combine(DatabaseManager.dataFolder, (mode == "server" ? "server" : AccountManager.signedInAccount) + ".prefs.json");
        Application.quitting += () => quit = true;

        SceneManager.Register(LoginScene.Name, LoginScene.Build);
        SceneManager.Register(GameScene.Name, GameScene.Build);
        SceneManager.LoadScene(mode == "server" ? GameScene.Name : LoginScene.Name);
        // One frame lets the loaded scene's objects exist before they are looked up.
        Frames(1);
        if (mode == "server")
        {
            var ui = UnityEngine.Object.FindObjectOfType<TestingNetcodeUI>();
            // Reads the private startHostButton field and clicks it, just as pressing it would.
            var button = (Button)typeof(TestingNetcodeUI).GetField("startHostButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ui);
            Commands.Click(button.gameObject);
        }

        var lines = new BlockingCollection<string>();
        // A background thread does the blocking reads, so frames keep running while input waits
        // and the thread never keeps the process alive.
        new Thread(() => { for (string line; (line = Console.ReadLine()) != null;) lines.Add(line); }) { IsBackground = true }.Start();
        while (!quit)
        {
            if (!lines.TryTake(out string line))
            {
                Frames(1);
                continue;
            }
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            // Bad arguments or formats print "?" and the message; any other error is logged and
            // the loop goes on.
            try { Commands.Run(line); }
            catch (Exception e) when (e is ArgumentException || e is FormatException) { Console.WriteLine("? " + e.Message); }
            catch (Exception e) { Debug.LogException(e); }
            Frames(5); // a person's actions are a tenth of a second apart at the least
        }
        EngineLoop.Quit();
        return 0;
    }

    static string Option(string[] args, string name, string otherwise)
    {
        int i = Array.IndexOf(args, name);
        // A name given last, with no value after it, falls back to the default.
        return i >= 0 && i + 1 < args.Length ? args[i + 1] : otherwise;
    }

    // Runs frames, each one no earlier than its time.
    public static void Frames(int count)
    {
        for (int i = 0; i < count && !quit; i++)
        {
            double now = clock.Elapsed.TotalMilliseconds;
            if (next > now) Thread.Sleep(TimeSpan.FromMilliseconds(next - now));
            // Steps one deltaTime past the due time, and never starts from more than 100 ms
            // behind. For example, with next 1000, now 1500 and deltaTime 0.02, next becomes 1420,
            // so only about 100 ms of frames run without sleep.
            next = Math.Max(next, now - 100) + 1000 * Time.deltaTime;
            EngineLoop.Step();
        }
    }
}
