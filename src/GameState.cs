using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The whole saved game: towns, heroes, money and settings. Save and Load keep it as JSON in
/// Application.persistentDataPath.
/// </summary>
[Serializable]
public class GameState
{
    public static GameState Instance = new GameState();

    private const string FileName = "GameState.json";

    public Town[] Towns;
    public Hero[] Heroes;
    public double Golds = GameConfig.InitialGolds;
    public double Crystals = GameConfig.InitialCrystals;
    public bool NoADs = false;
    public bool MuteMusic = false;
    public bool MuteEffect = false;
    /// <summary>
    /// Multiplies every building's gold speed; the speed purchase raises it to 2.
    /// </summary>
    public double SpeedFactor = 1;

    public GameState()
    {
        NewGame();
    }

    private void NewGame()
    {
        Towns = new Town[TownConfig.Count];
        for (int i = 0; i < Towns.Length; i++)
        {
            Towns[i] = new Town(i);
        }
        Heroes = new Hero[HeroConfig.Count];
        for (int i = 0; i < Heroes.Length; i++)
        {
            Heroes[i] = new Hero(i);
        }
        Golds = GameConfig.InitialGolds;
    }

    /// <summary>
    /// Gold per second of all unlocked towns, each building's speed raised by its town's tap meter.
    /// </summary>
    public double GetGoldSpeed()
    {
        double speed = 0;
        foreach (Town town in Towns)
        {
            if (town.Unlocked)
            {
                speed += town.GetGoldSpeed();
            }
        }
        return speed;
    }

    public double GetMaxTownSpeed()
    {
        double speed = 0;
        foreach (Town town in Towns)
        {
            if (town.Unlocked)
            {
                speed = Math.Max(speed, town.GetGoldSpeed());
            }
        }
        return speed;
    }

    public void Save()
    {
        File.WriteAllText(Path.Combine(Application.persistentDataPath, FileName), JsonUtility.ToJson(this));
    }

    /// <summary>
    /// Without a save file the state becomes a new game.
    /// </summary>
    public void Load()
    {
        string path = Path.Combine(Application.persistentDataPath, FileName);
        Instance = File.Exists(path) ? JsonUtility.FromJson<GameState>(File.ReadAllText(path)) : new GameState();
    }

    /// <summary>
    /// Starts the towns, heroes and golds over; crystals, purchases and sound settings stay.
    /// </summary>
    public void Recreate()
    {
        NewGame();
    }
}
