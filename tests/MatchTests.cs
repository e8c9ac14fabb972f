/*
 * Tests the networked match: the host kiosk runs in this process through Play, while OtherKiosk
 * starts the built example as a second process fed commands on its input, both with the same
 * settings apart from isserver. Other tests check client reconnects with no host and how the score
 * sync var is serialised.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using Xunit;

public class MatchTests
{
    /// <summary>
    /// These multiplayer settings end on isserver=, so each use appends 1 for the host or 0 for the
    /// client.
    /// </summary>
    const string Match = "[General]\nsingleplayer=0\nusehighscore=1\nusegamestatus=0\nhighscore_url=http://127.0.0.1:9/\n[Player Info]\nisserver=";

    static NetworkPlayerObjectData Player(bool local)
    {
        return UnityEngine.Object.FindObjectsOfType<NetworkPlayerObjectData>().Single(p => p.isLocalPlayer == local);
    }

    [Fact]
    public void TwoKiosksStartTogetherAndSeeEachOthersScores()
    {
        // Both kiosks share this free port and the host's address, and the result screen lasts 1
        // second.
        var port = "\nport=" + Server.FreePort() + "\nserverip=127.0.0.1\n[Game]\nwinlosescreen_duration=1\n";
        var play = new Play(Match + "1" + port, "game");
        play.Kiosk.RealTime = true;
        play.Run("wait 1");
        Assert.True(Play.Find("WaitingBanner").activeSelf);
        Assert.False(Play.Find("Countdown_5").activeSelf);
        // The using declaration kills the client process when the test ends, whether it passes or
        // fails.
        using var client = new OtherKiosk(Match + "0" + port, "game");
        client.Run("wait 10", "hit Player", "hit goal", "key UpArrow", "wait 2", "show");
        play.Until(() => !Play.Find("WaitingBanner").activeSelf, "the round starts once the client is there");
        play.Run("wait 9", "hit Player", "hit goal");
        Assert.Equal(new[] { "Player 1", "Player 2" }, new[] { true, false }.Select(local => Player(local).playerName));
        play.Until(() => Play.Find("OpponentScore").GetComponent<Text>().text == "2", "the client's score shows on the host");
        Assert.Equal("digit_1", Play.Find("MatchOnes").GetComponent<Image>().sprite.name);
        // The client scored 2 and the host 1, so each side's MatchOnes and OpponentScore mirror
        // the other's.
        Assert.True(client.Saw("MatchOnes image digit_2") && client.Saw("OpponentScore \"1\""), client.Output);
        client.Run("wait 30", "show");
        play.Run("wait 20");
        play.Until(() => Play.Find("BannerResult").activeSelf, "the comparison screen");
        Assert.True(Play.Find("Losing").activeSelf);
        Assert.Equal(("1", "2"), (Play.Find("YourScore").GetComponent<Text>().text, Play.Find("OpponentResult").GetComponent<Text>().text));
        Assert.True(client.Saw("Winning") && client.Saw("YourScore \"2\"") && client.Saw("OpponentResult \"1\""), client.Output);
        // The host kiosk closes: the client is dropped, and connects again 2 s later.
        client.Run("wait 3");
        Host.Reset();
        // Output lines are joined with the platform line break, so the three messages must appear
        // in this order on consecutive lines.
        Assert.True(client.Saw(string.Join(Environment.NewLine, "OnClientDisconnect", "connecting...", "OnClientDisconnect")), client.Output);
    }

    [Fact]
    public void ClientWithoutAHostReconnectsEveryTwoSeconds()
    {
        var play = new Play(Match + "0\n");
        play.Run("frames 2");
        Assert.Contains("OnClientDisconnect", play.Log.ToString());
        Assert.False(NetworkClient.active);
        play.Run("wait 2");
        // Split gives one more part than there are matches, so this counts two connect attempts in
        // two seconds.
        Assert.Equal(2, play.Log.ToString().Split("connecting...").Length - 1);
    }

    [Fact]
    public void SyncVarSerializesFullStateOrTheDirtyScore()
    {
        var sent = new GameObject("Sent").AddComponent<NetworkPlayerObjectData>();
        var received = new GameObject("Received").AddComponent<NetworkPlayerObjectData>();
        var writer = new NetworkWriter();
        sent.Networkscore = 300;
        Assert.True(sent.OnSerialize(writer, false));
        // Once the dirty bits are cleared, or after assigning the value it already holds, a
        // non-initial pass reports nothing to send, while a full-state pass still reports true.
        sent.syncVarDirtyBits = 0;
        Assert.False(sent.OnSerialize(writer, false));
        sent.Networkscore = 300;
        Assert.False(sent.OnSerialize(writer, false));
        Assert.True(sent.OnSerialize(writer, true));
        var reader = new NetworkReader(writer.ToArray());
        // The reads replay the four writes in order: the dirty pass gives 300, the two empty
        // passes leave the reset score at 1, and the full state brings back 300.
        received.OnDeserialize(reader, false);
        Assert.Equal(300, received.score);
        received.score = 1;
        received.OnDeserialize(reader, false);
        received.OnDeserialize(reader, false);
        Assert.Equal(1, received.score);
        received.OnDeserialize(reader, true);
        Assert.Equal(300, received.score);
    }
}

/// <summary>
/// The other kiosk: the built example, started from a temporary copy of its folder with its own
/// settings and fed commands on its standard input.
/// </summary>
class OtherKiosk : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new StringBuilder();

    public OtherKiosk(string settings, string scene)
    {
        var built = new DirectoryInfo(AppContext.BaseDirectory);
        // For a build folder bin/Debug/<framework>, four Parent steps climb above the test
        // project, and the example's build with the same configuration and framework is used.
        var example = Path.Combine(built.Parent.Parent.Parent.Parent.FullName, "example", "bin", built.Parent.Name, built.Name);
        var dir = Directory.CreateTempSubdirectory("kiosk").FullName;
        foreach (var file in Directory.GetFiles(example)) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
        Directory.CreateDirectory(Path.Combine(dir, "StreamingAssets"));
        File.WriteAllText(Path.Combine(dir, "StreamingAssets", "settings.txt"), settings);
        process = Process.Start(new ProcessStartInfo("dotnet", "Example.dll " + scene)
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        });
        // Output arrives on another thread, so every access to the buffer takes its lock.
        process.OutputDataReceived += (_, line) => { lock (output) output.AppendLine(line.Data); };
        process.BeginOutputReadLine();
    }

    public string Output { get { lock (output) return output.ToString(); } }

    public void Run(params string[] commands)
    {
        // Clearing first lets Saw match only text printed after these commands; the commands are
        // written but not waited for.
        lock (output) output.Clear();
        foreach (var command in commands) process.StandardInput.WriteLine(command);
    }

    /// <summary>Whether the kiosk prints the text, once the commands before it are done.</summary>
    public bool Saw(string text)
    {
        var clock = Stopwatch.StartNew();
        while (!Output.Contains(text) && clock.Elapsed.TotalSeconds < 60) Thread.Sleep(50);
        return Output.Contains(text);
    }

    public void Dispose() { process.Kill(); }
}
