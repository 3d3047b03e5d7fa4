/*
 * Lets the player drag creature stacks by touch between town slots and hero slots on the team
 * builder. Slot objects named "Creature" belong to a town, and those named "HC" belong to a hero.
 * Each slot carries its own DragComp, with either Town or Hero set, and a SlotIndex. A touch that
 * begins on a non-empty slot's collider spawns a copy that follows the finger. When the touch ends
 * or is cancelled, OnDrop hit-tests the release point against the sibling slots, then moves,
 * merges or swaps the stacks and asks TeamBuilderComp to redraw. Touches are ignored while a
 * HeroComp guide is at any step other than GuideTownSelected or NoGuide.
 */
using UnityEngine;

public class DragComp : MonoBehaviour
{
    /// <summary>
    /// OnDrop takes the town-to-hero branch when this is set to a non-empty town, and the hero
    /// branch otherwise.
    /// </summary>
    private Town prvTown = null;
    private Hero prvHero = null;

    public int CreaturesIndex = -1;
    /// <summary>
    /// The building index on a town slot, or the CreaturesArray index on a hero slot.
    /// </summary>
    public int SlotIndex = -1;

    /// <summary>
    /// Drag state, set when a touch begins on this slot and cleared after each drop.
    /// </summary>
    private bool InDragging = false;
    private Vector3 LastPosition = Vector3.zero;
    private GameObject DragItem = null;

    public Town Town
    {
        set
        {
            prvTown = value;
        }
        get
        {
            return prvTown;
        }
    }

    public Hero Hero
    {
        set
        {
            prvHero = value;
        }
        get
        {
            return prvHero;
        }
    }

    void Start()
    {
    }

    void Update()
    {
        // The guide check runs only when the grandparent has a HeroComp; without one, dragging is
        // always allowed.
        HeroComp heroComp = transform.parent.parent.GetComponent<HeroComp>();
        if (heroComp != null)
        {
            if (heroComp.HeroGuideState != HeroComp.GuideState.GuideTownSelected
             && heroComp.HeroGuideState != HeroComp.GuideState.NoGuide)
            {
                return;
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Every collider under the touch is collected, and the touch counts as inside only
                // if this slot's own collider is among them.
                Collider2D[] collider2Ds = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
                Collider2D thisCollider2D = this.GetComponent<Collider2D>();

                bool isInside = false;
                foreach (Collider2D collider in collider2Ds)
                {
                    if (collider == thisCollider2D)
                    {
                        isInside = true;
                        break;
                    }
                }

                if (isInside)
                {
                    // Empty hero slots and town slots with no creatures cannot start a drag.
                    if ((this.Hero != null) && this.Hero.CreaturesArray[this.SlotIndex].IsEmpty())
                    {
                        return;
                    }

                    if ((this.Town != null) && (this.Town.Buildings[this.SlotIndex].Creatures.Count == 0))
                    {
                        return;
                    }

                    InDragging = true;
                    // The copy is made under the same parent to take its local position and scale,
                    // then moved to the grandparent with its world position kept. Its DragComp is
                    // disabled so it does not handle touches itself.
                    DragItem = Instantiate(this.gameObject, transform.parent);
                    DragItem.GetComponent<DragComp>().enabled = false;
                    DragItem.transform.localPosition = this.transform.localPosition;
                    DragItem.transform.localScale = this.transform.localScale;
                    DragItem.transform.SetParent(transform.parent.parent);
                    LastPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                }

            }
            else if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (InDragging)
                {
                    Vector3 touchPosition = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
                    // LastPosition starts where the drag began, so the copy follows the finger from
                    // the first move.
                    if (LastPosition != Vector3.zero)
                    {
                        Vector3 delta = touchPosition - LastPosition;
                        // Moves by the finger's world-space delta, so the copy keeps the offset at
                        // which it was grabbed.
                        DragItem.transform.position += delta;
                    }
                    LastPosition = touchPosition;
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                if (InDragging)
                {
                    // OnDrop reads touch 0 again, so it sees the release position before the copy
                    // is destroyed.
                    OnDrop();
                    Destroy(DragItem);
                    DragItem = null;
                    InDragging = false;
                    LastPosition = Vector3.zero;
                }
            }
            else if (Input.GetTouch(0).phase == TouchPhase.Canceled)
            {
                if (InDragging)
                {
                    // A cancelled touch is handled exactly like an ended one, so it still drops at
                    // the last position.
                    OnDrop();
                    Destroy(DragItem);
                    DragItem = null;
                    InDragging = false;
                    LastPosition = Vector3.zero;
                }
            }
        }
    }

