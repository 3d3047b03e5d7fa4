/// <summary>
/// Names and icon names for nine towns, in the same town order as the per-town rows of
/// BuildingConfig and CreaturesConfig. GetName returns the raw key unless localized is true. Both
/// getters return "Unknown" for an out-of-range index. Icon suffixes step by two, so town 3 is
/// "ITPT_0_6".
/// </summary>
public class TownConfig
{
    public const float CountDownSeconds = 10;
    public const int Count = 9;

    public const float DoubleGoldProfitSeconds = 120;

    private TownConfig()
    {
    }
    public static string GetName(int index, bool localized = false)
    {
        string nameKey = null;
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

    public static string GetIconName(int index)
    {
        if (index >= 0 && index < IconNames.Length)
        {
            return IconNames[index];
        }
        return "Unknown";
    }

    static string[] Names = new string[] { "Castle", "Rampart", "Tower", "Inferno", "Necropolis", "Dungeon", "Stronghold", "Fortress", "Conflux"};

    // 0, 2, 4, ...
    static string[] IconNames = new string[] {"ITPT_0_0", "ITPT_0_2", "ITPT_0_4", "ITPT_0_6", "ITPT_0_8", "ITPT_0_10", "ITPT_0_12", "ITPT_0_14", "ITPT_0_16" };
}
