/*
 * Runs one building row of the town screen. Start looks up the building through the town and
 * building indices, so both must be set before it runs. Each frame Update counts down the
 * building's production timer, pays gold when the timer hits zero and refreshes the buy button,
 * level, cost and output labels. A click goes to OnBuy. OnBuy either charges gold, or, when the
 * next level is a milestone multiple and gold is short, asks GameComp for crystals and levels up
 * only in that callback. The first level asks the parent TownComp to add the next building.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using UnityEngine.Events;

public class BuildingComp : MonoBehaviour
{
    /// <summary>
    /// Set in Start and read every frame by Update.
    /// </summary>
    private Building Building = null;
    private Town Town = null;

    /// <summary>
    /// Index into GameState.Instance.Towns; the -1 default has to be replaced before Start, which
    /// indexes with it directly.
    /// </summary>
    public int TownIndex = -1;
    /// <summary>
    /// Index into that town's Buildings list; the next building is unlocked at BuildingIndex + 1.
    /// </summary>
    public int BuildingIndex = -1;

    void Start()
    {
        Town = GameState.Instance.Towns[TownIndex];
        Building = Town.Buildings[BuildingIndex];

        transform.Find("Icon").GetComponent<Image>().sprite = Building.GetSprite();
        transform.Find("Name").GetComponent<Text>().text = Building.GetName();

        Button button_buy = transform.Find("Buy").GetComponent<Button>();
        // Passes the button along so OnBuy can parent its click effect to it.
        button_buy.onClick.AddListener(delegate {
            if (GameState.Instance.MuteEffect == false)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            this.OnBuy(button_buy);
        });
    }

    void Update()
    {
        // A building at level 0 produces nothing, but the button and labels below still refresh.
        if (Building.Level > 0)
        {
            // Clamping at 0 lets the exact equality test below fire: with 0.01 s left and a 0.016
            // s frame, the timer lands on 0, not -0.006.
            Building.RemainSeconds = Math.Max(0, Building.RemainSeconds - Time.deltaTime);

            // Fraction of the cycle already done; with AllSeconds 10 and RemainSeconds 2.5 the
            // slider shows 0.75.
            double progress_value = 1 - (Building.RemainSeconds / Building.AllSeconds);
            transform.Find("Timer").GetComponent<Slider>().value = (float)progress_value;

            // Adds the remaining seconds to midnight so "mm:ss" prints a countdown; 75 s shows
            // 01:15, and hours are not shown.
            DateTime dt = DateTime.Now.Date.AddSeconds(Building.RemainSeconds);
            transform.Find("RemainTime").GetComponent<Text>().text = dt.ToString("mm:ss");

            if (Building.RemainSeconds == 0)
            {
                // 计算总共的利润
                double profit_total = Building.GetGoldSpeed() * Building.GetAllSeconds() * (1 + Town.SpeederValue);
                // Example: speed 2, 5-second cycle, SpeederValue 0.5 gives 2 × 5 × 1.5 = 15, or 30
                // while the town's double-profit effect exists.
                if (GetComponentInParent<TownComp>().DoubleGoldProfit != null)
                {
                    profit_total *= 2;
                }

                GameState.Instance.Golds += profit_total;

                // Cycles of 0.25 s or less pay silently, so fast buildings don't spawn a popup
                // almost every frame.
                if (Building.GetAllSeconds() > 0.25f)
                {
                    PlayAddGoldsAnimation(profit_total);
                }
                // Restarts the cycle at its full length.
                Building.SetRemainSeconds(Building.AllSeconds);
            }
        }

        if (GameState.Instance.Golds >= Building.GetBuildGolds())
        {
            transform.Find("Buy").GetComponent<Image>().sprite = BuildingConfig.GoldBuy;
            transform.Find("Buy").GetComponent<Button>().interactable = true;
        }
        else
        {
            // When gold is short, a purchase that would reach a milestone multiple stays clickable
            // with the crystal sprite; with MilestoneLevels 25, level 24 qualifies because 25 % 25
            // == 0.
            if ((Building.Level+1) % BuildingConfig.MilestoneLevels == 0)
            {
                // 如果是25级跳档的倍数
                transform.Find("Buy").GetComponent<Image>().sprite = BuildingConfig.CrystalBuy;
                transform.Find("Buy").GetComponent<Button>().interactable = true;
            }
            else
            {
                transform.Find("Buy").GetComponent<Image>().sprite = BuildingConfig.GoldBuy;
                transform.Find("Buy").GetComponent<Button>().interactable = false;
            }
        }

        string localized_lvl = LocalizationManager.instance.GetLocalizedValue("Lvl. ");
        transform.Find("Level").GetComponent<Text>().text = localized_lvl + GameConfig.FormatNumber(Building.Level);

        transform.Find("Cost").GetComponent<Text>().text = "-" + GameConfig.FormatNumber(Building.GetBuildGolds());

        // Same formula as the payout above, so the label matches what each cycle credits.
        double output = Building.GetGoldSpeed() * Building.GetAllSeconds() * (1 + Town.SpeederValue);
        if (GetComponentInParent<TownComp>().DoubleGoldProfit != null)
        {
            output *= 2;
        }

        transform.Find("Output").GetComponent<Text>().text = "+" + GameConfig.FormatNumber(output);
    }

    /// <summary>
    /// Moves the popup 2 units up and 1 left each frame until layer 0's current state has played
    /// once (normalizedTime reaches 1), then destroys it.
    /// </summary>
    private IEnumerator DestroyAfterMoveUpAnimation(Animator animator)
    {
        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f)
        {
            Vector3 pos = animator.transform.localPosition;
            pos.y += 2;
            pos.x -= 1;
            animator.transform.localPosition = pos;
            yield return null;
        }
        Destroy(animator.gameObject);
    }

    private void PlayAddGoldsAnimation(double count)
    {
        // Clones the "AddGolds" template under this row to place it at (0, -40). It is then
        // reparented to the row's parent, where SetParent keeps the world position, so it keeps
        // rising while the row updates.
        GameObject add_animator_gameobj = Instantiate(transform.parent.parent.Find("AddGolds").gameObject, transform);
        add_animator_gameobj.transform.localPosition = new Vector2(0, -40);
        add_animator_gameobj.transform.localScale = Vector2.one;
        add_animator_gameobj.transform.SetParent(transform.parent);
        add_animator_gameobj.transform.Find("Count").GetComponent<Text>().text = "+" + GameConfig.FormatNumber(count);

        Animator add_animator = add_animator_gameobj.GetComponent<Animator>();

        StartCoroutine(DestroyAfterMoveUpAnimation(add_animator));
    }

    private void PlayClickAnimation(Button button)
    {
        GameObject clickOrSpeedup;
        // Buying the level that lands on a milestone multiple gets the tailwind sound and the
        // "Accelerate" effect; other levels get the plain "Click" effect.
        if ((Building.Level + 1) % BuildingConfig.MilestoneLevels == 0) // 如果是25级跳档的倍数
        {
            if (GameState.Instance.MuteEffect == false)
            {
                AudioSource.PlayClipAtPoint(GameConfig.TailWindEffect, Camera.main.transform.position);
            }
            clickOrSpeedup = Instantiate(transform.parent.parent.Find("Accelerate").gameObject, button.transform);
        }
        else
        {
            clickOrSpeedup = Instantiate(transform.parent.parent.Find("Click").gameObject, button.transform);
        }
        
        clickOrSpeedup.transform.localPosition = new Vector2(-75f, 0);
        clickOrSpeedup.transform.localScale = Vector2.one;

        // Moved to the grandparent with its world position kept, then destroyed once its first
        // animation clip has had time to play.
        clickOrSpeedup.transform.SetParent(transform.parent.parent);
        Animator animator = clickOrSpeedup.GetComponent<Animator>();
        Destroy(animator.gameObject, animator.runtimeAnimatorController.animationClips[0].length);
    }

    private void UpgradeLevel()
    {
        Building.Level++;
        // The cycle length is refreshed after the level changes; RemainSeconds is left as it was,
        // so the running cycle finishes on its old timer.
        Building.AllSeconds = Building.GetAllSeconds();
        if (Building.Level % BuildingConfig.MilestoneLevels == 0)
        {
            transform.parent.parent.GetComponent<GameComp>().ShowInformation("[" + Building.GetName() + "] "
                + LocalizationManager.instance.GetLocalizedValue("gets a Milestone, accelerates to 4x speed."));
        }

        // Level 1 is reached only once, so the next building is added only once.
        if (Building.Level == 1)
        {
            OnFirstUpgrade();
        }
    }

    private void OnBuy(Button button)
    {
        // Read before the level changes, so the price of the level being bought is charged.
        double cost = Building.GetBuildGolds();
        if (((Building.Level + 1) % BuildingConfig.MilestoneLevels == 0) && GameState.Instance.Golds < cost)
        {
            // 如果是25级跳档的倍数，且金币不足
            double need_crystals = GameConfig.Golds2Crystals(cost, GameState.Instance.GetMaxTownSpeed());
            // No gold is taken on this path; the effect and the level-up wait for GameComp to call
            // the callback.
            transform.parent.parent.GetComponent<GameComp>().ShowCostCrystals(need_crystals, delegate
            {
                this.PlayClickAnimation(button);
                this.UpgradeLevel();
            });
            return;
        }

        PlayClickAnimation(button);
        // Gold is deducted before UpgradeLevel, which changes the level that GetBuildGolds depends
        // on.
        GameState.Instance.Golds -= cost;
        UpgradeLevel();
    }

    private void OnFirstUpgrade()
    {
        // The true argument goes to TownComp.AddBuilding along with the next building's index.
        transform.parent.GetComponent<TownComp>().AddBuilding(BuildingIndex + 1, true);
    }
}
