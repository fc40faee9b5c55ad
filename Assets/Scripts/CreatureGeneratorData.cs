/*
 * Asset holding, for rare, uncommon and common cards, a total card power plus min and max bounds
 * for a single power value.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "CreatureGeneratorData", menuName = "ScriptableObjects/CreatureGeneratorData", order = 1)]
public class CreatureGeneratorData : ScriptableObject
{
    public int rareCardTotalPower;
    public int minRarePowerValue;
    public int maxRarePowerValue;
    
    public int uncommonCardTotalPower;
    public int minUncommonPowerValue;
    public int maxUncommonPowerValue;
    
    public int commonCardTotalPower;
    public int minCommonPowerValue;
    public int maxCommonPowerValue;
}
