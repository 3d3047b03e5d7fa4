/*
 * Drives one spell button on a hero panel. The hero comes from the HeroComp on the grandparent.
 * The button stays black until the hero has enough remaining spell points, then turns white, and
 * its cooldown slider drains from 1 to 0 over AllSeconds. A click starts HeroComp.CastSpell only
 * when the slider is at 0 and the points still cover the cost. Reset restarts the cooldown and
 * deducts the cost.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class SpellComp : MonoBehaviour
{
    public int SpellIndex;
    private bool Unlocked;
    private float AllSeconds;
    private float RemainSeconds;

    // Use this for initialization
    void Start()
    {
        transform.Find("Name").GetComponent<Text>().text = SpellConfig.GetName(SpellIndex, true);
        transform.Find("Count").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SP: ") + SpellConfig.GetSpellPoint(SpellIndex);
        transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
       {
           OnSpell();
       });
        AllSeconds = SpellConfig.GetAllSeconds(SpellIndex);
        RemainSeconds = AllSeconds;
    }

    // Update is called once per frame
    void Update()
    {
        // Once unlocked, the button stays unlocked even if points later drop; OnSpell repeats the
        // cost check before casting.
        if (!Unlocked)
        {
            int cost = SpellConfig.GetSpellPoint(SpellIndex);
            var hc = transform.parent.parent.GetComponent<HeroComp>();
            if (hc != null)
            {
                int remain = GameState.Instance.Heroes[hc.HeroIndex].RemainSpellPoints;
                if (cost <= remain)
                {
                    Unlocked = true;
                    GetComponent<Image>().color = Color.white;
                }
                else
                {
                    GetComponent<Image>().color = Color.black;
                }
            }
        }
        if (Unlocked)
        {
            RemainSeconds = Math.Max(0, RemainSeconds - Time.deltaTime);
            // With AllSeconds 10, after 4 seconds the slider reads 6 / 10 = 0.6.
            transform.Find("Slider").GetComponent<Slider>().value = RemainSeconds / AllSeconds;
        }
    }

    private void OnSpell()
    {
        // Any cooldown left blocks the cast.
        if (transform.Find("Slider").GetComponent<Slider>().value > 0)
        {
            return;
        }
        int cost = SpellConfig.GetSpellPoint(SpellIndex);
        var hc = transform.parent.parent.GetComponent<HeroComp>();
        int remain = GameState.Instance.Heroes[hc.HeroIndex].RemainSpellPoints;
        if (cost > remain)
        {
            return;
        }
        StartCoroutine(hc.CastSpell(this));
    }

    public void Reset()
    {
        RemainSeconds = AllSeconds;
        transform.Find("Slider").GetComponent<Slider>().value = 1.0f;
        var hc = transform.parent.parent.GetComponent<HeroComp>();
        // Takes the spell's point cost from the hero's remaining points each time it is called.
        GameState.Instance.Heroes[hc.HeroIndex].RemainSpellPoints -= SpellConfig.GetSpellPoint(SpellIndex);
    }
}
