/// <summary>
/// Static data for six spells, kept in parallel arrays indexed 0–5: names, sound names, spell-point
/// costs, damage and durations in seconds. Every getter range-checks the index. Out of range, names
/// fall back to "Unknown" (localized only when asked) and numbers fall back to 0. For example,
/// index 2 gives Lightning Bolt, 60 spell points, damage 40 and 30 seconds. Adding a spell means
/// extending all five arrays together and raising Count.
/// </summary>
public class SpellConfig
{
    public const int Count = 6;

    private SpellConfig()
    {
    }
    public static string GetName(int index, bool localized)
    {
        string nameKey;
        if (index >= 0 && index < Names.Length)
        {
            nameKey = Names[index];
        }
        else
        {
            nameKey = "Unknown";
        }

        if (localized)
        {
            return LocalizationManager.instance.GetLocalizedValue(nameKey);
        }
        else
        {
            return nameKey;
        }
    }

    public static string GetSoundName(int index)
    {
        if (index >= 0 && index < SoundNames.Length)
        {
            return SoundNames[index];
        }
        return "Unknown";
    }

    public static int GetSpellPoint(int index)
    {
        if (index >= 0 && index < SpellPoints.Length)
        {
            return SpellPoints[index];
        }
        return 0;
    }

    public static double GetDamage(int index)
    {
        if (index >= 0 && index < Damages.Length)
        {
            return Damages[index];
        }
        return 0;
    }

    public static float GetAllSeconds(int index)
    {
        if (index >= 0 && index < AllSeconds.Length)
        {
            return AllSeconds[index];
        }
        return 0;
    }

    static string[] Names = new string[] {
        "Magic Arrow", "Ice Bolt", "Lightning Bolt", "Frost Ring", "Fireball", "Meteor Shower" };

    static string[] SoundNames = new string[] {
        "MAGICBLT", "ICERAY", "LIGHTBLT", "FROSTING", "SPONTCOMB", "METEOR" };

    static int[] SpellPoints = new int[] {
        10, 32, 60, 96, 150, 192 };

    static double[] Damages = new double[] {
        20, 30, 40, 45, 50, 55 };

    static float[] AllSeconds = new float[] {
        10, 20, 30, 40, 50, 60 };
}
