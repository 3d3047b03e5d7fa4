/*
 * Static tables and formulas for the seven buildings of each town. Names and icons are looked up
 * with the flattened index townIndex × 7 + index. Build time, upgrade cost and gold income grow
 * exponentially with the building index and change at each 25-level milestone. GoldBuy and
 * CrystalBuy are shared sprite slots that start null and must be assigned before anything uses
 * them.
 */
using UnityEngine;
using System;

public class BuildingConfig
{
    public static Sprite GoldBuy = null;
    public static Sprite CrystalBuy = null;

    public const int CountPerTown = 7;
    public const int MilestoneLevels = 25;
    const double MilestoneAccelerate = 4;
    const double MilestoneGoldsFactor = 2;

    private BuildingConfig()
    {
    }
    public static string GetName(int townIndex, int index)
    {
        // Only the flattened index is range-checked, so town 0 with index 7 reads the first name
        // of town 1. Anything outside the 63 names falls back to the localized "Unknown".
        int buildingIndex = townIndex * CountPerTown + index;
        if (buildingIndex >= 0 && buildingIndex < Names.Length)
        {
            return LocalizationManager.instance.GetLocalizedValue(Names[buildingIndex]);
        }
        return LocalizationManager.instance.GetLocalizedValue("Unknown");
    }

    public static double GetAllSeconds(int index, int level)
    {
        double allSeconds = 1.698 * Math.Exp(0.9163 * index);
        // level / MilestoneLevels is integer division, so levels 25–49 divide the time by 4,
        // levels 50–74 by 8, and so on.
        if (level >= MilestoneLevels) allSeconds /= level / MilestoneLevels * MilestoneAccelerate;
        return allSeconds;
    }

    public static double GetBuildGolds(int index, int level)
    {
        double allGolds = 5.007 * Math.Exp(3.135 * index);
        double nextLevelBuildGold = allGolds * Math.Exp(0.122 * (level));

        // The cost jumps on the level just before each milestone. Level 24 multiplies it by 24 /
        // 2.0 = 12, and level 49 by 24.5.
        if ((level + 1) % MilestoneLevels == 0) nextLevelBuildGold *= level / MilestoneGoldsFactor;

        return nextLevelBuildGold;
    }

    public static double GetGoldSpeed(int index, int level)
    {
        double goldSpeed = 2.804 * Math.Exp(1.686 * index);
        if (level >= MilestoneLevels) goldSpeed *= level / MilestoneLevels * MilestoneAccelerate;
        // Income is proportional to level, so level 0 earns nothing. From level 25 on, the
        // per-level rate is also scaled by 4 for each completed 25-level block.
        return level * goldSpeed;
    }

    public static string GetIconName(int townIndex, int index)
    {
        if (townIndex >= 0 && townIndex < IconNames.Length)
        {
            // Only townIndex is checked here; for example, town 1 with index 2 gives
            // "HALLRAMP_0_32".
            return IconNames[townIndex] + "_0_" + (30 + index);
        }
        else
        {
            return "Unknown";
        }
    }

    static string[] Names = new string[] { "Guardhouse", "Archer's Tower", "Griffin Tower", "Barracks", "Monastery", "Training Grounds", "Portal of Glory",
    "Centaur Stables", "Dwarf Cottage", "Homestead", "Enchanted Spring", "Dendroid Arches", "Unicorn Glade", "Dragon Cliffs", "Workshop", "Parapet", "Golem Factory",
    "Mage Tower", "Altar of Wishes", "Golden Pavilion", "Cloud Temple", "Imp Crucible", "Hall of Sins", "Kennels", "Demon Gate", "Hell Hole", "Fire lake",
    "Forsaken Place", "Cursed Temple", "Graveyard", "Tomb of Souls", "Estate", "Mausoleum", "Hall of Darkness", "Dragon Vault", "Warren", "Harpy Loft", "Pillar of Eyes",
    "Chapel of Stilled Voices", "Labyrinth", "Manticore Lair", "Dragon Cave", "Goblin Barracks", "Wolf Pen", "Orc Tower", "Ogre Fort", "Cliff Nest", "Cyclops Cave",
    "Behemoth Lair", "Gnoll Hut", "Lizard Den", "Serpent Fly Hive", "Basilisk Pit", "Gorgon Lair", "Wyvern Nest", "Hydra Pond", "Magic Lantern", "Altar of Air", "Altar of Water",
    "Altar of Fire", "Altar of Earth", "Altar of Thought", "Pyre"};

    static string[] IconNames = new string[] { "HALLCSTL", "HALLRAMP", "HALLTOWR", "HALLINFR", "HALLNECR", "HALLDUNG", "HALLSTRN", "HALLFORT", "HALLELEM" };
}
