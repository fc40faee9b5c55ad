/*
 * Pans the main camera when the left mouse button is dragged and zooms it with the scroll wheel,
 * keeping the view inside a rectangle fixed in Awake. No input is read during a GameManager camera
 * tween or intro or a GrabManager grab. Zoom eases toward a target size each LateUpdate, and each
 * pan or zoom step ends with CorrectBounds.
 */
using UnityEngine;

public class CameraController : MonoBehaviour
{
    public CameraData cameraData;
    public Transform cameraTransform;
    public float scrollLerpSpeed;
    public float scrollSpeed;

    private float boundsTop;
    private float boundsBottom;
    private float boundsRight;
    private float boundsLeft;
    private Vector2 positionLastFrame;
    private float targetOrthographicSize;

    private void Awake()
    {
        targetOrthographicSize = Camera.main.orthographicSize;
        // Bounds are the view at maximum zoom around the start position, so at full zoom-out the
        // view fills them exactly.
        boundsTop = Camera.main.transform.position.y + cameraData.maxCameraSize;
        boundsBottom = Camera.main.transform.position.y - cameraData.maxCameraSize;
        boundsRight = Camera.main.transform.position.x + (cameraData.maxCameraSize * Camera.main.aspect);
        boundsLeft = Camera.main.transform.position.x - (cameraData.maxCameraSize * Camera.main.aspect);
    }
    
    private void LateUpdate()
    {
        if (!GameManager.IsTweeningCamera() && !GameManager.IsPlayingIntro())
        {
            if (!GrabManager.IsGrabbing())
            {
                if (Input.GetMouseButton(0))
                {
                    Vector2 currentTouchPosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                    // Moving by old minus new cursor world point keeps the grabbed world point
                    // under the cursor.
                    Vector2 worldPositionChange = positionLastFrame - currentTouchPosition;
                    cameraTransform.Translate(worldPositionChange, Space.World);
                    CorrectBounds();
                }

                // Sampled every frame and after the pan, so a new press moves only by one frame's
                // cursor motion.
                positionLastFrame = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                if (Input.mouseScrollDelta.y != 0)
                {
                    // Reversing zoom mid-ease restarts from the current size: easing from 5 toward
                    // 3, a scroll out first resets the target to 5.
                    if (Mathf.Sign(Input.mouseScrollDelta.y) != Mathf.Sign(Camera.main.orthographicSize - targetOrthographicSize))
                    {
                        targetOrthographicSize = Camera.main.orthographicSize;
                    }

                    // Positive scroll zooms in: target 5, delta 1 and scrollSpeed 2 give 3, then
                    // clamped to the CameraData range.
                    targetOrthographicSize = Mathf.Clamp(
                        targetOrthographicSize - (Input.mouseScrollDelta.y * scrollSpeed),
                        cameraData.minCameraSize,
                        cameraData.maxCameraSize
                    );
                }
            }

            LerpToOrthographicSize();
        }
        else
        {
            // Follows size changes made elsewhere, so no stale zoom target resumes later.
            targetOrthographicSize = Camera.main.orthographicSize;
        }
    }

    private void LerpToOrthographicSize()
    {
        if (Camera.main.orthographicSize != targetOrthographicSize)
        {
            // Closes scrollLerpSpeed*deltaTime of the gap each frame; for example, 10*0.02 closes
            // 20%.
            Camera.main.orthographicSize = Mathf.Lerp(Camera.main.orthographicSize, targetOrthographicSize, scrollLerpSpeed * Time.deltaTime);
            CorrectBounds();
        }
    }
    
    private void CorrectBounds()
    {
        Vector2 boundsCorrection = Vector2.zero;
        float topViewSpaceWorldEdge = Camera.main.transform.position.y + Camera.main.orthographicSize;
        float bottomViewSpaceWorldEdge = Camera.main.transform.position.y - Camera.main.orthographicSize;
        float rightViewSpaceWorldEdge = Camera.main.transform.position.x + Camera.main.orthographicSize * Camera.main.aspect;
        float leftViewSpaceWorldEdge = Camera.main.transform.position.x - Camera.main.orthographicSize * Camera.main.aspect;
            
        // An overshoot is subtracted below: bound 10 and view top 11 move the camera down 1. Only
        // one side per axis is checked.
        if(topViewSpaceWorldEdge > boundsTop)
        {
            boundsCorrection += new Vector2(0, topViewSpaceWorldEdge - boundsTop);
        }
        else if (bottomViewSpaceWorldEdge < boundsBottom)
        {
            boundsCorrection += new Vector2(0, bottomViewSpaceWorldEdge - boundsBottom);
        }

        if (rightViewSpaceWorldEdge > boundsRight)
        {
            boundsCorrection += new Vector2(rightViewSpaceWorldEdge - boundsRight, 0);
        }
        else if (leftViewSpaceWorldEdge < boundsLeft)
        {
            boundsCorrection += new Vector2(leftViewSpaceWorldEdge - boundsLeft, 0);
        }

        if (boundsCorrection != Vector2.zero)
        {
            cameraTransform.Translate(-boundsCorrection, Space.World);
        }
    }
}
