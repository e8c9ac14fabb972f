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
    public readonly Kiosk Kiosk;

    public Play(string settings, string scene = "0")
    {
        Host.Reset();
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

    public static GameObject Find(string name)
    {
        foreach (var go in Host.All()) if (go.name == name) return go;
        return null;
    }
}
