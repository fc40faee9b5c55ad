using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene singleton indexing the board's tiles by grid position. The board is laid out in the editor
/// through GridEditor.
/// </summary>
public class Grid : MonoBehaviour
{
    public GridData gridData;
    public Transform gridParent;

    [Header("Editor")]
    public Tile tileToPlace;
    public Vector2 placeTileAt;
    public List<GridTuple> individualTilePositions;
    public int tileRectangleX;
    public int tileRectangleY;

    private static Grid instance;

    private Dictionary<Vector2, Tile> tiles = new Dictionary<Vector2, Tile>();

    [Serializable]
    public class GridTuple
    {
        public int x;
        public int y;
    }

    /// <summary>
    /// North is y + 1 and east is x + 1.
    /// </summary>
    public class AdjacentTiles
    {
        public Tile northTile;
        public Tile southTile;
        public Tile eastTile;
        public Tile westTile;
    }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } else
        {
            Debug.LogError("More than one Grid in the scene");
        }

        foreach (Tile tile in gridParent.GetComponentsInChildren<Tile>())
        {
            tiles[tile.GetGridPosition()] = tile;
        }
    }

    private void Start()
    {
        // The first card needs somewhere to go, so the origin reveals as if a card stood there.
        RevealEmptyTilesAround(Vector2.zero, GameManager.GetRevealTileOffsets());
    }

    public static GridData GetGridData()
    {
        if (instance != null)
        {
            return instance.gridData;
        }
        Debug.LogError("Grid instance null");
        return null;
    }

    /// <summary>
    /// False for a tile that is not the grid's tile at its own position, such as a card in a hand.
    /// </summary>
    public static bool TryGetAdjacentTiles(Tile tile, out AdjacentTiles adjacentTiles)
    {
        adjacentTiles = null;
        Vector2 position = tile.GetGridPosition();
        if (GetTile(position) != tile)
        {
            return false;
        }

        adjacentTiles = new AdjacentTiles
        {
            northTile = GetTile(position + new Vector2(0, 1)),
            southTile = GetTile(position + new Vector2(0, -1)),
            eastTile = GetTile(position + new Vector2(1, 0)),
            westTile = GetTile(position + new Vector2(-1, 0))
        };
        return true;
    }

    /// <summary>
    /// The new tile takes the old one's cell.
    /// </summary>
    public static void ReplaceTile(Tile oldTile, Tile newTile)
    {
        if (instance != null)
        {
            instance.tiles[oldTile.GetGridPosition()] = newTile;
        } else
        {
            Debug.LogError("Grid instance null");
        }
    }

    /// <summary>
    /// Each empty tile at position + offset becomes available; other tiles are left alone.
    /// </summary>
    public static void RevealEmptyTilesAround(Vector2 position, List<Vector2> offsets)
    {
        foreach (Vector2 offset in offsets)
        {
            EmptyTile emptyTile = GetTile(position + offset) as EmptyTile;
            if (emptyTile != null)
            {
                emptyTile.SetIsAvailable(true);
            }
        }
    }

    private static Tile GetTile(Vector2 position)
    {
        if (instance == null)
        {
            Debug.LogError("Grid instance null");
            return null;
        }
        return instance.tiles.TryGetValue(position, out Tile tile) ? tile : null;
    }
}
