/*
 * Shows the creature stack bred by one town building and runs its breeding timer. Start takes the
 * Creatures object from GameState.Instance.Towns[TownIndex].Buildings[CreatureIndex]. Each Update
 * counts the timer down, and when it reaches zero adds one creature and restarts the timer. The
 * first creature ever bred plays a sound, a celebration effect and a message. For building 0 it
 * also starts the hero guide on the parent TownComp.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CreaturesComp : MonoBehaviour
{
    /// <summary>
    /// Shared with the building in GameState, so count and timer changes here are the saved values.
    /// </summary>
    private Creatures Creatures = null;

    public int TownIndex = -1;
    public int CreatureIndex = -1;

    void Start()
    {
        Town Town = GameState.Instance.Towns[TownIndex];
        Building building = Town.Buildings[CreatureIndex];
        Creatures = building.Creatures;

        transform.Find("Background").GetComponent<Image>().sprite = Creatures.GetSprite();
        transform.Find("Name").GetComponent<Text>().text = Creatures.GetName();
    }

    void Update()
    {
        // Clamped at 0 so the equality test below can fire.
        Creatures.RemainSeconds = Math.Max(0, Creatures.RemainSeconds - Time.deltaTime);
        
        // Fraction still remaining, so the bar empties as breeding nears completion; 3 of 12
        // seconds left shows 0.25.
        double progress_value = Creatures.RemainSeconds / Creatures.AllSeconds;
        GetComponent<Slider>().value = (float)progress_value;

        if (Creatures.RemainSeconds == 0)
        {
            // One creature per finished cycle, whatever the frame length.
            Creatures.Count++;

            // 生成第一个宠物的时候，播放动画
            if (Creatures.Count == 1)
            {
                if (GameState.Instance.MuteEffect == false)
                {
                    AudioSource.PlayClipAtPoint(GameConfig.GoodLuckEffect, Camera.main.transform.position);
                }

                Transform celebrate = transform.parent.parent.Find("Celebrate");

                // Without a "Celebrate" template the sound still plays, but the effect, the
                // message and the guide are all skipped.
                if (celebrate != null)
                {
                    GameObject celebrateAnimator = Instantiate(celebrate.gameObject, transform);
                    celebrateAnimator.transform.localPosition = Vector3.zero;
                    celebrateAnimator.transform.localScale = Vector3.one;

                    // 显示“庆祝”动画, 0 表示第0个子动画
                    Animator animator = celebrateAnimator.GetComponent<Animator>();
                    Destroy(animator.gameObject, animator.runtimeAnimatorController.animationClips[0].length);

                    // 显示信息
                    transform.parent.parent.GetComponent<GameComp>().ShowInformation(
                        LocalizationManager.instance.GetLocalizedValue("Raised a") + " [" + Creatures.GetName() + "].");

                    // Only the first building's creature starts the hero guide.
                    if (CreatureIndex == 0)
                    {
                        transform.parent.GetComponent<TownComp>().ShowGuideHero();
                    }
                }
            }
            // Restarts breeding for the next creature.
            Creatures.RemainSeconds = Creatures.AllSeconds;
        }

        transform.Find("Count").GetComponent<Text>().text = GameConfig.FormatNumber(Creatures.Count);
    }
}
