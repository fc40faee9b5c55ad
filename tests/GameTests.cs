/*
 * Plays the scene that DemoScene builds through the same text commands the start accepts, then
 * checks cameras, lights, cards, tiles and editor tools. xUnit creates a new GameTests instance
 * for each fact, so the constructor rebuilds the scene before every test. The assembly attribute
 * turns off parallel runs because the tests read and write static state such as Camera.main,
 * GameManager's flags and Undo.createdObjects. Helpers turn world points into screen-space pointer
 * commands, so a drag is a move to the card, a press, a move to the target and a release.
 */
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEditor;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the scene that the start builds, with the start's commands: pointer, frames,
/// messages and the editor's buttons.
/// </summary>
public class GameTests
{
    public GameTests()
    {
        // Runs before every fact, so each test starts from the freshly built menu view that the
        // first test checks.
        DemoScene.Build();
    }

    private static void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            // Commands run one after another, each finishing before the next starts. Their report
            // goes to TextWriter.Null because the tests check scene state, not printed output.
            Program.Run(command, TextWriter.Null);
        }
    }

    private static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Scans every scene object and keeps only those that carry a T. Because it uses GetComponent,
    /// it yields at most one T per object.
    /// </summary>
    private static T[] All<T>() => EngineHost.SceneObjects.Select(o => o.GetComponent<T>()).Where(c => c != null).ToArray();

    private static string MoveTo(Vector3 world)
    {
        // Projects through the main camera as it stands now, so an earlier pan or zoom in a test
        // changes the screen point of the same cell.
        Vector3 screen = Camera.main.WorldToScreenPoint(world);
        // Invariant formatting keeps a dot as the decimal mark on any machine culture, giving for
        // example "move 800.5 450" rather than a comma form.
        return FormattableString.Invariant($"move {screen.x} {screen.y}");
    }

    /// <summary>
    /// Cells are 1.1 world units apart; for example, Cell(-2, 2) is (-2.2, 2.2, 0), as the grid
    /// button test checks.
    /// </summary>
    private static Vector3 Cell(int x, int y) => new Vector3(x * 1.1f, y * 1.1f, 0);

    /// <summary>
    /// Matches the grid position exactly and returns null when no empty tile is at that cell, as
    /// after a card is dropped there. It throws if two empty tiles share the cell.
    /// </summary>
    private static EmptyTile EmptyTileAt(int x, int y) => All<EmptyTile>().SingleOrDefault(t => t.GetGridPosition() == new Vector2(x, y));

    /// <summary>Play, the lights, the coin flip and the deal.</summary>
    private static void StartGame() => Do("send GameManager GUI_ClickPlay", "wait 1.1", "wait 2.1", "wait 1");

    /// <summary>
    /// The holster's cards in child order; the deal test checks that card i sits at docked slot i.
    /// </summary>
    private static Creature[] Hand(string side) => Find<TileHolster>(side + "TileHolster").GetComponentsInChildren<Creature>();

    private static void Drag(Component card, Vector3 to) => Do(MoveTo(card.transform.position), "down", MoveTo(to), "up");

    /// <summary>
    /// The hand is read again on each call and a placed card no longer counts, so slot 0 names a
    /// new card each time, which the chain and tie tests rely on. All four edges get the same
    /// power, which makes the outcome against any neighbour known in advance.
    /// </summary>
    private static Creature Play(string side, int slot, int x, int y, int power, Land.LandType landType = Land.LandType.Lake)
    {
        Creature card = Hand(side)[slot];
        card.SetInitialPowerValues(power, power, power, power);
        card.SetLandType(landType);
        Drag(card, Cell(x, y));
        return card;
    }

    /// <summary>
    /// Allows ±0.01 for float results of panning, zooming and cell spacing.
    /// </summary>
    private static void AssertNear(float expected, float actual) => Assert.InRange(actual, expected - 0.01f, expected + 0.01f);

    /// <summary>
    /// Compares only x and y; depth is ignored.
    /// </summary>
    private static void AssertAt(Vector3 expected, Vector3 actual)
    {
        AssertNear(expected.x, actual.x);
        AssertNear(expected.y, actual.y);
    }

    [Fact]
    public void NewGameShowsTheDarkMenuThenPlayLightsTheBoardAndStartsTheFlip()
    {
        // After 0.6 s the scene is in the menu view: the camera is raised to y 8 at size 3 and the
        // global light is off.
        Do("wait 0.6");
        Assert.Equal(new Vector3(0, 8, -10), Camera.main.transform.position);
        Assert.Equal(3, Camera.main.orthographicSize);
        Assert.Equal(0, Find<Light2D>("GlobalLight").intensity);
        Assert.Equal(Vector2.zero, Find<RectTransform>("MainMenu").anchoredPosition);

        // 1.1 s after Play, the menu has slid up by 900, the camera is back over the board at size
        // 5 and the four lights are at their set intensities.
        Do("send GameManager GUI_ClickPlay", "wait 1.1");
        Assert.Equal(new Vector2(0, 900), Find<RectTransform>("MainMenu").anchoredPosition);
        Assert.Equal(new Vector3(0, 0, -10), Camera.main.transform.position);
        Assert.Equal(5, Camera.main.orthographicSize);
        Assert.Equal(new[] { 1, 0.8f, 0.6f, 0.6f }, new[] { "GlobalLight", "OverheadLight", "WhiteUILight", "BlackUILight" }.Select(n => Find<Light2D>(n).intensity));
        Assert.True(GameManager.GetIsWaitingForFlip());
    }

    [Fact]
    public void CoinFlipOpensOnASideThenEndsTheIntro()
    {
        // 0.5 s after the lights come up, the intro is still running and the flip box is at the
        // origin.
        Do("send GameManager GUI_ClickPlay", "wait 1.1", "wait 0.5");
        Assert.Equal(Vector3.zero, Find<Transform>("FlipBox").position);
        Assert.True(GameManager.IsPlayingIntro());

        Do("wait 1.6");
        Assert.Equal(new Vector3(0, 7, 0), Find<Transform>("FlipBox").position);
        // Assert.Single requires exactly one trigger to match either name, so the box opens on one
        // side only.
        Assert.Single(Find<Animator>("FlipBox").triggersSet, t => t == "OpenWhite" || t == "OpenBlack");
        Assert.False(GameManager.IsPlayingIntro());
        Assert.False(GameManager.GetIsWaitingForFlip());
        Assert.False(GameManager.IsNavigatingMenus());
    }

    [Fact]
    public void EachSideIsDealtOneCardPerSlotByRarityWithItsLandIcon()
    {
        StartGame();
        foreach (string side in new[] { "White", "Black" })
        {
            Creature[] hand = Hand(side);
            TileHolster holster = Find<TileHolster>(side + "TileHolster");
            Assert.Equal(5, hand.Length);
            for (int i = 0; i < hand.Length; i++)
            {
                Assert.Equal(holster.dockedCardPositions[i].localPosition, hand[i].transform.localPosition);
                // Rarity follows the slot. Slot 0 is 12 in total with each edge from 1 to 5. Slots
                // 1 and 2 are 18 with edges from 3 to 6. Slots 3 and 4 are 24 with edges from 4 to
                // 8. For example, i = 2 fails i == 0, passes i < 3 and takes (18, 3, 6).
                var (total, min, max) = i == 0 ? (12, 1, 5) : i < 3 ? (18, 3, 6) : (24, 4, 8);
                int[] powers = Enum.GetValues<Creature.CreatureEdge>().Select(e => hand[i].GetCreaturePowerAtEdge(e)).ToArray();
                Assert.Equal(total, powers.Sum());
                Assert.All(powers, p => Assert.InRange(p, min, max));
                // Icons are matched by renderer name, so the flip transform must hold exactly two,
                // the white one first, such as "ForestIconWhite" then "ForestIconBlack".
                string[] shownIcons = hand[i].flipTransform.GetComponentsInChildren<SpriteRenderer>().Select(s => s.name).ToArray();
                Assert.Equal(new[] { hand[i].landType + "IconWhite", hand[i].landType + "IconBlack" }, shownIcons);
            }
        }
    }

    [Fact]
    public void ACardDroppedOnAnAvailableTileTakesItsCellAndRevealsAroundIt()
    {
        StartGame();
        Creature card = Hand("White")[0];
        // The release is held back to check the mid-drag state: the card is grabbed, the tile
        // under the pointer is hovering and (2, 0) is not yet available.
        Do(MoveTo(card.transform.position), "down", MoveTo(Cell(1, 0)));
        Assert.True(GrabManager.IsGrabbing(card));
        Assert.True(EmptyTileAt(1, 0).spriteRendererAnimator.GetBool("IsHovering"));
        Assert.False(EmptyTileAt(2, 0).GetIsAvailable());

        Do("up");
        Assert.Equal(new Vector2(1, 0), card.GetGridPosition());
        AssertAt(Cell(1, 0), card.transform.position);
        Assert.Null(EmptyTileAt(1, 0));
        // After the drop, the empty tiles east, north and south of (1, 0) become available.
        Assert.All(new[] { EmptyTileAt(2, 0), EmptyTileAt(1, 1), EmptyTileAt(1, -1) }, t => Assert.True(t.GetIsAvailable()));
        Assert.True(Grid.TryGetAdjacentTiles(card, out Grid.AdjacentTiles adjacent));
        Assert.Equal(EmptyTileAt(2, 0), adjacent.eastTile);
    }

    [Fact]
    public void ACardDroppedAnywhereElseGoesBackToItsSlot()
    {
        StartGame();
        Creature placed = Play("White", 0, 0, 0, 1);
        Creature card = Hand("Black")[1];
        Vector3 slot = card.transform.localPosition;
        // Four drops that are all refused: a point off the board, a cell not next to any card, the
        // cell the first card already holds, and (-1, 0).
        foreach (Vector3 target in new[] { new Vector3(3.5f, 3.5f, 0), Cell(2, 2), Cell(0, 0), Cell(-1, 0) })
        {
            Drag(card, target);
            Assert.Equal(slot, card.transform.localPosition);
            // A returned card takes back its hand scale of 0.9 and the UI sorting layer, and it
            // has no grid neighbours.
            Assert.Equal(new Vector3(0.9f, 0.9f, 1), card.transform.localScale);
            Assert.Equal("UI", card.sortingGroup.sortingLayerName);
            Assert.False(Grid.TryGetAdjacentTiles(card, out _));
        }
        Assert.Equal(new Vector2(0, 0), placed.GetGridPosition());
    }

    [Fact]
    public void NoCardIsGrabbedWhileTheFlipIsPendingOrOnceItIsPlaced()
    {
        StartGame();
        Creature card = Hand("White")[0];
        // With the flip flag forced on, the press starts no grab at all.
        GameManager.SetIsWaitingForFlip(true);
        Do(MoveTo(card.transform.position), "down", "up");
        Assert.False(GrabManager.IsGrabbing(card));

        GameManager.SetIsWaitingForFlip(false);
        Drag(card, Cell(0, 0));
        // Dragging from the placed card's cell does not move it, so a placed card stays put.
        Do(MoveTo(Cell(0, 0)), "down", MoveTo(Cell(1, 0)), "up");
        AssertAt(Cell(0, 0), card.transform.position);
    }

    [Fact]
    public void AFlipChainTurnsWeakerNeighboursOneStepAtATime()
    {
        StartGame();
        Creature first = Play("White", 0, 0, 0, 1);
        Creature second = Hand("White")[0];
        // Every edge is 1 except one 9, so the black 9 placed at (2, 0) turns this card but not
        // the first one directly.
        second.SetInitialPowerValues(1, 1, 9, 1);
        second.SetLandType(Land.LandType.Lake);
        Drag(second, Cell(1, 0));
        Play("Black", 4, 2, 0, 9);

        Assert.Contains("FlipWhiteToBlack", second.creatureAnimator.triggersSet);
        Assert.DoesNotContain("FlipWhiteToBlack", first.creatureAnimator.triggersSet);
        // The first card turns only after a further 0.6 s, as the second step of the chain.
        Do("wait 0.6");
        Assert.Contains("FlipWhiteToBlack", first.creatureAnimator.triggersSet);
    }

    [Fact]
    public void ATieDoesNotTurnButAStrongerEdgeDoes()
    {
        StartGame();
        Creature white = Play("White", 0, 1, 0, 5);
        Play("Black", 0, 2, 0, 5);
        // Equal powers of 5 on touching edges leave white unturned.
        Assert.Empty(white.creatureAnimator.triggersSet.Where(t => t.StartsWith("Flip")));

        // A 6 placed north of the white card at (1, 1) beats its 5 and turns it.
        Play("Black", 0, 1, 1, 6);
        Assert.Contains("FlipWhiteToBlack", white.creatureAnimator.triggersSet);
    }

    [Fact]
    public void APlacedCardShowsItsBasePlusTheBuffOfAdjacentLandOfItsType()
    {
        StartGame();
        Creature card = Hand("White")[0];
        card.SetInitialPowerValues(2, 2, 2, 2);
        card.SetLandType(Land.LandType.Forest);
        // A short wait lets the power text refresh; before placement it shows the base value 2.
        Do("wait 0.1");
        Assert.Equal("2", card.topPowerTextWhite.text);

        Drag(card, Cell(0, 0));
        Do("wait 0.1");
        // At (0, 0) the shown 4 is the base 2 plus Forest's buff of 2. Land buffs are Mountain 1,
        // Forest 2 and Lake 3.
        Assert.Equal(new[] { "4", "4", "4", "4" }, new[] { card.topPowerTextWhite, card.bottomPowerTextBlack, card.leftPowerTextWhite, card.rightPowerTextBlack }.Select(t => t.text));
        Assert.Equal(new[] { 1, 2, 3 }, new[] { "Mountain", "Forest", "Lake" }.Select(n => Find<Land>(n).GetBuffAmount()));
    }

    [Fact]
    public void TheCameraPansAndZoomsWithinItsBoundsButNotWhileACardIsCarried()
    {
        // Before the game starts, dragging the view does not pan the camera.
        Do("move 800 450", "down", "move 500 450", "up");
        Assert.Equal(new Vector3(0, 8, -10), Camera.main.transform.position);

        StartGame();
        // One scroll step zooms from 5 to 4.5, so a step is 0.5; ten steps stop at the lower bound
        // of 3.
        Do("scroll 1", "wait 1");
        AssertNear(4.5f, Camera.main.orthographicSize);
        Do("scroll 10", "wait 1");
        AssertNear(3, Camera.main.orthographicSize);
        Do("move 800 450", "down", "move 700 450", "up");
        // 0.67 matches a 100 px drag at size 3 on a 900 px tall screen, where 6 units span 900 px.
        AssertNear(0.67f, Camera.main.transform.position.x);

        Do("move 800 450", "down", "move 100 100", "up");
        // A large drag hits the bounds. X stops at the size-5 view's half-width minus the size-3
        // one, (5 − 3) × aspect, and y stops at 5 − 3 = 2.
        AssertNear(5 * Camera.main.aspect - 3 * Camera.main.aspect, Camera.main.transform.position.x);
        AssertNear(2, Camera.main.transform.position.y);

        Vector3 before = Camera.main.transform.position;
        // While a card is carried, the pointer drag does not pan the camera.
        Drag(Hand("White")[0], new Vector3(-3, 0, 0));
        Assert.Equal(before, Camera.main.transform.position);

        Do("scroll -10", "wait 1");
        AssertNear(5, Camera.main.orthographicSize);
        // At size 5 the bounds shrink to zero, so the camera returns to the origin.
        AssertAt(Vector3.zero, Camera.main.transform.position);
    }

    [Fact]
    public void PanelsStayOnTheirScreenEdgeAtTheirOnScreenSize()
    {
        StartGame();
        // Four scroll steps give size 3, and the panel scale of 0.6 is 3 / 5.
        Do("scroll 4", "wait 1", "move 800 450", "down", "move 700 500", "up");
        Transform white = Find<Transform>("WhitePanel");
        Transform black = Find<Transform>("BlackPanel");
        Assert.Equal(0.6f, white.localScale.x, 3);
        // The point 0.6 units left of the white panel sits at screen x 0, and the mirrored point
        // of the black panel sits at Screen.width.
        AssertNear(0, Camera.main.WorldToScreenPoint(white.position - new Vector3(0.6f, 0, 0)).x);
        AssertNear(Screen.width, Camera.main.WorldToScreenPoint(black.position + new Vector3(0.6f, 0, 0)).x);

        white.position = Vector3.zero;
        // After the panel is moved away, the inspector button puts it back on its screen edge.
        Assert.True(EditorHost.PressInspectorButton(white.gameObject, "Dock To Screen Bounds"));
        AssertNear(0, Camera.main.WorldToScreenPoint(white.position - new Vector3(0.6f, 0, 0)).x);
    }

    [Fact]
    public void TheBuffIndicatorGrowsInAndShrinksAway()
    {
        Transform text = Find<Transform>("BuffText");
        Light2D light = Find<Light2D>("BuffLight");
        Do("wait 0.1");
        Assert.Equal(Vector3.zero, text.localScale);
        Assert.Equal(0, light.intensity);

        // 0.4 s is long enough for the grow to finish: the text shows "+2" in white at scale (1,
        // 1, 0) and the light is at 1.
        Do("inspect BuffIndicator Show Indicator", "wait 0.4");
        Assert.Equal("+2", text.GetComponent<TextMeshPro>().text);
        Assert.Equal(Color.white, text.GetComponent<TextMeshPro>().color);
        Assert.Equal(new Vector3(1, 1, 0), text.localScale);
        Assert.Equal(1, light.intensity);

        Do("inspect BuffIndicator Hide Indicator", "wait 0.4");
        Assert.Equal(Vector3.zero, text.localScale);
        Assert.Equal(0, light.intensity);
    }

    [Fact]
    public void TheDockLidStartsClosedAndSlidesOpenAndShut()
    {
        Transform lid = Find<Transform>("WhiteLid");
        Do("wait 0.1");
        // The lid rests at x −2.2 when closed and slides to 0 when the dock is shown.
        Assert.Equal(-2.2f, lid.localPosition.x);
        Do("send WhiteDock ShowDock", "wait 0.4");
        Assert.Equal(0, lid.localPosition.x);
        Do("send WhiteDock HideDock", "wait 0.4");
        Assert.Equal(-2.2f, lid.localPosition.x);
    }

    [Fact]
    public void DelluminatingTakesTheSceneBackToTheDarkMenuView()
    {
        StartGame();
        Do("send GameManager DelluminateScene", "wait 1.1");
        Assert.Equal(new Vector3(0, 8, -10), Camera.main.transform.position);
        Assert.Equal(3, Camera.main.orthographicSize);
        // After delluminating, every light except BuffLight is back at 0, along with the raised,
        // zoomed-in camera.
        Assert.All(All<Light2D>().Where(l => l.name != "BuffLight"), l => Assert.Equal(0, l.intensity));
    }

    [Fact]
    public void GridButtonsClearLayOutAndMoveTiles()
    {
        Grid grid = Find<Grid>("Grid");
        Do("inspect Grid Destroy Existing Tiles");
        Assert.Empty(grid.gridParent.GetComponentsInChildren<Tile>(true));

        // These settings give a single row of five tiles at y 0, with each tile at the cell of its
        // own grid x.
        grid.tileRectangleX = 4;
        grid.tileRectangleY = 1;
        Do("inspect Grid Build Tile Rectangle");
        Tile[] row = grid.gridParent.GetComponentsInChildren<Tile>();
        Assert.Equal(5, row.Length);
        Assert.All(row, t => AssertAt(Cell((int)t.GetGridPosition().x, 0), t.transform.position));

        // Grid (3, −1) is built at world (3.3, −1.1), which follows the 1.1 spacing.
        grid.individualTilePositions = new() { new Grid.GridTuple { x = 3, y = -1 } };
        Do("inspect Grid Build Individual Tile Positions");
        Tile built = grid.gridParent.GetComponentsInChildren<Tile>().Last();
        AssertAt(new Vector3(3.3f, -1.1f, 0), built.transform.position);

        // Placing moves an existing tile and also updates its stored grid position to (−2, 2).
        grid.tileToPlace = built;
        grid.placeTileAt = new Vector2(-2, 2);
        Do("inspect Grid Place Tile At Position");
        AssertAt(new Vector3(-2.2f, 2.2f, 0), built.transform.position);
        Assert.Equal(new Vector2(-2, 2), built.GetGridPosition());
    }

    [Fact]
    public void TheSpriteMenuItemCreatesASelectedSpriteRegisteredForUndo()
    {
        // The menu item creates an object named "Sprite", selects it and records it under the undo
        // step "Create Sprite".
        Do("menu GameObject/Sprite");
        GameObject sprite = GameObject.Find("Sprite");
        Assert.NotNull(sprite.GetComponent<SpriteRenderer>());
        Assert.Equal("Create Sprite", Undo.createdObjects[sprite]);
        Assert.Same(sprite, Selection.activeObject);
    }

    [Fact]
    public void GeneratedPowersSumToTheRarityTotalWithinItsRange()
    {
        CreatureGenerator generator = Find<CreatureGenerator>("GameManager");
        foreach (var (rarity, total, min, max) in new[] { (CreatureGenerator.CreatureRarity.Common, 12, 1, 5), (CreatureGenerator.CreatureRarity.Uncommon, 18, 3, 6), (CreatureGenerator.CreatureRarity.Rare, 24, 4, 8) })
        {
            // 200 samples per rarity check that every result meets both the total and the per-edge
            // range.
            for (int i = 0; i < 200; i++)
            {
                Creature.CreaturePowers powers = generator.GenerateCreaturePowers(rarity);
                Assert.Equal(total, powers.Sum());
                Assert.All(new[] { powers.top, powers.bottom, powers.left, powers.right }, p => Assert.InRange(p, min, max));
            }
        }
    }

    [Fact]
    public void ASideRunsOutOfLandStockThenGetsMountains()
    {
        GameManager gameManager = Find<GameManager>("GameManager");
        TileHolster holster = Find<TileHolster>("WhiteTileHolster");
        for (int i = 0; i < 3; i++)
        {
            // Three hands give fifteen White cards.
            gameManager.CreateHand(holster, Creature.CreatureSide.White);
        }
        Land.LandType[] lands = Hand("White").Select(c => c.landType).ToArray();
        // The first twelve cards hold four of each land type; once that stock is used up, the last
        // three are all Mountain.
        Assert.All(Enum.GetValues<Land.LandType>(), type => Assert.Equal(4, lands.Take(12).Count(l => l == type)));
        Assert.All(lands.Skip(12), l => Assert.Equal(Land.LandType.Mountain, l));
    }

    [Fact]
    public void StateFlagsAreReadOnce()
    {
        GameManager gameManager = Find<GameManager>("GameManager");
        gameManager.GUI_ClickPlay();
        // The flag is cleared when read, so the second call after one click returns false.
        Assert.True(gameManager.CanStartGame());
        Assert.False(gameManager.CanStartGame());
    }
}
