/*
 * Checks the state and config rules directly on GameState.Instance and plain objects, without
 * loading a scene, so no frames run and no screen is checked. Each test begins from the fresh
 * state, save folder and language manager set by the base constructor. The language test also
 * writes a file into the streaming assets folder and removes it again.
 */
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the game's state classes carry, used as the scripts use them.
/// </summary>
public class RulesTests : GameTest
{
    [Fact]
    public void SaveChangeLoadAndLoadWithNoSave()
    {
        GameState state = GameState.Instance;
        state.Golds = 123;
        state.Towns[2].Unlocked = true;
        state.Towns[2].Buildings[1].Level = 3;
        state.Heroes[0].CreaturesArray[4] = new Creatures(2, 1, 5);
        state.MuteMusic = true;
        state.Save();

        state.Golds = 0;
        state.Towns[2].Buildings[1].Level = 0;
        // Changes made after Save are undone by Load. The result is read through
        // GameState.Instance, the object the game uses from then on.
        GameState.Instance.Load();

        GameState loaded = GameState.Instance;
        Assert.Equal(123, loaded.Golds);
        Assert.True(loaded.Towns[2].Unlocked);
        Assert.Equal(3, loaded.Towns[2].Buildings[1].Level);
        Assert.Equal(5, loaded.Heroes[0].CreaturesArray[4].Count);
        Assert.True(loaded.MuteMusic);

        // With the save folder gone, Load falls back to a new game: InitialGolds and no town
        // unlocked.
        Directory.Delete(SaveFolder, true);
        GameState.Instance.Load();
        Assert.Equal(GameConfig.InitialGolds, GameState.Instance.Golds);
        Assert.DoesNotContain(GameState.Instance.Towns, t => t.Unlocked);
    }

    [Fact]
    public void RecreateKeepsCrystalsPurchasesAndSound()
    {
        GameState state = GameState.Instance;
        state.Golds = 5000;
        state.Crystals = 42;
        state.NoADs = true;
        state.SpeedFactor = 2;
        state.MuteEffect = true;
        state.Towns[0].Unlocked = true;
        state.Towns[0].Buildings[0].Level = 9;
        state.Heroes[0].Unlocked = true;
        state.Heroes[0].Upgrade();

        // Recreate resets golds, towns, building levels and heroes, even a level raised by
        // Upgrade. It keeps crystals, NoADs, SpeedFactor and MuteEffect.
        state.Recreate();

        Assert.Equal(GameConfig.InitialGolds, state.Golds);
        Assert.Equal(42, state.Crystals);
        Assert.True(state.NoADs);
        Assert.Equal(2, state.SpeedFactor);
        Assert.True(state.MuteEffect);
        Assert.False(state.Towns[0].Unlocked);
        Assert.Equal(0, state.Towns[0].Buildings[0].Level);
        Assert.False(state.Heroes[0].Unlocked);
        Assert.Equal(1, state.Heroes[0].Level);
    }

    [Fact]
    public void UnlockPricesFollowTheCountUnlocked()
    {
        GameState state = GameState.Instance;
        // With nothing unlocked, the first town and the first hero cost 0 gold.
        Assert.Equal(0, state.Towns[3].GetUnlockTownGolds());
        Assert.Equal(0, state.Heroes[3].GetUnlockHeroGolds());

        state.Towns[0].Unlocked = true;
        // The level 10 building gives the town a gold speed, which the crystal prices take through
        // GetMaxTownSpeed.
        state.Towns[0].Buildings[0].Level = 10;
        state.Heroes[0].Unlocked = true;
        state.Heroes[1].Unlocked = true;

        // Prices follow the count unlocked, not the entry asked: 1 town gives
        // GetUnlockTownGolds(1) and 2 heroes give GetUnlockHeroGolds(2), both for index 3.
        Assert.Equal(GameConfig.GetUnlockTownGolds(1), state.Towns[3].GetUnlockTownGolds());
        Assert.Equal(GameConfig.GetUnlockTownCrystals(1, state.GetMaxTownSpeed()), state.Towns[3].GetUnlockTownCrystals());
        Assert.Equal(GameConfig.GetUnlockHeroGolds(2), state.Heroes[3].GetUnlockHeroGolds());
        Assert.Equal(GameConfig.GetUnlockHeroCrystals(2, state.GetMaxTownSpeed()), state.Heroes[3].GetUnlockHeroCrystals());
    }

