/*
 * Represents an empty grid cell that a dragged tile can be dropped onto. When a grabbed tile is
 * released over it, the dropped tile takes over its grid slot and this placeholder is removed. Its
 * availability flag, click collider and animator flag are always changed together. Its hover
 * animation plays only while GrabManager reports an active grab and no menu is open.
 */
using UnityEngine;

public class EmptyTile : Tile
{
    private bool isAvailable = false;

    public SpriteRenderer spriteRenderer;
    public Animator spriteRendererAnimator;
    private string kAnimatorIsHoveringToggle = "IsHovering";
    private string kAnimatorIsAvailableToggle = "IsAvailable";

    /// <summary>
    /// GrabManager calls this when a tile is released over this one. The grid position is read
    /// first because this tile is swapped out of the grid and then removed afterwards.
    /// </summary>
    public override void OnTileReleasedOverThisTile(Tile tile)
    {
        // Get the grid position of this tile
        Vector2 gridPosition = GetGridPosition();

        // Replace this tile with the new tile in the grid
        Grid.ReplaceTile(this, tile);

        // Set the new tile position to this tile position
        tile.SetWorldPositionFromGrid(gridPosition);

        tile.SetIsPlaced();

        // Remove this tile
        Remove();
    }

    /// <summary>
    /// Setting the field, the click collider and the animator flag in one place keeps all three in
    /// step.
    /// </summary>
    public void SetIsAvailable(bool isAvailable)
    {
        this.isAvailable = isAvailable;
        SetClickColliderEnabled(isAvailable);
        spriteRendererAnimator.SetBool(kAnimatorIsAvailableToggle, isAvailable);
    }

    public bool GetIsAvailable() { return isAvailable; }

    /// <summary>
    /// The hover highlight is raised only during a grab. Outside a grab, the base hover handling
    /// still runs. While menus are being navigated, nothing here runs at all.
    /// </summary>
    protected override void OnMouseEnter()
    {
        if (!GameManager.IsNavigatingMenus())
        {
            if (GrabManager.IsGrabbing())
            {
                spriteRendererAnimator.SetBool(kAnimatorIsHoveringToggle, true);
            }

            base.OnMouseEnter();
        }
    }

    protected override void OnMouseExit()
    {
        if (!GameManager.IsNavigatingMenus())
        {
            if (GrabManager.IsGrabbing())
            {
                spriteRendererAnimator.SetBool(kAnimatorIsHoveringToggle, false);
            }

            base.OnMouseExit();
        }
    }
}
