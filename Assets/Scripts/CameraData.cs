/*
 * Zoom limits in orthographic size, read by zoom clamping and dock scaling.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CameraData", menuName = "ScriptableObjects/CameraData", order = 1)]
public class CameraData : ScriptableObject
{
    public int minCameraSize;
    public int maxCameraSize;
}
