/*
 * Runs the top-level game flow as a scene singleton. It drives the intro camera and lighting
 * transitions, builds each side's starting hand, and records the coin-flip result that fixes
 * player one and player two. Other scripts reach it through static methods; with no instance,
 * these log an error and return a default. Signals for the state machine are one-shot flags:
 * something raises a flag, and its polling method returns true once and clears it. Light
 * intensities are tweened into private fields and copied onto the lights each frame while a
 * transition runs.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Experimental.Rendering.Universal;

public class GameManager : MonoBehaviour
{
    #region Inspector
    public GameData gameData;
    public CameraData cameraData;

    public Creature creaturePrefab;

    public Dock whiteDock;
    public Dock blackDock;

    public CreatureGenerator creatureGenerator;

    public TileHolster whiteTileHolster;
    public TileHolster blackTileHolster;

    public FlipBox flipBox;

    public RectTransform canvasRoot;
    public Vector2 canvasHiddenPosition;
    public float canvasRevealTime;
    public Ease canvasRevealEase;
    public Ease canvasHideEase;

    [Header("Intro Lighting")]
    public bool playIntro;
    public float globalLightIntensity;
    public Light2D globalLight;
    public float overheadLightIntensity;
    public Light2D overheadLight;
    public float UILightIntensity;
    public Light2D whiteUILight;
    public float whiteUILightIntensity;
    public Light2D blackUILight;
    public float blackUILightIntensity;

    public Vector3 cameraMenuPosition;
    public Vector3 cameraGamePosition;

    public float introLightTime;
    public Ease introLightEaseDarken;
    public Ease introLightEaseLighten;
    #endregion

    #region Private

    private Creature.CreatureSide playerOne;
    private Creature.CreatureSide playerTwo;

    /// <summary>
    /// Set by the first GameManager to wake. Every static method reads through this field and
    /// treats null as meaning no manager is present.
    /// </summary>
    private static GameManager instance;

    /// <summary>
    /// True from FlipBox.Flip until the box has hidden again. While it is set,
    /// CanGrabCreatureOrLandTile returns false.
    /// </summary>
    private bool isWaitingForFlip;

    private bool isPlayingIntro;

    /// <summary>
    /// DOTween writes these values. ApplyLightIntensityTweens copies them onto the Light2D
    /// components, but only while isTweening is true.
    /// </summary>
    private float globalLightIntensityTween;
    private float overheadLightIntensityTween;
    private float whiteUILightIntensityTween;
    private float blackUILightIntensityTween;
    private bool isTweening;

    private bool isTweeningCamera;

    /// <summary>
    /// Set by PlayIntro and cleared in SetPlayerOne. EmptyTile ignores hover events while this is
    /// true.
    /// </summary>
    private bool isNavigatingMenus;
    #endregion

    // Building Types
    private Dictionary<Creature.CreatureSide, RandomLandTable> randomLandTables = new Dictionary<Creature.CreatureSide, RandomLandTable>()
    {
        { Creature.CreatureSide.Black, new RandomLandTable(4, 4, 4) },
        { Creature.CreatureSide.White, new RandomLandTable(4, 4, 4) }
    };

    // States - Used by FSM
    private bool isReadyForNewGame;
    /// <summary>
    /// Each flag below is raised by game code and consumed by its matching polling method, which
    /// returns true once and then resets the flag.
    /// </summary>
    private bool isCoinFlipDecided;
    private bool canStartRound;
    private bool playerOneTurnFinished;
    private bool playerTwoTurnFinished;
    private bool isHalfTime;
    private bool isHalfTimeFinished;
    private bool isEndOfGame;
    private bool canReturnToMainMenu;

    private bool canStartGame;

    private bool canFlipBox;


    /// <summary>
    /// A second GameManager only logs an error. The first one stays as the instance, and the second
    /// is not destroyed.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } else
        {
            Debug.LogError("Two GameManagers in the scene", gameObject);
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        // Raising the ready flag here makes the first IsReadyForNewGame poll return true.
        isPlayingIntro = true;
        SetIsReadyForNewGame();
    }

    // Update is called once per frame
    void Update()
    {
        // Copying only while a transition runs leaves the intensities free to be set directly at
        // other times, as PlayIntro does.
        if (isTweening)
        {
            ApplyLightIntensityTweens();
        }
    }

    private void ApplyLightIntensityTweens()
    {
        globalLight.intensity = globalLightIntensityTween;
        overheadLight.intensity = overheadLightIntensityTween;
        whiteUILight.intensity = whiteUILightIntensityTween;
        blackUILight.intensity = blackUILightIntensityTween;
    }

    /// <summary>
    /// Puts the scene in its menu state: the camera goes to the menu position at minimum size, all
    /// four lights are turned off, menus are flagged active, and the menu canvas slides in. Does
    /// nothing when playIntro is off.
    /// </summary>
    public void PlayIntro()
    {
        if (playIntro)
        {
            Camera.main.transform.position = cameraMenuPosition;
            Camera.main.orthographicSize = cameraData.minCameraSize;
            globalLight.intensity = 0;
            overheadLight.intensity = 0;
            whiteUILight.intensity = 0;
            blackUILight.intensity = 0;
            isNavigatingMenus = true;
            ShowMainMenu();
        }
    }

    /// <summary>
    /// White's hand is created before Black's. Each call also draws land types from that side's own
    /// table.
    /// </summary>
    public void DrawHands()
    {
        CreateHand(whiteTileHolster, Creature.CreatureSide.White);
        CreateHand(blackTileHolster, Creature.CreatureSide.Black);
    }

    public void ShowMainMenu()
    {
        // Anchoring at zero brings the canvas on screen. HideMainMenu moves it back to
        // canvasHiddenPosition.
        canvasRoot.DOAnchorPos(Vector2.zero, canvasRevealTime).SetEase(canvasRevealEase);
    }

    public void HideMainMenu()
    {
        canvasRoot.DOAnchorPos(canvasHiddenPosition, canvasRevealTime).SetEase(canvasHideEase);
    }

    /// <summary>
    /// Moves the camera to the game view at maximum size and raises all four lights to their
    /// inspector targets over introLightTime. isTweening is set after the tweens are created; since
    /// DOTween advances them on later frames, no value is missed. When the last light tween ends,
    /// canFlipBox is raised, so CanFlipBox returns true once.
    /// </summary>
    public void IlluminateScene()
    {
        isTweeningCamera = true;
        Camera.main.DOOrthoSize(cameraData.maxCameraSize, introLightTime).SetEase(introLightEaseLighten);
        Camera.main.transform.DOMove(cameraGamePosition, introLightTime).SetEase(introLightEaseLighten).OnComplete(()=> isTweeningCamera = false);

        DOTween.To(() => globalLightIntensityTween, x => globalLightIntensityTween = x, globalLightIntensity, introLightTime).SetEase(introLightEaseLighten);
        DOTween.To(() => overheadLightIntensityTween, x => overheadLightIntensityTween = x, overheadLightIntensity, introLightTime).SetEase(introLightEaseLighten);
        DOTween.To(() => whiteUILightIntensityTween, x => whiteUILightIntensityTween = x, whiteUILightIntensity, introLightTime).SetEase(introLightEaseLighten);
        DOTween.To(() => blackUILightIntensityTween, x => blackUILightIntensityTween = x, blackUILightIntensity, introLightTime).SetEase(introLightEaseLighten).OnComplete(() => {
            // The last tween step ends the copying, so its end values are applied here.
            ApplyLightIntensityTweens();
            isTweening = false;
            canFlipBox = true;
        });
        isTweening = true;
    }

    /// <summary>
    /// Reverses IlluminateScene: the camera returns to the menu position at minimum size, and every
    /// light tweens down to zero over introLightTime.
    /// </summary>
    public void DelluminateScene()
    {
        isTweeningCamera = true;
        Camera.main.DOOrthoSize(cameraData.minCameraSize, introLightTime).SetEase(introLightEaseDarken);
        Camera.main.transform.DOMove(cameraMenuPosition, introLightTime).SetEase(introLightEaseDarken).OnComplete(() => isTweeningCamera = true);

        DOTween.To(() => globalLightIntensityTween, x => globalLightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken);
        DOTween.To(() => overheadLightIntensityTween, x => overheadLightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken);
        DOTween.To(() => whiteUILightIntensityTween, x => whiteUILightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken);
        DOTween.To(() => blackUILightIntensityTween, x => blackUILightIntensityTween = x, 0, introLightTime).SetEase(introLightEaseDarken).OnComplete(() => {
            ApplyLightIntensityTweens();
            isTweening = false;
        });
        isTweening = true;
    }

    /// <summary>
    /// Starts FlipBox's sequence, which ends by calling SetPlayerOne with the random result.
    /// </summary>
    public void FlipCoin()
    {
        flipBox.Flip();
    }

    /// <summary>
    /// Raises the flag that CanStartGame reports once.
    /// </summary>
    public void GUI_ClickPlay()
    {
        canStartGame = true;
    }


    public void PlayerOneTurn()
    {

    }

    public void PlayerTwoTurn()
    {

    }

    /// <summary>
    /// Creates one creature per docked slot, choosing rarity by slot index: slot 0 is Common, slots
    /// 1 and 2 are Uncommon, and every later slot is Rare. For example, five slots give Common,
    /// Uncommon, Uncommon, Rare, Rare. Each creature starts at its hidden position and slides along
    /// x to its docked position, delayed by index times startDelay. So slot 3 waits three
    /// startDelays, and the cards arrive one after another. hiddenCardPositions needs at least as
    /// many entries as dockedCardPositions.
    /// </summary>
    public void CreateHand(TileHolster tileHolster, Creature.CreatureSide creatureSide)
    {
        for (int i = 0; i < tileHolster.dockedCardPositions.Count; i++)
        {
            CreatureGenerator.CreatureRarity rarity;
            switch (i)
            {
                case 0:
                    rarity = CreatureGenerator.CreatureRarity.Common;
                    break;
                case 1:
                    rarity = CreatureGenerator.CreatureRarity.Uncommon;
                    break;
                case 2:
                    rarity = CreatureGenerator.CreatureRarity.Uncommon;
                    break;
                default:
                    rarity = CreatureGenerator.CreatureRarity.Rare;
                    break;
            }
            Creature creature = CreateCreature(tileHolster, creatureSide, rarity);
            creature.SetDockPosition(tileHolster.dockedCardPositions[i].localPosition);
            creature.transform.localPosition = tileHolster.hiddenCardPositions[i].localPosition;
            creature.transform.DOLocalMoveX(tileHolster.dockedCardPositions[i].localPosition.x, tileHolster.showHideTime).SetEase(tileHolster.showTilesEase).SetDelay(i * tileHolster.startDelay);
        }
    }

    /// <summary>
    /// Instantiates the creature under the holster's tile parent. It then sets powers from the
    /// rarity, a land type drawn from that side's table, the side itself, and the dock parent.
    /// </summary>
    private Creature CreateCreature(TileHolster tileHolster, Creature.CreatureSide creatureSide, CreatureGenerator.CreatureRarity creatureRarity)
    {
        Creature creature = Instantiate(creaturePrefab, tileHolster.tileParent);
        creature.SetInitialPowerValues(creatureGenerator.GenerateCreaturePowers(creatureRarity));
        creature.SetLandType(GenerateRandomLandType(creatureSide));
        creature.SetInitialCreatureSide(creatureSide);
        creature.SetDockParentTransform(tileHolster.tileParent);

        return creature;
    }

    /// <summary>
    /// Draws a land type without replacement from the side's RandomLandTable. It picks a random
    /// kind among those not yet ruled out and takes one from that count if any remain; otherwise it
    /// rules that kind out and tries again. Starting from four of each, a side gets exactly four of
    /// each kind over its first twelve draws. Once all three counts reach zero, the loop empties
    /// and Mountain is returned without decrementing anything.
    /// </summary>
    private Land.LandType GenerateRandomLandType(Creature.CreatureSide side)
    {

        Land.LandType landType = Land.LandType.Mountain;
        List<int> availableBuildings = new List<int>();
        availableBuildings.Add(1);
        availableBuildings.Add(2);
        availableBuildings.Add(3);

        while (availableBuildings.Count > 0)
        {
            bool foundBuilding = false;
            // Range(0, Count) over ints excludes Count, so any remaining index can be chosen.
            int randomBuilding = availableBuildings[UnityEngine.Random.Range(0, availableBuildings.Count)];
            switch (randomBuilding)
            {
                case 1:
                    if (randomLandTables[side].mountainCount > 0)
                    {
                        randomLandTables[side].mountainCount--;
                        landType = Land.LandType.Mountain;
                        foundBuilding = true;
                    } else
                    {
                        availableBuildings.Remove(randomBuilding);
                    }
                    break;
                case 2:
                    if (randomLandTables[side].forestCount > 0)
                    {
                        randomLandTables[side].forestCount--;
                        landType = Land.LandType.Forest;
                        foundBuilding = true;
                    }
                    else
                    {
                        availableBuildings.Remove(randomBuilding);
                    }
                    break;
                case 3:
                    if (randomLandTables[side].lakeCount > 0)
                    {
                        randomLandTables[side].lakeCount--;
                        landType = Land.LandType.Lake;
                        foundBuilding = true;
                    }
                    else
                    {
                        availableBuildings.Remove(randomBuilding);
                    }
                    break;                
            }

            // Without this break, the loop would draw and decrement a second land kind for the
            // same creature.
            if (foundBuilding)
            {
                break;
            }
        }

        return landType;
    }

    /// <summary>
    /// Unlike IsPlayingIntro, this returns false without logging when no instance exists.
    /// </summary>
    public static bool IsTweeningCamera()
    {
        if (instance != null)
        {
            return instance.isTweeningCamera;
        }
        return false;
    }

    public static bool IsPlayingIntro()
    {
        if (instance != null)
        {
            return instance.isPlayingIntro;
        } else
        {
            Debug.LogError("GameManager instance null");
            return false;
        }        
    }

    /// <summary>
    /// Called by FlipBox after the flip. Player two is always the opposite side; for example, Black
    /// as player one makes White player two. This also ends the intro and menu state and raises
    /// isCoinFlipDecided, which IsCoinFlipDecided reports once.
    /// </summary>
    public static void SetPlayerOne(Creature.CreatureSide side)
    {
        if (instance != null)
        {
            instance.isPlayingIntro = false;

            instance.playerOne = side;
            instance.playerTwo = (side == Creature.CreatureSide.Black) ? Creature.CreatureSide.White : Creature.CreatureSide.Black;
            instance.isCoinFlipDecided = true;
            instance.isTweeningCamera = false;
            instance.isNavigatingMenus = false;
        }
    }

    public static bool GetIsWaitingForFlip()
    {
        if (instance != null)
        {
            return instance.isWaitingForFlip;
        } else
        {
            return false;
        }
    }

    public static void SetIsWaitingForFlip(bool isWaiting)
    {
        if (instance != null)
        {
            instance.isWaitingForFlip = isWaiting;
        } else
        {
            Debug.LogError("GameManager Instance Null");
        }
    }

    /// <summary>
    /// Only the flip blocks grabbing. Without an instance, GetIsWaitingForFlip returns false, so
    /// grabbing is allowed.
    /// </summary>
    public static bool CanGrabCreatureOrLandTile()
    {
        if (GetIsWaitingForFlip())
        {
            return false;
        }
        return true;
    }

    public static bool IsNavigatingMenus()
    {
        if (instance != null)
        {
            return instance.isNavigatingMenus;
        }
        return false;
    }

    /// <summary>
    /// Returns the same list object held by gameData, not a copy, or null when no instance exists.
    /// </summary>
    public static List<Vector2> GetRevealTileOffsets()
    {
        List<Vector2> revealTileOffsets = null;

        if (instance != null)
        {
            revealTileOffsets = instance.gameData.onPlaceCreatureRevealTiles;
        } else
        {
            Debug.LogError("Failed to get GameManager Instance");
        }

        return revealTileOffsets;
    }

    public static float GetFlipWaitTime()
    {
        if (instance != null)
        {
            return instance.gameData.flipWaitTime;
        } else
        {
            Debug.LogError("GameManager Instance Null");
            return 0.0f;
        }
    }

    /// <summary>
    /// With no instance, this getter and the land level getters return -1, and the colour getters
    /// return white, each after logging an error.
    /// </summary>
    public static int GetMonumentBuffAmount()
    {
        if (instance != null)
        {
            return instance.gameData.monumentBuffAmount;
        } else
        {
            Debug.LogError("GameManager Instance Null");
            return -1;
        }
    }

    public static Color GetMonumentBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.monumentBuffColor;
        } else
        {
            Debug.LogError("GameManager Instance Null");
            return Color.white;
        }
    }

    public static Color GetMountainBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.mountainBuffColor;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
            return Color.white;
        }
    }

    public static Color GetForestBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.forestBuffColor;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
            return Color.white;
        }
    }

    public static Color GetLakeBuffColor()
    {
        if (instance != null)
        {
            return instance.gameData.lakeBuffColor;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
            return Color.white;
        }
    }

    public static int GetLandBuffAmountLevelOne()
    {
        if (instance != null)
        {
            return instance.gameData.landBuffAmountLevelOne;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
            return -1;
        }
    }

    public static int GetLandBuffAmountLevelTwo()
    {
        if (instance != null)
        {
            return instance.gameData.landBuffAmountLevelTwo;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
            return -1;
        }
    }

    public static int GetLandBuffAmountLevelThree()
    {
        if (instance != null)
        {
            return instance.gameData.landBuffAmountLevelThree;
        }
        else
        {
            Debug.LogError("GameManager Instance Null");
            return -1;
        }
    }

    /// <summary>
    /// This and the polling methods below all follow one pattern: read the flag, clear it if set,
    /// and return the value read. So each raise is seen by exactly one call.
    /// </summary>
    public bool CanFlipBox()
    {
        bool outcome = canFlipBox;

        if (canFlipBox)
        {
            canFlipBox = false;
        }

        return outcome;
    }

    public bool IsReadyForNewGame()
    {
        bool outcome = isReadyForNewGame;

        if (isReadyForNewGame)
        {
            isReadyForNewGame = false;
        }

        return outcome;
    }

    public bool IsCoinFlipDecided()
    {
        bool outcome = isCoinFlipDecided;

        if (isCoinFlipDecided)
        {
            isCoinFlipDecided = false;
        }

        return outcome;
    }

    public bool CanStartRound()
    {
        bool outcome = canStartRound;

        if (canStartRound)
        {
            canStartRound = false;
        }

        return outcome;
    }

    public bool PlayerOneTurnFinished()
    {
        bool outcome = playerOneTurnFinished;

        if (playerOneTurnFinished)
        {
            playerOneTurnFinished = false;
        }

        return outcome;
    }

    public bool PlayerTwoTurnFinished()
    {
        bool outcome = playerTwoTurnFinished;

        if (playerTwoTurnFinished)
        {
            playerTwoTurnFinished = false;
        }

        return outcome;
    }

    public bool IsHalfTime()
    {
        bool outcome = isHalfTime;

        if (isHalfTime)
        {
            isHalfTime = false;
        }

        return outcome;
    }

    public bool IsHalfTimeFinished()
    {
        bool outcome = isHalfTimeFinished;

        if (isHalfTimeFinished)
        {
            isHalfTimeFinished = false;
        }

        return outcome;
    }

    public bool IsEndOfGame()
    {
        bool outcome = isEndOfGame;

        if (isEndOfGame)
        {
            isEndOfGame = false;
        }

        return outcome;
    }

    public bool CanStartGame()
    {
        bool outcome = canStartGame;

        if (canStartGame)
        {
            canStartGame = false;
        }

        return outcome;
    }

    public bool CanReturnToMainMenu()
    {
        bool outcome = canReturnToMainMenu;

        if (canReturnToMainMenu)
        {
            canReturnToMainMenu = false;
        }
        return outcome;
    }

    private void SetIsReadyForNewGame()
    {
        isReadyForNewGame = true;
    }

    /// <summary>
    /// Holds the remaining land counts for one side. GenerateRandomLandType decrements them, and
    /// each side's table starts at four of each kind.
    /// </summary>
    public class RandomLandTable
    {
        public RandomLandTable(int mountainCount, int forestCount, int lakeCount)
        {
            this.mountainCount = mountainCount;
            this.forestCount = forestCount;
            this.lakeCount = lakeCount;
        }

        public int mountainCount;
        public int forestCount;
        public int lakeCount;
    }
}
