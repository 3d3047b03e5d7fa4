/*
 * Team-building panel for one hero. Children named "HC" show the hero's creature slots, and
 * children named "Creature" show the buildings of the selected town. Each gets a DragComp
 * recording its side, slot and creature index. The town buttons in the scroll switch the Creature
 * row, and RefreshWithSourceTown redraws both rows and the parent HeroComp after a change. While
 * GameComp is in guide mode, Update waits until the hero holds creatures, then lays a mask, a
 * bobbing arrow and a hint over a copy of Cancel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TeamBuilderComp : MonoBehaviour
{
    public delegate void OnClose();

    /// <summary>
    /// Start indexes Heroes with this value, so the caller must set a valid index before Start
    /// runs.
    /// </summary>
    public int HeroIndex = -1;
    /// <summary>
    /// Cancel calls this just before destroying the panel; it may be null.
    /// </summary>
    public OnClose OnCloseCallback;

    private Hero Hero;
    /// <summary>
    /// True while the closing hint overlay exists. Update calls ShowGuideClose every frame, and
    /// this flag stops the overlay from being built twice.
    /// </summary>
    private bool InGuide = false;

    // Use this for initialization
    void Start()
    {
        Hero = GameState.Instance.Heroes[HeroIndex];
        transform.Find("Hero").GetComponent<Image>().sprite = Hero.GetSprite();
        transform.Find("Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Select team members from towns");
        int viewIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "HC")
            {
                // The nth "HC" child shows CreaturesArray[n]. A slot with Count 0 is replaced by
                // new Creatures(-1, -1, 0) before display, and the DragComp takes that object's
                // CreaturesIndex.
                Creatures creatures = Hero.CreaturesArray[viewIndex];
                if (creatures.Count == 0)
                {
                    Hero.CreaturesArray[viewIndex] = new Creatures(-1, -1, 0);
                    creatures = Hero.CreaturesArray[viewIndex];
                }
                if (creatures.IsEmpty())
                {
                    child.Find("Count").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    child.Find("Count").GetComponent<Text>().text = GameConfig.FormatNumber(creatures.Count);
                }
                child.GetComponent<Image>().sprite = creatures.GetSprite();
                var dc = child.GetComponent<DragComp>();
                if (dc == null)
                {
                    dc = child.gameObject.AddComponent<DragComp>();
                }
                dc.CreaturesIndex = creatures.CreaturesIndex;
                dc.SlotIndex = viewIndex;
                // A null Town with Hero set marks a hero-side slot; town slots set these the other
                // way round.
                dc.Town = null;
                dc.Hero = Hero;
                viewIndex++;
            }
        }
        viewIndex = 0;
        foreach (Transform child in transform.Find("TownScroll/Viewport/Content"))
        {
            // Scroll children are matched to Towns by position. srcTown is a fresh local on each
            // pass, so each button's lambda switches to its own town. Locked towns get a working
            // button too.
            Town srcTown = GameState.Instance.Towns[viewIndex];
            if (srcTown.Unlocked)
            {
                child.GetComponent<Image>().sprite = srcTown.GetSprite();
            }
            else
            {
                child.GetComponent<Image>().sprite = srcTown.GetLockedSprite();
            }
            child.Find("Name").GetComponent<Text>().text = srcTown.GetName(true);
            child.GetComponent<Button>().onClick.AddListener(() =>
            {
                SwitchToTown(srcTown);
            });
            viewIndex++;
        }
        transform.Find("Cancel").GetComponent<Button>().onClick.AddListener(() =>
        {
            var hc = transform.GetComponentInParent<HeroComp>();
            // During a guide, Cancel does nothing until the hero holds creatures. Only non-empty
            // slots are summed: counts 0 and 12 give 12, so the panel closes.
            if (hc.HeroGuideState != HeroComp.GuideState.NoGuide)
            {
                int count = 0;
                foreach (var it in Hero.CreaturesArray)
                {
                    if (!it.IsEmpty())
                    {
                        count += it.Count;
                    }
                }
                if (count == 0)
                {
                    return;
                }
            }
            if (OnCloseCallback != null)
            {
                OnCloseCallback();
            }
            Destroy(gameObject);
        });
        // Shows the first unlocked town at start. With none unlocked, the Creature row keeps its
        // prefab look.
        foreach (Town t in GameState.Instance.Towns)
        {
            if (t.Unlocked)
            {
                SwitchToTown(t);
                break;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // This is GameComp's guide flag on the grandparent, not this panel's InGuide field.
        var gc = transform.parent.parent.GetComponent<GameComp>();
        if (gc.InGuide)
        {
            int count = 0;
            foreach (var it in Hero.CreaturesArray)
            {
                if (!it.IsEmpty())
                {
                    count += it.Count;
                }
            }
            // Fires on every frame in which the hero holds creatures; ShowGuideClose returns at
            // once after its first run.
            if (count > 0)
            {
                ShowGuideClose();
            }
        }
    }

    private void SwitchToTown(Town srcTown)
    {
        int viewIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "Creature")
            {
                // The nth "Creature" child shows Buildings[n], so there must be no more such
                // children than buildings. An empty building shows a fixed sprite from Resources
                // and no count.
                Creatures creatures = srcTown.Buildings[viewIndex].Creatures;
                if (creatures.Count == 0)
                {
                    child.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/EDG_0_0");
                    child.Find("Count").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    child.GetComponent<Image>().sprite = creatures.GetSprite();
                    child.Find("Count").GetComponent<Text>().text = GameConfig.FormatNumber(creatures.Count);
                }
                var dc = child.GetComponent<DragComp>();
                if (dc == null)
                {
                    dc = child.gameObject.AddComponent<DragComp>();
                }
                dc.CreaturesIndex = creatures.CreaturesIndex;
                dc.SlotIndex = viewIndex;
                dc.Town = srcTown;
                dc.Hero = null;
                viewIndex++;
            }
        }
    }

    /// <summary>
    /// Redraws the hero slots like Start, but without replacing Count 0 slots. It redraws the town
    /// row only when srcTown is not null, then refreshes the HeroComp on the parent.
    /// </summary>
    public void RefreshWithSourceTown(Town srcTown)
    {
        int viewIndex = 0;
        foreach (Transform child in transform)
        {
            if (child.name == "HC")
            {
                Creatures creatures = Hero.CreaturesArray[viewIndex];
                if (creatures.IsEmpty())
                {
                    child.Find("Count").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    child.Find("Count").GetComponent<Text>().text = GameConfig.FormatNumber(creatures.Count);
                }
                child.GetComponent<Image>().sprite = creatures.GetSprite();
                var dc = child.GetComponent<DragComp>();
                if (dc == null)
                {
                    dc = child.gameObject.AddComponent<DragComp>();
                }
                dc.CreaturesIndex = creatures.CreaturesIndex;
                dc.SlotIndex = viewIndex;
                dc.Town = null;
                dc.Hero = Hero;
                viewIndex++;
            }
        }
        if (srcTown != null)
        {
            viewIndex = 0;
            foreach (Transform child in transform)
            {
                if (child.name == "Creature")
                {
                    Creatures creatures = srcTown.Buildings[viewIndex].Creatures;
                    if (creatures.Count == 0)
                    {
                        child.GetComponent<Image>().sprite = Resources.Load<Sprite>("Images/EDG_0_0");
                        child.Find("Count").GetComponent<Text>().text = string.Empty;
                    }
                    else
                    {
                        child.GetComponent<Image>().sprite = creatures.GetSprite();
                        child.Find("Count").GetComponent<Text>().text = GameConfig.FormatNumber(creatures.Count);
                    }
                    var dc = child.GetComponent<DragComp>();
                    if (dc == null)
                    {
                        dc = child.gameObject.AddComponent<DragComp>();
                    }
                    dc.CreaturesIndex = creatures.CreaturesIndex;
                    dc.SlotIndex = viewIndex;
                    dc.Town = srcTown;
                    dc.Hero = null;
                    viewIndex++;
                }
            }
        }
        transform.parent.GetComponent<HeroComp>().Refresh();
    }

    /// <summary>
    /// Bobs the arrow: 20 frames down by 1 unit, then 20 frames up. count wraps at 40, so each
    /// cycle ends where it began. It runs until stopped.
    /// </summary>
    IEnumerator MoveArrow(GameObject arrow)
    {
        int count = 0;
        while (true)
        {
            if (count < 20)
            {
                arrow.transform.localPosition -= new Vector3(0.0f, 1.0f, 0.0f);
            }
            else
            {
                arrow.transform.localPosition += new Vector3(0.0f, 1.0f, 0.0f);
            }
            count = (count + 1) % 40;
            yield return null;
        }
    }

    private void ShowGuideClose()
    {
        if (InGuide)
        {
            return;
        }
        InGuide = true;
        transform.parent.GetComponent<HeroComp>().HeroGuideState = HeroComp.GuideState.GuideTeamClosing;
        // A mask already open on the parent is closed first by clicking it.
        Transform mask = transform.parent.Find("MaskPanel(Clone)");
        if (mask != null)
        {
            mask.GetComponent<Button>().onClick.Invoke();
        }
        // The mask becomes the last child of this panel, so UI draw order puts it over the panel.
        // The Cancel copy is moved onto the mask so it draws above it.
        GameObject maskPanel = Instantiate(transform.parent.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;
        GameObject cancel = transform.Find("Cancel").gameObject;
        // Instantiate does not copy listeners added with AddListener, so the copy gets its own
        // handler below, which forwards to the original Cancel.
        GameObject cancelCopy = Instantiate(cancel, cancel.transform.parent);
        cancelCopy.transform.SetParent(maskPanel.transform);
        GameObject arrow = Instantiate(transform.parent.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrow.transform.localScale = Vector3.one;
        // The arrow sits 100 units above the Cancel copy, and the hint text 80 units above the
        // arrow.
        arrow.transform.localPosition = cancelCopy.transform.localPosition + new Vector3(0.0f, 100.0f, 0.0f);
        // A blank template for the hint text, destroyed once copied.
        GameObject template = new GameObject("text", typeof(RectTransform));
        GameObject textObj = Instantiate(template, maskPanel.transform);
        Destroy(template);
        textObj.transform.localScale = Vector3.one;
        textObj.transform.localPosition = arrow.transform.localPosition + new Vector3(0.0f, 80.0f, 0.0f);
        Text txt = textObj.AddComponent<Text>();
        txt.color = Color.white;
        txt.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        txt.fontSize = 30;
        txt.alignment = TextAnchor.MiddleCenter;
        txt.horizontalOverflow = HorizontalWrapMode.Overflow;
        txt.verticalOverflow = VerticalWrapMode.Overflow;
        txt.text = LocalizationManager.instance.GetLocalizedValue("Click here to finish team building.");
        Coroutine routine = StartCoroutine(MoveArrow(arrow));
        cancelCopy.GetComponent<Button>().onClick.AddListener(() =>
        {
            InGuide = false;
            // The state changes before the original Cancel runs its creature check, callback and
            // Destroy. That Destroy is deferred to the end of the frame, so StopCoroutine and the
            // mask's removal still run.
            transform.parent.GetComponent<HeroComp>().HeroGuideState = HeroComp.GuideState.GuideTeamBuilt;
            cancel.GetComponent<Button>().onClick.Invoke();
            StopCoroutine(routine);
            Destroy(maskPanel);
        });
    }
}
