/*
 * Every LateUpdate, scales dockingTransform with the camera's zoom and pins it centred against one
 * edge of the main camera's view, so the sprite keeps its on-screen size and place.
 * DefaultExecutionOrder(1) runs it after default-order scripts such as CameraController, so it
 * sees this frame's camera position and size.
 */
using UnityEngine;

[DefaultExecutionOrder(1)]
public class DockToScreenBounds : MonoBehaviour
{
    public enum DockAnchor
    {
        Top,
        Bottom,
        Left,
        Right
    }
    public CameraData cameraData;
    public Transform dockingTransform;
    public SpriteRenderer dockingSprite;
    public DockAnchor dockAnchor;

    private void LateUpdate()
    {
       this.Dock();
    }

    public void Dock()
    {
        // Scale is view size over maximum size: zoomed in to 5 of max 10 gives 0.5.
        SetScale(Camera.main.orthographicSize / cameraData.maxCameraSize);
        switch (dockAnchor)
        {
            case DockAnchor.Top:
                DockTop();
                break;
            case DockAnchor.Bottom:
                DockBottom();
                break;
            case DockAnchor.Left:
                DockLeft();
                break;
            case DockAnchor.Right:
                DockRight();
                break;
        }
    }
    
    private void DockTop()
    {
        // World height combines the sprite bounds with the sprite's and dockingTransform's local
        // scales.
        var height = dockingSprite.sprite.bounds.size.y * dockingSprite.transform.localScale.y * dockingTransform.localScale.y;
        float topViewSpaceWorldEdge = Camera.main.transform.position.y + Camera.main.orthographicSize;
        // Inset by half the height so the sprite edge meets the view edge: camera y 0, size 5 and
        // height 2 give y 4. The z value comes from this component's own transform.
        SetPosition(new Vector3(Camera.main.transform.position.x, topViewSpaceWorldEdge - (height / 2), transform.position.z));
    }

    private void DockBottom()
    {
        var height = dockingSprite.sprite.bounds.size.y * dockingSprite.transform.localScale.y * dockingTransform.localScale.y;
        float bottomViewSpaceWorldEdge = Camera.main.transform.position.y - Camera.main.orthographicSize;
        SetPosition(new Vector3(Camera.main.transform.position.x, bottomViewSpaceWorldEdge + (height / 2), transform.position.z));
    }

    private void DockLeft()
    {
        var width = dockingSprite.sprite.bounds.size.x * dockingSprite.transform.localScale.x * dockingTransform.localScale.x;
        // The horizontal half-extent is size times aspect: size 5 at aspect 1.6 puts the left edge
        // 8 units left of the camera.
        float leftViewSpaceWorldEdge = Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;
        SetPosition(new Vector3(leftViewSpaceWorldEdge + (width / 2), Camera.main.transform.position.y, transform.position.z));
    }
    
    private void DockRight()
    {
        var width = dockingSprite.sprite.bounds.size.x * dockingSprite.transform.localScale.x * dockingTransform.localScale.x;
        float rightViewSpaceWorldEdge = Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect;
        SetPosition(new Vector3(rightViewSpaceWorldEdge - (width / 2), Camera.main.transform.position.y, transform.position.z));
    }

    private void SetPosition(Vector3 newPosition)
    {
        if (dockingTransform.position != newPosition)
        {
            dockingTransform.position = newPosition;
        }
    }

    private void SetScale(float newScale)
    {
        // Compares x only; y follows it and z is kept.
        if (newScale != dockingTransform.localScale.x)
        {
            dockingTransform.localScale = new Vector3(newScale, newScale, dockingTransform.localScale.z);
        }
    }
}