    [Fact]
    public void GoldSpeedFollowsTheMeterAndSpeedFactor()
    {
        GameState state = GameState.Instance;
        state.Towns[0].Unlocked = true;
        state.Towns[0].Buildings[0].Level = 2;
        state.Towns[1].Unlocked = true;
        state.Towns[1].Buildings[1].Level = 1;
        // Town 2 stays locked, so its level 5 building adds nothing to the gold speed.
        state.Towns[2].Buildings[3].Level = 5;
        double first = BuildingConfig.GetGoldSpeed(0, 2);
        double second = BuildingConfig.GetGoldSpeed(1, 1);

        // A speeder of 0.5 raises town 0's speed by half. With first = 10 and second = 4, the
        // total is 10 × 1.5 + 4 = 19.
        state.Towns[0].SpeederValue = 0.5f;
        Assert.Equal(first * 1.5 + second, state.GetGoldSpeed(), 6);

        // SpeedFactor 2 doubles the total (38 in that example). The max town speed is the fastest
        // single town with the factor: max(8, 30) = 30.
        state.SpeedFactor = 2;
        Assert.Equal((first * 1.5 + second) * 2, state.GetGoldSpeed(), 6);
        Assert.Equal(System.Math.Max(second * 2, first * 1.5 * 2), state.GetMaxTownSpeed(), 6);
    }


    [Fact]
    public void HitsKillWholeCreaturesAndWoundTheTopOne()
    {
        Creatures pikemen = new Creatures(0, 0, 3);
        double each = CreaturesConfig.GetHP(0, 0);
        // A stack's HP is its count times one creature's HP.
        Assert.Equal(3 * each, pikemen.HP);

        // Losing half a creature keeps all 3, with the top one wounded. A further full creature's
        // HP kills one. In both cases the count is the HP in whole creatures rounded up: 2.5 gives
        // 3 and 1.5 gives 2.
        pikemen.HP -= each / 2;
        Assert.Equal(3, pikemen.Count);
        Assert.Equal(2.5 * each, pikemen.HP);

        pikemen.HP -= each;
        Assert.Equal(2, pikemen.Count);
        Assert.Equal(1.5 * each, pikemen.HP);

        // Setting HP to 0 leaves the stack empty.
        pikemen.HP = 0;
        Assert.Equal(0, pikemen.Count);
        Assert.True(pikemen.IsEmpty());
    }

    [Fact]
    public void LevelsRaiseExperienceNeededAndSpellPoints()
    {
        Hero hero = GameState.Instance.Heroes[0];
        Assert.Equal(1, hero.Level);
        Assert.Equal(HeroConfig.GetAllExperience(1), hero.AllExperience);
        Assert.Equal(HeroConfig.GetAllSpellPoints(1), hero.RemainSpellPoints);

        // Upgrade moves the hero to level 2. Both the experience needed and the spell point total
        // then follow the config of the new level.
        hero.Upgrade();

        Assert.Equal(2, hero.Level);
        Assert.Equal(HeroConfig.GetAllExperience(2), hero.AllExperience);
        Assert.Equal(HeroConfig.GetAllSpellPoints(2), hero.AllSpellPoints);
    }

    [Fact]
    public void LanguageFileGivesItsTextsAndMissingOnesGiveTheKey()
    {
        string file = Path.Combine(Application.streamingAssetsPath, "Klingon.json");
        // The file holds one entry, for the key Castle only.
        File.WriteAllText(file, "{\"items\": [{\"key\": \"Castle\", \"value\": \"tuq\"}]}");
        try
        {
            LocalizationManager.instance.LoadLocalizedText("Klingon.json");
            Assert.Equal("tuq", TownConfig.GetName(0, true));
            // Town 2's key has no entry, so its name falls back to the key itself.
            Assert.Equal("Tower", TownConfig.GetName(2, true));
        }
        finally
        {
            // The file is deleted even when an assert above fails.
            File.Delete(file);
        }

        // Loading the now missing file drops the earlier text, and Castle falls back to its key.
        LocalizationManager.instance.LoadLocalizedText("Klingon.json");
        Assert.Equal("Castle", TownConfig.GetName(0, true));
    }
}
