/*
 * Builds the game's scene before the first frame: tuning data assets, the camera, GameManager with
 * its state machine, lights and menu, the flip box, the creature prefab, both hands and the board.
 * The data comes first because the camera, GameManager and both hand panels share one CameraData.
 * The helpers at the end make every object: Child creates a named object at a local position, Add
 * puts one component on it, AddSprite gives it a blank sprite of a set size, and AddTile adds the
 * sprite, click collider and sorting group a Tile uses.
 */
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEditor;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Rendering;
using UnityEngine.UI;

/// <summary>
/// The game's scene as the designer lays it out, built in code: the board is laid with Grid's
/// inspector buttons, then the scene is loaded. Art is blank placeholder sprites.
/// </summary>
public static class DemoScene
{
    public static void Build()
    {
        EngineHost.NewScene();
        Screen.width = 1600;
        Screen.height = 900;

        var cameraData = ScriptableObject.CreateInstance<CameraData>();
        cameraData.minCameraSize = 3;
        cameraData.maxCameraSize = 5;
        var gameData = ScriptableObject.CreateInstance<GameData>();
        gameData.landBuffAmountLevelOne = 1;
        gameData.landBuffAmountLevelTwo = 2;
        gameData.landBuffAmountLevelThree = 3;
        gameData.maxLandLevel = 3;
        gameData.flipWaitTime = 0.5f;
        // The cell itself and its four orthogonal neighbours.
        gameData.onPlaceCreatureRevealTiles = new List<Vector2> { Vector2.zero, new Vector2(1, 0), new Vector2(-1, 0), new Vector2(0, 1), new Vector2(0, -1) };
        var generatorData = ScriptableObject.CreateInstance<CreatureGeneratorData>();
        generatorData.commonCardTotalPower = 12;
        generatorData.minCommonPowerValue = 1;
        generatorData.maxCommonPowerValue = 5;
        generatorData.uncommonCardTotalPower = 18;
        generatorData.minUncommonPowerValue = 3;
        generatorData.maxUncommonPowerValue = 6;
        generatorData.rareCardTotalPower = 24;
        generatorData.minRarePowerValue = 4;
        generatorData.maxRarePowerValue = 8;

        Camera camera = Add<Camera>("MainCamera", null, new Vector3(0, 0, -10));
        // The camera starts at the maximum size, 5. An orthographic size is half the view height,
        // so the view is 10 units high and, at 1600 × 900, about 17.8 wide, from x −8.9 to 8.9,
        // which keeps both hand panels at x ±7.9 in view.
        camera.orthographicSize = cameraData.maxCameraSize;
        CameraController cameraController = camera.gameObject.AddComponent<CameraController>();
        cameraController.cameraData = cameraData;
        cameraController.cameraTransform = camera.transform;
        cameraController.scrollLerpSpeed = 10;
        cameraController.scrollSpeed = 0.5f;

        GameManager gameManager = Add<GameManager>("GameManager");
        gameManager.gameData = gameData;
        gameManager.cameraData = cameraData;
        gameManager.creatureGenerator = gameManager.gameObject.AddComponent<CreatureGenerator>();
        gameManager.creatureGenerator.data = generatorData;
        // The state machine shares this GameManager and drives it from its own Update.
        gameManager.gameObject.AddComponent<GameStateMachine>().gameManager = gameManager;
        Add<GrabManager>("GrabManager");

        gameManager.globalLight = Add<Light2D>("GlobalLight");
        // The overhead light is centred; the UI lights sit at x −8 and 8, over the white hand on
        // the left and the black hand on the right, whose panels are at x ±7.9.
        gameManager.overheadLight = Add<Light2D>("OverheadLight", null, new Vector3(0, 0, -5));
        gameManager.whiteUILight = Add<Light2D>("WhiteUILight", null, new Vector3(-8, 0, -5));
        gameManager.blackUILight = Add<Light2D>("BlackUILight", null, new Vector3(8, 0, -5));
        gameManager.globalLightIntensity = 1;
        gameManager.overheadLightIntensity = 0.8f;
        gameManager.UILightIntensity = 0.6f;
        gameManager.whiteUILightIntensity = 0.6f;
        gameManager.blackUILightIntensity = 0.6f;
        gameManager.playIntro = true;
        gameManager.cameraMenuPosition = new Vector3(0, 8, -10);
        gameManager.cameraGamePosition = new Vector3(0, 0, -10);
        gameManager.introLightTime = 1;
        gameManager.introLightEaseDarken = Ease.InQuad;
        gameManager.introLightEaseLighten = Ease.OutQuad;

        Transform canvas = new GameObject("Canvas").transform;
        // The type argument gives the object a RectTransform from the start, so GetComponent finds
        // one and the menu can be placed by anchored position.
        var mainMenu = new GameObject("MainMenu", typeof(RectTransform)).GetComponent<RectTransform>();
        mainMenu.SetParent(canvas);
        Add<Button>("PlayButton", mainMenu);
        gameManager.canvasRoot = mainMenu;
        // 900 equals the screen height set in Build, so the menu starts one full screen up from
        // its anchored origin.
        gameManager.canvasHiddenPosition = new Vector2(0, 900);
        mainMenu.anchoredPosition = gameManager.canvasHiddenPosition;
        gameManager.canvasRevealTime = 0.5f;
        gameManager.canvasRevealEase = Ease.OutQuad;
        gameManager.canvasHideEase = Ease.InQuad;

        FlipBox flipBox = Add<FlipBox>("FlipBox", null, new Vector3(0, 7, 0));
        // Its starting place, (0, 7, 0) above the board, is kept as the hidden position.
        flipBox.hiddenPosition = flipBox.transform.position;
        flipBox.tweenTime = 0.5f;
        flipBox.tweenIn = Ease.OutQuad;
        flipBox.tweenOut = Ease.InQuad;
        flipBox.flipBoxAnimator = flipBox.gameObject.AddComponent<Animator>();
        // Both opening clips, white and black, carry the same PlayedCloseAnimation event, so
        // either side of the flip reports back alike.
        flipBox.flipBoxAnimator.AddClipEvent("OpenWhite", 1, "PlayedCloseAnimation");
        flipBox.flipBoxAnimator.AddClipEvent("OpenBlack", 1, "PlayedCloseAnimation");
        AddSprite(flipBox.gameObject, new Vector3(1.5f, 1.5f, 0));
        gameManager.flipBox = flipBox;

        gameManager.creaturePrefab = BuildCreaturePrefab();
        // White docks to the left edge and black to the right; each call also hands that side's
        // TileHolster back to GameManager through the out parameter.
        gameManager.whiteDock = BuildHand("White", DockToScreenBounds.DockAnchor.Left, cameraData, out gameManager.whiteTileHolster);
        gameManager.blackDock = BuildHand("Black", DockToScreenBounds.DockAnchor.Right, cameraData, out gameManager.blackTileHolster);

        BuffIndicator buffIndicator = Add<BuffIndicator>("BuffIndicator", null, new Vector3(0, -4, -1));
        buffIndicator.textMeshPro = Add<TextMeshPro>("BuffText", buffIndicator.transform);
        buffIndicator.hoverLight = Add<Light2D>("BuffLight", buffIndicator.transform);
        buffIndicator.showHideTweenDuration = 0.3f;
        buffIndicator.targetLightIntensity = 1;
        buffIndicator.showEase = Ease.OutQuad;
        buffIndicator.hideEase = Ease.InQuad;
        buffIndicator.debugShowAmount = 2;

        BuildBoard();
        EngineHost.LoadScene();
    }

