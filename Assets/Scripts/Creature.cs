/*
 * Models a placeable two-sided creature tile with four edge powers and a land type, drawn on both
 * faces' texts every frame as base power plus buffs from adjacent Land tiles of the same type.
 * Tile's grab, release and placement hooks drive the dock return, place animations and a flip
 * chain. After placement, a timed chain runs through a static queue shared by all creatures: a
 * creature whose edge power beats the facing edge of an opposing neighbour flips it, and each
 * flipped creature then tries its own neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class Creature : Tile
{
    private static int sideCounter = 1;
    private static int landCounter = 1;
    public Animator creatureAnimator;
    public Land.LandType landType;
    public string UISortingLayerName;
    public Transform flipTransform;

    public float blackRotation;
    public float whiteRotation;

    public Vector3 dockedScale;
    
    [Header("Black Side Icons")] 
    public GameObject mountainIconBlackSide;
    public GameObject forestIconBlackSide;
    public GameObject lakeIconBlackSide;
    
    [Header("White Side Icons")] 
    public GameObject mountainIconWhiteSide;
    public GameObject forestIconWhiteSide;
    public GameObject lakeIconWhiteSide;
    
    [Header("Text")] 
    public TextMeshPro topPowerTextWhite;
    public TextMeshPro topPowerTextBlack;
    public TextMeshPro bottomPowerTextWhite;
    public TextMeshPro bottomPowerTextBlack;
    public TextMeshPro leftPowerTextWhite;
    public TextMeshPro leftPowerTextBlack;
    public TextMeshPro rightPowerTextWhite;
    public TextMeshPro rightPowerTextBlack;
    
    /// <summary>
    /// Contains checks against this shared queue keep a creature from being queued twice.
    /// </summary>
    private static Queue<Creature> flipQueue = new Queue<Creature>();
    
    /// <summary>
    /// Animator trigger and bool names; they must match the Animator controller's parameters.
    /// </summary>
    private string kFlipWhiteToBlack = "FlipWhiteToBlack";
    private string kFlipBlackToWhite = "FlipBlackToWhite";
    private string kPlaceBlack = "PlaceBlack";
    private string kPlaceWhite = "PlaceWhite";
    private string kIsWhite = "IsWhite";

    /// <summary>
    /// Starts at 1, so an unset side (0) matches neither value: Flip and OnReleasedFromGrab do
    /// nothing, and it differs from both sides in comparisons.
    /// </summary>
    public enum CreatureSide
    {
        Black = 1,
        White = 2
    }

    public enum CreatureEdge
    {
        Top,
        Bottom,
        Left,
        Right
    }

    public class CreaturePowers
    {
        public int top;
        public int bottom;
        public int left;
        public int right;

        public int Sum()
        {
            return top + bottom + left + right;
        }
    }
    
    private CreatureSide creatureSide;
    private Vector3 dockPosition;
    /// <summary>
    /// A default instance lets the int overload fill it in place.
    /// </summary>
    private CreaturePowers creaturePowers = new CreaturePowers();
    private Transform dockTransform;

    private void Update()
    {
        // Refreshes every frame, so the shown powers follow neighbouring lands without any event;
        // each call runs TotalBuffs eight times.
        UpdateText();
    }

    public void SetDockParentTransform(Transform dockTransform)
    {
        this.dockTransform = dockTransform;
    }

    public void SetDockPosition(Vector3 position)
    {
        dockPosition = position;
    }

    public void SetInitialCreatureSide(CreatureSide creatureSide)
    {
        this.creatureSide = creatureSide;
        creatureAnimator.SetBool(kIsWhite, creatureSide == CreatureSide.White);
        // Keeps x and z and sets y directly, so the right face shows at once without a flip
        // animation.
        flipTransform.localRotation = Quaternion.Euler(new Vector3(flipTransform.localEulerAngles.x, creatureSide == CreatureSide.White ? whiteRotation : blackRotation, flipTransform.localEulerAngles.z));
    }

    public void SetLandType(Land.LandType landType)
    {
        this.landType = landType;
        
        // Each case shows the matching icon on both faces and hides the rest; a land type not
        // listed leaves the icons as they were.
        switch (landType)
        {
            case Land.LandType.Mountain:
                mountainIconBlackSide.SetActive(true);
                mountainIconWhiteSide.SetActive(true);
                forestIconBlackSide.SetActive(false);
                forestIconWhiteSide.SetActive(false);
                lakeIconBlackSide.SetActive(false);
                lakeIconWhiteSide.SetActive(false);
                break;
            case Land.LandType.Forest:
                mountainIconBlackSide.SetActive(false);
                mountainIconWhiteSide.SetActive(false);
                forestIconBlackSide.SetActive(true);
                forestIconWhiteSide.SetActive(true);
                lakeIconBlackSide.SetActive(false);
                lakeIconWhiteSide.SetActive(false);
                break;
            case Land.LandType.Lake:
                mountainIconBlackSide.SetActive(false);
                mountainIconWhiteSide.SetActive(false);
                forestIconBlackSide.SetActive(false);
                forestIconWhiteSide.SetActive(false);
                lakeIconBlackSide.SetActive(true);
                lakeIconWhiteSide.SetActive(true);
                break;
        }
    }

    public void SetInitialPowerValues(CreaturePowers creaturePowers)
    {
        // Stores the reference, so later changes to the passed object show on this creature.
        this.creaturePowers = creaturePowers;
    }
    
    public void SetInitialPowerValues(int up, int down, int left, int right)
    {
        creaturePowers.top = up;
        creaturePowers.bottom = down;
        creaturePowers.left = left;
        creaturePowers.right = right;
    }

    public int GetPowerValue(Creature.CreatureEdge edge)
    {
        var powerValue = 0;
        switch (edge)
        {
            case Creature.CreatureEdge.Top:
                powerValue = creaturePowers.top;
                break;
            case Creature.CreatureEdge.Bottom:
                powerValue = creaturePowers.bottom;
                break;
            case Creature.CreatureEdge.Left:
                powerValue = creaturePowers.left;
                break;
            case Creature.CreatureEdge.Right:
                powerValue = creaturePowers.right;
                break;
        }

        // The same buff goes on every edge: base top 3 with adjacent buffs totalling 2 reads 5,
        // and an unlisted edge reads just the buffs.
        return powerValue + TotalBuffs();
    }

    public override void OnReleasedFromGrab()
    {
        if (creatureSide == CreatureSide.White)
        {
            creatureAnimator.SetTrigger(kPlaceWhite);
        }
        else if (creatureSide == CreatureSide.Black)
        {
            creatureAnimator.SetTrigger(kPlaceBlack);
        }
        
        // The place animation is triggered before the base release handling runs.
        base.OnReleasedFromGrab();
    }

    public override void SetIsPlaced()
    {
        base.SetIsPlaced();
        // After the base placement, reveals empty tiles at GameManager's offsets around this grid
        // position, then starts the flip chain from this creature.
        Grid.RevealEmptyTilesAround(GetGridPosition(), GameManager.GetRevealTileOffsets());
        StartCoroutine(RunFlipQueue());
    }

    public override void OnReleaseInEmptySpace()
    {
        // Returns the creature to the dock with the UI sorting layer, dock parent, stored local
        // position and docked scale; SetDockParentTransform and SetDockPosition must have been
        // called first.
        sortingGroup.sortingLayerName = UISortingLayerName;
        transform.parent = dockTransform;
        transform.localPosition = dockPosition;
        transform.localScale = dockedScale;
    }

    private int TotalBuffs()
    {
        var totalBuffs = 0;
        // Adds the buff of each of the four neighbours that is a Land of this land type: Mountain
        // neighbours to the north with 1 and east with 2 give 3. With no neighbour data the total
        // is 0.
        if (Grid.TryGetAdjacentTiles(this, out Grid.AdjacentTiles adjacentTiles))
        {
            Land land;
            if (adjacentTiles.northTile != null
                && (land = adjacentTiles.northTile as Land) != null
                && (land.landType == landType))
            {
                totalBuffs += land.GetBuffAmount();
            }
            if (adjacentTiles.southTile != null
                && (land = adjacentTiles.southTile as Land) != null
                && (land.landType == landType))
            {
                totalBuffs += land.GetBuffAmount();
            }
            if (adjacentTiles.eastTile != null
                && (land = adjacentTiles.eastTile as Land) != null
                && (land.landType == landType))
            {
                totalBuffs += land.GetBuffAmount();
            }
            if (adjacentTiles.westTile != null
                && (land = adjacentTiles.westTile as Land) != null
                && (land.landType == landType))
            {
                totalBuffs += land.GetBuffAmount();
            }
        }
        return totalBuffs;
    }

    private void UpdateText()
    {
        topPowerTextBlack.text = GetPowerValue(CreatureEdge.Top).ToString();
        topPowerTextWhite.text = GetPowerValue(CreatureEdge.Top).ToString();
       
        bottomPowerTextBlack.text = GetPowerValue(CreatureEdge.Bottom).ToString();
        bottomPowerTextWhite.text = GetPowerValue(CreatureEdge.Bottom).ToString();

        leftPowerTextBlack.text = GetPowerValue(CreatureEdge.Left).ToString();
        leftPowerTextWhite.text = GetPowerValue(CreatureEdge.Left).ToString();

        rightPowerTextBlack.text = GetPowerValue(CreatureEdge.Right).ToString();
        rightPowerTextWhite.text = GetPowerValue(CreatureEdge.Right).ToString();
    }
    
    protected IEnumerator RunFlipQueue()
    {
        // Breadth-first chain: the placed creature queues the neighbours it beats, then each
        // dequeued creature flips, waits and queues the neighbours it beats, until the queue is
        // empty.
        QueueFlips();
        while (flipQueue.Count > 0)
        {
            var queuedToFlip = flipQueue.Dequeue();
            queuedToFlip.Flip();
            yield return new WaitForSeconds(GameManager.GetFlipWaitTime());
            // Runs after Flip, so the comparison uses the new side and can capture creatures still
            // on the old side.
            queuedToFlip.QueueFlips();
        }
    }

    private void QueueFlips()
    {
        if (Grid.TryGetAdjacentTiles(this, out Grid.AdjacentTiles adjacentTiles))
        {
            // Each neighbour is tested with the edge facing it: north with Top, south with Bottom,
            // east with Right and west with Left.
            if (CanConvertAndQueueTile(adjacentTiles.northTile, CreatureEdge.Top))
            {
                flipQueue.Enqueue(adjacentTiles.northTile as Creature);
            }
            if (CanConvertAndQueueTile(adjacentTiles.southTile, CreatureEdge.Bottom))
            {
                flipQueue.Enqueue(adjacentTiles.southTile as Creature);
            }
            if (CanConvertAndQueueTile(adjacentTiles.eastTile, CreatureEdge.Right))
            {
                flipQueue.Enqueue(adjacentTiles.eastTile as Creature);
            }
            if (CanConvertAndQueueTile(adjacentTiles.westTile, CreatureEdge.Left))
            {
                flipQueue.Enqueue(adjacentTiles.westTile as Creature);
            }
        }
    }

    private bool CanConvertAndQueueTile(Tile tile, CreatureEdge edge)
    {
        // Only an opposing creature that is not already queued qualifies; Contains scans the queue
        // linearly.
        if (tile != null 
            && tile is Creature creature
            && creature.creatureSide != creatureSide
            && !flipQueue.Contains(creature))
        {
            return ConvertsOtherCreature(creature, edge);
        }

        return false;
    }

    private bool ConvertsOtherCreature(Creature otherCreature, CreatureEdge edge)
    {
        switch (edge)
        {
            case CreatureEdge.Top:
                // Strictly greater wins: own Top 5 against their Bottom 4 converts, but 4 against
                // 4 does not. Each side includes its own buffs.
                return GetCreaturePowerAtEdge(CreatureEdge.Top) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Bottom);

            case CreatureEdge.Bottom:
                return GetCreaturePowerAtEdge(CreatureEdge.Bottom) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Top);

            case CreatureEdge.Left:
                return GetCreaturePowerAtEdge(CreatureEdge.Left) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Right);

            case CreatureEdge.Right:
                return GetCreaturePowerAtEdge(CreatureEdge.Right) > otherCreature.GetCreaturePowerAtEdge(CreatureEdge.Left);
        }

        return false;
    }

    /// <summary>
    /// Gives the same result as GetPowerValue: base edge power plus all adjacent matching land
    /// buffs.
    /// </summary>
    public int GetCreaturePowerAtEdge(CreatureEdge edge)
    {
        var power = 0;
        switch (edge)
        {
            case CreatureEdge.Top:
                power = creaturePowers.top;
                break;
            
            case CreatureEdge.Bottom:
                power = creaturePowers.bottom;
                break;
            
            case CreatureEdge.Left:
                power = creaturePowers.left;
                break;
            
            case CreatureEdge.Right:
                power = creaturePowers.right;
                break;
        }
        return power + TotalBuffs();
    }

    private void Flip()
    {
        // The side changes at once while the animation plays, so later comparisons see the new
        // side.
        if (creatureSide == CreatureSide.Black)
        {
            creatureAnimator.SetTrigger(kFlipBlackToWhite);
            creatureSide = CreatureSide.White;
        }
        else if (creatureSide == CreatureSide.White)
        {
            creatureAnimator.SetTrigger(kFlipWhiteToBlack);
            creatureSide = CreatureSide.Black;
        }
    }
    
    protected override void OnMouseDown()
    {
        if (canBeGrabbed && !isPlaced)
        {
            // Detaches from the dock parent before the base press handling; placed or ungrabbable
            // creatures stay parented.
            transform.parent = null;
        }
        base.OnMouseDown();
    }
}
