/*
 * Keeps one building's saved state: its town, slot, level, build timer and creature stack. Its
 * names, icons, build times, costs and gold output come from BuildingConfig. Times, costs and
 * output are looked up by slot index and Level only, not by town, and output is also scaled by
 * GameState's SpeedFactor.
 */
using System;
using UnityEngine;

/// <summary>
/// A building of a town; building n is the den of the town's creature n.
/// </summary>
[Serializable]
public class Building
{
    public int TownIndex;
    public int BuildingIndex;
    /// <summary>
    /// 0 means not built.
    /// </summary>
    public int Level = 0;
    public double AllSeconds;
    public double RemainSeconds;
    public Creatures Creatures;

    public Building()
    {
    }

    public Building(int townIndex, int buildingIndex)
    {
        TownIndex = townIndex;
        BuildingIndex = buildingIndex;
        // Level is still 0 here, so the timer starts full at the level-0 build time.
        AllSeconds = GetAllSeconds();
        RemainSeconds = AllSeconds;
        // The den starts as an empty stack (count 0) of creature number buildingIndex of this
        // town.
        Creatures = new Creatures(townIndex, buildingIndex, 0);
    }

    public void SetRemainSeconds(double seconds)
    {
        RemainSeconds = seconds;
    }

    public string GetName()
    {
        return BuildingConfig.GetName(TownIndex, BuildingIndex);
    }

    public Sprite GetSprite()
    {
        return Resources.Load<Sprite>("Images/" + BuildingConfig.GetIconName(TownIndex, BuildingIndex));
    }

    /// <summary>
    /// Computes the time for the current Level; the AllSeconds field keeps whatever was last
    /// stored.
    /// </summary>
    public double GetAllSeconds()
    {
        return BuildingConfig.GetAllSeconds(BuildingIndex, Level);
    }

    public double GetBuildGolds()
    {
        return BuildingConfig.GetBuildGolds(BuildingIndex, Level);
    }

    public double GetGoldSpeed()
    {
        return BuildingConfig.GetGoldSpeed(BuildingIndex, Level) * GameState.Instance.SpeedFactor;
    }
}
