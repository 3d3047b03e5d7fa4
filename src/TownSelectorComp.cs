/*
 * Town selection panel. Start labels each child named "Town" with its localized town name and then
 * calls Refresh. Refresh shows either the town's sprite or its locked sprite, taken from
 * GameState. Both passes count only children named "Town", so their sibling order must match the
 * town order.
 */
using UnityEngine;
using UnityEngine.UI;

public class TownSelectorComp : MonoBehaviour
{
    void Start()
    {
        // Title
        transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Select a town");

        int townIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "Town")
            {
                // Town name
                child.Find("Title").GetComponent<Text>().text = TownConfig.GetName(townIndex++, true);
            }
        }

        Refresh();
    }

    void Update()
    {
    }

    public void Refresh()
    {
        // GameState.Instance.Towns is read by position, so it needs at least as many towns as
        // there are "Town" children.
        int townIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "Town")
            {
                // Show unlocked or not
                Town town = GameState.Instance.Towns[townIndex];
                if (town.Unlocked)
                {
                    child.GetComponent<Image>().sprite = town.GetSprite();
                }
                else
                {
                    child.GetComponent<Image>().sprite = town.GetLockedSprite();
                }

                townIndex++;
            }
        }
    }
}
