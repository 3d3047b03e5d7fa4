/*
 * Drives the video rewards, ads, shop and menu screens by setting each ad network's Fill flag and
 * the store's Pays flag before acting. It then checks what each one recorded as shown, requested,
 * shared or opened. Interstitials totals interstitials over the four networks, so counts before
 * and after NoADs or the guide can be compared. Some tests start the game more than once, with
 * Engine.Reset followed by StartWith, or by StartGame after the save folder is deleted.
 */
using System.IO;
using AdColony;
using ChartboostSDK;
using GoogleMobileAds.Api;
using StartApp;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Video rewards, ads, the shop, the menu and dialogs.
/// </summary>
public class ShopTests : GameTest
{
    private const string Video = "Canvas/VideoPanel(Clone)";

    private static GameState TownWithDensAndTeam()
    {
        GameState state = FirstTownAndHero();
        // The town's first two buildings get levels 3 and 1, and the hero a team of 30 creatures
        // of index 6.
        state.Towns[0].Buildings[0].Level = 3;
        state.Towns[0].Buildings[1].Level = 1;
        state.Heroes[0].CreaturesArray[0] = new Creatures(0, 6, 30);
        return state;
    }

    [Fact]
    public void VideosGrantTheirRewardsThroughTheRotation()
    {
        // With Chartboost, AdColony and AdMob all unfilled, the video button only opens a "No
        // valid video" dialog.
        Chartboost.Fill = false;
        Ads.Fill = false;
        MobileAds.Fill = false;
        StartWith(TownWithDensAndTeam());
        Click("Canvas/VideoRewards");
        Assert.Equal("No valid video", TextAt("Canvas/DialogPanel(Clone)/Title"));
        Click("Canvas/DialogPanel(Clone)/Cancel");
        Ads.Fill = true;
        MobileAds.Fill = true;
        Click("Canvas/VideoRewards");
        Click("Canvas/DialogPanel(Clone)/Cancel");
        Wait(2);

        Creatures archers = GameState.Instance.Towns[0].Buildings[1].Creatures;
        int count = archers.Count;
        // The creatures reward names Archer but adds nothing until its panel is closed. Closing it
        // adds 2 archers.
        Click("Canvas/VideoRewards");
        Click(Video + "/Creatures");
        Assert.Equal("Archer", TextAt("Canvas/CreaturesRewardsPanel(Clone)/Creatures/Name"));
        Assert.Equal(count, archers.Count);
        Click("Canvas/CreaturesRewardsPanel(Clone)/Cancel");
        Assert.Equal(count + 2, archers.Count);

        Click("Canvas/VideoRewards");
        // The hero upgrade reward takes the hero from level 1 to 2 with 1000 experience.
        Click(Video + "/HeroUpgrade");
        Assert.Equal(2, GameState.Instance.Heroes[0].Level);
        Assert.Equal(1000, GameState.Instance.Heroes[0].Experience);

        Click("Canvas/VideoRewards");
        Click(Video + "/DoubleGolds");
        Click("Canvas/VideoRewards");
        Click(Video + "/DoubleSpell");
        Click("Canvas/VideoRewards");
        Click(Video + "/AutoSpell");
        // The double gold timer reads 01:59 right after the rewards. The double spell and auto
        // spell effects show in the battle area.
        Assert.Equal("01:59", TextAt("Canvas/Town(Clone)/DoubleGoldProfit(Clone)/Slider/RemainSeconds"));
        Assert.True(Exists("Canvas/Hero(Clone)/CastleHero(Clone)/DoubleSpell(Clone)"));
        Assert.True(Exists("Canvas/Hero(Clone)/CastleHero(Clone)/AutoSpell(Clone)"));
        // Five rewarded videos went out: three through AdColony's rewarded zone and two through
        // AdMob. Chartboost, which had no fill, showed none.
        Assert.Empty(Chartboost.Shown);
        Assert.Equal(3, Ads.Shown.FindAll(zone => zone == AdConfig.GetAdColonyRewardedZoneId()).Count);
        Assert.Equal(new[] { "rewarded", "rewarded" }, MobileAds.Shown.FindAll(s => s == "rewarded"));

        // After 121 seconds the double gold and auto spell effects are gone.
        Wait(121);
        Assert.False(Exists("Canvas/Town(Clone)/DoubleGoldProfit(Clone)"));
        Assert.False(Exists("Canvas/Hero(Clone)/CastleHero(Clone)/AutoSpell(Clone)"));
    }

