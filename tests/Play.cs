using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The tests share the stand-in's static state, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A kiosk started as a user starts it, over a settings file that the test writes.</summary>
public class Play
{
    public readonly StringWriter Output = new StringWriter();
    /// <summary>What the scripts log, errors too.</summary>
    public readonly StringWriter Log = new StringWriter();
    public readonly Kiosk Kiosk;

    public Play(string settings, string scene = "0")
    {
        Host.Reset();
        System.Console.SetOut(TextWriter.Synchronized(Log));
        System.Console.SetError(TextWriter.Synchronized(Log));
        Settings(settings);
        Kiosk = new Kiosk(Output);
        Kiosk.Start(scene);
    }

    /// <summary>Writes StreamingAssets/settings.txt into a new folder that the game reads it from.</summary>
    public static void Settings(string text)
    {
        var dir = Directory.CreateTempSubdirectory("kiosk").FullName;
        Directory.CreateDirectory(Path.Combine(dir, "StreamingAssets"));
        File.WriteAllText(Path.Combine(dir, "StreamingAssets", "settings.txt"), text);
        Application.dataPath = dir;
        // The settings load once a process; each test starts a new one.
        typeof(IniManager).GetField("initialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
    }

    public string Run(params string[] commands)
    {
        Output.GetStringBuilder().Clear();
        foreach (var c in commands) Kiosk.Run(c);
        return Output.ToString();
    }

    /// <summary>Runs frames, as time goes by, until what the servers answer has come.</summary>
    public void Until(System.Func<bool> done, string what)
    {
        var clock = System.Diagnostics.Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 15)
        {
            Kiosk.Frames(1);
            System.Threading.Thread.Sleep(5);
        }
        Assert.True(done(), what);
    }

    public static GameObject Find(string name)
    {
        foreach (var go in Host.All()) if (go.name == name) return go;
        return null;
    }
}
