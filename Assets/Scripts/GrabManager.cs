/*
 * Tracks the single tile being dragged with the mouse and the tile currently under it. Each frame
 * the dragged tile moves to the cursor, and the drop is resolved on mouse release. Registration
 * goes through static methods. On release, the dragged tile is told it was let go. Then either the
 * hovered tile handles the drop, or the dragged tile handles a release in empty space, and both
 * registrations are cleared.
 */
using UnityEngine;
using DG.Tweening;

public class GrabManager : MonoBehaviour
{
    public static GrabManager instance;
    private bool isReleasingGrab = false;

    private Tile currentlyGrabbedTile;
    private Tile currentlyHoveredOverTile;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        } else
        {
            Debug.LogError("More than one GrabManager in the scene");
        }
    }

    /// <summary>
    /// LateUpdate runs after every Update call. If the button is released in the same frame, the
    /// tile is not moved and only the drop is handled.
    /// </summary>
    public void LateUpdate()
    {
        if (Input.GetMouseButton(0) && IsGrabbing())
        {
            Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            currentlyGrabbedTile.MoveTo(mousePosition);
        }

        if (Input.GetMouseButtonUp(0) && IsGrabbing())
        {
            OnReleaseGrab();
        }
    }

    private void OnReleaseGrab()
    {
        // While this is true, IsGrabbing() returns false, so hover handlers fired during the
        // release callbacks act as if no grab is active.
        isReleasingGrab = true;

        currentlyGrabbedTile.OnReleasedFromGrab();

        if (currentlyHoveredOverTile == null)
        {
            currentlyGrabbedTile.OnReleaseInEmptySpace();
        } else
        {
            currentlyHoveredOverTile.OnTileReleasedOverThisTile(currentlyGrabbedTile);
        }

        // Hover is cleared along with the grab, so the next grab does not start with a stale drop
        // target.
        DeregisterCurrentlyGrabbedTile();
        DeregisterCurrentlyHoveredOverTile();

        isReleasingGrab = false;
    }

    /// <summary>
    /// Unlike the parameterless overload, this ignores isReleasingGrab. IsGrabbing(null) is true
    /// whenever nothing is held.
    /// </summary>
    public static bool IsGrabbing(Tile tile)
    {
        return IsInstanced() && instance.currentlyGrabbedTile == tile;
    }

    public static bool IsGrabbing()
    {
        return IsInstanced() && instance.currentlyGrabbedTile != null && !instance.isReleasingGrab;
    }

    /// <summary>
    /// A second grab while one is held is rejected with an error. The held tile is reset to unit
    /// scale, moved to its grabbing sorting layer, and has its click collider turned off until
    /// DeregisterCurrentlyGrabbedTile turns it back on.
    /// </summary>
    public static void RegisterCurrentlyGrabbedTile(Tile tile)
    {
        if (IsInstanced())
        {
            if (instance.currentlyGrabbedTile != null)
            {
                Debug.LogError("Trying to grab a tile while already grabbing");
            } else
            {
                instance.currentlyGrabbedTile = tile;

                instance.currentlyGrabbedTile.transform.localScale = Vector3.one;

                instance.currentlyGrabbedTile.sortingGroup.sortingLayerName = instance.currentlyGrabbedTile.grabbingSortingLayerName;


                instance.currentlyGrabbedTile.SetClickColliderEnabled(false);
            }
            
        }
    }
    /// <summary>
    /// Expects a held tile: it re-enables that tile's collider before clearing the reference.
    /// </summary>
    public static void DeregisterCurrentlyGrabbedTile()
    {
        if (IsInstanced())
        {
            instance.currentlyGrabbedTile.SetClickColliderEnabled(true);
            instance.currentlyGrabbedTile = null;
        }
    }

    public static void RegisterCurrentlyHoveredOverTile(Tile tile)
    {
        if (IsInstanced())
        {
            instance.currentlyHoveredOverTile = tile;
        }
    }

    public static void DeregisterCurrentlyHoveredOverTile()
    {
        if (IsInstanced())
        {
            instance.currentlyHoveredOverTile = null;
        }
    }

    /// <summary>
    /// Logs an error each time the instance is missing, so every static call made without a
    /// GrabManager is reported.
    /// </summary>
    private static bool IsInstanced()
    {
        if (instance == null)
        {
            Debug.LogError("Unable to perform GrabManager action, instance null");
        }

        return instance != null;
    }
}