    [Fact]
    public void BannersFallBackAndInterstitialsComeRarelyAndNeverWithoutAds()
    {
        // With AdMob unfilled, StartApp's banner shows within 0.2 seconds.
        MobileAds.Fill = false;
        StartWith(FirstTownAndHero());
        Wait(0.2f);
        Assert.True(StartAppWrapper.BannerVisible);

        Engine.Reset();
        // With StartApp unfilled, the banner comes from AdMob.
        StartAppWrapper.Fill = false;
        StartWith(FirstTownAndHero());
        Wait(0.2f);
        Assert.Contains("banner", MobileAds.Shown);

        Engine.Reset();
        StartWith(FirstTownAndHero());
        // After 100 menu opens and closes, interstitials total between 1 and 15, and both
        // Chartboost and AdColony showed some.
        for (int i = 0; i < 100; i++)
        {
            Click("Canvas/Menu");
            Click("Canvas/MenuPanel(Clone)/Cancel");
        }
        int shown = Interstitials();
        Assert.InRange(shown, 1, 15);
        Assert.True(Chartboost.Shown.Count > 0 && Ads.Shown.Count > 0);

        // With NoADs set, 100 direct calls add no interstitial.
        GameState.Instance.NoADs = true;
        for (int i = 0; i < 100; i++)
        {
            Game.ShowInterstitialAD();
        }
        Assert.Equal(shown, Interstitials());

        Engine.Reset();
        // Deleting the save makes the next start a new game in the guide. There, 100 calls show no
        // interstitial and no banner appears.
        Directory.Delete(SaveFolder, true);
        StartGame();
        Assert.True(Game.InGuide);
        for (int i = 0; i < 100; i++)
        {
            Game.ShowInterstitialAD();
        }
        Assert.Equal(0, Interstitials());
        Assert.False(StartAppWrapper.BannerVisible || MobileAds.Shown.Contains("banner"));
    }

    /// <summary>
    /// AdMob and StartApp also record banners and rewarded videos, so only their "interstitial"
    /// entries count. Every Chartboost and AdColony entry counts.
    /// </summary>
    private static int Interstitials()
    {
        return Chartboost.Shown.Count + Ads.Shown.Count + MobileAds.Shown.FindAll(s => s == "interstitial").Count + StartAppWrapper.Shown.FindAll(s => s == "interstitial").Count;
    }