    public void OnDrop()
    {
        // All colliders under the release point; the branches below match them against sibling
        // slots.
        Collider2D[] collider2Ds = Physics2D.OverlapPointAll(Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position));
        if (this.Town != null && (this.Town.IsEmpty() == false))
        {
            // 从Town获取宠物，到hero上去
            int heroSlotIndex = 0;
            // The hero slot index is the position among "HC" siblings only. With siblings
            // Creature, HC, Creature, HC, the second HC maps to CreaturesArray[1].
            foreach (Transform tran in transform.parent)
            {
                if (tran.name == "HC")
                {
                    bool isInside = false;
                    foreach (Collider2D collider2D in collider2Ds)
                    {
                        if (collider2D.gameObject == tran.gameObject)
                        {
                            isInside = true;
                            break;
                        }
                    }

                    if (isInside)
                    {
                        DragComp heroDragComp = tran.GetComponent<DragComp>();
                        // The target hero is read from the HC slot's own DragComp.
                        Hero hero = heroDragComp.Hero;
                        MoveCreaturesTown2Hero(this.Town, this.SlotIndex, hero, heroSlotIndex);
                        // Only the first hit hero slot receives the stack.
                        break;
                    }
                    heroSlotIndex++;
                }
            }
        }
        else
        {
            // 从hero获取宠物，到Town或者hero去

            // 如果是指向Town，则移动宠物
            int townSlotIndex = 0;
            // The town slot index counts only "Creature" siblings, and it is used as the building
            // index in the target town.
            foreach (Transform tran in transform.parent)
            {
                if (tran.name == "Creature")
                {
                    bool isInside = false;
                    foreach (Collider2D collider2D in collider2Ds)
                    {
                        if (collider2D.gameObject == tran.gameObject)
                        {
                            isInside = true;
                            break;
                        }
                    }

                    if (isInside)
                    {
                        DragComp dragComp = tran.GetComponent<DragComp>();
                        Town town = dragComp.Town;
                        MoveCreaturesHero2Town(this.Hero, this.SlotIndex, town, townSlotIndex);
                        // Returns here, so a drop on a town slot never goes on to the hero-slot
                        // check.
                        return;
                    }
                    townSlotIndex++;
                }
            }

            // 如果是指向Hero，则移动宠物
            int heroSlotIndex = 0;
            foreach (Transform tran in transform.parent)
            {
                if (tran.name == "HC")
                {
                    bool isInside = false;
                    foreach (Collider2D collider2D in collider2Ds)
                    {
                        if (collider2D.gameObject == tran.gameObject)
                        {
                            isInside = true;
                            break;
                        }
                    }

                    if (isInside)
                    {
                        // The target is another slot on the same hero, so only the index is
                        // passed.
                        MoveCreaturesHero2Hero(this.Hero, this.SlotIndex, heroSlotIndex);
                        break;
                    }
                    heroSlotIndex++;
                }
            }
        }
    }

    /// <summary>
    /// An empty hero slot takes the building's kind and whole count. A stack of the same kind
    /// absorbs the count. In both cases the building's count drops to 0. A different kind in the
    /// target leaves both stacks unchanged.
    /// </summary>
    private void MoveCreaturesTown2Hero(Town town, int fromIndex, Hero hero, int toIndex)
    {
        Creatures fromCreatures = town.Buildings[fromIndex].Creatures;
        Creatures toCreatures = hero.CreaturesArray[toIndex];

        if (toCreatures.IsEmpty())
        {
            toCreatures.TownIndex = fromCreatures.TownIndex;
            toCreatures.CreaturesIndex = fromCreatures.CreaturesIndex;
            toCreatures.Count = fromCreatures.Count;

            fromCreatures.Count = 0;
        }
        else
        {
            // 得到的同类型合并
            if (fromCreatures.TownIndex == toCreatures.TownIndex && fromCreatures.CreaturesIndex == toCreatures.CreaturesIndex)
            {
                toCreatures.Count += fromCreatures.Count;
                fromCreatures.Count = 0;
            }
        }

        // The source town is passed on so the team builder can redraw that town's slots.
        transform.parent.GetComponent<TeamBuilderComp>().RefreshWithSourceTown(town);
    }

    /// <summary>
    /// Only a drop on a building of the same kind moves anything. For example, a hero stack of 5
    /// dropped on a building holding 3 leaves 8 in the building and clears the hero slot to -1, -1
    /// and 0. Any other target leaves both unchanged.
    /// </summary>
    private void MoveCreaturesHero2Town(Hero hero, int fromIndex, Town town, int toIndex)
    {
        Creatures fromCreatures = hero.CreaturesArray[fromIndex];
        Creatures toCreatures = town.Buildings[toIndex].Creatures;

        if (toCreatures.TownIndex == fromCreatures.TownIndex && toCreatures.CreaturesIndex == fromCreatures.CreaturesIndex)
        {
            // 合并，减少英雄身上的宠物
            toCreatures.Count += fromCreatures.Count;
            fromCreatures.TownIndex = -1;
            fromCreatures.CreaturesIndex = -1;
            fromCreatures.Count = 0;
        }

        transform.parent.GetComponent<TeamBuilderComp>().RefreshWithSourceTown(town);
    }

    // 交换两个槽位的宠物，起到重新排序效果
    private void MoveCreaturesHero2Hero(Hero hero, int fromIndex, int toIndex)
    {
        // Same kind merges into the target; different kind or empty target swaps the stacks, wounds included.
        if (fromIndex != toIndex)
        {
            Creatures fromCreatures = hero.CreaturesArray[fromIndex];
            Creatures toCreatures = hero.CreaturesArray[toIndex];

            // An empty source slot moves nothing.
            if (fromCreatures.IsEmpty() == false)
            {
                if (fromCreatures.TownIndex == toCreatures.TownIndex && fromCreatures.CreaturesIndex == toCreatures.CreaturesIndex)
                {
                    // 合并，减少英雄身上的宠物
                    toCreatures.Count += fromCreatures.Count;
                    fromCreatures.TownIndex = -1;
                    fromCreatures.CreaturesIndex = -1;
                    fromCreatures.Count = 0;
                }
                else
                {
                    // The target's four fields are saved first, because they are overwritten
                    // before the source can take them.
                    int tempTownIndex = toCreatures.TownIndex;
                    int tempCreaturesIndex = toCreatures.CreaturesIndex;
                    int tempCount = toCreatures.Count;
                    double tempWounds = toCreatures.Wounds;
                    toCreatures.TownIndex = fromCreatures.TownIndex;
                    toCreatures.CreaturesIndex = fromCreatures.CreaturesIndex;
                    toCreatures.Count = fromCreatures.Count;
                    toCreatures.Wounds = fromCreatures.Wounds;
                    fromCreatures.TownIndex = tempTownIndex;
                    fromCreatures.CreaturesIndex = tempCreaturesIndex;
                    fromCreatures.Count = tempCount;
                    fromCreatures.Wounds = tempWounds;
                }
            }
        }


        // With no source town, only the hero side is redrawn.
        transform.parent.GetComponent<TeamBuilderComp>().RefreshWithSourceTown(null);
    }
}
