/*
 * Runs the settings menu. Start localizes the labels and sets the toggles from the current mute
 * flags. It then attaches a listener to each control that plays the click sound unless effects are
 * muted, and dispatches to GameComp or a private handler. Recreate checks the player's progress
 * before asking for confirmation through GameComp's dialog. Cancel and Share both destroy the
 * menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuComp : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Menu");
        transform.Find("MusicToggle/Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Music");
        // The toggle shows on for unmuted, so it is the inverse of MuteMusic; the listener inverts
        // it back. The listeners are added after these assignments, so setting the initial state
        // triggers no sound and no mute call.
        transform.Find("MusicToggle").GetComponent<Toggle>().isOn = !GameState.Instance.MuteMusic;
        transform.Find("EffectToggle/Label").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("SFX");
        transform.Find("EffectToggle").GetComponent<Toggle>().isOn = !GameState.Instance.MuteEffect;
        transform.Find("More/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("More Games");
        transform.Find("Share/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Share");
        transform.Find("Feedback/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Feedback");
        transform.Find("Facebook/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Facebook");
        transform.Find("Recreate/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Recreate the Universe");
        transform.Find("MusicToggle").GetComponent<Toggle>().onValueChanged.AddListener(value =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            // Needs a GameComp on this object or one of its parents. The other handlers find it on
            // "/Canvas" instead.
            transform.GetComponentInParent<GameComp>().MuteMusic(!value);
        });
        transform.Find("EffectToggle").GetComponent<Toggle>().onValueChanged.AddListener(value =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            transform.GetComponentInParent<GameComp>().MuteEffect(!value);
        });
        transform.Find("More").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            OnMore();
        });
        transform.Find("Share").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            OnShare();
        });
        transform.Find("Feedback").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            OnFeedback();
        });
        transform.Find("Facebook").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            OnFacebook();
        });
        transform.Find("Recreate").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            OnRecreate();
        });
        transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.ButtonEffect, Camera.main.transform.position);
            }
            Destroy(gameObject);
        });
    }

    private void OnMore()
    {
        // Skips the call when "/Canvas" carries no GameComp.
        var c = GameObject.Find("/Canvas").GetComponent<GameComp>();
        if (c != null)
        {
            c.OnMoreGames();
        }
    }

    private void OnShare()
    {
        GameObject g = GameObject.Find("/Canvas");
        // NativeShare is kept on "/Canvas", not on the menu, so it outlives the menu destroyed
        // just below. It is added the first time only.
        NativeShare c = g.GetComponent<NativeShare>();
        if (c == null)
        {
            c = g.AddComponent<NativeShare>();
        }
        Destroy(gameObject);
        c.ShareScreenshotWithText(LocalizationManager.instance.GetLocalizedValue("Familiar heroes, familiar towns, familiar creatures, familiar magics. Let's go on the road again!"), GameConfig.GetAppURL(), LocalizationManager.instance.GetLocalizedValue("Remember the days when we lead heroes to fight?"));
    }

    private void OnFeedback()
    {
        // Only delegates to GameConfig.RateMe; the menu stays open.
        GameConfig.RateMe();
    }

    /// <summary>
    /// Empty: the Facebook button only plays the click sound.
    /// </summary>
    private void OnFacebook()
    {

    }

    /// <summary>
    /// Reset is offered only with at least five unlocked towns and, in some unlocked town, a
    /// building with Level above 0 at index 6, the top den. level holds the highest such building
    /// index, not a Level value: built buildings at indices 0, 3 and 6 give 6.
    /// </summary>
    private void OnRecreate()
    {
        int unlockedCount = 0;
        int level = 0;
        foreach (Town t in GameState.Instance.Towns)
        {
            if (t.Unlocked)
            {
                unlockedCount++;
                int i = 0;
                foreach (Building b in t.Buildings)
                {
                    if (b.Level > 0)
                    {
                        level = Math.Max(level, i);
                    }
                    i++;
                }
            }
        }
        // Locked towns count toward neither test. For example, five unlocked towns whose highest
        // built index is 5 give level 5, so the refusal dialog is shown.
        if (unlockedCount >= 5 && level == 6)
        {
            var gc = GameObject.Find("/Canvas").GetComponent<GameComp>();
            // The action runs only if the player confirms. GameState is reset before
            // GameComp.Recreate is called.
            gc.ShowDialog("Are you sure?", () =>
            {
                GameState.Instance.Recreate();
                gc.Recreate();
            });
        }
        else
        {
            var gc = GameObject.Find("/Canvas").GetComponent<GameComp>();
            // A null action gives a dialog with nothing to confirm.
            gc.ShowDialog("Need 5 unlocked towns\none topest creature", null);
        }
    }
}
