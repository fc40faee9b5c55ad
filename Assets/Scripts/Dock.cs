/*
 * Slides a lid along its local x axis, keeping y and z, between the x of two marker transforms
 * using DOTween eases. Start snaps it hidden without a tween, and isShowing records whether show
 * or hide was called last.
 */
using DG.Tweening;
using UnityEngine;

public class Dock : MonoBehaviour
{
    public Transform lidTransform;
    public Transform lidHiddenPosition;
    public Transform lidShownPosition;
    public float lidShowHideTime;
    public Ease lidShowEase;
    public Ease lidHideEase;

    private bool isShowing = false;

    private void Start()
    {
        HideDock(true);
    }

    public void ShowDock()
    {
        isShowing = true;
        lidTransform.DOLocalMoveX(lidShownPosition.localPosition.x, lidShowHideTime).SetEase(lidShowEase);
    }

    public void HideDock(bool immediately = false)
    {
        isShowing = false;
        if (immediately)
        {
            lidTransform.localPosition = new Vector3(lidHiddenPosition.localPosition.x, lidTransform.localPosition.y, lidTransform.localPosition.z);
        }
        else
        {
            lidTransform.DOLocalMoveX(lidHiddenPosition.localPosition.x, lidShowHideTime).SetEase(lidHideEase);
        }
    }
}
