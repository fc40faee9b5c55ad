/*
 * Holds tuning values as a ScriptableObject asset, which GameManager exposes to other code through
 * static getters.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "GameData", menuName = "ScriptableObjects/GameData", order = 1)]
public class GameData : ScriptableObject
{
    public int monumentBuffAmount;

    public int landBuffAmountLevelOne;
    public int landBuffAmountLevelTwo;
    public int landBuffAmountLevelThree;

    public Color monumentBuffColor;

    public Color mountainBuffColor;
    public Color forestBuffColor;
    public Color lakeBuffColor;

    public int maxLandLevel;

    /// <summary>
    /// Read through GameManager.GetFlipWaitTime, which returns 0 when no GameManager exists.
    /// </summary>
    public float flipWaitTime;

    // Land tile offsets
    public List<Vector2> onPlaceCreatureRevealTiles;
}
