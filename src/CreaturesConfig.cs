/*
 * Static per-creature data for nine towns of seven creatures each. It is stored as parallel arrays
 * laid out town by town, so every lookup turns (townIndex, index) into townIndex × 7 + index.
 * Names and plural names go through the localization manager, while icon names, fight prefixes and
 * combat stats are returned raw. The ActionID enum and its helpers map animation actions to name
 * strings and say which of them loop. Out-of-range lookups return a fallback ("Unknown", -1, 0,
 * false or null) instead of throwing.
 */
using UnityEngine;

public class CreaturesConfig
{
    /// <summary>
    /// Equals the number of members in ActionID, which is ten.
    /// </summary>
    public const int ActionCount = 10;
    public const int CountPerTown = 7;
    /// <summary>
    /// Length of one production week in seconds; GetAllSeconds divides it by a creature's weekly
    /// count.
    /// </summary>
    public const double WeekSeconds = 400;

    private CreaturesConfig()
    {
    }
    public static string GetName(int townIndex, int index)
    {
        // Only the flattened index is range-checked, so an index of 7 or more spills into the next
        // town's entries.
        int creatureIndex = townIndex * CountPerTown + index;
        if (creatureIndex >= 0 && creatureIndex < Names.Length)
        {
            return LocalizationManager.instance.GetLocalizedValue(Names[creatureIndex]);
        }
        return LocalizationManager.instance.GetLocalizedValue("Unknown");
    }

    public static string GetPluralName(int townIndex, int index)
    {
        int creatureIndex = townIndex * CountPerTown + index;
        // Uses the same flattened index as GetName, so PluralNames and Names must keep the same
        // order.
        if (creatureIndex >= 0 && creatureIndex < PluralNames.Length)
        {
            return LocalizationManager.instance.GetLocalizedValue(PluralNames[creatureIndex]);
        }
        return LocalizationManager.instance.GetLocalizedValue("Unknown");
    }

    public static double GetAllSeconds(int townIndex, int index)
    {
        int creatureIndex = townIndex * CountPerTown + index;
        // Seconds per creature is 400 divided by the weekly count: 14 per week gives about 28.6
        // seconds and 1 per week gives 400. An out-of-range index returns 0 without dividing.
        if (creatureIndex >= 0 && creatureIndex < NumberPerWeek.Length) return WeekSeconds / NumberPerWeek[creatureIndex];
        return 0;
    }

    public static string GetIconName(int townIndex, int index)
    {
        // 城镇中的生物图片顺序和配置文件不一致
        if (townIndex == 8)
        {
            // For town 8, an index outside 0–6 matches no case and ends at return null.
            switch (index)
            {
                case 0:
                    return "TWCRPORT_0_120";
                case 1:
                    return "TWCRPORT_0_114";
                case 2:
                    return "TWCRPORT_0_117";
                case 3:
                    return "TWCRPORT_0_116";
                case 4:
                    return "TWCRPORT_0_115";
                case 5:
                    return "TWCRPORT_0_122";
                case 6:
                    return "TWCRPORT_0_132";
            }
        }
        else
        {
            // Icons are numbered in steps of two, 14 numbers per town. Town 0 index 0 gives 2, and
            // town 3 index 6 gives 42 + 14 = 56.
            int iconId = townIndex * 2 * CountPerTown + 2 * (index + 1);
            return "TWCRPORT_0_" + iconId;
        }
        return null;
    }

    public static string GetFighterNamePrefix(int townIndex, int index)
    {
        int creatureIndex = townIndex * CountPerTown + index;
        // The prefix is returned as stored, without localization; for example, town 0 index 0
        // gives "CPKMAN".
        if (creatureIndex >= 0 && creatureIndex < FightNames.Length)
        {
            return FightNames[creatureIndex];
        }
        return "Unknown";
    }

    /// <summary>
    /// The values are not contiguous (1, 6, 9–11 and 13–19 are skipped), so an ActionID cannot
    /// serve as a dense array index.
    /// </summary>
    public enum ActionID
    {
        Moving = 0,
        Holding = 2,
        Hitted = 3,
        Defence = 4,
        Death = 5,
        TurnLeft = 7,
        TurnRight = 8,
        AttackFront = 12,
        MoveStart = 20,
        MoveEnd = 21,
    }

