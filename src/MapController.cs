/*
 * Runs the board's platforms and the minimap. Both are driven from MapManager.current.map_layout,
 * which maps grid positions to Platform objects. loadMapForPlayers prepares the start platforms
 * for the number of players and marks unused seats' platforms unusable. It then draws the minimap
 * and moves the camera to the local player's mount. buildPlatform, destroyPlatform and
 * Rpc_syncPlatform change Platform flags. In the local player's planning phases a change runs the
 * neighbour check, the wireframe display and a minimap redraw in that order; otherwise only the
 * minimap is redrawn. Each coroutine handle is kept in a static field, so a new request stops the
 * run still in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapController : MonoBehaviour {
    public static MapController current;

    /// <summary>
    /// Hold the running coroutines so showAllPossiblePlatforms and generateMap can stop an
    /// unfinished run before starting another.
    /// </summary>
    private static Coroutine c_showAllPossiblePlatforms;
    private static Coroutine c_generateMap;

    void Awake() {
        if( current != null ) {
            // A later instance removes only this component, not its GameObject, and keeps the
            // first instance in current.
            Destroy(this);
            return;
        }
        current = this;
    }

    /// <summary>
    /// Seats with index at or above playeramount keep their platforms hidden and lose useable, so
    /// the minimap bounds and the neighbour checks skip them. For example, with 4 seats and
    /// playeramount 2, seats 2 and 3 are excluded.
    /// </summary>
    public void loadMapForPlayers(int playeramount) {
        //deactive all starting platforms
        foreach (PlayerStart playerStart in MapManager.current.players) {
            playerStart.setAdditionalPlatformsVisibility(false);
            playerStart.setStartPlatformsVisibility(false);
        }

        // Every layout platform is hidden first; the start platforms of active seats are shown
        // again in the loop below.
        MapManager.current.setPlatformsVisibility(false);

        for (int i = 0; i < MapManager.current.players.Length; i++) {
            if (i < playeramount) {
                //activate to needed amount
                MapManager.current.players[i].setStartPlatformsVisibility(true);
            } else {
                //useless platform positions
                foreach(Platform platform in MapManager.current.players[i].playerPlatforms) {
                    platform.useable = false;
                }
                foreach(Platform platform in MapManager.current.players[i].additionalPlatforms) {
                    platform.useable = false;
                }
            }
        }
        // The minimap is drawn by a coroutine over later frames, so it is not finished when the
        // camera is placed below.
        generateMap();
        // The camera takes the position and rotation of the mount belonging to the seat index
        // returned by ClientController.getMyPlayerNum.
        FindObjectOfType<CameraController>().transform.position = MapManager.current.players[ClientController.getMyPlayerNum()].camMount.position;
        FindObjectOfType<CameraController>().transform.rotation = MapManager.current.players[ClientController.getMyPlayerNum()].camMount.rotation;
        FindObjectOfType<CameraController>().forcePanningUpdate = true;
    }

    /// <summary>
    /// Nothing is sent unless the game panel is active. Only the position goes to the server, and
    /// no local state changes here.
    /// </summary>
    internal void ClickedOnPlatform(Vector2 position) {
        //makes no sense for unit clicks
        if (!GameMenuController.current.game_panel.gameObject.activeSelf) return;

        NetworkController.current.gamesocket.Send(new ClickedOnPlatformPacket(position));
    }

    public void showAllPossiblePlatforms() {
        if (c_showAllPossiblePlatforms != null) {
            StopCoroutine(c_showAllPossiblePlatforms);
        }
        c_showAllPossiblePlatforms = StartCoroutine(IE_showAllPossiblePlatforms());
    }

    /// <summary>
    /// Waits 0.1 seconds before recomputing hasNeighbour, then waits for a frame end before
    /// updating the visuals from the new flags.
    /// </summary>
    private IEnumerator IE_showAllPossiblePlatforms() {
        yield return new WaitForSeconds(0.1f);
        checkAllForNeighbours();
        yield return new WaitForEndOfFrame();

        foreach (KeyValuePair<Vector2, Platform> entry in MapManager.current.map_layout) {
            // An unbuilt platform next to a built one is shown as a wireframe, and an unbuilt one
            // with no built neighbour is hidden. Built platforms are left as they are.
            if (entry.Value.hasNeighbour && !entry.Value.isBuilt) {
                entry.Value.showWired();
            } else if (!entry.Value.isBuilt) {
                entry.Value.hide();
            }
        }

        yield return new WaitForEndOfFrame();
        // The chain ends with a minimap redraw, so buildPlatform and destroyPlatform return early
        // instead of calling generateMap themselves.
        generateMap();
    }

    public void generateMap() {
        if (c_generateMap != null) {
            StopCoroutine(c_generateMap);
        }
        c_generateMap = StartCoroutine(IE_generateMap());
    }

    /// <summary>
    /// Finds the bounding box of all usable layout keys, then writes one pixel per usable platform
    /// at (key - lowest). For example, a key of (2,5) with lowest at (-1,3) lands on pixel (3,2).
    /// </summary>
    private IEnumerator IE_generateMap() {
        Vector2 lowest = new Vector2(float.MaxValue, float.MaxValue);
        Vector2 highest = new Vector2(float.MinValue, float.MinValue);
        foreach (KeyValuePair<Vector2, Platform> entry in MapManager.current.map_layout) {
            if (entry.Value.useable) {
                if (entry.Key.x < lowest.x) {
                    lowest.x = entry.Key.x;
                }
                if (entry.Key.y < lowest.y) {
                    lowest.y = entry.Key.y;
                }
                if (entry.Key.x > highest.x) {
                    highest.x = entry.Key.x;
                }
                if (entry.Key.y > highest.y) {
                    highest.y = entry.Key.y;
                }
            }
        }
        // Size is the span max - min + 1, e.g. x from -3 to 4 gives 4 + 3 + 1 = 8 pixels.
        int mapSizeX = (int)(highest.x - lowest.x) + 1;
        int mapSizeY = (int)(highest.y - lowest.y) + 1;
        // ARGB32 without mipmaps. Every pixel is first cleared to fully transparent, so unusable
        // cells inside the box stay invisible.
        Texture2D mini_map = new Texture2D(mapSizeX, mapSizeY, TextureFormat.ARGB32, false);

        //clear texture
        for (int i = 0; i < mapSizeX; i++) {
            for (int j = 0; j < mapSizeY; j++) {
                mini_map.SetPixel(i, j, new Color(0,0,0,0));
            }
        }

        yield return new WaitForEndOfFrame();
        // Counts pixels drawn since the last yield. The check runs before drawing and the
        // increment after it, so 51 pixels are drawn, then the 52nd usable entry waits for the
        // frame end first.
        int current = 0;
        //draw things
        foreach (KeyValuePair<Vector2, Platform> entry in MapManager.current.map_layout) {

            if (entry.Value.useable) {
                if (current > 50) {
                    yield return new WaitForEndOfFrame();
                    current = 0;
                }

                //Player Unit
                PlayerUnit playerUnit = PlayerUnit.getByPos(entry.Key);
                if (playerUnit != null) {
                    mini_map.SetPixel((int)(entry.Key.x - lowest.x), (int)(entry.Key.y - lowest.y), MapManager.current.team_colors[playerUnit.owning_player]);
                    
                } else if (entry.Value.captured_by_player >= 0 || entry.Value.player_base) {
                    //Any captured platform
                    Color teamColor = Color.gray;

                    if (entry.Value.captured_by_player >= 0) {
                        teamColor = MapManager.current.team_colors[entry.Value.captured_by_player];
                    } else if (entry.Value.player_base) {
                        // A base platform takes the colour of the seat whose playerPlatforms
                        // contains this position. If no seat matches, it stays gray.
                        for (int i = 0; i < MapManager.current.players.Length; i++) {
                            foreach (Platform plat in MapManager.current.players[i].playerPlatforms) {
                                if (plat.position == entry.Key) {
                                    teamColor = MapManager.current.team_colors[i];
                                }
                            }
                        }
                    }

                    // Blends the colour halfway toward gray and leaves alpha unchanged. For
                    // example, red (1,0,0) becomes (0.75,0.25,0.25) against gray at 0.5.
                    teamColor.r = (teamColor.r + Color.gray.r) / 2.0f;
                    teamColor.g = (teamColor.g + Color.gray.g) / 2.0f;
                    teamColor.b = (teamColor.b + Color.gray.b) / 2.0f;
                    mini_map.SetPixel((int)(entry.Key.x - lowest.x), (int)(entry.Key.y - lowest.y), teamColor);
                } else {
                    //normal platform

                    mini_map.SetPixel((int)(entry.Key.x - lowest.x), (int)(entry.Key.y - lowest.y), (entry.Value.isBuilt) ? Color.gray : new Color(0,0,0));
                }
                current++;
            }
        }

        yield return new WaitForEndOfFrame();

        // The SetPixel changes reach the texture used for rendering only after Apply.
        mini_map.Apply();

        yield return new WaitForEndOfFrame();

        // The previous minimap's texture and sprite are released before they are replaced.
        if (MapManager.current.mini_map != null) {
            Destroy(MapManager.current.mini_map_image.sprite);
            Destroy(MapManager.current.mini_map);
        }
        MapManager.current.mini_map = mini_map;
        // Point filtering keeps each platform a sharp square when the small texture is scaled up
        // in the UI.
        MapManager.current.mini_map.filterMode = FilterMode.Point;

        // The sprite covers the whole texture, with its pivot in the centre.
        MapManager.current.mini_map_image.sprite = Sprite.Create(mini_map,
                new Rect(0, 0, mini_map.width, mini_map.height),
                new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// Hides every unbuilt platform, which undoes the wireframe display. The minimap is not
    /// redrawn.
    /// </summary>
    public void hideAllPossiblePlatforms() {
        foreach (KeyValuePair<Vector2, Platform> entry in MapManager.current.map_layout) {
            if (!entry.Value.isBuilt) {
                entry.Value.hide();
            }
        }
    }

    /// <summary>
    /// A platform has a neighbour when any of its four orthogonal cells is both usable and built;
    /// diagonals do not count. Base platforms and unusable ones are skipped and keep their earlier
    /// hasNeighbour value.
    /// </summary>
    public void checkAllForNeighbours() {
        foreach(KeyValuePair<Vector2, Platform> entry in MapManager.current.map_layout) {
            if(!entry.Value.player_base && entry.Value.useable) {
                if( doesRelativeExist(entry.Key, new Vector2(-1,0)) ) {
                    entry.Value.hasNeighbour = true;
                } else if( doesRelativeExist(entry.Key, new Vector2(1, 0))) {
                    entry.Value.hasNeighbour = true;
                } else if (doesRelativeExist(entry.Key, new Vector2(0, -1))) {
                    entry.Value.hasNeighbour = true;
                } else if( doesRelativeExist(entry.Key, new Vector2(0, 1))) {
                    entry.Value.hasNeighbour = true;
                }
                else { 
                    entry.Value.hasNeighbour = false;
                }
            }
        }
    }

    /// <summary>
    /// Uses GameMenuController.current.currentPlayerNum as the player. Each free base platform, and
    /// in the second pass each platform that player captured, gets one summon particle; occupied
    /// ones lose theirs. The existing-particle check prevents duplicates when this runs again.
    /// </summary>
    public void spawnSummonPlates() {
        //for all platforms around the base
        foreach( Platform platform in MapManager.current.players[GameMenuController.current.currentPlayerNum].playerPlatforms) {
            if(PlayerUnit.getByPos(platform.position) != null) {
                if(platform.GetComponentInChildren<SummonParticle>() != null ) {
                    Destroy(platform.GetComponentInChildren<SummonParticle>().gameObject);
                }
            } else {
                if( platform.GetComponentInChildren<SummonParticle>() == null ) {
                    // The particle is parented to the platform and raised 0.51 above its origin.
                    Instantiate(MapManager.current.summoningPlatform, platform.transform).transform.localPosition = new Vector3(0, 0.51f, 0);
                }
            }
        }

        // Searches every Platform in the scene, not only the layout, to find the captured ones.
        Platform[] platforms = FindObjectsOfType<Platform>();
        foreach (Platform platform in platforms) {
            if(platform.captured_by_player == GameMenuController.current.currentPlayerNum ) {
                if (PlayerUnit.getByPos(platform.position) != null) {
                    if (platform.GetComponentInChildren<SummonParticle>() != null) {
                        Destroy(platform.GetComponentInChildren<SummonParticle>().gameObject);
                    }
                } else {
                    if (platform.GetComponentInChildren<SummonParticle>() == null) {
                        Instantiate(MapManager.current.summoningPlatform, platform.transform).transform.localPosition = new Vector3(0, 0.51f, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Removes every SummonParticle in the scene, whoever it belongs to.
    /// </summary>
    public void deleteSummonPlates() {
        SummonParticle[] particle = FindObjectsOfType<SummonParticle>();
        foreach (SummonParticle part in particle) {
            Destroy(part.gameObject);
        }
    }

    /// <summary>
    /// Any exception during the lookup, such as a position outside the layout, counts as no
    /// neighbour.
    /// </summary>
    private bool doesRelativeExist( Vector2 pos, Vector2 offset ) {
        try {
            return MapManager.current.map_layout[pos + offset].useable && MapManager.current.map_layout[pos + offset].isBuilt;
        } catch {
            //does not eh..
        }
        return false;
    }

    public void buildPlatform( Vector2 pos ) {
        Platform p = MapManager.current.map_layout[pos];
        p.isBuilt = true;
        p.show();

        // The ease target keeps the current x and z at height 0. The platform is then dropped to
        // -0.7 so it rises into place over 1.5 seconds.
        Transition.addToObject(p.gameObject, Transition.Type.EASE, new Vector3(p.transform.localPosition.x, 0, p.transform.localPosition.z), 1.5f);
        p.transform.localPosition = new Vector3(p.transform.localPosition.x, -0.7f, p.transform.localPosition.z);
        // In the local player's planning phases the chain through showAllPossiblePlatforms also
        // redraws the minimap and refreshes the angle circle. Otherwise only the minimap is
        // redrawn.
        if (ClientController.isMyTurn) {
            if (GameMenuController.current.currentPlayerPhase == Phases.PLAN_PHASE_1 || GameMenuController.current.currentPlayerPhase == Phases.PLAN_PHASE_2) {
                showAllPossiblePlatforms();
                //toggle angle circle
                AngleCircle.showForSelectedUnit();
                return;
            }
        }
        generateMap();
    }

    public void destroyPlatform(Vector2 pos) {
        Platform p = MapManager.current.map_layout[pos];

        p.isBuilt = false;
        // Sinks to -0.7 over 1.5 seconds and is hidden after 5 seconds; isBuilt is cleared at
        // once, so neighbour checks and the minimap ignore it from now on.
        Transition.addToObject(p.gameObject, Transition.Type.EASE, new Vector3(p.transform.localPosition.x, -0.7f, p.transform.localPosition.z), 1.5f);
        p.hideAfter(5.0f);

        if (ClientController.isMyTurn) {
            if (GameMenuController.current.currentPlayerPhase == Phases.PLAN_PHASE_1 || GameMenuController.current.currentPlayerPhase == Phases.PLAN_PHASE_2) {
                showAllPossiblePlatforms();
                return;
            }
        }
        generateMap();
    }

    /// <summary>
    /// Overwrites both flags from the given values. Only the built case changes visibility, and the
    /// minimap is not redrawn here.
    /// </summary>
    public void Rpc_syncPlatform( Vector2 pos, bool useable, bool isBuilt ) {
        MapManager.current.map_layout[pos].useable = useable;
        MapManager.current.map_layout[pos].isBuilt = isBuilt;
        if (isBuilt) {
            MapManager.current.map_layout[pos].show();
        }
    }

    public void showMoveableMonsters() {
        PlayerUnit[] units = FindObjectsOfType<PlayerUnit>();
        foreach( PlayerUnit unit in units ) {
            // Only units owned by this client whose canMoveIn has reached zero or below are
            // marked.
            if (unit.canMoveIn <= 0 && unit.isMine() ) {
                unit.setMoveableVisible(true);
            }
        }
    }

    /// <summary>
    /// Clears the marker on every unit, including units of other players.
    /// </summary>
    public void hideMoveableMonsters() {
        PlayerUnit[] units = FindObjectsOfType<PlayerUnit>();
        foreach (PlayerUnit unit in units) {
            unit.setMoveableVisible(false);
        }
    }
}
