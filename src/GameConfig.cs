/*
 * Game-wide constants, shared audio clip slots and helper functions. The helpers cover
 * large-number formatting with suffixes, exponential unlock prices for towns and heroes, a
 * speed-dependent gold-to-crystal conversion, a lock overlay painted onto textures and sprites, a
 * local-position comparison, and the store link. The audio clips start null and must be assigned
 * before they are played.
 */
using UnityEngine;

public class GameConfig
{
    public const string Version = "1.0.0";
    public const double InitialGolds = 11;
    public const double InitialCrystals = 0;

    public static AudioClip ButtonEffect = null;
    public static AudioClip TailWindEffect = null;
    public static AudioClip GoodLuckEffect = null;
    public static AudioClip Pickup01Effect = null;
    public static AudioClip NWHEROLVEffect = null;
    public static AudioClip Pickup04Effect = null;

    private GameConfig()
    {
    }

    /// <summary>
    /// One suffix for each factor of 1000 above one million: index 0 labels millions, index 1 the
    /// next factor, and so on through 20 entries.
    /// </summary>
    static string[] Postfix = new string[] {
        "M", "B", "T", "q", "Q", "s", "S", "O", "N", "d", "U", "D", "!", "@", "#", "$", "%", "^", "&", "*"
    };
    public static string FormatNumber(double value)
    {
        if (double.IsInfinity(value))
        {
            return LocalizationManager.instance.GetLocalizedValue("INFINITY");
        }

        double unit = 1000000;
        if (value < unit)
        {
            // Values below one million, including all negatives, are printed in full with group
            // separators and no decimals.
            return value.ToString("N0");
        }

        int postfixIndex = 0;
        value /= unit;
        // The comparison is strictly greater, so 1e9 stays at 1000 and prints as "1,000.00 M".
        // 2.5e9 becomes 2.5 with index 1, which prints "2.50 B" in a two-decimal culture.
        while (value > 1000)
        {
            unit *= 1000;
            value /= 1000;
            postfixIndex++;
        }

        // Past the 20th suffix, that is for values above about 1e66, the number is shown as
        // infinity.
        if (postfixIndex >= Postfix.Length)
        {
            // Just inf
            return LocalizationManager.instance.GetLocalizedValue("INFINITY");
        }

        return value.ToString("N") + " " + Postfix[postfixIndex];
    }

    private const string AppleAppStoreURL = "itms-apps://itunes.apple.com/app/id0000000000";
    private const string GooglePlayStoreURL = "https://play.google.com/store/apps/details?id=com.example.game";

    public static double GetUnlockTownGolds(int unlockedTownCount)
    {
        // The first town costs zero. Each further town multiplies the base by e³ ≈ 20.09, so one
        // unlocked town costs (20.09 − 1) × 6e6 ≈ 114.5 million.
        return (System.Math.Exp(unlockedTownCount * 3) - 1) * 6000000;
    }

    public static double GetUnlockTownCrystals(int unlockedTownCount, double curSpeed)
    {
        return Golds2Crystals(GetUnlockTownGolds(unlockedTownCount), curSpeed);
    }

    public static double Golds2Crystals(double needGolds, double curSpeed)
    {
        // Faster income makes each crystal worth more gold. At speed 100 one crystal buys 6,000
        // gold, so 114.5 million gold needs ceil(19,085.5) = 19,086 crystals.
        double crystalBuyBase = 1000 + 50 * curSpeed;
        return System.Math.Ceiling(needGolds / crystalBuyBase);
    }

    public static Texture2D GetLockedTexture(Texture2D background)
    {
        Texture2D cover = Resources.Load<Texture2D>("Images/TPTHCHK_0_1");

        Color[] back = background.GetPixels();
        Color[] front = cover.GetPixels();

        int width = background.width;
        int height = background.height;

        // Walks the cover's rows from the bottom, copies only its non-transparent pixels and
        // mirrors the columns from the right edge, so the cover sits flipped in the bottom-right
        // corner. The cover must be no larger than the background.
        for (int i = 0; i < cover.height; ++i)
        {
            for (int j = 0; j < cover.width; ++j)
            {
                int x = (width - j - 1);
                if (front[j + i * cover.width].a != 0)
                {
                    back[x + i * width] = front[j + i * cover.width];
                }
            }
        }

        // Writes into a new texture, so the background passed in is left unchanged.
        Texture2D backgroundCopy = new Texture2D(background.width, background.height);
        backgroundCopy.SetPixels(back);
        backgroundCopy.Apply();

        return backgroundCopy;
    }

    /// <summary>
    /// The sprite's picture with the lock drawn on it (GetLockedTexture).
    /// </summary>
    public static Sprite GetLockedSprite(Sprite sprite)
    {
        // The new sprite spans the whole returned texture with a centred pivot, not the input
        // sprite's rect.
        Texture2D texture = GetLockedTexture(sprite.texture);
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public static double GetUnlockHeroGolds(int unlockedHeroCount)
    {
        // Uses the same curve as towns with a 10 million base, so one unlocked hero costs about
        // 190.9 million.
        return (System.Math.Exp(unlockedHeroCount * 3) - 1) * 10000000;
    }

    public static double GetUnlockHeroCrystals(int unlockedHeroCount, double curSpeed)
    {
        return Golds2Crystals(GetUnlockHeroGolds(unlockedHeroCount), curSpeed);
    }

    /// <summary>
    /// 判断两个物体的坐标是否相同
    /// </summary>
    public static bool AtSamePosition(GameObject one, GameObject two)
    {
        Vector3 oneLocal = one.transform.localPosition;
        Vector3 twoLocal = two.transform.localPosition;
        // Uses local positions with a 0.01 tolerance, so each object is measured relative to its
        // own parent.
        return Vector3.Distance(oneLocal, twoLocal) < 0.01f;
    }

    public static string GetAppURL()
    {
        return GooglePlayStoreURL;
    }

    public static void RateMe()
    {
        Application.OpenURL(GooglePlayStoreURL);
    }
}
