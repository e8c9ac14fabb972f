using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Starts the game at a scene of the build order (default 0) or at a demo scene by name (game may
/// name an alternative controller to try), then reads
/// commands from standard input, one a line, until quit or the end of the input.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        var kiosk = new Kiosk(Console.Out) { RealTime = true };
        kiosk.Start(args.FirstOrDefault() ?? "0", args.Skip(1).FirstOrDefault());
        string line;
        while ((line = Console.ReadLine()) != null && kiosk.Run(line)) { }
        Host.Quit();
        Environment.Exit(0);
    }
}
