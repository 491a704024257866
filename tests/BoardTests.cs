/*
 * Builds a small board scene by hand and checks the map through its public calls and through what
 * it leaves behind: which platforms are shown solid, shown as wires or hidden, the minimap
 * texture's size and pixel colours, platforms rising and sinking over frames, summon plates,
 * moveable markers, and the packets sent on clicks and attacks. Board fills every field under an
 * inactive root and turns that root on last, so the components' enable-time code finds all of them
 * set. Unit, DrawMap, Shown and Wired are shared helpers; DrawMap advances frames until the map
 * swaps in a new minimap texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A board of 4x3 platforms, (3,2) left out, as the board scene holds it:
/// <code>
/// y=2  .   .   B1
/// y=1  a0  .   a1  a2
/// y=0  B0  .   .   B2
/// </code>
/// B is a player's built base, a the platform beside it; player 2's area is not played.
/// </summary>
public class BoardTests : SceneTest
{
    MapManager map;
    AngleCircle circle;

    Platform P(int x, int y) => map.map_layout[new Vector2(x, y)];

    /// <summary>
    /// The me argument becomes ClientController.myPlayerNum, the player whose view the board is
    /// built for; it is set only just before the root is activated.
    /// </summary>
    void Board(int me = 0)
    {
        Cards();
        Network();
        GameObject root = Child("Board");
        // Stays inactive while children and fields are set; the last line of Board turns it on.
        root.SetActive(false);
        map = Add<MapManager>("Map", root.transform);
        // One colour per player number; the minimap test reads player 0's red and player 1's blue
        // back out of the pixels.
        map.team_colors = new[] { Color.red, new Color(0, 0, 1), new Color(0, 1, 0) };
        map.mini_map_image = Add<Image>("MiniMap", root.transform);
        map.summoningPlatform = Host.Prefab("Plate");
        map.summoningPlatform.AddComponent<SummonParticle>();
        var at = new Dictionary<(int, int), Platform>();
        for (int x = 0; x < 4; x++)
            for (int y = 0; y < 3; y++)
            {
                if (x == 3 && y == 2) continue;
                Platform platform = at[(x, y)] = Add<Platform>($"{x},{y}", map.transform);
                platform.position = new Vector2(x, y);
                platform.solid = Child("Solid", platform.transform);
                platform.wired = Child("Wired", platform.transform);
            }
        // Index i of both arrays belongs to player i: the base platform, and the additional
        // platform beside it, as in the diagram.
        var bases = new[] { (0, 0), (2, 2), (3, 0) };
        var beside = new[] { (0, 1), (2, 1), (3, 1) };
        map.players = new PlayerStart[3];
        for (int i = 0; i < 3; i++)
        {
            PlayerStart start = map.players[i] = Add<PlayerStart>("Player " + i, map.transform);
            start.playerPlatforms = new[] { at[bases[i]] };
            // Each base is marked both as a player base and as built, the B cells of the diagram.
            start.playerPlatforms[0].player_base = start.playerPlatforms[0].isBuilt = true;
            start.additionalPlatforms = new[] { at[beside[i]] };
            start.camMount = Child("Mount", start.transform).transform;
            // The mounts differ only in x (0, 1, 2), so the camera test can tell which one was
            // used: with me set to 1 it expects (1, 10, 0).
            start.camMount.localPosition = new Vector3(i, 10, 0);
        }
        Add<MapController>("MapController", root.transform);
        Add<GameMenuController>("Menu", root.transform).game_panel = Child("GamePanel", root.transform).transform;
        Add<CameraController>("Camera", root.transform);
        circle = Add<AngleCircle>("AngleCircle", root.transform);
        ClientController.myPlayerNum = me;
        root.SetActive(true);
    }

    /// <summary>
    /// Board y becomes world z, with the unit 0.5 above the cell; every unit gets unit_id 1 and
    /// starts with its marker hidden.
    /// </summary>
    static PlayerUnit Unit(int owner, int x, int y)
    {
        PlayerUnit unit = Add<PlayerUnit>("Unit");
        unit.unit_id = 1;
        unit.owning_player = owner;
        unit.position = new Vector2(x, y);
        unit.transform.position = new Vector3(x, 0.5f, y);
        unit.moveableMarker = Child("Marker", unit.transform);
        unit.moveableMarker.SetActive(false);
        return unit;
    }

    /// <summary>
    /// Waits up to 30 frames for a new minimap texture and fails if none appears, then checks that
    /// the minimap Image shows that same texture; each call therefore needs a redraw to have been
    /// triggered since the previous call.
    /// </summary>
    Texture2D DrawMap()
    {
        Texture2D before = map.mini_map;
        for (int i = 0; i < 30 && map.mini_map == before; i++) Host.Frame();
        Assert.NotSame(before, map.mini_map);
        Assert.Same(map.mini_map, map.mini_map_image.sprite.texture);
        return map.mini_map;
    }

    /// <summary>
    /// Both helpers need the platform itself active; Shown wants the solid child on and the wired
    /// child off, Wired the reverse.
    /// </summary>
    static bool Shown(Platform platform) => platform.gameObject.activeSelf && platform.solid.activeSelf && !platform.wired.activeSelf;
    static bool Wired(Platform platform) => platform.gameObject.activeSelf && platform.wired.activeSelf && !platform.solid.activeSelf;

    [Fact]
    public void LoadingMapShowsPlayedStartsPlacesCameraAndDrawsMinimap()
    {
        Board(me: 1);
        P(1, 1).isBuilt = true;
        P(1, 2).isBuilt = true;
        P(1, 2).captured_by_player = 1;
        Unit(0, 2, 0);

        MapController.current.loadMapForPlayers(2);
        Texture2D mini = DrawMap();
        Assert.True(Shown(P(0, 0)) && Shown(P(2, 2)));
        // Player 2's base (3,0) and its neighbour (3,1) are hidden and unusable because only two
        // players are loaded; the additional platform (0,1) and the built but uncaptured (1,1) are
        // not shown either.
        Assert.False(P(0, 1).gameObject.activeSelf || P(1, 1).gameObject.activeSelf || P(3, 0).gameObject.activeSelf);
        Assert.False(P(3, 0).useable || P(3, 1).useable);
        Assert.Equal(new Vector3(1, 10, 0), Object.FindObjectOfType<CameraController>().transform.position);

        // The texture is 3x3, not 4x3, because with two players loaded the test expects columns 0
        // to 2 only, one pixel per cell.
        Assert.Equal((3, 3), (mini.width, mini.height));
        Assert.Equal(FilterMode.Point, mini.filterMode);
        // Worked colours: player 0's unit cell (2,0) is pure red; player 0's base (0,0) is halfway
        // between red and gray, (0.75, 0.25, 0.25); (1,2), captured by player 1, is halfway
        // between blue and gray, (0.25, 0.25, 0.75); built (1,1) is gray; unbuilt (0,1) is black.
        Assert.Equal(Color.red, mini.GetPixel(2, 0));
        Assert.Equal(new Color(0.75f, 0.25f, 0.25f), mini.GetPixel(0, 0));
        Assert.Equal(new Color(0.25f, 0.25f, 0.75f), mini.GetPixel(1, 2));
        Assert.Equal(Color.gray, mini.GetPixel(1, 1));
        Assert.Equal(new Color(0, 0, 0), mini.GetPixel(0, 1));
    }

    [Fact]
    public void ReachablePlatformsAreShownWiredAndHidden()
    {
        Board();
        MapController.current.loadMapForPlayers(2);
        DrawMap();

        // The expected wired cells are exactly the side neighbours of the two played bases (0,0)
        // and (2,2); the diagonal (1,1) and (0,2), two cells away, stay hidden.
        MapController.current.showAllPossiblePlatforms();
        // DrawMap passes here only if showing the possible platforms also triggered a new minimap.
        DrawMap();
        Assert.True(Wired(P(0, 1)) && Wired(P(1, 0)) && Wired(P(2, 1)) && Wired(P(1, 2)));
        Assert.False(P(1, 1).gameObject.activeSelf || P(0, 2).gameObject.activeSelf || P(3, 1).gameObject.activeSelf);
        // (2,0) lies beside player 2's base, which is not played.
        Assert.False(P(2, 0).gameObject.activeSelf);
        Assert.True(Shown(P(0, 0)));

        MapController.current.hideAllPossiblePlatforms();
        Assert.False(P(0, 1).gameObject.activeSelf || P(1, 2).gameObject.activeSelf);
        Assert.True(Shown(P(0, 0)));
    }

    [Fact]
    public void BuildRisesDestroySinksAndHidesLaterSyncShows()
    {
        Board();
        MapController.current.loadMapForPlayers(2);
        // The circle is hidden first, so the later asserts prove that buildPlatform turned it on
        // and moved it to the selected unit at (0, 0.5, 0).
        circle.gameObject.SetActive(false);
        GameMenuController.current.selectedUnit = Unit(0, 0, 0);

        MapController.current.buildPlatform(new Vector2(1, 0));
        Platform built = P(1, 0);
        Assert.True(Shown(built));
        // A new platform starts 0.7 below its resting height and rises: after 2 frames it is
        // strictly between, and after 80 more it rests at 0 with its Transition component gone.
        Assert.Equal(-0.7f, built.transform.localPosition.y);
        Assert.True(circle.gameObject.activeSelf);
        Assert.Equal(new Vector3(0, 0.5f, 0), circle.transform.position);
        Frames(2);
        Assert.InRange(built.transform.localPosition.y, -0.699f, -0.001f);
        Frames(80);
        Assert.Equal(0, built.transform.localPosition.y);
        Assert.Null(built.GetComponent<Transition>());
        // Once (1,0) is built, its neighbour (2,0) becomes a possible platform and is shown as
        // wires.
        Assert.True(Wired(P(2, 0)));

        // Destroying clears isBuilt at once, sinks back to -0.7 within 80 frames, and keeps the
        // platform active until the following 180 frames hide it.
        MapController.current.destroyPlatform(new Vector2(1, 0));
        Assert.False(built.isBuilt);
        Frames(80);
        Assert.Equal(-0.7f, built.transform.localPosition.y);
        Assert.True(built.gameObject.activeSelf);
        Frames(180);
        Assert.False(built.gameObject.activeSelf);

        // A synced platform is built and shown with no frames advanced.
        MapController.current.Rpc_syncPlatform(new Vector2(1, 1), true, true);
        Assert.True(P(1, 1).isBuilt && Shown(P(1, 1)));
    }

    [Fact]
    public void BuildAndDestroyOutsideMyPlanPhaseOnlyRedrawMap()
    {
        Board();
        MapController.current.loadMapForPlayers(2);
        DrawMap();
        circle.gameObject.SetActive(false);
        GameMenuController.current.selectedUnit = Unit(0, 0, 0);

        // During player 1's turn, player 0's build only triggers a redraw, which is all DrawMap
        // checks.
        GameMenuController.current.currentPlayerNum = 1;
        MapController.current.buildPlatform(new Vector2(1, 0));
        DrawMap();
        GameMenuController.current.currentPlayerNum = 0;
        // In player 0's turn but the fight phase, the built (0,1) shows as gray on the minimap,
        // yet no neighbours are wired and the circle stays hidden after 10 frames.
        GameMenuController.current.currentPlayerPhase = Phases.FIGHT_PHASE;
        MapController.current.buildPlatform(new Vector2(0, 1));
        Assert.Equal(Color.gray, DrawMap().GetPixel(0, 1));
        Frames(10);
        Assert.False(P(2, 0).gameObject.activeSelf || P(0, 2).gameObject.activeSelf);
        Assert.False(circle.gameObject.activeSelf);

        MapController.current.destroyPlatform(new Vector2(0, 1));
        // Destroying (0,1) returns its pixel to black.
        Assert.Equal(new Color(0, 0, 0), DrawMap().GetPixel(0, 1));
    }

    [Fact]
    public void SummonPlatesOnFreeBaseAndCapturedPlatforms()
    {
        Board();
        MapController.current.loadMapForPlayers(2);
        // (1,1) becomes player 0's captured platform and is shown, so it can take a plate as well
        // as the free base.
        P(1, 1).captured_by_player = 0;
        P(1, 1).show();

        MapController.current.spawnSummonPlates();
        Assert.Equal(new Vector3(0, 0.51f, 0), P(0, 0).GetComponentInChildren<SummonParticle>().transform.localPosition);
        Assert.NotNull(P(1, 1).GetComponentInChildren<SummonParticle>());

        // With a unit now on (1,1), the second call removes that plate and leaves the free base
        // with one plate, not two; removal is checked only after a frame is advanced.
        Unit(0, 1, 1);
        MapController.current.spawnSummonPlates();
        Host.Frame();
        Assert.Single(P(0, 0).GetComponentsInChildren<SummonParticle>());
        Assert.Null(P(1, 1).GetComponentInChildren<SummonParticle>());

        MapController.current.deleteSummonPlates();
        Host.Frame();
        Assert.Empty(Object.FindObjectsOfType<SummonParticle>());
    }

    [Fact]
    public void OnlyMyReadyMonstersAreMarkedMoveable()
    {
        Board();
        PlayerUnit ready = Unit(0, 0, 0), waiting = Unit(0, 1, 0), other = Unit(1, 2, 2);
        // A canMoveIn of 2 keeps this unit unmarked, as owner 1 does for the third unit while
        // myPlayerNum is 0.
        waiting.canMoveIn = 2;

        MapController.current.showMoveableMonsters();
        Assert.True(ready.moveableMarker.activeSelf);
        Assert.False(waiting.moveableMarker.activeSelf || other.moveableMarker.activeSelf);
        MapController.current.hideMoveableMonsters();
        Assert.False(ready.moveableMarker.activeSelf);
    }

    [Fact]
    public void PlatformClickReachesServerOnlyWhileGamePanelIsOpen()
    {
        Board();
        MapController.current.loadMapForPlayers(2);

        // Each click while the game panel is open sends one ClickedOnPlatformPacket with the
        // position as JSON floats; the click on (1,0) with the panel closed sends nothing, so the
        // next packet read belongs to (2,2).
        P(0, 0).OnPointerClick(null);
        Assert.Equal("ClickedOnPlatformPacket {\"position\":{\"x\":0.0,\"y\":0.0}}", NextPacket());
        GameMenuController.current.game_panel.gameObject.SetActive(false);
        P(1, 0).OnPointerClick(null);
        GameMenuController.current.game_panel.gameObject.SetActive(true);
        P(2, 2).OnPointerClick(null);
        Assert.Equal("ClickedOnPlatformPacket {\"position\":{\"x\":2.0,\"y\":2.0}}", NextPacket());
    }

    /// <summary>
    /// The attack button's click is wired to doFight, so invoking onClick runs the same path as a
    /// player's click.
    /// </summary>
    static FightInfo Fight() => Load<FightInfo>("Fight", f =>
    {
        f.attacker_image = Add<Image>("AttackerImage", f.transform);
        f.attacker_attack = Add<Text>("Attack", f.transform);
        f.attacked_image = Add<Image>("AttackedImage", f.transform);
        f.attacked_defense = Add<Text>("Defense", f.transform);
        f.attack_button = Add<Button>("AttackButton", f.transform);
        f.attack_button.onClick.AddListener(f.doFight);
    });

    [Fact]
    public void FightInfoShowsValuesAndAttackSendsPacket()
    {
        Board();
        FightInfo fight = Fight();
        Host.Frame();
        // After one frame the panel starts hidden, judged by its attack text.
        Assert.False(fight.attacker_attack.gameObject.activeSelf);
        Sprite defender = Picture(8);

        fight.setValues(5, monster, 3, defender);
        fight.show();
        Assert.Equal(("5", "3"), (fight.attacker_attack.text, fight.attacked_defense.text));
        Assert.Same(monster, fight.attacker_image.sprite);
        Assert.Same(defender, fight.attacked_image.sprite);
        Assert.True(fight.attacked_image.gameObject.activeSelf);
        // show alone leaves the attack button hidden; prepareFight with one of my units at the
        // attacker position is what turns it on.
        Assert.False(fight.attack_button.gameObject.activeSelf);

        PlayerUnit attacker = Unit(0, 0, 0);
        fight.prepareFight(new Vector2(0, 0), new Vector2(1, 0));
        Assert.True(fight.attack_button.gameObject.activeSelf);
        fight.attack_button.onClick.Invoke();
        // An attack records the target in the attacker's already_attacked, sends both positions in
        // an AttackUnitPacket, and hides the circle, the texts and the button.
        Assert.Equal(new[] { new Vector2(1, 0) }, attacker.already_attacked);
        Assert.Equal("AttackUnitPacket {\"attacker\":{\"x\":0.0,\"y\":0.0},\"attacked\":{\"x\":1.0,\"y\":0.0}}", NextPacket());
        Assert.False(circle.gameObject.activeSelf);
        Assert.False(fight.attacker_attack.gameObject.activeSelf || fight.attack_button.gameObject.activeSelf);
    }

    [Fact]
    public void SecondFightInfoGoesAndAttackWithoutUnitIsStillSent()
    {
        Board();
        FightInfo first = Fight(), second = Fight();
        Host.Frame();
        // Compared with == instead of Assert.Null, so that the engine-style equality counts the
        // second, destroyed FightInfo as null while the first stays current.
        Assert.True(second == null);
        Assert.Same(first, FightInfo.current);

        // No unit stands at (2,0), yet doFight still sends the packet with that attacker position.
        first.prepareFight(new Vector2(2, 0), new Vector2(2, 1));
        first.doFight();
        Assert.StartsWith("AttackUnitPacket {\"attacker\":{\"x\":2.0", NextPacket());
    }
}
