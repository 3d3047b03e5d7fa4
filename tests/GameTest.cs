using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test on a clean engine, a new game and its own save folder, and plays the game as
/// the host example does: presses, drags and waits of simulated time.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected const float FrameSeconds = 0.05f;
    protected readonly string SaveFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid());

    protected GameTest()
    {
        Engine.Reset();
        Application.persistentDataPath = SaveFolder;
        UnityEngine.Random.InitState(7);
        GameState.Instance = new GameState();
        LocalizationManager.instance = new LocalizationManager();
    }

    public void Dispose()
    {
        Exception[] errors = Engine.Errors.ToArray();
        Engine.Reset();
        if (Directory.Exists(SaveFolder))
        {
            Directory.Delete(SaveFolder, true);
        }
        Assert.Empty(errors);
    }

    protected static void StartGame()
    {
        SceneManager.LoadScene("LoadScene");
        while (GameObject.Find("/Canvas") == null || GameObject.Find("/Canvas").GetComponent<GameComp>() == null)
        {
            Engine.Frame(FrameSeconds);
        }
        Engine.Frame(FrameSeconds);
    }

    /// <summary>
    /// Starts from a saved game, as a player who comes back does.
    /// </summary>
    protected static void StartWith(GameState state)
    {
        GameState.Instance = state;
        state.Save();
        StartGame();
    }

    /// <summary>
    /// A game past the tutorial with its first town and hero unlocked.
    /// </summary>
    protected static GameState FirstTownAndHero()
    {
        GameState state = new GameState();
        state.Towns[0].Unlocked = true;
        state.Heroes[0].Unlocked = true;
        return state;
    }

    protected static GameComp Game
    {
        get { return GameObject.Find("/Canvas").GetComponent<GameComp>(); }
    }

    protected static Transform Find(string path)
    {
        Transform found = Engine.Find(path);
        Assert.True(found != null, "nothing at " + path);
        return found;
    }

    protected static bool Exists(string path)
    {
        return Engine.Find(path) != null;
    }

    protected static void Click(string path)
    {
        Assert.True(Engine.Press(Find(path).GetComponent<Button>()), "can not press " + path);
        Engine.Frame(FrameSeconds);
    }

    protected static string TextAt(string path)
    {
        return Find(path).GetComponent<Text>().text;
    }

    protected static string Info
    {
        get { return TextAt("Canvas/InfoBar/Info"); }
    }

    protected static void Wait(float seconds)
    {
        Engine.Wait(seconds, FrameSeconds);
    }

    protected static void Drag(string from, string to)
    {
        Engine.Drag(Find(from).position, Find(to).position, FrameSeconds);
    }
}
