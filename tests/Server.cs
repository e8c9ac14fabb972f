/*
 * Runs stubs/server/server.js under node as a child process on a free loopback port, for tests
 * that need an HTTP server at Url. The constructor waits for the script's first line of output
 * before returning; End sends "end" on its standard input, and Dispose kills the process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

/// <summary>The server stand-in (stubs/server), started on a free port of 127.0.0.1 and stopped after the tests.</summary>
public class Server : IDisposable
{
    readonly Process process;
    public readonly int Port;

    public Server()
    {
        Port = FreePort();
        var dir = AppContext.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "stubs", "server", "server.js"))) dir = Path.GetDirectoryName(dir);
        process = Process.Start(new ProcessStartInfo("node", "stubs/server/server.js " + Port)
        {
            WorkingDirectory = dir,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        });
        // This blocks until the script prints a line, so callers get a server that has already
        // started.
        process.StandardOutput.ReadLine();
    }

    public static int FreePort()
    {
        // Port 0 makes the system pick a free port; stopping the listener frees it again for node
        // to bind.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

    /// <summary>The operator ends the game on the server.</summary>
    public void End() { process.StandardInput.WriteLine("end"); }

    public void Dispose() { process.Kill(); }
}