    [Fact]
    public void TheShopGrantsOnlyWhatTheStorePaysFor()
    {
        StartWith(FirstTownAndHero());
        Wait(0.2f);
        Assert.True(MobileAds.BannerVisible);
        Click("Canvas/Crystals");
        Assert.Equal("Buy in Shop", Info);
        const string Shop = "Canvas/IAPPanel(Clone)";
        // A store that does not pay records the request for "product0" and grants no crystals.
        Click(Shop + "/Product0");
        Assert.Equal(new[] { "product0" }, Store.Requests);
        Assert.Equal(0, GameState.Instance.Crystals);

        // Once the store pays, the two products add 70 + 22000 crystals.
        Store.Pays = true;
        Click(Shop + "/Product0");
        Click(Shop + "/Product5");
        Assert.Equal(70 + 22000, GameState.Instance.Crystals);
        GameState.Instance.Golds = 300;
        // This product doubles the gold: 300 becomes 600.
        Click(Shop + "/Product7");
        Assert.Equal(600, GameState.Instance.Golds);
        Click(Shop + "/Product8");
        Assert.Equal(2, GameState.Instance.SpeedFactor);
        // NoADs also hides the AdMob banner.
        Click(Shop + "/Product6");
        Assert.True(GameState.Instance.NoADs);
        Assert.False(MobileAds.BannerVisible);

        // Restore sends nothing on Android. On iPhone it sends one restore request.
        Click(Shop + "/Restore");
        Assert.Equal(0, Store.RestoreRequests);
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            Click(Shop + "/Restore");
            Assert.Equal(1, Store.RestoreRequests);
        }
        finally
        {
            // The platform is set back to Android even when an assert in the try fails.
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void TheMenuMutesSharesRatesAndRecreatesTheUniverse()
    {
        GameState state = FirstTownAndHero();
        state.Crystals = 9;
        StartWith(state);
        const string Menu = "Canvas/MenuPanel(Clone)";
        Click("Canvas/Menu");
        // The sound count is taken first. Turning the music off mutes the town's audio and plays
        // exactly one sound.
        int clicks = AudioSource.Played.Count;
        Find(Menu + "/MusicToggle").GetComponent<Toggle>().isOn = false;
        Assert.True(GameState.Instance.MuteMusic);
        Assert.True(Find("Canvas/Town(Clone)").GetComponent<AudioSource>().mute);
        Assert.Equal(clicks + 1, AudioSource.Played.Count);
        Find(Menu + "/EffectToggle").GetComponent<Toggle>().isOn = false;
        Assert.True(GameState.Instance.MuteEffect);
        // Within 1.1 seconds the save file holds both mute flags.
        Wait(1.1f);
        Assert.Contains("\"MuteMusic\":true,\"MuteEffect\":true", File.ReadAllText(Directory.GetFiles(SaveFolder)[0]));

        // With effects muted, Share and Feedback play no sound. Share passes the app URL and
        // closes the menu, and Feedback opens the same URL.
        clicks = AudioSource.Played.Count;
        Click(Menu + "/Share");
        Assert.Equal(GameConfig.GetAppURL(), NativeShare.Shared[0][1]);
        Assert.False(Exists(Menu));
        Click("Canvas/Menu");
        Click(Menu + "/Feedback");
        Assert.Equal(new[] { GameConfig.GetAppURL() }, Application.OpenedURLs);
        Assert.Equal(clicks, AudioSource.Played.Count);

        // With one town, Recreate is refused with a dialog asking for five unlocked towns and the
        // top creature.
        Click(Menu + "/Recreate");
        Assert.Equal("Need 5 unlocked towns\none topest creature", TextAt("Canvas/DialogPanel(Clone)/Title"));
        Click("Canvas/DialogPanel(Clone)/Cancel");
        Assert.False(Exists("Canvas/DialogPanel(Clone)"));

        // Five unlocked towns and building 6 of town 4 at level 1 meet the rule, so a confirmation
        // dialog opens instead. Cancel keeps the progress.
        for (int i = 0; i < 5; i++)
        {
            GameState.Instance.Towns[i].Unlocked = true;
        }
        GameState.Instance.Towns[4].Buildings[6].Level = 1;
        Click(Menu + "/Recreate");
        Assert.Equal("Are you sure?", TextAt("Canvas/DialogPanel2(Clone)/Title"));
        Click("Canvas/DialogPanel2(Clone)/Cancel");
        Assert.False(Exists("Canvas/DialogPanel2(Clone)"));
        Assert.True(GameState.Instance.Towns[4].Unlocked);

        Click(Menu + "/Recreate");
        // OK resets the towns and golds but keeps the 9 crystals. It then shows the town selector
        // without the town view.
        Click("Canvas/DialogPanel2(Clone)/OK");
        Assert.False(Exists("Canvas/DialogPanel2(Clone)"));
        Assert.False(GameState.Instance.Towns[0].Unlocked);
        Assert.Equal(GameConfig.InitialGolds, GameState.Instance.Golds);
        Assert.Equal(9, GameState.Instance.Crystals);
        Assert.True(Exists("Canvas/TownSelector(Clone)"));
        Assert.False(Exists("Canvas/Town(Clone)"));
    }
}