    /// <summary>
    /// Empty tiles on a 5 × 5 board round the centre, with a Land of each type in a cell beside the
    /// centre, placed as the designer does with Grid's inspector buttons.
    /// </summary>
    private static void BuildBoard()
    {
        Grid grid = Add<Grid>("Grid");
        grid.gridParent = new GameObject("Tiles").transform;
        grid.gridParent.SetParent(grid.transform);
        grid.gridData = ScriptableObject.CreateInstance<GridData>();
        grid.gridData.tileSizePixels = 100;
        grid.gridData.gridPaddingPixels = 10;
        grid.gridData.tilePrefab = BuildEmptyTilePrefab();
        grid.tileRectangleX = 5;
        grid.tileRectangleY = 5;

        // Three of the centre's four neighbours get a Land, one per land type and one per level
        // that Land.GetBuffAmount handles (1 to 3); the east cell (1, 0) stays empty.
        var lands = new (Land.LandType type, int level, Vector2 cell)[]
        {
            (Land.LandType.Mountain, 1, new Vector2(-1, 0)),
            (Land.LandType.Forest, 2, new Vector2(0, 1)),
            (Land.LandType.Lake, 3, new Vector2(0, -1))
        };
        grid.individualTilePositions = new List<Grid.GridTuple>();
        // x and y from −2 to 2 give 25 cells; leaving out the three Land cells leaves 22 positions
        // for empty tiles.
        for (int x = -2; x <= 2; x++)
        {
            for (int y = -2; y <= 2; y++)
            {
                // FindIndex gives −1 when no Land sits at (x, y), so only those cells are listed.
                // The cells are whole numbers, so the Vector2 comparison matches only the same
                // cell.
                if (System.Array.FindIndex(lands, land => land.cell == new Vector2(x, y)) < 0)
                {
                    grid.individualTilePositions.Add(new Grid.GridTuple { x = x, y = y });
                }
            }
        }
        EditorHost.PressInspectorButton(grid.gameObject, "Build Individual Tile Positions");

        foreach (var (type, level, cell) in lands)
        {
            Land land = AddTile<Land>(type.ToString(), grid.gridParent, "Board");
            land.landType = type;
            land.level = level;
            // Each Land is made under the Grid's tile parent on the Board layer. It is then set as
            // tileToPlace, with its cell in placeTileAt, before the place button is pressed, so
            // each press handles one Land.
            grid.tileToPlace = land;
            grid.placeTileAt = cell;
            EditorHost.PressInspectorButton(grid.gameObject, "Place Tile At Position");
        }
    }

