/*
 * Keeps one hero's saved progress: level, experience, spell points, a fixed-size team of creature
 * stacks and one Spell per spell kind. Level-based limits come from HeroConfig. Unlock prices come
 * from GameConfig and depend on how many heroes in GameState.Instance are already unlocked; the
 * crystal price also depends on the fastest unlocked town.
 */
using System;
using UnityEngine;

[Serializable]
public class Hero
{
    public int HeroIndex;
    public bool Unlocked = false;
    public int Level = 1;
    /// <summary>
    /// Experience gathered in all; the hero goes up a level when it reaches AllExperience.
    /// </summary>
    public double Experience = 0;
    public int RemainSpellPoints;
    public Creatures[] CreaturesArray;
    public Spell[] Spells;

    public Hero()
    {
    }

    public Hero(int heroIndex)
    {
        HeroIndex = heroIndex;
        // The field initializer has already set Level to 1, so spell points start at the level-1
        // total.
        RemainSpellPoints = AllSpellPoints;
        CreaturesArray = new Creatures[HeroConfig.CreaturesCount];
        for (int i = 0; i < CreaturesArray.Length; i++)
        {
            // Team slots start empty; town -1 and creature -1 mark that no creature is there.
            CreaturesArray[i] = new Creatures(-1, -1, 0);
        }
        Spells = new Spell[SpellConfig.Count];
        for (int i = 0; i < Spells.Length; i++)
        {
            Spells[i] = new Spell(i);
        }
    }

    public int AllExperience
    {
        get { return HeroConfig.GetAllExperience(Level); }
    }

    public int AllSpellPoints
    {
        get { return HeroConfig.GetAllSpellPoints(Level); }
    }

    /// <summary>
    /// Only Level changes; Experience and RemainSpellPoints stay as they are, while AllExperience
    /// and AllSpellPoints switch to the new level's values.
    /// </summary>
    public void Upgrade()
    {
        Level++;
    }

    public string GetName()
    {
        return HeroConfig.GetName(HeroIndex);
    }

    public string GetHeroType()
    {
        return HeroConfig.GetHeroType(HeroIndex);
    }

    public Sprite GetSprite()
    {
        return Resources.Load<Sprite>("Images/" + HeroConfig.GetIconName(HeroIndex));
    }

    public Sprite GetLockedSprite()
    {
        return GameConfig.GetLockedSprite(GetSprite());
    }

    public double GetUnlockHeroGolds()
    {
        return GameConfig.GetUnlockHeroGolds(UnlockedCount());
    }

    public double GetUnlockHeroCrystals()
    {
        return GameConfig.GetUnlockHeroCrystals(UnlockedCount(), GameState.Instance.GetMaxTownSpeed());
    }

    /// <summary>
    /// Counts over GameState.Instance rather than this hero, so every hero is quoted the same
    /// price.
    /// </summary>
    private static int UnlockedCount()
    {
        int count = 0;
        foreach (Hero hero in GameState.Instance.Heroes)
        {
            if (hero.Unlocked)
            {
                count++;
            }
        }
        return count;
    }
}
