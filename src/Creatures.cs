using System;
using UnityEngine;

/// <summary>
/// A stack of one kind of creature, in a den or in a hero's team. An index of -1 or a count of 0 is
/// an empty stack.
/// </summary>
[Serializable]
public class Creatures
{
    public int TownIndex;
    public int CreaturesIndex;
    public int Count;
    /// <summary>
    /// Time left until the den raises the next creature.
    /// </summary>
    public double RemainSeconds;
    /// <summary>
    /// Hit points that the top creature of the stack has lost.
    /// </summary>
    public double Wounds;

    public Creatures()
    {
    }

    public Creatures(int townIndex, int creaturesIndex, int count)
    {
        TownIndex = townIndex;
        CreaturesIndex = creaturesIndex;
        Count = count;
        RemainSeconds = AllSeconds;
    }

    public double AllSeconds
    {
        get { return CreaturesConfig.GetAllSeconds(TownIndex, CreaturesIndex); }
    }

    /// <summary>
    /// The stack's hit points; setting them leaves the creatures still alive, so a hit smaller than
    /// one creature's HP only wounds the top one.
    /// </summary>
    public double HP
    {
        get { return Count <= 0 ? 0 : Count * CreaturesConfig.GetHP(TownIndex, CreaturesIndex) - Wounds; }
        set
        {
            double unit = CreaturesConfig.GetHP(TownIndex, CreaturesIndex);
            Count = value <= 0 ? 0 : (int)Math.Ceiling(value / unit);
            Wounds = Count * unit - Math.Max(0, value);
        }
    }

    public bool IsEmpty()
    {
        return CreaturesIndex == -1 || Count == 0;
    }

    public int GetSpeed()
    {
        return CreaturesConfig.GetSpeed(TownIndex, CreaturesIndex);
    }

    public double GetMinDamage()
    {
        return CreaturesConfig.GetMinDamage(TownIndex, CreaturesIndex);
    }

    public double GetMaxDamage()
    {
        return CreaturesConfig.GetMaxDamage(TownIndex, CreaturesIndex);
    }

    public bool IsDoubleSize()
    {
        return CreaturesConfig.IsDoubleSize(TownIndex, CreaturesIndex);
    }

    public string GetName()
    {
        return CreaturesConfig.GetName(TownIndex, CreaturesIndex);
    }

    public string GetPluralName()
    {
        return CreaturesConfig.GetPluralName(TownIndex, CreaturesIndex);
    }

    public Sprite GetSprite()
    {
        if (CreaturesIndex == -1)
        {
            return Resources.Load<Sprite>("Images/EDG_0_0");
        }
        return Resources.Load<Sprite>("Images/" + CreaturesConfig.GetIconName(TownIndex, CreaturesIndex));
    }

    public GameObject LoadFighter()
    {
        return Resources.Load<GameObject>("Fighters/" + CreaturesConfig.GetFighterNamePrefix(TownIndex, CreaturesIndex));
    }
}
