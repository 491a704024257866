// The start: does the engine's part for the board scene. It builds what the scene holds under an
// inactive root, activates it, starts the map for two players as the game's start does, runs frames
// until the minimap is drawn, prints it, then clicks a platform so its packet reaches the server.
// Run the stand-in server first; an argument is its port (default: NetworkController's).
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

var root = new GameObject("Board");
root.SetActive(false);
GameObject Child(string name, Transform parent)
{
    var child = new GameObject(name);
    child.transform.SetParent(parent);
    return child;
}

GameObject canvas = Child("Canvas", root.transform);
canvas.AddComponent<Canvas>();
Child("EventSystem", root.transform).AddComponent<EventSystem>();
Child("GamePanel", canvas.transform);

var map = Child("Map", root.transform).AddComponent<MapManager>();
map.team_colors = new[] { Color.red, new Color(0, 0, 1) };
map.mini_map_image = Child("MiniMap", canvas.transform).AddComponent<Image>();

// A 5x5 board: the middle of row 0 is player 0's base, of row 4 player 1's.
var board = new Platform[5, 5];
for (int x = 0; x < 5; x++)
    for (int y = 0; y < 5; y++)
    {
        var platform = board[x, y] = Child($"Platform {x},{y}", map.transform).AddComponent<Platform>();
        platform.position = new Vector2(x, y);
        platform.player_base = platform.isBuilt = x > 0 && x < 4 && (y == 0 || y == 4);
        platform.solid = Child("Solid", platform.transform);
        platform.wired = Child("Wired", platform.transform);
    }
map.players = new PlayerStart[2];
for (int i = 0; i < 2; i++)
{
    int row = i * 4, next = i == 0 ? 1 : 3;
    var start = map.players[i] = Child("Player " + i, map.transform).AddComponent<PlayerStart>();
    start.playerPlatforms = new[] { board[1, row], board[2, row], board[3, row] };
    start.additionalPlatforms = new[] { board[1, next], board[2, next], board[3, next] };
    start.camMount = Child("CamMount", start.transform).transform;
    start.camMount.position = new Vector3(2, 10, row);
}

Child("MapController", root.transform).AddComponent<MapController>();
Child("GameMenu", root.transform).AddComponent<GameMenuController>().game_panel = canvas.transform.Find("GamePanel");
Child("Camera", root.transform).AddComponent<CameraController>();
var network = Child("Network", root.transform).AddComponent<NetworkController>();
if (args.Length > 0) network.port = int.Parse(args[0]);
Child("Dispatcher", root.transform).AddComponent<UnityMainThreadDispatcher>();

ClientController.myPlayerNum = 0;
root.SetActive(true);
MapController.current.loadMapForPlayers(2);
while (map.mini_map_image.sprite == null) Host.Frame();

// One character a pixel, top row first: R/B a unit, r/b owned ground, # built, . unbuilt.
Texture2D miniMap = map.mini_map_image.sprite.texture;
for (int y = miniMap.height - 1; y >= 0; y--)
{
    var line = "";
    for (int x = 0; x < miniMap.width; x++)
    {
        Color c = miniMap.GetPixel(x, y);
        char team = c.r > c.b ? 'R' : 'B';
        line += c.a == 0 ? ' ' : c.r == c.b ? (c.r == 0 ? '.' : '#') : c.r == 1 || c.b == 1 ? team : char.ToLower(team);
    }
    System.Console.WriteLine(line);
}

board[2, 0].OnPointerClick(new PointerEventData());
System.Console.WriteLine("Clicked the platform at (2, 0)");
