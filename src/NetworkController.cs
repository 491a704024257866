using UnityEngine;

/// <summary>
/// Holds the connection to the game server; host and port are settings.
/// </summary>
public class NetworkController : MonoBehaviour {
    public static NetworkController current;

    public string host = "localhost";
    public int port = 7777;

    public GameSocket gamesocket;

    void Awake() {
        current = this;
        gamesocket = new GameSocket(host, port);
    }
}
