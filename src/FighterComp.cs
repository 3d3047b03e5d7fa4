/*
 * Shows one fighter slot in battle for a creature stack. Start shows the image and animator only
 * for a non-empty stack. For such a stack it also starts the Holding animation, records the
 * current HP as the maximum, and clones the "HPSlider" template from the great-grandparent as a
 * health bar. Update keeps that bar at current HP over that maximum. PlayAction plays a named
 * animation state and, for actions that don't loop, calls the callback once the matching clip's
 * length has passed. CompareTo orders fighters fastest first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;

public class FighterComp : MonoBehaviour, IComparable<FighterComp>
{
    public Creatures Creatures = null;
    public bool IsPlayer = false;

    private Slider HPSlider = null;
    /// <summary>
    /// Recorded in Start as the full-health value that Update divides by.
    /// </summary>
    public double AllHP = 0;

    public delegate void ActionEndCallback();

    public int CompareTo(FighterComp obj)
    {
        // Sorts in descending order of speed; with this at 7 and the other at 4, 4 - 7 = -3 puts
        // this one first.
        return (obj.Creatures.GetSpeed() - this.Creatures.GetSpeed());
    }

    void Start()
    {
        if (Creatures.IsEmpty() == false)
        {
            GetComponent<Image>().enabled = true;
            GetComponent<Animator>().enabled = true;

            PlayAction(CreaturesConfig.ActionID.Holding, null);

            AllHP = Creatures.HP;

            GameObject hpSliderGameObj = Instantiate(transform.parent.parent.parent.Find("HPSlider").gameObject, this.transform);
            var hp_bar_rect = hpSliderGameObj.GetComponent<RectTransform>();
            hp_bar_rect.localPosition = Vector3.zero;
            hp_bar_rect.localScale = new Vector3(1f, 1f, 0f);
            // The right-edge pivot together with the offsets below places a 70-unit-wide,
            // 5-unit-tall bar whose centre sits 50 units above the slot.
            hp_bar_rect.pivot = new Vector2(1, 0.5f);

            float zoomRatio = 1f;
            float offset_x = 0f;
            float offset_y = 50f;

            // Double-size creatures get a bar from -39 to 31; normal ones get one from -75 to -5,
            // which is the same width shifted 36 units left.
            if (Creatures.IsDoubleSize())
            {
                hp_bar_rect.offsetMin = new Vector2(-39f * zoomRatio + offset_x, -2.5f * zoomRatio + offset_y);
                hp_bar_rect.offsetMax = new Vector2(31f * zoomRatio + offset_x, 2.5f * zoomRatio + offset_y);
            }
            else
            {
                hp_bar_rect.offsetMin = new Vector2(-75f * zoomRatio + offset_x, -2.5f * zoomRatio + offset_y);
                hp_bar_rect.offsetMax = new Vector2(-5f * zoomRatio + offset_x, 2.5f * zoomRatio + offset_y);
            }

            // The bar's Fill sprite is swapped only for monsters.
            if (this.IsPlayer == false)
            {
                // 怪物的血条换成紫色
                Image fillImage = hp_bar_rect.Find("Fill Area/Fill").GetComponent<Image>();
                fillImage.sprite = Resources.Load<Sprite>("Images/TPTHBAR_0_3");
            }

            // Set only for non-empty stacks, so Update never touches a bar that does not exist.
            HPSlider = hpSliderGameObj.GetComponent<Slider>();
        }
        else
        {
            GetComponent<Image>().enabled = false;
            GetComponent<Animator>().enabled = false;
        }
    }

    void Update()
    {
        if (HPSlider != null)
        {
            // For example, 30 HP left out of 120 shows 0.25.
            HPSlider.value = (float)(Creatures.HP / AllHP);
        }
    }

    IEnumerator WaitAnimationEnd(Animator animator, String actionName, bool isLooping, ActionEndCallback callback)
    {
        animator.Play(actionName);
        float length = 0f;
        // The wait length comes from the first clip whose name equals the state name; with no
        // match it stays 0 and the callback runs after a zero-length wait.
        foreach (var clip in animator.runtimeAnimatorController.animationClips)
        {
            if (clip.name == actionName)
            {
                length = clip.length;
                break;
            }
        }

        // Looping actions never call the callback.
        if (isLooping == false)
        {
            yield return new WaitForSeconds(length);
            if (callback != null)
            {
                callback();
            }
        }
    }

    public void PlayAction(CreaturesConfig.ActionID actionID, ActionEndCallback callback = null)
    {
        if (this.transform.gameObject != null)
        {
            Animator animator = this.transform.GetComponent<Animator>();
            string actionName = CreaturesConfig.GetActionName(actionID);
            bool isLooping = CreaturesConfig.IsActionLoop(actionID);
            // A coroutine runs each action, so a later PlayAction does not cancel an earlier one's
            // pending callback.
            StartCoroutine(WaitAnimationEnd(animator, actionName, isLooping, callback));
        }
    }
}
