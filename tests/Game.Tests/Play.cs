// Drives the game as a player would, through the example's commands.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Play
{
    // A fresh run at the main menu; the engine's global state is left as a previous test may have
    // left it, so only what a new process would have is put back.
    public static void MainMenu()
    {
        Time.timeScale = 1f;
        AudioListener.pause = false;
        Engine.exceptions = 0;
        Program.Start();
    }

    // New investigation, the intro video skipped, the newspaper and the case title passed.
    public static void Desktop()
    {
        MainMenu();
        Do("click NewGameButton", "wait 2", "key Return", "wait 2", "key Return", "wait 7");
    }

    // The senior investigator answered and the messenger idle: the materials are on the desktop.
    public static void Materials()
    {
        Desktop();
        Reply();
    }

    public static void Reply()
    {
        for (int i = 0; i < 60 && !Do("show").Contains("[Reply0Button]"); i++) Do("wait 0.5");
        Assert.DoesNotContain("no active object", Do("click Reply0Button"));
        Messenger messenger = Get<Messenger>("Messenger");
        for (int i = 0; i < 120 && messenger.Busy(); i++) Do("wait 0.5");
        Assert.False(messenger.Busy());
        Do("wait 0.1");
    }

    public static void Has(string shown, params string[] parts) { foreach (string p in parts) Assert.Contains(p, shown); }
    public static void Lacks(string shown, params string[] parts) { foreach (string p in parts) Assert.DoesNotContain(p, shown); }
    public static int Count(string text, string part) { return Regex.Matches(text, Regex.Escape(part)).Count; }

    // Runs the commands and returns what they printed, the log included.
    public static string Do(params string[] commands)
    {
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try
        {
            foreach (string c in commands) log.Write(Program.Run(c));
        }
        finally { Console.SetOut(console); }
        Assert.Equal(0, Engine.exceptions);
        return log.ToString();
    }

    public static T Get<T>(string name) { return Program.Find(name).GetComponent<T>(); }
}