    public static string GetActionName(CreaturesConfig.ActionID actionID)
    {
        // Each defined action maps to an uppercase name. A value cast from an undefined number
        // reaches default and gives "Unknown".
        switch (actionID)
        {
            case ActionID.Holding:
                return "HOLDING";
            case ActionID.Moving:
                return "MOVING";
            case ActionID.Hitted:
                return "HITTED";
            case ActionID.Defence:
                return "DEFENCE";
            case ActionID.Death:
                return "DEATH";
            case ActionID.TurnLeft:
                return "TURN_L";
            case ActionID.TurnRight:
                return "TURN_R";
            case ActionID.AttackFront:
                return "ATTACK_FRONT";
            case ActionID.MoveStart:
                return "MOVE_START";
            case ActionID.MoveEnd:
                return "MOVE_END";
            default:
                return "Unknown";
        }
    }

    /// <summary>
    /// Returns true only for Holding and Moving, and false for every other action, including Death
    /// and both turns.
    /// </summary>
    public static bool IsActionLoop(CreaturesConfig.ActionID actionID)
    {
        // Configurable
        switch (actionID)
        {
            case ActionID.Holding:
                return true;
            case ActionID.Moving:
                return true;
            default:
                return false;
        }
    }

    // Normal creatures HP good for debug
    public static double GetHP(int townIndex, int creaturesIndex)
    {
        // Uses the same flattened index as the other stat getters. The -1 returned for an
        // out-of-range lookup is a marker, so callers must not treat it as a real HP value.
        int index = townIndex * CountPerTown + creaturesIndex;
        if (index >= 0 && index < HPs.Length)
        {
            return HPs[index];
        }
        return -1;
    }

    public static double GetMinDamage(int townIndex, int creaturesIndex)
    {
        int index = townIndex * CountPerTown + creaturesIndex;
        // Returns -1 out of range, like GetHP.
        if (index >= 0 && index < MinDamages.Length)
        {
            return MinDamages[index];
        }
        return -1;
    }

    public static double GetMaxDamage(int townIndex, int creaturesIndex)
    {
        int index = townIndex * CountPerTown + creaturesIndex;
        // Returns -1 out of range, like GetMinDamage, so the pair stays consistent.
        if (index >= 0 && index < MaxDamages.Length)
        {
            return MaxDamages[index];
        }
        return -1;
    }

    public static int GetSpeed(int townIndex, int creaturesIndex)
    {
        int index = townIndex * CountPerTown + creaturesIndex;
        // Speeds are integers, unlike the double-valued HP and damage tables; -1 marks a bad
        // index.
        if (index >= 0 && index < Speeds.Length)
        {
            return Speeds[index];
        }
        return -1;
    }

    public static bool IsDoubleSize(int townIndex, int creaturesIndex)
    {
        // An out-of-range lookup reports a normal-size creature.
        int index = townIndex * CountPerTown + creaturesIndex;
        if (index >= 0 && index < DoubleSizes.Length)
        {
            return DoubleSizes[index];
        }
        return false;
    }

    /// <summary>
    /// Holds seven values per town, in the same town and creature order as Names. Inserting or
    /// removing an entry shifts every later creature.
    /// </summary>
    static double[] HPs = new double[] {
        // Castle creatures
        10, 10, 25, 35, 30, 100, 200,
        // Rampart creatures
        8, 20, 15, 30, 55, 90, 180,
        // Tower creatures
        4, 16, 30, 25, 40, 110, 150,
        // Inferno creatures
        4, 13, 25, 35, 45, 90, 160,
        // Necropolis creatures
        6, 15, 18, 30, 30, 120, 150,
        // Dungeon creatures
        5, 14, 22, 25, 50, 80, 180,
        // Stronghold creatures
        5, 10, 15, 40, 60, 70, 160,
        // Fortress creatures
        6, 14, 20, 35, 70, 70, 175,
        // Conflux creatures
        3, 25, 30, 35, 40, 75, 150 };