    private static GameObject BuildEmptyTilePrefab()
    {
        // This tile is made at the root and turned into the prefab that the empty cells are laid
        // from; AddTile has given it a sprite renderer, which the next line picks up.
        EmptyTile emptyTile = AddTile<EmptyTile>("EmptyTile", null, "Board");
        emptyTile.spriteRenderer = emptyTile.GetComponent<SpriteRenderer>();
        emptyTile.spriteRendererAnimator = emptyTile.gameObject.AddComponent<Animator>();
        emptyTile.clickCollider.enabled = false;
        EngineHost.MakePrefab(emptyTile.gameObject);
        return emptyTile.gameObject;
    }

    private static Creature BuildCreaturePrefab()
    {
        // Cards sit on the UI layer and name Grabbed as the layer to use while held; the docked
        // scale of 0.9 is also the prefab's starting scale.
        Creature creature = AddTile<Creature>("Creature", null, "UI");
        creature.canBeGrabbed = true;
        creature.grabbingSortingLayerName = "Grabbed";
        creature.UISortingLayerName = "UI";
        creature.dockedScale = new Vector3(0.9f, 0.9f, 1);
        creature.transform.localScale = creature.dockedScale;
        // A black card is turned half round from a white one.
        creature.whiteRotation = 0;
        creature.blackRotation = 180;
        // The Animator sits on a child named Flip, which is also flipTransform and the parent of
        // every icon and power text, so whatever turns that child turns both card faces.
        creature.creatureAnimator = Add<Animator>("Flip", creature.transform);
        creature.flipTransform = creature.creatureAnimator.transform;
        Transform face = creature.flipTransform;
        // Six icons, one per land type on each side; Icon makes each one inactive.
        creature.mountainIconWhiteSide = Icon("MountainIconWhite", face);
        creature.forestIconWhiteSide = Icon("ForestIconWhite", face);
        creature.lakeIconWhiteSide = Icon("LakeIconWhite", face);
        creature.mountainIconBlackSide = Icon("MountainIconBlack", face);
        creature.forestIconBlackSide = Icon("ForestIconBlack", face);
        creature.lakeIconBlackSide = Icon("LakeIconBlack", face);
        // Power texts sit 0.35 units from the centre toward each edge of the 1 × 1 card sprite,
        // whose edges are at 0.5; white and black texts share the same four spots.
        creature.topPowerTextWhite = Add<TextMeshPro>("TopPowerWhite", face, new Vector3(0, 0.35f, 0));
        creature.bottomPowerTextWhite = Add<TextMeshPro>("BottomPowerWhite", face, new Vector3(0, -0.35f, 0));
        creature.leftPowerTextWhite = Add<TextMeshPro>("LeftPowerWhite", face, new Vector3(-0.35f, 0, 0));
        creature.rightPowerTextWhite = Add<TextMeshPro>("RightPowerWhite", face, new Vector3(0.35f, 0, 0));
        creature.topPowerTextBlack = Add<TextMeshPro>("TopPowerBlack", face, new Vector3(0, 0.35f, 0));
        creature.bottomPowerTextBlack = Add<TextMeshPro>("BottomPowerBlack", face, new Vector3(0, -0.35f, 0));
        creature.leftPowerTextBlack = Add<TextMeshPro>("LeftPowerBlack", face, new Vector3(-0.35f, 0, 0));
        creature.rightPowerTextBlack = Add<TextMeshPro>("RightPowerBlack", face, new Vector3(0.35f, 0, 0));
        EngineHost.MakePrefab(creature.gameObject);
        return creature;
    }

