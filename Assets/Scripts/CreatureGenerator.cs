/*
 * Builds random edge powers for a creature card from a rarity. GenerateCreaturePowers looks up
 * that rarity's target total and per-edge bounds in the data asset. It passes them with a new
 * CreaturePowers object to GenerateValues, which draws each edge at random and then nudges single
 * edges up or down by one until the four sum to the total. Nothing is kept between calls except
 * the data asset and Unity's global Random state, so each call returns an independent object.
 */
using System.Collections.Generic;
using UnityEngine;

public class CreatureGenerator : MonoBehaviour
{
    /// <summary>
    /// Read on every call, so changing a rarity's total or bounds affects the next card generated.
    /// </summary>
    public CreatureGeneratorData data;

    public enum CreatureRarity
    {
        Rare,
        Uncommon,
        Common 
    }

    /// <summary>
    /// Powers come from the per-rarity settings in data; a rarity outside the switch returns all
    /// zeros.
    /// </summary>
    public Creature.CreaturePowers GenerateCreaturePowers(CreatureRarity rarity)
    {
        // A new object per call, with all four edges starting at 0; they stay 0 only if no rarity
        // branch runs.
        Creature.CreaturePowers creaturePowers = new Creature.CreaturePowers();
        switch (rarity)
        {
            case CreatureRarity.Rare:
                // The three branches differ only in which total and bound fields of data they pass
                // on.
                GenerateValues(ref creaturePowers, data.rareCardTotalPower, data.minRarePowerValue, data.maxRarePowerValue);
                break;
            case CreatureRarity.Uncommon:
                GenerateValues(ref creaturePowers, data.uncommonCardTotalPower, data.minUncommonPowerValue, data.maxUncommonPowerValue);
                break;
            case CreatureRarity.Common:
                GenerateValues(ref creaturePowers, data.commonCardTotalPower, data.minCommonPowerValue, data.maxCommonPowerValue);
                break;
        }
        return creaturePowers;
    }

    /// <summary>
    /// Rule: 4 × min ≤ totalPower ≤ 4 × max, otherwise the adjusting loops below never reach the
    /// total and never exit.
    /// </summary>
    private void GenerateValues(ref Creature.CreaturePowers creaturePowers, int totalPower, int minPowerValue, int maxPowerValue)
    {
        var unsetEdges = new List<string>() { "up", "down", "left", "right" };
        // Every edge is set exactly once, in random order.
        while (unsetEdges.Count > 0)
        {
            // Picks among the edges still unset; Count is a valid exclusive upper bound for
            // integer Random.Range.
            string selection = unsetEdges[Random.Range(0, unsetEdges.Count)];
            // Integer Random.Range excludes its upper bound, so this draw gives min..max−1.
            int amount = Random.Range(minPowerValue, maxPowerValue);
            switch (selection)
            {
                case "up":
                    creaturePowers.top = amount;
                    break;
                case "down":
                    creaturePowers.bottom = amount;
                    break;
                case "left":
                    creaturePowers.left = amount;
                    break;
                case "right":
                    creaturePowers.right = amount;
                    break;
            }
            // Removing the picked key shrinks the list, so this loop ends after exactly four
            // passes.
            unsetEdges.Remove(selection);
        }

        // One random edge at a time then moves by 1 toward the total. Raising stops at max and
        // lowering stops at min, so every edge ends within min..max. Example: min 1, max 5, total
        // 12; draws of 2, 3, 1, 4 sum to 10, so two random edges each gain 1.
        if (creaturePowers.Sum() < totalPower)
        {
            while (creaturePowers.Sum() < totalPower)
            {
                // Rebuilt on every pass, so each pass picks from all four edges, including one
                // already at max.
                var updatableValues = new List<string>() { "up", "down", "left", "right" };
                var updatedValue = updatableValues[Random.Range(0, updatableValues.Count)];
                switch (updatedValue)
                {
                    case "up":
                        // An edge already at max is left alone; that pass changes nothing and the
                        // loop simply draws again, so it relies on some edge still being below
                        // max.
                        if (creaturePowers.top < maxPowerValue)
                        {
                            creaturePowers.top = creaturePowers.top + 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                    case "down":
                        if (creaturePowers.bottom < maxPowerValue)
                        {
                            creaturePowers.bottom = creaturePowers.bottom + 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                    case "left":
                        if (creaturePowers.left < maxPowerValue)
                        {
                            creaturePowers.left = creaturePowers.left + 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                    case "right":
                        if (creaturePowers.right < maxPowerValue)
                        {
                            creaturePowers.right = creaturePowers.right + 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                }
            }
        }
        else if (creaturePowers.Sum() > totalPower)
        {
            while (creaturePowers.Sum() > totalPower)
            {
                // Mirrors the raising loop: all four edges are candidates on every pass.
                var updatableValues = new List<string>() { "up", "down", "left", "right" };
                var updatedValue = updatableValues[Random.Range(0, updatableValues.Count)];
                switch (updatedValue)
                {
                    case "up":
                        // An edge at min is skipped. Example: min 1, max 5, total 8, draws of 4,
                        // 4, 3, 2 sum to 13, so five passes that hit edges above 1 each lower one
                        // by 1.
                        if (creaturePowers.top > minPowerValue)
                        {
                            creaturePowers.top = creaturePowers.top - 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                    case "down":
                        if (creaturePowers.bottom > minPowerValue)
                        {
                            creaturePowers.bottom = creaturePowers.bottom - 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                    case "left":
                        if (creaturePowers.left > minPowerValue)
                        {
                            creaturePowers.left = creaturePowers.left - 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                    case "right":
                        if (creaturePowers.right > minPowerValue)
                        {
                            creaturePowers.right = creaturePowers.right - 1;
                            updatableValues.Remove(updatedValue);
                        }
                        break;
                }
            }
        }
    }
}
