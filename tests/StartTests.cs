/*
 * Drives the start of the game through the test engine: the loading scene's progress bar, the
 * first-start HUD and intro, saving and resuming state, and the choice of texts by UI culture.
 * Each test starts the game with GameTest helpers and asserts on named objects under the Canvas.
 * The save and language tests call Engine.Reset between phases, so the second StartGame sees only
 * what was left on disk or in the streaming assets folder.
 */
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The start: the loading scene, the first start, the autosave and the language.
/// </summary>
public class StartTests : GameTest
{
    [Fact]
    public void LoadingCountsToFullThenStartsTheGameScene()
    {
        SceneManager.LoadScene("LoadScene");
        // The load reports 0 at first; a loading loop that does not yield then never ends the frame.
        Thread frame = new Thread(() => Engine.Frame(FrameSeconds)) { IsBackground = true };
        frame.Start();
        // Joining with a 10 second limit turns a hanging first frame into a failed assertion
        // rather than a stuck run. The thread is a background thread, so it cannot keep the
        // process alive.
        Assert.True(frame.Join(10000), "the first loading frame never ended");
        Slider bar = Find("Canvas/Slider").GetComponent<Slider>();
        float last = 0;
        // One frame runs per pass while LoadComp stays on the Canvas, and the slider must never
        // move backwards. The last value seen before the loader goes must therefore be exactly 1.
        while (Find("Canvas").GetComponent<LoadComp>() != null)
        {
            Assert.True(bar.value >= last);
            last = bar.value;
            Engine.Frame(FrameSeconds);
        }
        Assert.Equal(1f, last);
        // One more frame lets the switch to the game scene complete before its components are
        // checked.
        Engine.Frame(FrameSeconds);
        Assert.NotNull(Find("Canvas").GetComponent<GameComp>());
        Assert.NotNull(Find("Main Camera").GetComponent<CameraComp>());
    }

    [Fact]
    public void FirstStartShowsTheHudAndTheIntroThenTheTownSelector()
    {
        StartGame();

        Assert.NotEqual(string.Empty, TextAt("Canvas/Title"));
        Assert.Equal("11", TextAt("Canvas/Golds/Count"));
        Assert.Equal("0", TextAt("Canvas/Crystals/Count"));
        Assert.StartsWith("Life was relatively peaceful", TextAt("Canvas/MaskPanel(Clone)/text(Clone)"));
        Assert.False(Exists("Canvas/TownSelector(Clone)"));

        // Clicking the intro mask and then waiting 3 seconds moves a first start from the intro to
        // the town selector.
        Click("Canvas/MaskPanel(Clone)");
        Wait(3);

        Assert.False(Exists("Canvas/MaskPanel(Clone)"));
        Assert.True(Exists("Canvas/TownSelector(Clone)"));
    }

    [Fact]
    public void OutsideTheTutorialTheGameIsSavedAndResumed()
    {
        StartGame();
        // A fresh start is in the tutorial, so two seconds pass without any file appearing in
        // SaveFolder.
        Wait(2);
        Assert.Empty(Directory.GetFiles(SaveFolder));

        // The second phase saves a state directly, with town 0 unlocked and a building at level 4.
        // The changes made after the start can reach disk only through the autosave during the 1.1
        // second wait.
        Engine.Reset();
        GameState saved = new GameState();
        saved.Towns[0].Unlocked = true;
        saved.Towns[0].Buildings[0].Level = 4;
        GameState.Instance = saved;
        saved.Save();
        StartGame();
        GameState.Instance.Golds = 777;
        GameState.Instance.Towns[1].Unlocked = true;
        Wait(1.1f);

        Engine.Reset();
        // A blank instance ensures that the checked values can only come from the saved file.
        GameState.Instance = new GameState();
        StartGame();
        Assert.True(GameState.Instance.Towns[1].Unlocked);
        Assert.Equal(4, GameState.Instance.Towns[0].Buildings[0].Level);
        // The gold check uses >= because gold may keep growing after 777 is set.
        Assert.True(GameState.Instance.Golds >= 777);
        Assert.False(Game.InGuide);
    }

    [Fact]
    public void TextsComeFromTheSystemLanguageFileOrShowTheKeys()
    {
        CultureInfo culture = CultureInfo.CurrentUICulture;
        string file = Path.Combine(Application.streamingAssetsPath, "German.json");
        // The test expects a de-DE UI culture to select German.json. The file holds a single key,
        // the " / Sec" suffix of the gold speed label.
        CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
        try
        {
            File.WriteAllText(file, "{\"items\": [{\"key\": \" / Sec\", \"value\": \" / Sek\"}]}");
            StartGame();
            Assert.EndsWith(" / Sek", TextAt("Canvas/Golds/Speed"));

            // With the file gone, the key itself is shown, so the English suffix returns.
            File.Delete(file);
            Engine.Reset();
            StartGame();
            Assert.EndsWith(" / Sec", TextAt("Canvas/Golds/Speed"));
        }
        finally
        {
            // File.Delete does not throw on a missing file, so this cleanup is harmless after the
            // delete above. Restoring the culture keeps later tests unaffected.
            File.Delete(file);
            CultureInfo.CurrentUICulture = culture;
        }
    }
}
