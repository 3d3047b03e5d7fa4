/*
 * Rewarded-video menu. Start localizes the title and the five reward labels and wires up each
 * button. Every reward button finds the GameComp above it, asks it to show a rewarded ad with the
 * matching GameComp callback, and destroys this panel at once. Cancel plays a sound unless effects
 * are muted, then also destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class VideoComp : MonoBehaviour
{
    delegate void Callback();

    void Start()
    {
        // Title
        transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Video Rewards");

        // Button
        transform.Find("Creatures/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Two Creatures");
        transform.Find("HeroUpgrade/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Every hero +1000 experiences");
        // The 120-second figures are fixed inside these localization keys. Changing
        // TownConfig.DoubleGoldProfitSeconds or the HeroConfig durations will not change the
        // labels.
        transform.Find("DoubleGolds/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Double gold profits for 120 seconds");
        transform.Find("DoubleSpell/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Double spell effect for 120 seconds");
        transform.Find("AutoSpell/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Automatic cast spell for 120 seconds");

        transform.Find("Creatures").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnCreatures();
        });
        transform.Find("HeroUpgrade").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnHeroUpgrade();
        });
        transform.Find("DoubleGolds").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnDoubleGolds();
        });
        transform.Find("DoubleSpell").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnDoubleSpell();
        });
        transform.Find("AutoSpell").GetComponent<Button>().onClick.AddListener(() =>
        {
            OnAutoSpell();
        });
        // Cancel closes the panel without requesting an ad.
        transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.GoodLuckEffect, Camera.main.transform.position);
            }
            Destroy(gameObject);
        });
    }

    void OnCreatures()
    {
        // GetComponentInParent also checks this object itself, so the panel must sit on or under a
        // GameComp.
        GameComp comp = transform.GetComponentInParent<GameComp>();

        comp.ShowRewardedAD(comp.OnCreaturesCallback);
        // The panel is destroyed right after the request, without waiting for the ad. The reward
        // is handed over through the callback passed to GameComp.
        Destroy(gameObject);
    }

    void OnHeroUpgrade()
    {
        GameComp comp = transform.GetComponentInParent<GameComp>();

        comp.ShowRewardedAD(comp.OnHeroUpgradeCallback);
        Destroy(gameObject);
    }
    void OnDoubleGolds()
    {
        GameComp comp = transform.GetComponentInParent<GameComp>();

        comp.ShowRewardedAD(comp.OnDoubleGoldsCallback);
        Destroy(gameObject);
    }
    void OnDoubleSpell()
    {
        GameComp comp = transform.GetComponentInParent<GameComp>();

        comp.ShowRewardedAD(comp.OnDoubleSpellCallback);
        Destroy(gameObject);
    }
    void OnAutoSpell()
    {
        GameComp comp = transform.GetComponentInParent<GameComp>();

        comp.ShowRewardedAD(comp.OnAutoSpellCallback);
        Destroy(gameObject);
    }
}
