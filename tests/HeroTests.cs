/*
 * Drives the hero screen through the shared helpers. Each test builds a GameState, saves and
 * starts it with StartWith, then presses, drags and waits simulated frames. It checks both the
 * on-screen texts and GameState.Instance. Battles and spells advance by themselves as frames pass,
 * so some tests step frames in bounded loops until an expected message or value appears, and a
 * stalled game fails instead of hanging. The private helpers at the end cast a spell and check it,
 * find the enemy with the most HP and collect the crystal popups of the battle area.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Heroes: the selector, team building, battles, spells and the hero tutorial.
/// </summary>
public class HeroTests : GameTest
{
    private const string HeroView = "Canvas/Hero(Clone)";
    /// <summary>
    /// The team builder opens under the hero view. Its HC slots hold the hero's team and its
    /// Creature slots the town's stacks, as the drags below show.
    /// </summary>
    private const string Builder = HeroView + "/TeamBuilder(Clone)";

    [Fact]
    public void TheFirstHeroIsFreeLockedOnesCostGoldOrCrystals()
    {
        // On a new game the heroes button only puts a refusal in the info bar and opens no
        // selector.
        StartGame();
        Click("Canvas/ShowHeroes");
        Assert.Equal("Can not build a team now.", Info);

        // Reset drops the running scene, so the following StartWith boots a second game inside the
        // same test.
        Engine.Reset();
        GameState state = FirstTownAndHero();
        state.Heroes[0].Unlocked = false;
        // Gold is set to the second hero's price plus 5. The first hero is taken for free, so
        // buying the second at GetUnlockHeroGolds(1) must leave exactly 5.
        state.Golds = GameConfig.GetUnlockHeroGolds(1) + 5;
        StartWith(state);
        Click("Canvas/ShowHeroes");
        Click("Canvas/HeroSelector(Clone)/Hero");
        Assert.True(GameState.Instance.Heroes[0].Unlocked);
        Assert.Equal("Navigate to hero [Edric].", Info);

        Click("Canvas/ShowHeroes");
        Click("Canvas/HeroSelector(Clone)/Hero#1");
        // With one hero unlocked, the gold panel asks GetUnlockHeroGolds(1): the price is keyed by
        // the count already unlocked, not by which hero is picked.
        Assert.Equal(GameConfig.FormatNumber(GameConfig.GetUnlockHeroGolds(1)), TextAt("Canvas/GoldPanel(Clone)/Icon/Count"));
        Click("Canvas/GoldPanel(Clone)/Buy");
        Assert.True(GameState.Instance.Heroes[1].Unlocked);
        // Compared to 3 decimals: (price + 5) - price leaves 5.
        Assert.Equal(5, GameState.Instance.Golds, 3);

        Click("Canvas/HeroSelector(Clone)/Hero#2");
        // This hero's panel is the crystal one and shows GetUnlockHeroCrystals.
        Assert.Equal(GameConfig.FormatNumber(GameState.Instance.Heroes[2].GetUnlockHeroCrystals()), TextAt("Canvas/CrystalPanel(Clone)/Icon/Count"));
    }

    [Fact]
    public void DragsMoveMergeSwapAndReturnStacks()
    {
        GameState state = FirstTownAndHero();
        // The town's first two stacks start at 5 and 3 in the saved state.
        Creatures pikemen = state.Towns[0].Buildings[0].Creatures;
        Creatures archers = state.Towns[0].Buildings[1].Creatures;
        pikemen.Count = 5;
        archers.Count = 3;
        StartWith(state);
        // The references are read again from GameState.Instance after the start, so the later
        // asserts see the objects the running game works on.
        pikemen = GameState.Instance.Towns[0].Buildings[0].Creatures;
        archers = GameState.Instance.Towns[0].Buildings[1].Creatures;
        // The asserts index this array, so they see whatever stack the game has put in each slot.
        Creatures[] team = GameState.Instance.Heroes[0].CreaturesArray;
        Click("Canvas/ShowHeroes");
        Click("Canvas/HeroSelector(Clone)/Hero");
        Click(HeroView + "/CastleHero(Clone)/Team");
        Assert.Equal("5", TextAt(Builder + "/Creature/Count"));

        // Dropping a town stack on an empty hero slot moves all of it: 5 into team[0], 0 left in
        // town, and both the builder and the hero detail show 5.
        Drag(Builder + "/Creature", Builder + "/HC");
        Assert.Equal(5, team[0].Count);
        Assert.Equal(0, pikemen.Count);
        Assert.Equal("5", TextAt(Builder + "/HC/Count"));
        Assert.Equal(string.Empty, TextAt(Builder + "/Creature/Count"));
        Assert.Equal("5", TextAt(HeroView + "/HeroDetail(Clone)/Creature/Count"));

        // The first town slot and HC#2 are now empty, so these two drags move nothing. The archers
        // dropped on HC, which already holds pikemen, are refused, so team[1..3] stay empty and
        // the archers stay at 3.
        Drag(Builder + "/Creature", Builder + "/HC#1");
        Drag(Builder + "/HC#2", Builder + "/HC#3");
        Drag(Builder + "/Creature#1", Builder + "/HC");
        Assert.True(team[1].IsEmpty() && team[2].IsEmpty() && team[3].IsEmpty());
        Assert.Equal(3, archers.Count);

        Drag(Builder + "/Creature#1", Builder + "/HC#1");
        // The 3 archers are now in team[1]. Setting the town stack to 4 and clicking the town
        // again refreshes the builder, so the next drag takes 4 archers to HC#2.
        archers.Count = 4;
        Click(Builder + "/TownScroll/Viewport/Content/Town0");
        Drag(Builder + "/Creature#1", Builder + "/HC#2");
        // A hero stack dropped on one of the same kind merges with it: 3 + 4 = 7 in team[1], and
        // HC#2 empties.
        Drag(Builder + "/HC#2", Builder + "/HC#1");
        Assert.Equal(7, team[1].Count);
        Assert.True(team[2].IsEmpty());

        // Stacks of different kinds swap instead. The 5 pikemen with 3 wounds and the 7 archers
        // trade slots, and the wounds move with the pikemen to team[1].
        team[0].Wounds = 3;
        Drag(Builder + "/HC", Builder + "/HC#1");
        Assert.Equal(1, team[0].CreaturesIndex);
        Assert.Equal(0, team[1].CreaturesIndex);
        Assert.Equal(0, team[0].Wounds);
        Assert.Equal(3, team[1].Wounds);
        Assert.Equal("7", TextAt(Builder + "/HC/Count"));

        // Dropping the pikemen on the archers' town slot leaves them in the team with 5.
        Drag(Builder + "/HC#1", Builder + "/Creature#1");
        Assert.Equal(5, team[1].Count);
        // Dropped on their own town slot they go back: the hero slot empties and the town has 5
        // again.
        Drag(Builder + "/HC#1", Builder + "/Creature");
        Assert.True(team[1].IsEmpty());
        Assert.Equal(5, pikemen.Count);

        Click(Builder + "/Cancel");
        Assert.False(Exists(Builder));
    }

    [Fact]
    public void AWonBattleEarnsCrystalsAndExperienceThenTheNextBegins()
    {
        GameState state = FirstTownAndHero();
        Hero hero = state.Heroes[0];
        hero.Level = 5;
        // The hero is one point short of the experience for level 6 and has a single creature of
        // index 6.
        hero.Experience = hero.AllExperience - 1;
        hero.CreaturesArray[0] = new Creatures(0, 6, 1);
        StartWith(state);
        hero = GameState.Instance.Heroes[0];
        // The first enemy is one creature of index 6. Its HP sets the experience target of the
        // loop below.
        Creatures enemy = Find(HeroView + "/CastleHero(Clone)/E0").GetComponent<FighterComp>().Creatures;
        Assert.Equal(6, enemy.CreaturesIndex);
        Assert.Equal(1, enemy.Count);
        double enemyHP = enemy.HP;

        // Steps at most 400 frames (20 seconds at 0.05 each). It stops once experience has grown
        // by the enemy's HP from need minus 1, or once the hero has left level 5.
        for (int i = 0; i < 400 && hero.Experience < hero.AllExperience - 1 + enemyHP && hero.Level == 5; i++)
        {
            Engine.Frame(FrameSeconds);
        }

        // The win pays 25 crystals, a 250-damage hit ends the single enemy, and the hero reaches
        // level 6, whose spell point total the slider shows as 60.
        Assert.Equal(25, GameState.Instance.Crystals);
        Assert.Matches("The Angel does 250 damage. One .* perishes.", Info);
        Assert.Equal(6, hero.Level);
        Assert.Equal("Level 6 of KNIGHT", TextAt(HeroView + "/HeroDetail(Clone)/Hero/Level"));
        Assert.EndsWith(" / 60", TextAt(HeroView + "/HeroDetail(Clone)/SPSlider/Info"));
        // One more frame puts a new enemy object at E0, so the next battle has begun.
        Engine.Frame(FrameSeconds);
        Assert.NotSame(enemy, Find(HeroView + "/CastleHero(Clone)/E0").GetComponent<FighterComp>().Creatures);
    }

    [Fact]
    public void ALostTeamGetsTheBuilderAndBuildTeamStopsAFight()
    {
        GameState state = FirstTownAndHero();
        // A stack of one with only 0.5 HP, which is lost within the 20 seconds waited below.
        Creatures dying = new Creatures(0, 0, 1);
        dying.HP = 0.5;
        state.Heroes[0].CreaturesArray[0] = dying;
        StartWith(state);

        // The lost team leaves slot 0 empty and opens the builder without any press.
        Wait(20);
        Assert.True(Exists(Builder));
        Assert.True(GameState.Instance.Heroes[0].CreaturesArray[0].IsEmpty());
        Click(Builder + "/Cancel");
        Click(HeroView + "/CastleHero(Clone)/Fight");
        Assert.Equal("Can not fight without a team.", Info);

        // Fifty creatures of index 6 let Fight start, and C0 is the player's fighter.
        GameState.Instance.Heroes[0].CreaturesArray[0] = new Creatures(0, 6, 50);
        Click(HeroView + "/CastleHero(Clone)/Fight");
        Assert.True(Exists(HeroView + "/CastleHero(Clone)/C0"));
        // Pressing Team during a fight opens the builder within 3 seconds and removes both
        // fighters.
        Click(HeroView + "/CastleHero(Clone)/Team");
        Wait(3);
        Assert.True(Exists(Builder));
        Assert.False(Exists(HeroView + "/CastleHero(Clone)/C0"));
        Assert.False(Exists(HeroView + "/CastleHero(Clone)/E0"));
    }

    [Fact]
    public void SpellsCostPointsWaitTheirCooldownAndHitTheStrongestEnemy()
    {
        GameState state = FirstTownAndHero();
        state.Heroes[0].Level = 4;
        // A level 4 hero with 40 spell points and 20 creatures of index 6.
        state.Heroes[0].RemainSpellPoints = 40;
        state.Heroes[0].CreaturesArray[0] = new Creatures(0, 6, 20);
        StartWith(state);
        Hero hero = GameState.Instance.Heroes[0];
        const string Spell = HeroView + "/HeroDetail(Clone)/Spell";
        Button arrow = Find(Spell + "/Button").GetComponent<Button>();
        // Press returns false for a button it can not press: here the Spell#5 button.
        Assert.False(Engine.Press(Find(Spell + "#5/Button").GetComponent<Button>()));

        // A press right at the start casts nothing, so the points stay at 40.
        Engine.Press(arrow);
        Engine.Frame(FrameSeconds);
        Assert.Equal(40, hero.RemainSpellPoints);

        // After 10 seconds the cooldown slider is at 0 and the arrow casts. Right after the cast
        // the slider reads 1 to one decimal.
        Wait(10);
        Assert.Equal(0f, Find(Spell + "/Slider").GetComponent<Slider>().value);
        CastAndAssert(arrow, 80);
        Assert.Equal(1f, Find(Spell + "/Slider").GetComponent<Slider>().value, 1);

        // The double spell reward is called directly, and the same arrow then does 160, twice its
        // 80.
        Game.OnDoubleSpellCallback();
        Wait(10);
        CastAndAssert(arrow, 160);

        // From 0 points, 1.6 seconds regain 4 points.
        hero.RemainSpellPoints = 0;
        Wait(1.6f);
        Assert.Equal(4, hero.RemainSpellPoints);

        hero.RemainSpellPoints = 40;
        // Auto spell disables the arrow button, and within 12 seconds the points fall below 40, so
        // it casts without a press.
        Game.OnAutoSpellCallback();
        Engine.Frame(FrameSeconds);
        Assert.False(arrow.interactable);
        Wait(12);
        Assert.True(hero.RemainSpellPoints < 40);
    }

    [Fact]
    public void TheHeroTutorialLeadsToTheFirstFightThenRequestsTheBanner()
    {
        // A new game starts in the guide. These steps replay the town part (the mask, the town,
        // two buys with four mask clicks between them, and a 30-second wait) to reach the hero
        // part.
        StartGame();
        Click("Canvas/MaskPanel(Clone)");
        Wait(3);
        Click("Canvas/TownSelector(Clone)/Town");
        const string TownMask = "Canvas/Town(Clone)/MaskPanel(Clone)";
        Click(TownMask + "/Buy(Clone)");
        for (int i = 0; i < 4; i++)
        {
            Click(TownMask);
        }
        Click(TownMask + "/Buy(Clone)");
        Wait(30);
        Click(TownMask + "/ShowHeroes(Clone)");
        Click("Canvas/HeroSelector(Clone)/Hero");
        const string Mask = HeroView + "/MaskPanel(Clone)";
        Assert.Equal("Click here to build a combat team.", TextAt(Mask + "/text(Clone)"));

        Click(Mask + "/Team(Clone)");
        Assert.Equal("Scroll and select an available town.", TextAt(Mask + "/text(Clone)"));
        // Before a town is chosen through the mask, a drag to the hero slot moves nothing.
        Drag(Builder + "/Creature", Builder + "/HC");
        Assert.True(GameState.Instance.Heroes[0].CreaturesArray[0].IsEmpty());

        // Choosing Town0 through the mask gives the next hint. One more mask click lets the drag
        // move one creature.
        Click(Mask + "/Town0(Clone)");
        Assert.Equal("Drag creatures from here to Hero creature slot.", TextAt(Mask + "/text(Clone)"));
        Click(Mask);
        Drag(Builder + "/Creature", Builder + "/HC");
        Assert.Equal(1, GameState.Instance.Heroes[0].CreaturesArray[0].Count);
        Assert.Equal("Click here to finish team building.", TextAt(Builder + "/MaskPanel(Clone)/text(Clone)"));

        Click(Builder + "/MaskPanel(Clone)/Cancel(Clone)");
        // The extra frame lets the builder close before the checks.
        Engine.Frame(FrameSeconds);
        Assert.False(Exists(Builder));
        Assert.Equal("Click here to start fighting.", TextAt(Mask + "/text(Clone)"));
        // Neither network has shown anything during the guide.
        Assert.Empty(GoogleMobileAds.Api.MobileAds.Shown);
        Assert.Empty(StartApp.StartAppWrapper.Shown);

        // Fight ends the guide and starts a fight. After that a banner shows from AdMob or
        // StartApp, and the next hint points at the towns.
        Click(Mask + "/Fight(Clone)");
        Engine.Frame(FrameSeconds);
        Assert.False(Game.InGuide);
        Assert.True(Exists(HeroView + "/CastleHero(Clone)/C0"));
        Assert.True(GoogleMobileAds.Api.MobileAds.Shown.Contains("banner") || StartApp.StartAppWrapper.BannerVisible);
        Assert.Equal("Click here to select towns.", TextAt(Mask + "/text(Clone)"));

        Click(Mask + "/ShowTowns(Clone)");
        Assert.True(Exists("Canvas/TownSelector(Clone)"));
    }

    /// <summary>
    /// Presses once, then steps up to 100 frames until the info bar reports the Magic Arrow. Each
    /// pass records the strongest enemy, its HP and the points before stepping, so after the loop
    /// they hold the values from just before the frame of the cast. It then expects 10 points
    /// spent, that enemy's HP lowered by damage, and a crystal popup of damage / 10: 80 damage
    /// gives "+" followed by FormatNumber(8).
    /// </summary>
    private static void CastAndAssert(Button spell, double damage)
    {
        Hero hero = GameState.Instance.Heroes[0];
        Engine.Press(spell);
        FighterComp strongest = null;
        double hp = 0;
        int points = 0;
        for (int i = 0; i < 100 && !Info.StartsWith("The Magic Arrow"); i++)
        {
            strongest = StrongestEnemy();
            hp = strongest.Creatures.HP;
            points = hero.RemainSpellPoints;
            Engine.Frame(FrameSeconds);
        }
        Assert.StartsWith("The Magic Arrow does " + damage + " damage.", Info);
        Assert.Equal(points - 10, hero.RemainSpellPoints);
        Assert.Equal(hp - damage, strongest.Creatures.HP, 3);
        Assert.Contains("+" + GameConfig.FormatNumber(damage / 10), Popups());
    }

    /// <summary>
    /// Scans the direct children of the battle area for fighters that are not the player's and
    /// keeps the one with the most HP. On a tie the first one met stays, and with no enemy the
    /// result is null.
    /// </summary>
    private static FighterComp StrongestEnemy()
    {
        FighterComp strongest = null;
        foreach (Transform child in Find(HeroView + "/CastleHero(Clone)"))
        {
            FighterComp fighter = child.GetComponent<FighterComp>();
            if (fighter != null && !fighter.IsPlayer && (strongest == null || fighter.Creatures.HP > strongest.Creatures.HP))
            {
                strongest = fighter;
            }
        }
        return strongest;
    }

    /// <summary>
    /// Collects the Count text of every AddCrystals popup under the battle area, in child order;
    /// the list is empty when none shows.
    /// </summary>
    private static System.Collections.Generic.List<string> Popups()
    {
        System.Collections.Generic.List<string> popups = new System.Collections.Generic.List<string>();
        foreach (Transform child in Find(HeroView + "/CastleHero(Clone)"))
        {
            if (child.name == "AddCrystals(Clone)")
            {
                popups.Add(child.Find("Count").GetComponent<Text>().text);
            }
        }
        return popups;
    }
}
