/*
 * Exercises town play through the UI: unlocking towns with gold or crystals, building and
 * upgrading, milestone purchases with crystals, the tap speed meter, creature dens, the HUD
 * figures and the guided tutorial. Most tests build a state with FirstTownAndHero, adjust levels
 * and currencies, and start with it. They then click named objects and compare texts and state
 * with values computed from GameConfig, BuildingConfig and CreaturesConfig, so the expectations
 * follow the config. Engine.Reset separates the phases within a test.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Towns: the selector, buildings, gold, the tap meter, dens, the HUD and the town tutorial.
/// </summary>
public class TownTests : GameTest
{
    /// <summary>
    /// Path of the first building row. Later rows are addressed by appending "#" and the building
    /// index, so Row + "#6" is the seventh building.
    /// </summary>
    private const string Row = "Canvas/Town(Clone)/Building(Clone)";

    [Fact]
    public void LockedTownsCostGoldOrCrystalsAndUnlockedOnesOpen()
    {
        GameState state = FirstTownAndHero();
        double cost = GameConfig.GetUnlockTownGolds(1);
        // Ten golds above the price show both that Cancel leaves the total untouched and that Buy
        // leaves exactly the remainder.
        state.Golds = cost + 10;
        StartWith(state);

        Click("Canvas/ShowTowns");
        Click("Canvas/TownSelector(Clone)/Town#1");
        Assert.Equal(GameConfig.FormatNumber(cost), TextAt("Canvas/GoldPanel(Clone)/Icon/Count"));
        Click("Canvas/GoldPanel(Clone)/Cancel");
        Assert.False(GameState.Instance.Towns[1].Unlocked);
        Assert.Equal(cost + 10, GameState.Instance.Golds);

        Click("Canvas/TownSelector(Clone)/Town#1");
        Click("Canvas/GoldPanel(Clone)/Buy");
        Assert.True(GameState.Instance.Towns[1].Unlocked);
        // Gold is a double, so the remainder is compared to 3 decimal places.
        Assert.Equal(10, GameState.Instance.Golds, 3);
        Assert.False(Exists("Canvas/GoldPanel(Clone)"));

        // An unlocked town opens no purchase panel. Clicking it navigates to the town and closes
        // the selector.
        Click("Canvas/TownSelector(Clone)/Town#1");
        Assert.Equal("Navigate to town [Rampart].", Info);
        Assert.False(Exists("Canvas/TownSelector(Clone)"));

        Click("Canvas/ShowTowns");
        Click("Canvas/TownSelector(Clone)/Town#2");
        Assert.Equal(GameConfig.FormatNumber(GameState.Instance.Towns[2].GetUnlockTownCrystals()), TextAt("Canvas/CrystalPanel(Clone)/Icon/Count"));
        // With too few crystals, Buy opens the in-app purchase panel and the town stays locked.
        // The CrystalPanel stays open, so its Buy is pressed again below.
        Click("Canvas/CrystalPanel(Clone)/Buy");
        Assert.True(Exists("Canvas/IAPPanel(Clone)"));
        Assert.False(GameState.Instance.Towns[2].Unlocked);

        // Setting crystals to the price plus 1 means a successful unlock leaves exactly 1.
        GameState.Instance.Crystals = GameState.Instance.Towns[2].GetUnlockTownCrystals() + 1;
        Click("Canvas/CrystalPanel(Clone)/Buy");
        Assert.True(GameState.Instance.Towns[2].Unlocked);
        Assert.Equal(1, GameState.Instance.Crystals);
    }

    [Fact]
    public void BuyingBuildsUpgradesAndEachCyclePays()
    {
        GameState state = FirstTownAndHero();
        state.Golds = 100;
        StartWith(state);
        // Before the first purchase, only the first row exists and the castle image B0 for the
        // guardhouse is hidden.
        Assert.False(Exists(Row + "#1"));
        Assert.False(Find("Canvas/Town(Clone)/Castle(Clone)/B0").GetComponent<Image>().enabled);

        Click(Row + "/Buy");

        Building guardhouse = GameState.Instance.Towns[0].Buildings[0];
        Assert.Equal(1, guardhouse.Level);
        Assert.Equal(100 - BuildingConfig.GetBuildGolds(0, 0), GameState.Instance.Golds, 6);
        Assert.True(Exists(Row + "#1"));
        Assert.True(Exists("Canvas/Town(Clone)/Creatures(Clone)"));
        Assert.True(Find("Canvas/Town(Clone)/Castle(Clone)/B0").GetComponent<Image>().enabled);
        Assert.Equal("Built [Guardhouse] which can raise [Pikeman]. \nUnlock [Archer's Tower].", Info);
        Assert.Equal("Lvl. 1", TextAt(Row + "/Level"));
        // At level 1, the row shows index 1 values: the price of the next upgrade and one cycle's
        // gold, which is speed times cycle seconds.
        Assert.Equal("-" + GameConfig.FormatNumber(BuildingConfig.GetBuildGolds(0, 1)), TextAt(Row + "/Cost"));
        double output = BuildingConfig.GetGoldSpeed(0, 1) * BuildingConfig.GetAllSeconds(0, 1);
        Assert.Equal("+" + GameConfig.FormatNumber(output), TextAt(Row + "/Output"));

        double golds = GameState.Instance.Golds;
        // Waiting out the remaining time plus 0.06 seconds lets exactly one cycle finish, so gold
        // rises by one output. The restarted countdown then reads 00:01.
        Wait((float)guardhouse.RemainSeconds + 0.06f);
        Assert.Equal(golds + output, GameState.Instance.Golds, 6);
        Assert.Equal("00:01", TextAt(Row + "/RemainTime"));

        Engine.Reset();
        state = FirstTownAndHero();
        // With the first six buildings at level 1 and gold equal to the build price, the seventh
        // row's Buy builds index 6. Its message has no unlock line.
        for (int i = 0; i < 6; i++)
        {
            state.Towns[0].Buildings[i].Level = 1;
        }
        state.Golds = BuildingConfig.GetBuildGolds(6, 0);
        StartWith(state);
        Click(Row + "#6/Buy");
        Assert.Equal("Built [Portal of Glory] which can raise [Angel].", Info);
    }

    [Fact]
    public void AMilestoneShortOfGoldCostsCrystalsAndShortensTheCycle()
    {
        GameState state = FirstTownAndHero();
        // Level 24 makes the next purchase the milestone level 25. With 0 golds and 1000 crystals,
        // only the crystal route is open.
        state.Towns[0].Buildings[0].Level = 24;
        state.Towns[0].Buildings[1].Level = 3;
        state.Golds = 0;
        state.Crystals = 1000;
        StartWith(state);
        // With no gold, the second row's Buy must not go through.
        Assert.False(Engine.Press(Find(Row + "#1/Buy").GetComponent<Button>()));

        Click(Row + "/Buy");
        // The crystal price converts the level 24 build cost with the highest town speed, and the
        // panel must show that figure.
        double crystals = GameConfig.Golds2Crystals(BuildingConfig.GetBuildGolds(0, 24), GameState.Instance.GetMaxTownSpeed());
        Assert.Equal(GameConfig.FormatNumber(crystals), TextAt("Canvas/CrystalPanel(Clone)/Icon/Count"));
        Click("Canvas/CrystalPanel(Clone)/Buy");

        Building guardhouse = GameState.Instance.Towns[0].Buildings[0];
        Assert.Equal(25, guardhouse.Level);
        Assert.Equal(1000 - crystals, GameState.Instance.Crystals);
        Assert.Equal(0, GameState.Instance.Golds);
        Assert.Equal("[Guardhouse] gets a Milestone, accelerates to 4x speed.", Info);
        // The milestone divides the cycle length by 4. If level 24 took 8 seconds, the guardhouse
        // now takes 2.
        Assert.Equal(BuildingConfig.GetAllSeconds(0, 24) / 4, guardhouse.AllSeconds, 6);
    }

    [Fact]
    public void TapsFillTheMeterWhichHoldsTenSecondsThenDrains()
    {
        StartWith(FirstTownAndHero());
        Button landscape = Find("Canvas/Town(Clone)/Castle(Clone)").GetComponent<Button>();
        Slider meter = Find("Canvas/Town(Clone)/TownSpeeder(Clone)").GetComponent<Slider>();

        // One press puts the meter at 0.03. After one frame it reads 0.02, and the label shows
        // that as "Gold +2%".
        Engine.Press(landscape);
        Assert.Equal(0.03f, meter.value, 4);
        Engine.Frame(FrameSeconds);
        Assert.Equal(0.02f, meter.value, 4);
        Assert.Equal("Gold +2%", TextAt("Canvas/Town(Clone)/TownSpeeder(Clone)/Info"));

        // The meter is pressed until full. After 9.5 seconds another press finds it still at 1,
        // matching SpeederValue in the town state.
        while (meter.value < 1)
        {
            Engine.Press(landscape);
        }
        Wait(9.5f);
        Engine.Press(landscape);
        Assert.Equal(1f, meter.value);
        Assert.Equal(1f, GameState.Instance.Towns[0].SpeederValue);

        // Once the ten second hold ends, the meter drains. Over 0.5 seconds it loses 0.1, which is
        // 0.2 per second.
        Wait(1);
        Assert.True(meter.value < 1);
        float after = meter.value;
        Wait(0.5f);
        Assert.Equal(after - 0.1f, meter.value, 3);
    }

    [Fact]
    public void DensRaiseCreaturesAndTheFirstIsCelebrated()
    {
        GameState state = FirstTownAndHero();
        state.Towns[0].Buildings[0].Level = 1;
        StartWith(state);
        Creatures pikemen = GameState.Instance.Towns[0].Buildings[0].Creatures;
        Slider den = Find("Canvas/Town(Clone)/Creatures(Clone)").GetComponent<Slider>();
        Assert.Equal("Pikeman", TextAt("Canvas/Town(Clone)/Creatures(Clone)/Name"));
        // The expected sprite name is the config icon name prefixed with "Images/", which ties the
        // den image to CreaturesConfig.
        Assert.Equal("Images/" + CreaturesConfig.GetIconName(0, 0), Find("Canvas/Town(Clone)/Creatures(Clone)/Background").GetComponent<Image>().sprite.name);

        Wait(10);
        // The slider shows RemainSeconds over AllSeconds. After 10 seconds it is still below 1, so
        // the first creature is not yet raised.
        Assert.Equal((float)(pikemen.RemainSeconds / pikemen.AllSeconds), den.value, 4);
        Assert.True(den.value < 1);
        // The remaining time plus 0.05 seconds completes the first creature, with its message and
        // the Celebrate effect. One further full cycle raises the second.
        Wait((float)pikemen.RemainSeconds + 0.05f);

        Assert.Equal(1, pikemen.Count);
        Assert.Equal("1", TextAt("Canvas/Town(Clone)/Creatures(Clone)/Count"));
        Assert.Equal("Raised a [Pikeman].", Info);
        Assert.True(Exists("Canvas/Town(Clone)/Creatures(Clone)/Celebrate(Clone)"));

        Wait((float)pikemen.AllSeconds);
        Assert.Equal(2, pikemen.Count);
    }

    [Fact]
    public void TheHudShowsGoldsCrystalsAndGoldSpeedDoubledByTheReward()
    {
        GameState state = FirstTownAndHero();
        state.Towns[0].Buildings[0].Level = 3;
        state.Golds = 2500000;
        state.Crystals = 1234;
        StartWith(state);
        double speed = GameState.Instance.GetGoldSpeed();

        Assert.Equal(GameConfig.FormatNumber(GameState.Instance.Golds), TextAt("Canvas/Golds/Count"));
        Assert.Equal(GameConfig.FormatNumber(1234), TextAt("Canvas/Crystals/Count"));
        Assert.Equal(GameConfig.FormatNumber(speed) + " / Sec", TextAt("Canvas/Golds/Speed"));

        // Speed was read before the reward. Calling the reward callback directly and running one
        // frame should show exactly double that unrewarded value.
        Game.OnDoubleGoldsCallback();
        Engine.Frame(FrameSeconds);
        Assert.Equal(GameConfig.FormatNumber(speed * 2) + " / Sec", TextAt("Canvas/Golds/Speed"));
    }

    [Fact]
    public void TheTownTutorialLeadsStepByStepAndLocksTheRest()
    {
        StartGame();
        // Passing the intro and choosing the first town enters the building tutorial.
        Click("Canvas/MaskPanel(Clone)");
        Wait(3);
        Click("Canvas/TownSelector(Clone)/Town");
        Engine.Frame(FrameSeconds);
        const string Mask = "Canvas/Town(Clone)/MaskPanel(Clone)";
        Assert.Equal("Cost 5 golds to build [Guardhouse]", TextAt(Mask + "/text(Clone)"));
        Assert.True(Exists(Mask + "/ArrowDown(Clone)"));

        // While the mask is up, each HUD button answers with a refusal message. OpenCopies then
        // confirms that no panel opened beside the town.
        Click("Canvas/ShowTowns");
        Assert.Equal("Can not build other town now.", Info);
        Click("Canvas/Crystals");
        Assert.Equal("Can not enter shop now.", Info);
        Click("Canvas/Menu");
        Assert.Equal("Can not show Menu now.", Info);
        Click("Canvas/VideoRewards");
        Assert.Equal("Can not watch video now.", Info);
        Assert.Equal(new[] { "Town(Clone)" }, OpenCopies());

        // The steps are a build, four mask clicks through explanations, then an upgrade that costs
        // 6 golds, after which the mask closes.
        Click(Mask + "/Buy(Clone)");
        Assert.Equal(1, GameState.Instance.Towns[0].Buildings[0].Level);
        Assert.Equal("Get 5 golds per collection", TextAt(Mask + "/text(Clone)"));
        Click(Mask);
        Assert.Equal("This is the new built [Guardhouse]", TextAt(Mask + "/text(Clone)"));
        Click(Mask);
        Assert.StartsWith("Creatures rised up in the building.", TextAt(Mask + "/text(Clone)"));
        Click(Mask);
        Assert.StartsWith("Click town landscape will increase gold profits.", TextAt(Mask + "/text(Clone)"));
        Click(Mask);
        Assert.StartsWith("Cost 6 golds to upgrade [Guardhouse]", TextAt(Mask + "/text(Clone)"));
        Click(Mask + "/Buy(Clone)");
        Assert.Equal(2, GameState.Instance.Towns[0].Buildings[0].Level);
        Assert.False(Exists(Mask));

        // After 30 seconds the tutorial returns for hero selection, and the game still counts as
        // in the guide.
        Wait(30);
        Assert.Equal("Select a Hero for fight", TextAt(Mask + "/text(Clone)"));
        Click(Mask + "/ShowHeroes(Clone)");
        Assert.True(Exists("Canvas/HeroSelector(Clone)"));
        Assert.True(Game.InGuide);
    }

    /// <summary>
    /// Collects the names of the Canvas's direct children that end in "(Clone)", Unity's suffix for
    /// instantiated copies, in hierarchy order. The tutorial test expects only the town.
    /// </summary>
    private static string[] OpenCopies()
    {
        System.Collections.Generic.List<string> open = new System.Collections.Generic.List<string>();
        foreach (Transform child in Find("Canvas"))
        {
            if (child.name.EndsWith("(Clone)"))
            {
                open.Add(child.name);
            }
        }
        return open.ToArray();
    }
}
