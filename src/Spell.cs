/*
 * Saved reference to one spell kind; its point cost comes from SpellConfig.
 */
using System;

[Serializable]
public class Spell
{
    public int SpellIndex;

    public Spell()
    {
    }

    public Spell(int spellIndex)
    {
        SpellIndex = spellIndex;
    }

    public int GetSpellPoint()
    {
        return SpellConfig.GetSpellPoint(SpellIndex);
    }
}
