using UnityEngine;

/// <summary>
/// The game's menu: whose turn and phase it is, and the selected unit.
/// </summary>
public class GameMenuController : MonoBehaviour {
    public static GameMenuController current;

    public Transform game_panel;
    public int currentPlayerNum;
    public Phases currentPlayerPhase;
    public PlayerUnit selectedUnit;

    void Awake() {
        current = this;
    }
}
