using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A hand's card slots: where each card docks, where it waits hidden before sliding in, and how the
/// slide goes. Slot positions are local to tileParent.
/// </summary>
public class TileHolster : MonoBehaviour
{
    public List<Transform> dockedCardPositions;
    public List<Transform> hiddenCardPositions;
    public float showHideTime;
    public Ease showTilesEase;
    public float startDelay;
    public Transform tileParent;
}
