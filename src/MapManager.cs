using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The board: the start areas, every platform by position, the team colours and the minimap.
/// </summary>
public class MapManager : MonoBehaviour {
    public static MapManager current;

    public PlayerStart[] players;
    public Dictionary<Vector2, Platform> map_layout = new Dictionary<Vector2, Platform>();
    public Color[] team_colors;
    public Texture2D mini_map;
    public Image mini_map_image;
    /// <summary>
    /// Prefab of the summoning plate, holding a SummonParticle.
    /// </summary>
    public GameObject summoningPlatform;

    void Awake() {
        current = this;
        // Hidden platforms belong to the board too.
        foreach (Platform platform in GetComponentsInChildren<Platform>(true)) {
            map_layout[platform.position] = platform;
        }
    }

    public void setPlatformsVisibility(bool visible) {
        PlayerStart.setVisibility(map_layout.Values.ToArray(), visible);
    }
}
