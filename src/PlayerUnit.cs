/*
 * Start takes the unit's sprite from CardManager.all_cards under unit_id, so that id must be in
 * the dictionary before the unit's first frame, or the lookup throws. getByPos searches only the
 * units found by FindObjectsOfType, and isMine compares owning_player with ClientController's
 * player number. The health bar's size comes from the user's settings.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A monster on the board, showing the card of its unit_id.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class PlayerUnit : MonoBehaviour {
    public int unit_id;
    public int owning_player;
    public Vector2 position;
    public int canMoveIn;
    public List<Vector2> already_attacked = new List<Vector2>();

    public Transform healthBar;
    public GameObject moveableMarker;

    void Start() {
        GetComponent<SpriteRenderer>().sprite = CardManager.current.all_cards[unit_id].MonsterImage;
    }

    public static PlayerUnit getByPos(Vector2 pos) {
        foreach (PlayerUnit unit in FindObjectsOfType<PlayerUnit>()) {
            if (unit.position == pos) {
                return unit;
            }
        }
        // Reached when no unit found has pos as its position.
        return null;
    }

    public bool isMine() {
        return owning_player == ClientController.getMyPlayerNum();
    }

    public void setMoveableVisible(bool visible) {
        moveableMarker.SetActive(visible);
    }

    public void updateHealth() {
        // healthBarSize 100 gives scale 1 on each axis; 50 gives 0.5.
        float size = Userdata.current.healthBarSize / 100f;
        healthBar.localScale = new Vector3(size, size, size);
    }
}
