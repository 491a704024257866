using System.IO;
using System.Net.Sockets;
using Newtonsoft.Json;

/// <summary>
/// TCP connection to the game server: one line a packet, its type name, a space and its fields as
/// JSON.
/// </summary>
public class GameSocket {
    private TcpClient client;
    private StreamWriter writer;

    public GameSocket(string host, int port) {
        client = new TcpClient(host, port);
        writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
    }

    public void Send(Packet packet) {
        writer.WriteLine(packet.GetType().Name + " " + JsonConvert.SerializeObject(packet));
    }
}