    /// <summary>
    /// A panel docked to a screen edge holding a Dock with its lid and a TileHolster of five slots:
    /// docked slots in a column, hidden slots off-screen on x at the same heights.
    /// </summary>
    private static Dock BuildHand(string side, DockToScreenBounds.DockAnchor anchor, CameraData cameraData, out TileHolster tileHolster)
    {
        // −1 for the left edge and 1 for the right, so every x offset below mirrors between the
        // two hands.
        float outward = anchor == DockToScreenBounds.DockAnchor.Left ? -1 : 1;
        // At x ±7.9 and z −1, the panel sits just inside the x ±8.9 view and in front of the
        // board.
        DockToScreenBounds panel = Add<DockToScreenBounds>(side + "Panel", null, new Vector3(7.9f * outward, 0, -1));
        panel.cameraData = cameraData;
        panel.dockAnchor = anchor;
        panel.dockingTransform = panel.transform;
        panel.dockingSprite = AddSprite(Child(side + "PanelSprite", panel.transform, Vector3.zero).gameObject, new Vector3(2, 10, 0));

        Dock dock = Add<Dock>(side + "Dock", panel.transform);
        dock.lidTransform = Child(side + "Lid", dock.transform, Vector3.zero);
        AddSprite(dock.lidTransform.gameObject, new Vector3(2, 10, 0));
        dock.lidShownPosition = Child(side + "LidShown", dock.transform, Vector3.zero);
        // The lid's hidden spot is 2.2 units outward: local x −2.2 for white and 2.2 for black.
        dock.lidHiddenPosition = Child(side + "LidHidden", dock.transform, new Vector3(2.2f * outward, 0, 0));
        dock.lidShowHideTime = 0.3f;
        dock.lidShowEase = Ease.OutQuad;
        dock.lidHideEase = Ease.InQuad;

        tileHolster = Add<TileHolster>(side + "TileHolster", panel.transform);
        tileHolster.tileParent = tileHolster.transform;
        tileHolster.dockedCardPositions = new List<Transform>();
        tileHolster.hiddenCardPositions = new List<Transform>();
        // Slot i is at y 3.6 − 1.8 i, giving 3.6, 1.8, 0, −1.8 and −3.6, inside the panel's
        // 10-unit height; each hidden slot shares its docked slot's height, 3 units further out.
        for (int i = 0; i < 5; i++)
        {
            tileHolster.dockedCardPositions.Add(Child(side + "Slot" + i, tileHolster.transform, new Vector3(0, 3.6f - 1.8f * i, 0)));
            tileHolster.hiddenCardPositions.Add(Child(side + "HiddenSlot" + i, tileHolster.transform, new Vector3(3 * outward, 3.6f - 1.8f * i, 0)));
        }
        tileHolster.showHideTime = 0.5f;
        tileHolster.showTilesEase = Ease.OutQuad;
        tileHolster.startDelay = 0.1f;
        return dock;
    }

    private static T AddTile<T>(string name, Transform parent, string sortingLayerName) where T : Tile
    {
        T tile = Add<T>(name, parent);
        AddSprite(tile.gameObject, new Vector3(1, 1, 0));
        tile.clickCollider = tile.gameObject.AddComponent<BoxCollider2D>();
        tile.sortingGroup = tile.gameObject.AddComponent<SortingGroup>();
        tile.sortingGroup.sortingLayerName = sortingLayerName;
        return tile;
    }

    private static GameObject Icon(string name, Transform parent)
    {
        GameObject icon = Child(name, parent, new Vector3(0, 0, 0)).gameObject;
        AddSprite(icon, new Vector3(0.3f, 0.3f, 0));
        icon.SetActive(false);
        return icon;
    }

    private static SpriteRenderer AddSprite(GameObject gameObject, Vector3 size)
    {
        SpriteRenderer spriteRenderer = gameObject.AddComponent<SpriteRenderer>();
        spriteRenderer.sprite = new Sprite(size);
        return spriteRenderer;
    }

    private static Transform Child(string name, Transform parent, Vector3 localPosition)
    {
        Transform child = new GameObject(name).transform;
        // Passing false keeps the new object's local values as set; a null parent leaves it at the
        // root, where its local position is its world position.
        child.SetParent(parent, false);
        child.localPosition = localPosition;
        return child;
    }

    private static T Add<T>(string name, Transform parent = null, Vector3 localPosition = default) where T : Component =>
        Child(name, parent, localPosition).gameObject.AddComponent<T>();
}
