/// <summary>
/// The local player: its number is set on joining a game.
/// </summary>
public static class ClientController {
    public static int myPlayerNum;

    public static bool isMyTurn => GameMenuController.current.currentPlayerNum == myPlayerNum;

    public static int getMyPlayerNum() {
        return myPlayerNum;
    }
}
