/*
 * Holds a player-unit prefab, reached through current, the instance that last ran Awake.
 */
using UnityEngine;

public class MainMenuController : MonoBehaviour
{
    public static MainMenuController current;

    public GameObject playerUnitPrefab;

    void Awake () {
        current = this;
    }
}
