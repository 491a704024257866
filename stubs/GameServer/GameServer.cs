// Stand-in for the game's server, which can't be had here: it listens on loopback and keeps each
// line (packet) it receives; Main runs it and prints the lines.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

public class GameServer : IDisposable
{
    readonly TcpListener listener;

    /// <summary>Each line received, in order.</summary>
    public readonly BlockingCollection<string> lines = new BlockingCollection<string>();

    public int port => ((IPEndPoint)listener.LocalEndpoint).Port;

    /// <summary>Port 0 takes a free one.</summary>
    public GameServer(int port)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Task.Run(Accept);
    }

    async Task Accept()
    {
        while (true)
        {
            TcpClient client = await listener.AcceptTcpClientAsync();
            _ = Task.Run(() =>
            {
                using var reader = new StreamReader(client.GetStream());
                for (string line; (line = reader.ReadLine()) != null;) lines.Add(line);
            });
        }
    }

    public void Dispose() => listener.Stop();

    /// <summary>The port given, else NetworkController's default.</summary>
    public static void Main(string[] args)
    {
        var server = new GameServer(args.Length > 0 ? int.Parse(args[0]) : 7777);
        Console.WriteLine("Game server stand-in listening on port " + server.port);
        foreach (string line in server.lines.GetConsumingEnumerable()) Console.WriteLine(line);
    }
}
