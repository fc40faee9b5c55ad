using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Base of the cards and cells on the board: grabbing and hovering go through GrabManager, and the
/// grid position is kept with the world position it maps to.
/// </summary>
public class Tile : MonoBehaviour
{
    private const float kPixelsPerUnit = 100.0f;

    public bool canBeGrabbed;
    public SortingGroup sortingGroup;
    public string grabbingSortingLayerName;
    public BoxCollider2D clickCollider;

    protected bool isPlaced;

    [SerializeField]
    private Vector2 gridPosition;

    protected virtual void OnMouseDown()
    {
        if (canBeGrabbed && !isPlaced && GameManager.CanGrabCreatureOrLandTile())
        {
            GrabManager.RegisterCurrentlyGrabbedTile(this);
        }
    }

    protected virtual void OnMouseEnter()
    {
        GrabManager.RegisterCurrentlyHoveredOverTile(this);
    }

    protected virtual void OnMouseExit()
    {
        GrabManager.DeregisterCurrentlyHoveredOverTile();
    }

    public virtual void OnReleasedFromGrab()
    {
    }

    public virtual void OnReleaseInEmptySpace()
    {
    }

    public virtual void SetIsPlaced()
    {
        isPlaced = true;
    }

    /// <summary>
    /// A tile that takes no drop sends the dropped tile back as if it was released in empty space.
    /// </summary>
    public virtual void OnTileReleasedOverThisTile(Tile tile)
    {
        tile.OnReleaseInEmptySpace();
    }

    /// <summary>
    /// Moves to a world x and y; z stays.
    /// </summary>
    public void MoveTo(Vector2 worldPosition)
    {
        transform.position = new Vector3(worldPosition.x, worldPosition.y, transform.position.z);
    }

    public void SetClickColliderEnabled(bool isEnabled)
    {
        clickCollider.enabled = isEnabled;
    }

    public void Remove()
    {
        Destroy(gameObject);
    }

    public Vector2 GetGridPosition()
    {
        return gridPosition;
    }

    public void SetWorldPositionFromGrid(Vector2 gridPosition)
    {
        GridData gridData = Grid.GetGridData();
        SetWorldPositionFromGrid(gridPosition, gridData.tileSizePixels, gridData.gridPaddingPixels);
    }

    public void SetWorldPositionFromGrid(int x, int y, int tileSizePixels, int gridPaddingPixels)
    {
        SetWorldPositionFromGrid(new Vector2(x, y), tileSizePixels, gridPaddingPixels);
    }

    /// <summary>
    /// Cells lie tile size plus padding apart, in pixels at 100 pixels a unit: with 100 and 10, grid
    /// position (2, -1) is at world (2.2, -1.1). z stays.
    /// </summary>
    public void SetWorldPositionFromGrid(Vector2 gridPosition, int tileSizePixels, int gridPaddingPixels)
    {
        this.gridPosition = gridPosition;
        float cellSize = (tileSizePixels + gridPaddingPixels) / kPixelsPerUnit;
        transform.position = new Vector3(gridPosition.x * cellSize, gridPosition.y * cellSize, transform.position.z);
    }
}
