/*
 * Keeps one town's saved state: its unlocked flag, one building per slot and the tap meter. It
 * computes the town's gold output and its unlock prices. The prices depend on how many towns in
 * GameState.Instance are already unlocked.
 */
using System;
using UnityEngine;

[Serializable]
public class Town
{
    public int TownIndex;
    public bool Unlocked = false;
    public Building[] Buildings;
    /// <summary>
    /// The tap meter, 0 to 1; a building's output is multiplied by 1 + SpeederValue.
    /// </summary>
    public float SpeederValue = 0;

    public Town()
    {
    }

    public Town(int townIndex)
    {
        TownIndex = townIndex;
        Buildings = new Building[BuildingConfig.CountPerTown];
        for (int i = 0; i < Buildings.Length; i++)
        {
            Buildings[i] = new Building(townIndex, i);
        }
    }

    public string GetName(bool localized = false)
    {
        return TownConfig.GetName(TownIndex, localized);
    }

    public Sprite GetSprite()
    {
        return Resources.Load<Sprite>("Images/" + TownConfig.GetIconName(TownIndex));
    }

    public Sprite GetLockedSprite()
    {
        return GameConfig.GetLockedSprite(GetSprite());
    }

    /// <summary>
    /// True when no building's den holds a creature; a town with no buildings also counts as empty.
    /// </summary>
    public bool IsEmpty()
    {
        foreach (Building building in Buildings)
        {
            if (!building.Creatures.IsEmpty())
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Each building's output is already scaled by SpeedFactor. For example, three buildings at 2
    /// gold/s with SpeederValue 0.5 give 3 × 2 × 1.5 = 9 gold/s.
    /// </summary>
    public double GetGoldSpeed()
    {
        double speed = 0;
        foreach (Building building in Buildings)
        {
            speed += building.GetGoldSpeed() * (1 + SpeederValue);
        }
        return speed;
    }

    public double GetUnlockTownGolds()
    {
        return GameConfig.GetUnlockTownGolds(UnlockedCount());
    }

    public double GetUnlockTownCrystals()
    {
        return GameConfig.GetUnlockTownCrystals(UnlockedCount(), GameState.Instance.GetMaxTownSpeed());
    }

    /// <summary>
    /// Counts over GameState.Instance rather than this town, so every town is quoted the same
    /// price.
    /// </summary>
    private static int UnlockedCount()
    {
        int count = 0;
        foreach (Town town in GameState.Instance.Towns)
        {
            if (town.Unlocked)
            {
                count++;
            }
        }
        return count;
    }
}
