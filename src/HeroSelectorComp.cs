/*
 * Labels and paints a hero picker. Children named "Hero" are matched to hero indices in sibling
 * order, so the first "Hero" child shows hero 0 and the second shows hero 1. Start sets the
 * localized titles and hero names once, then calls Refresh to choose each child's sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroSelectorComp : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Select a hero");
        int heroIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "Hero")
            {
                child.Find("Title").GetComponent<Text>().text = HeroConfig.GetName(heroIndex++);
            }
        }
        Refresh();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Refresh()
    {
        int heroIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "Hero")
            {
                // Uses the same sibling-order counter as Start, so it can be called again after a
                // hero's unlock state changes.
                Hero hero = GameState.Instance.Heroes[heroIndex];
                if (hero.Unlocked)
                {
                    child.GetComponent<Image>().sprite = hero.GetSprite();
                }
                else
                {
                    child.GetComponent<Image>().sprite = hero.GetLockedSprite();
                }
                heroIndex++;
            }
        }
    }
}