    /// <summary>
    /// Paired with MaxDamages by index. Every pair has min ≤ max; for example, the seventh Castle
    /// entry is 50–50.
    /// </summary>
    static double[] MinDamages = new double[] {
        // Castle creatures
        1, 2, 3, 6, 10, 15, 50,
        // Rampart creatures
        2, 2, 3, 5, 10, 18, 40,
        // Tower creatures
        1, 2, 4, 7, 13, 20, 40,
        // Inferno creatures
        1, 2, 2, 7, 13, 16, 30,
        // Necropolis creatures
        1, 2, 3, 5, 11, 15, 25,
        // Dungeon creatures
        1, 1, 3, 6, 12, 14, 40,
        // Stronghold creatures
        1, 2, 2, 6, 11, 16, 30,
        // Fortress creatures
        2, 2, 2, 6, 12, 14, 25,
        // Conflux creatures
        1, 2, 3, 4, 4, 10, 30 };

    static double[] MaxDamages = new double[] {
        // Castle creatures
        3, 3, 6, 9, 12, 25, 50,
        // Rampart creatures
        3, 4, 5, 9, 14, 22, 50,
        // Tower creatures
        2, 3, 5, 9, 16, 20, 60,
        // Inferno creatures
        2, 4, 7, 9, 17, 24, 40,
        // Necropolis creatures
        3, 3, 5, 8, 13, 30, 50,
        // Dungeon creatures
        3, 4, 5, 8, 20, 20, 50,
        // Stronghold creatures
        2, 4, 5, 12, 15, 20, 50,
        // Fortress creatures
        3, 3, 5, 10, 16, 18, 45,
        // Conflux creatures
        2, 8, 7, 6, 8, 20, 40 };

    /// <summary>
    /// Seven integer speeds per town, aligned with Names.
    /// </summary>
    static int[] Speeds = new int[] {
        // Castle creatures
        4, 4, 6, 5, 5, 7, 12,
        // Rampart creatures
        6, 3, 6, 8, 3, 7, 10,
        // Tower creatures
        4, 6, 3, 5, 7, 5, 7,
        // Inferno creatures
        5, 4, 7, 5, 6, 9, 11,
        // Necropolis creatures
        4, 3, 5, 6, 6, 7, 9,
        // Dungeon creatures
        4, 6, 5, 5, 6, 7, 11,
        // Stronghold creatures
        5, 6, 4, 4, 7, 6, 6,
        // Fortress creatures
        4, 4, 9, 5, 5, 7, 5,
        // Conflux creatures
        7, 7, 5, 6, 4, 7, 15 };

    /// <summary>
    /// Private, so within this class only IsDoubleSize reads it; aligned with Names.
    /// </summary>
    static bool[] DoubleSizes = new bool[] {
        // Castle creatures
        false, false, true, false, false, true, false,
        // Rampart creatures
        true, false, false, true, false, true, true,
        // Tower creatures
        false, false, false, false, false, true, false,
        // Inferno creatures
        false, false, true, false, false, false, false,
        // Necropolis creatures
        false, false, false, false, false, true, true,
        // Dungeon creatures
        false, false, false, true, false, true, true,
        // Stronghold creatures
        false, true, false, false, true, false, true,
        // Fortress creatures
        false, false, false, true, true, true, true,
        // Conflux creatures
        false, false, true, false, false, false, true };

    /// <summary>
    /// Holds localization keys in the flattened town order; GetName looks each key up rather than
    /// returning it directly.
    /// </summary>
    static string[] Names = new string[] { "Pikeman", "Archer", "Griffin", "Swordsman", "Monk", "Cavalier", "Angel", "Centaur", "Dwarf", "Wood Elf",
        "Pegasus", "Dendroid Guard", "Unicorn", "Green Dragon", "Gremlin", "Stone Gargoyle", "Stone Golem", "Mage", "Genie", "Naga", "Giant",
        "Imp", "Gog", "Hell Hound", "Demon", "Pit Fiend", "Efreeti", "Devil", "Skeleton", "Walking Dead", "Wight", "Vampire", "Lich",
        "Black Knight", "Bone Dragon", "Troglodyte", "Harpy", "Beholder", "Medusa", "Minotaur", "Manticore", "Red Dragon", "Goblin", "Wolf Rider",
        "Orc", "Ogre", "Roc", "Cyclops", "Behemoth", "Gnoll", "Lizardman", "Serpent Fly", "Basilisk", "Gorgon", "Wyvern", "Hydra", "Pixie", "Air Elemental",
        "Water Elemental", "Fire Elemental", "Earth Elemental", "Psychic Elemental", "Firebird"};

