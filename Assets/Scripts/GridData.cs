using UnityEngine;

/// <summary>
/// Cell spacing in pixels, and the empty tile the editor lays the board with.
/// </summary>
[CreateAssetMenu(fileName = "GridData", menuName = "ScriptableObjects/GridData", order = 1)]
public class GridData : ScriptableObject
{
    public int tileSizePixels;
    public int gridPaddingPixels;
    public GameObject tilePrefab;
}
