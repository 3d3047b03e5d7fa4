/*
 * Static data for nine heroes. Names and class names go through localization, and icon names are
 * returned as stored. Level progression comes from a cumulative experience table and a linear
 * spell-point rule.
 */
using System;

public class HeroConfig
{
    public const int Count = 9;
    public const int CreaturesCount = 7;
    public const int MagicCount = 6;
    public const float DoubleSpellSeconds = 120;
    public const float AutoSpellSeconds = 120;

    private HeroConfig()
    {
    }
    public static string GetName(int index)
    {
        if (index >= 0 && index < Names.Length)
        {
            return LocalizationManager.instance.GetLocalizedValue(Names[index]);
        }
        return LocalizationManager.instance.GetLocalizedValue("Unknown");
    }

    public static string GetIconName(int index)
    {
        if (index >= 0 && index < IconNames.Length)
        {
            return IconNames[index];
        }
        return "Unknown";
    }

    public static string GetHeroType(int index)
    {
        if (index >= 0 && index < HeroTypes.Length)
        {
            return LocalizationManager.instance.GetLocalizedValue(HeroTypes[index]);
        }
        return LocalizationManager.instance.GetLocalizedValue("Unknown");
    }

    public static int GetAllExperience(int level)
    {
        // Negative levels return int.MaxValue. Levels past the end of the table clamp to its last
        // entry, 1810034207.
        if (level >= 0)
        {
            level = Math.Min(level, Experiences.Length - 1);
            return Experiences[level];
        }
        return int.MaxValue;
    }

    public static int GetAllSpellPoints(int level)
    {
        // Ten points per level, so level 5 has 50.
        return level * 10;
    }

    /// <summary>
    /// Localization keys, indexed in step with IconNames and HeroTypes.
    /// </summary>
    static string[] Names = new string[] {
        "Edric", "Clancy", "Fafner", "Calh", "Charna", "Ajit", "Crag Hack", "Alkin", "Ignissa"
    };

    static string[] IconNames = new string[] {
        "HPL002KN.bmp", "HPL022RN.bmp", "HPL037AL.bmp", "HPL053HR.bmp", "HPL067DK.bmp", "HPL083OV.bmp", "HPL102BR.bmp", "HPL116BS.bmp", "HPL002PL.bmp"
    };

    static string[] HeroTypes = new string[] {
        "KNIGHT", "RANGER", "ALCHEMIST", "DEMONIAC", "DEATH KNIGHT", "OVERLORD", "BARBARIAN", "BEASTMASTER", "PLANESWALKER"
    };

    /// <summary>
    /// Cumulative experience per level, starting at 0 for level 0. The values rise strictly, and
    /// all of them fit in an int.
    /// </summary>
    static int[] Experiences = new int[] {
        0, 1000, 2000, 3200, 4600, 6200, 8000, 10000, 12200, 14700, 17500, 20600, 24320,
        28784, 34140, 40567, 48279, 57533, 68637, 81961, 97949, 117134, 140156, 167782,
        200933, 240714, 288451, 345735, 414475, 496963, 595948, 714730, 857268, 1028313,
        1233567, 1479871, 1775435, 2130111, 2555722, 3066455, 3679334, 4414788, 5297332,
        6356384, 7627246, 9152280, 10982320, 13178368, 15813625, 18975933, 22770702, 27324424,
        32788890, 39346249, 47215079, 56657675, 67988790, 81586128, 97902933, 117483099,
        140979298, 169174736, 203009261, 243610691, 292332407, 350798466, 420957736,
        505148860, 606178208, 727413425, 872895685, 1047474397, 1256968851, 1508362195, 1810034207};
}