    /// <summary>
    /// Must stay index-aligned with Names, entry for entry.
    /// </summary>
    static string[] PluralNames = new string[] { "Pikemen", "Archers", "Griffins", "Swordsmen", "Monks", "Cavaliers", "Angels", "Centaurs", "Dwarfs", "Wood Elves",
        "Pegasuses", "Dendroid Guards", "Unicorns", "Green Dragons", "Gremlins", "Stone Gargoyles", "Stone Golems", "Mages", "Genies", "Nagas", "Giants",
        "Imps", "Gogs", "Hell Hounds", "Demons", "Pit Fiends", "Efreetis", "Devils", "Skeletons", "Walking Deads", "Wights", "Vampires", "Liches",
        "Black Knights", "Bone Dragons", "Troglodytes", "Harpies", "Beholders", "Medusas", "Minotaurs", "Manticores", "Red Dragons", "Goblins", "Wolf Riders",
        "Orcs", "Ogres", "Rocs", "Cyclopes", "Behemoths", "Gnolls", "Lizardmen", "Serpent Flies", "Basilisks", "Gorgons", "Wyverns", "Hydras", "Pixies", "Air Elementals",
        "Water Elementals", "Fire Elementals", "Earth Elementals", "Psychic Elementals", "Firebirds"};

    /// <summary>
    /// Every weekly count here is at least 1, so GetAllSeconds never divides by zero for a valid
    /// index.
    /// </summary>
    static int[] NumberPerWeek = new int[] {
        // Castle creatures
        14, 9, 7, 4, 3, 2, 1,
        // Rampart creatures
        14, 8, 7, 5, 3, 2, 1,
        // Tower creatures
        16, 9, 6, 4, 3, 2, 1,
        // Inferno creatures
        15, 8, 5, 4, 3, 2, 1,
        // Necropolis creatures
        12, 8, 7, 4, 3, 2, 1,
        // Dungeon creatures
        14, 8, 7, 4, 3, 2, 1,
        // Stronghold creatures
        15, 9, 7, 4, 3, 2, 1,
        // Fortress creatures
        12, 9, 8, 4, 3, 2, 1,
        // Conflux creatures
        20, 6, 6, 5, 4, 2, 1 };

    /// <summary>
    /// Raw prefixes, not localization keys, in the same order as Names.
    /// </summary>
    static string[] FightNames = new string[] {
        // Castle creatures
        "CPKMAN", "CLCBOW", "CGRIFF", "CSWORD", "CMONKK", "CCAVLR", "CANGEL",
        // Rampart creatures
        "CCENTR", "CDWARF", "CELF", "CPEGAS", "CTREE", "CUNICO", "CGDRAG",
        // Tower creatures
        "CGREMA", "CGARGO", "CSGOLE", "CMAGE", "CGENIE", "CNAGA", "CLTITA",
        // Inferno creatures
        "CIMP", "CGOG", "CHHOUN", "COHDEM", "CPFIEN", "CEFREE", "CDEVIL",
        // Necropolis creatures
        "CSKELE", "CZOMBI", "CWIGHT", "CVAMP", "CLICH", "CBKNIG", "CNDRGN",
        // Dungeon creatures
        "CTROGL", "CHARPY", "CBEHOL", "CMEDUS", "CMINOT", "CMCORE", "CRDRGN",
        // Stronghold creatures
        "CGOBLI", "CBWLFR", "CORC", "COGRE", "CROC", "CCYCLR", "CYBEHE", 
        // Fortress creatures
        "CGNOLL", "CPLIZA", "CDRFLY", "CBASIL", "CCGORG", "CWYVER", "CHYDRA",
        // Conflux creatures
        "CPIXIE", "CAELEM", "CWELEM", "CFELEM", "CEELEM", "CPSYEL", "CFBIRD" };
}
