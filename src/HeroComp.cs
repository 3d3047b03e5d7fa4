/*
 * Runs one hero's panel: it builds the hero's UI from template objects under the parent,
 * regenerates spell points, counts down the double-spell and auto-spell boosts, and runs an
 * automatic battle that repeats on its own between the hero's creature stacks and generated
 * enemies. Start calls BeginFight, which places fighters and starts the Fight coroutine; each turn
 * there goes Attack, then MoveTo with TurnLeft/TurnRight, then StartMove, then Hit. These
 * coroutines hand off through shared boolean flags: each starter sets a flag, polls it every
 * AnimationWait seconds, and an animation-end callback clears it. Hit and CastSpell queue deaths
 * in DeadMembers, and Fight purges them between turns. The guide overlays are chained by their
 * buttons, and Update starts the fight step.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class HeroComp : MonoBehaviour
{
    /// <summary>
    /// Start looks up GameState.Instance.Heroes with this index and builds the "&lt;town
    /// name&gt;Hero" template name from it, so it must be set before Start runs; the default of -1
    /// is not a usable index.
    /// </summary>
    public int HeroIndex = -1;
    private Hero Hero;

    /// <summary>
    /// FightEnded is the only state in which BeginFight proceeds. FightBegan lasts while the Fight
    /// loop runs. FightCanceling makes the loop break at its next check and skip rewards and the
    /// restart; it returns to FightEnded only through the team builder's close callback.
    /// </summary>
    private FightState State = FightState.FightEnded;
    /// <summary>
    /// Progress of the first-time guide; Update moves GuideTeamBuilt on to GuideFight once the hero
    /// has any creatures.
    /// </summary>
    public GuideState HeroGuideState = GuideState.NoGuide;
    /// <summary>
    /// Clone of the hero's landscape template; it holds the Team and Fight buttons and, during a
    /// fight, the fighter objects named C&lt;slot&gt; and E&lt;index&gt;.
    /// </summary>
    private GameObject Landscape;
    /// <summary>
    /// Clone of the HeroDetail template. Its "Creature" and "Spell" children are matched to the
    /// hero's creature and spell arrays purely by sibling order.
    /// </summary>
    private GameObject Detail;
    /// <summary>
    /// Living fighter components for each side; Fight removes entries as they die, and BeginFight
    /// and CancelFight destroy whatever is left.
    /// </summary>
    private List<FighterComp> MyTeam = new List<FighterComp>();
    private List<FighterComp> EnemyTeam = new List<FighterComp>();
    /// <summary>
    /// Fighters whose death animation has finished; Hit and CastSpell fill it from animation
    /// callbacks, and only Fight empties it, between turns.
    /// </summary>
    private List<FighterComp> DeadMembers = new List<FighterComp>();
    /// <summary>
    /// Handshake flags: each one is set before its coroutine starts and is polled until an
    /// animation callback clears it, so a callback that never fires leaves the waiting coroutine
    /// stuck.
    /// </summary>
    private bool InAttack;
    private bool InMove;
    private bool InHit;
    private bool InTurnLeft;
    private bool InTurnRight;
    private bool InSpell;

    /// <summary>
    /// Polling interval, in seconds, for all the flag waits.
    /// </summary>
    private const float AnimationWait = 0.1f;

    /// <summary>
    /// Experience earned in the current fight, summed from the AllHP of each killed fighter;
    /// BeginFight resets it and Fight adds it to the hero only when the fight ends without being
    /// canceled.
    /// </summary>
    double Exps;
    /// <summary>
    /// Team builder instance while it is open, otherwise null.
    /// </summary>
    GameObject Builder;

    /// <summary>
    /// Accumulator for the spell point regeneration tick in Update.
    /// </summary>
    float Seconds = 0;

    /// <summary>
    /// Indicator object for the double-damage boost; while it is non-null, CastSpell doubles
    /// damage. Update destroys it when the remaining seconds reach zero.
    /// </summary>
    private GameObject DoubleSpell;
    private float DoubleSpellAllSeconds = HeroConfig.DoubleSpellSeconds;
    private float DoubleSpellRemainSeconds;
    /// <summary>
    /// Indicator object for the auto-cast boost; while it is non-null, manual spell buttons are
    /// disabled and Fight casts spells itself each turn.
    /// </summary>
    private GameObject AutoSpell;
    private float AutoSpellAllSeconds = HeroConfig.AutoSpellSeconds;
    private float AutoSpellRemainSeconds;

    /// <summary>
    /// Completion callback passed to StartMove, run once the move-end animation finishes.
    /// </summary>
    public delegate void ActionEndCallback();

    /// <summary>
    /// Builds the frame, landscape and detail views from templates found under the parent and wires
    /// the Team and Fight buttons. It then either starts fighting at once or, for an empty team in
    /// guide mode, opens the first guide step.
    /// </summary>
    private void Start()
    {
        Hero = GameState.Instance.Heroes[HeroIndex];
        var go = Instantiate(transform.parent.Find("HeroFrame").gameObject, transform);
        go.transform.localPosition = new Vector3(0, 240, 0);
        go.transform.localScale = Vector3.one;
        Landscape = Instantiate(transform.parent.Find(TownConfig.GetName(HeroIndex, false) + "Hero").gameObject, transform);
        Landscape.transform.localPosition = go.transform.localPosition;
        Landscape.transform.localScale = Vector3.one;
        Landscape.transform.Find("Hero").GetComponent<Image>().sprite = Hero.GetSprite();
        Landscape.transform.Find("Team/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Build Team");
        var button = Landscape.transform.Find("Team").GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            ShowTeamBuilding();
        });
        Landscape.transform.Find("Fight/Text").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Begin Fight");
        button = Landscape.transform.Find("Fight").GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            BeginFight();
        });
        Detail = Instantiate(transform.parent.Find("HeroDetail").gameObject, transform);
        Detail.transform.localPosition = new Vector3(0, -160, 0);
        Detail.transform.localScale = Vector3.one;
        // Numbers the Spell children in sibling order, which is the same order Update uses for
        // Hero.Spells and Fight uses for SpellConfig. A child that already has a SpellComp keeps
        // its own index, but the counter still advances past it.
        int index = 0;
        foreach (Transform child in Detail.transform)
        {
            if (child.name == "Spell")
            {
                if (child.GetComponent<SpellComp>() == null)
                {
                    var spellComp = child.gameObject.AddComponent<SpellComp>();
                    spellComp.SpellIndex = index;
                }
                index++;
            }
        }

        // Refresh runs before counting because it replaces stacks whose Count is zero or less with
        // empty placeholders.
        Refresh();
        int count = 0;
        foreach (var creatures in Hero.CreaturesArray)
        {
            if (!creatures.IsEmpty())
            {
                count += creatures.Count;
            }
        }
        // With any creatures, the fight starts immediately; otherwise the guide opens only while
        // the parent GameComp reports InGuide.
        if (count != 0)
        {
            Debug.Log("Begin Fight because on start");
            BeginFight();
        }
        else
        {
            var parent = transform.parent.GetComponent<GameComp>();
            if (parent.InGuide)
            {
                HeroGuideState = GuideState.GuideEntered;
                ShowGuideBeforeTeamBuilding();
            }
        }
    }

    /// <summary>
    /// Runs once per frame for spell point regeneration, draw order while fighters move, spell
    /// button states, and the two boost countdowns.
    /// </summary>
    private void Update()
    {
        this.Seconds += Time.deltaTime;
        // Each tick adds Hero.Level points, capped at the maximum. For example, at level 3 with 10
        // of 12 points, min(12, 13) gives 12. Resetting to 0 drops any time over 1.5 s, so ticks
        // are slightly longer than 1.5 s.
        if (this.Seconds > 1.5)
        {
            this.Seconds = 0;
            if (Hero.RemainSpellPoints < Hero.AllSpellPoints)
            {
                Hero.RemainSpellPoints = System.Math.Min(Hero.AllSpellPoints, Hero.RemainSpellPoints + Hero.Level);
                Detail.transform.Find("SPSlider").GetComponent<Slider>().value = Hero.RemainSpellPoints * 1.0f / Hero.AllSpellPoints;
                Detail.transform.Find("SPSlider/Info").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Spell Points: ") + Hero.RemainSpellPoints + " / " + Hero.AllSpellPoints;
            }
        }

        // While any fighter moves, children are re-stacked so that lower fighters (smaller y) are
        // drawn later and appear in front. Any child whose name starts with C or E is included,
        // which covers the fighters named in BeginFight. The Team and Fight buttons then go last
        // so they stay above every fighter.
        if (InMove)
        {
            List<Transform> children = new List<Transform>();
            foreach (Transform child in Landscape.transform)
            {
                if (child.name.StartsWith("C") || child.name.StartsWith("E"))
                {
                    children.Add(child);
                }
            }
            children.Sort((one, two) =>
            {
                return two.localPosition.y.CompareTo(one.localPosition.y);
            });
            foreach (var child in children)
            {
                child.SetAsLastSibling();
            }
            Landscape.transform.Find("Team").SetAsLastSibling();
            Landscape.transform.Find("Fight").SetAsLastSibling();
        }
        else
        {
            // Advances the guide once a team has been built and actually contains creatures. This
            // path only runs when no fighter is moving.
            if (HeroGuideState == GuideState.GuideTeamBuilt)
            {
                int count = 0;
                foreach (var creatures in Hero.CreaturesArray)
                {
                    if (!creatures.IsEmpty())
                    {
                        count += creatures.Count;
                    }
                }
                if (count != 0)
                {
                    HeroGuideState = GuideState.GuideFight;
                    ShowGuideFight();
                }
            }
        }

        // spells pairs each Spell child, in sibling order, with Hero.Spells[spells], so the number
        // of Spell children must not exceed the spells array.
        int spells = 0;
        foreach (Transform child in Detail.transform)
        {
            if (child.name == "Spell")
            {
                Button spellButton = child.Find("Button").GetComponent<Button>();
                // An active auto-spell boost disables every manual button; otherwise a button is
                // usable only when its spell point cost fits the remaining points.
                if (AutoSpell != null)
                {
                    spellButton.interactable = false;
                }
                else
                {
                    spellButton.interactable = Hero.Spells[spells].GetSpellPoint() <= Hero.RemainSpellPoints;
                }
                Image image = child.GetComponent<Image>();
                if (spellButton.interactable)
                {
                    image.color = Color.white;
                }
                else if (AutoSpell != null)
                {
                    Color color = image.color;
                    color.r = 1.0f;
                    color.g = 0.0f;
                    color.b = 0.0f;
                    color.a = 100 * 1.0f / 255;
                    image.color = color;
                }
                else
                {
                    Color color = image.color;
                    color.a = 100 * 1.0f / 255;
                    image.color = color;
                }
                spells++;
            }
        }

        if (DoubleSpell != null)
        {
            // Clamped at 0 so the equality check below hits exactly. For the label, the seconds
            // are added to today's midnight and formatted as mm:ss, for example 75.4 s shows
            // 01:15; hours are not shown.
            DoubleSpellRemainSeconds = System.Math.Max(0, DoubleSpellRemainSeconds - Time.deltaTime);
            float percent = DoubleSpellRemainSeconds / DoubleSpellAllSeconds;
            DoubleSpell.transform.Find("Slider").GetComponent<Slider>().value = percent;
            var time = System.DateTime.Now.Date.AddSeconds(DoubleSpellRemainSeconds);
            DoubleSpell.transform.Find("Slider/RemainSeconds").GetComponent<Text>().text = time.ToString("mm:ss");
            // Removing the indicator ends the boost, because CastSpell only checks DoubleSpell for
            // null.
            if (DoubleSpellRemainSeconds == 0)
            {
                Destroy(DoubleSpell);
                DoubleSpell = null;
            }
        }

        if (AutoSpell != null)
        {
            // Same countdown as the double spell. Once AutoSpell becomes null, Update re-enables
            // the buttons and Fight stops casting by itself.
            AutoSpellRemainSeconds = System.Math.Max(0, AutoSpellRemainSeconds - Time.deltaTime);
            float percent = AutoSpellRemainSeconds / AutoSpellAllSeconds;
            AutoSpell.transform.Find("Slider").GetComponent<Slider>().value = percent;
            var time = System.DateTime.Now.Date.AddSeconds(AutoSpellRemainSeconds);
            AutoSpell.transform.Find("Slider/RemainSeconds").GetComponent<Text>().text = time.ToString("mm:ss");
            if (AutoSpellRemainSeconds == 0)
            {
                Destroy(AutoSpell);
                AutoSpell = null;
            }
        }
    }

    /// <summary>
    /// Cancels any running fight and opens the team builder, but only while the parent panel sits
    /// at local position (0, 0). Fighters may still be on screen briefly, because CancelFight first
    /// waits for the current attack to finish.
    /// </summary>
    private void ShowTeamBuilding()
    {
        StartCoroutine(CancelFight());
        if (transform.parent.localPosition.x == 0)
        {
            if (transform.parent.localPosition.y == 0)
            {
                Builder = Instantiate(transform.parent.Find("TeamBuilder").gameObject, transform);
                Builder.transform.localPosition = Vector3.zero;
                Builder.transform.localScale = Vector3.one;
                var comp = Builder.AddComponent<TeamBuilderComp>();
                comp.HeroIndex = Hero.HeroIndex;
                // Closing the builder is the only place shown that moves State from FightCanceling
                // back to FightEnded, which lets BeginFight run again.
                comp.OnCloseCallback = () => {
                    Builder = null;
                    State = FightState.FightEnded;
                };
            }
        }
    }

    /// <summary>
    /// Redraws name, level, experience, spell points and creature slots from the Hero data; Hit and
    /// CastSpell call it after every damage step.
    /// </summary>
    public void Refresh()
    {
        var heroImage = Detail.transform.Find("Hero").GetComponent<Image>();
        var heroName = Detail.transform.Find("Hero/Name").GetComponent<Text>();
        heroImage.sprite = Hero.GetSprite();
        heroName.text = Hero.GetName();
        var heroLevel = Detail.transform.Find("Hero/Level").GetComponent<Text>();
        heroLevel.text = LocalizationManager.instance.GetLocalizedValue("Level ") + Hero.Level + LocalizationManager.instance.GetLocalizedValue(" of ") + Hero.GetHeroType();
        Detail.transform.Find("Exp/Title").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Experience");
        var expCount = Detail.transform.Find("Exp/Count").GetComponent<Text>();
        expCount.text = GameConfig.FormatNumber(Hero.Experience) + " / " + GameConfig.FormatNumber(Hero.AllExperience);
        // Experience fraction, for example 50 of 200 gives a slider value of 0.25.
        Detail.transform.Find("Exp/Slider").GetComponent<Slider>().value = (float)(Hero.Experience * 1.0f / Hero.AllExperience);
        Detail.transform.Find("SPSlider").GetComponent<Slider>().value = Hero.RemainSpellPoints * 1.0f / Hero.AllSpellPoints;
        Detail.transform.Find("SPSlider/Info").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Spell Points: ") + Hero.RemainSpellPoints + " / " + Hero.AllSpellPoints;

        // i pairs the i-th Creature child with Hero.CreaturesArray[i], so the array needs at least
        // as many entries as there are Creature children.
        int i = 0;
        foreach (Transform child in Detail.transform)
        {
            if (child.name == "Creature")
            {
                var creatures = Hero.CreaturesArray[i];
                // A stack that is used up is replaced by Creatures(-1, -1, 0). Later IsEmpty
                // checks then see an empty placeholder and not a zero-count stack of some
                // creature.
                if (creatures.Count <= 0)
                {
                    Hero.CreaturesArray[i] = new Creatures(-1, -1, 0);
                    creatures = Hero.CreaturesArray[i];
                }
                if (creatures.IsEmpty())
                {
                    child.Find("Count").GetComponent<Text>().text = string.Empty;
                }
                else
                {
                    child.Find("Count").GetComponent<Text>().text = creatures.Count.ToString();
                }
                child.GetComponent<Image>().sprite = creatures.GetSprite();
                i++;
            }
        }
    }

    /// <summary>
    /// Starts a new fight only from FightEnded and only with at least one creature. It clears the
    /// turn flags, rebuilds both teams as fighter objects on the landscape and starts the Fight
    /// coroutine.
    /// </summary>
    void BeginFight()
    {
        if (State != FightState.FightEnded)
        {
            return;
        }
        int count = 0;
        // Stops at the first stack that makes the running total positive; only zero versus
        // non-zero matters here.
        foreach (Creatures creatures in Hero.CreaturesArray)
        {
            count += creatures.Count;
            if (count > 0)
            {
                break;
            }
        }
        if (count == 0)
        {
            transform.parent.GetComponent<GameComp>().ShowInformation(LocalizationManager.instance.GetLocalizedValue("Can not fight without a team."));
            return;
        }

        InAttack = false;
        InMove = false;
        InHit = false;
        InTurnLeft = false;
        InTurnRight = false;
        InSpell = false;
        State = FightState.FightBegan;
        Exps = 0;
        // Removal runs from the end so the RemoveAt indexes stay valid as the list shrinks.
        for (int i = MyTeam.Count - 1; i >= 0; i--)
        {
            var fighter = MyTeam[i];
            MyTeam.RemoveAt(i);
            Destroy(fighter.gameObject);            
        }
        // j counts every slot, including empty ones, so a fighter keeps the row of its slot.
        // offsetY = 160 - 60j, so slot 0 sits at y 160 and slot 2 at y 40, each in a 450 by 400
        // rect centered at x = -240.
        int j = 0;
        foreach (Creatures creatures in Hero.CreaturesArray)
        {
            if (!creatures.IsEmpty())
            {
                var go = creatures.LoadFighter();
                var doublePivot = creatures.IsDoubleSize();
                var fighterGo = Instantiate(go, Landscape.transform);
                fighterGo.name = "C" + j;
                RectTransform rect = fighterGo.GetComponent<RectTransform>();
                float offsetX = -240;
                float offsetY = 160 - j * 60;
                rect.localScale = new Vector3(1, 1, 0);
                rect.offsetMin = new Vector2(-225 + offsetX, -200 + offsetY);
                rect.offsetMax = new Vector2(225 + offsetX, 200 + offsetY);
                // Double-size creatures get their pivot shifted right to 0.58.
                if (doublePivot)
                {
                    rect.pivot = new Vector2(0.58f, 0.5f);
                }
                else
                {
                    rect.pivot = new Vector2(0.5f, 0.5f);
                }
                var comp = fighterGo.AddComponent<FighterComp>();
                comp.Creatures = creatures;
                comp.IsPlayer = true;
                MyTeam.Add(comp);
            }
            j++;
        }

        for (int i = EnemyTeam.Count - 1; i >= 0; i--)
        {
            var fighter = EnemyTeam[i];
            EnemyTeam.RemoveAt(i);
            Destroy(fighter.gameObject);
        }

        // One enemy is generated per player fighter, in MyTeam order. Each is placed at x = 240
        // with the y taken from enemyYs[j], and mirrored with an x scale of -1 so it faces left;
        // MoveTo treats the sign of the x scale as facing.
        var enemies = GenerateEnemies(MyTeam);
        j = 0;
        float[] enemyYs = { -20, 160, -200, 100, -140, 40, -80 };
        foreach (Creatures creatures in enemies)
        {
            if (!creatures.IsEmpty())
            {
                var go = creatures.LoadFighter();
                var doublePivot = creatures.IsDoubleSize();
                var fighterGo = Instantiate(go, Landscape.transform);
                fighterGo.name = "E" + j;
                RectTransform rect = fighterGo.GetComponent<RectTransform>();
                float offsetX = 240;
                float offsetY = enemyYs[j];
                rect.localScale = new Vector3(-1, 1, 0);
                rect.offsetMin = new Vector2(-225 + offsetX, -200 + offsetY);
                rect.offsetMax = new Vector2(225 + offsetX, 200 + offsetY);
                if (doublePivot)
                {
                    rect.pivot = new Vector2(0.58f, 0.5f);
                }
                else
                {
                    rect.pivot = new Vector2(0.5f, 0.5f);
                }
                var comp = fighterGo.AddComponent<FighterComp>();
                comp.Creatures = creatures;
                comp.IsPlayer = false;
                EnemyTeam.Add(comp);
            }
            else
            {
                Debug.Log("empty");
            }
            j++;
        }
        // MyTeam and EnemyTeam are passed by reference, so deaths the loop removes are also seen
        // by CastSpell, which reads the fields.
        StartCoroutine(Fight(MyTeam, EnemyTeam));
    }

    /// <summary>
    /// Has an effect only during FightBegan. It switches State to FightCanceling so the Fight loop
    /// breaks at its next check, waits until the current attack has finished, and then destroys all
    /// fighters.
    /// </summary>
    IEnumerator CancelFight()
    {
        if (State == FightState.FightBegan)
        {
            State = FightState.FightCanceling;
            while (InAttack)
            {
                yield return new WaitForSeconds(AnimationWait);
            }
            for (int i = MyTeam.Count - 1; i >= 0; i--)
            {
                var fighter = MyTeam[i];
                MyTeam.RemoveAt(i);
                Destroy(fighter.gameObject);
            }
            for (int i = EnemyTeam.Count - 1; i >= 0; i--)
            {
                var fighter = EnemyTeam[i];
                EnemyTeam.RemoveAt(i);
                Destroy(fighter.gameObject);
            }
        }
    }

    /// <summary>
    /// Runs the turn loop after a one-second pause. queue holds both teams in the order given by
    /// FighterComp's comparison; each turn takes the front fighter, lets it attack, and appends it
    /// to the back. The loop ends when a side is empty or the fight is canceled.
    /// </summary>
    IEnumerator Fight(List<FighterComp> myTeam, List<FighterComp> enemyTeam)
    {
        yield return new WaitForSeconds(1.0f);
        List<FighterComp> queue = new List<FighterComp>(myTeam);
        queue.AddRange(enemyTeam);
        queue.Sort();
        while (myTeam.Count > 0 && enemyTeam.Count > 0 && State == FightState.FightBegan)
        {
            // With auto-spell active, casts at most one spell per turn: the first Spell child, in
            // sibling order, whose cost fits the remaining points and whose Slider value is 0 or
            // less.
            if (AutoSpell)
            {
                for (int i = 0; i < Detail.transform.childCount; i++)
                {
                    Transform child = Detail.transform.GetChild(i);
                    if (child.name == "Spell")
                    {
                        var spellComp = child.GetComponent<SpellComp>();
                        var spv = SpellConfig.GetSpellPoint(spellComp.SpellIndex);
                        if (Hero.RemainSpellPoints >= spv)
                        {
                            var slider = child.Find("Slider").GetComponent<Slider>().value;
                            if (slider <= 0.0f)
                            {
                                StartCoroutine(CastSpell(spellComp));
                                break;
                            }
                        }
                    }
                }
            }

            // CastSpell sets InSpell before its first yield and StartCoroutine runs it up to that
            // point, so this wait covers a spell just started above as well as one cast by hand.
            while (InSpell)
            {
                yield return new WaitForSeconds(AnimationWait);
            }

            //check cancel
            if (State == FightState.FightCanceling)
            {
                break;
            }

            //update if any dead members
            while (DeadMembers.Count != 0)
            {
                var member = DeadMembers[0];
                DeadMembers.RemoveAt(0);
                if (member != null)
                {
                    queue.Remove(member);
                    enemyTeam.Remove(member);                    
                    Destroy(member.gameObject);
                }
            }

            FighterComp fighter = queue[0];
            queue.RemoveAt(0);
            if (fighter == null)
            {
                //team empty
                break;
            }
            InAttack = true;

            // Players pick targets among the enemies and enemies among the players. With no free
            // target the turn passes, and InAttack is cleared at once.
            FighterComp attackTargetAfterMove = null;
            if (fighter.IsPlayer)
            {
                attackTargetAfterMove = FindFightTarget(fighter, enemyTeam, myTeam);
                if (attackTargetAfterMove != null)
                {
                    StartCoroutine(Attack(fighter, attackTargetAfterMove));
                }
                else
                {
                    InAttack = false;
                }
            }
            else
            {
                attackTargetAfterMove = FindFightTarget(fighter, myTeam, enemyTeam);
                if (attackTargetAfterMove != null)
                {
                    StartCoroutine(Attack(fighter, attackTargetAfterMove));
                }
                else
                {
                    InAttack = false;
                }
            }
            while (InAttack)
            {
                yield return new WaitForSeconds(AnimationWait);
            }

            //check cancel
            if (State == FightState.FightCanceling)
            {
                break;
            }

            //update if any dead members
            while (DeadMembers.Count != 0)
            {
                var member = DeadMembers[0];
                DeadMembers.RemoveAt(0);
                if (member != null)
                {
                    queue.Remove(member);
                    if (member.IsPlayer)
                    {
                        myTeam.Remove(member);
                    }
                    else
                    {
                        enemyTeam.Remove(member);
                    }
                    Destroy(member.gameObject);
                }
            }

            // The fighter returns to the back of the queue even if it could not attack, which
            // keeps the turn order rotating.
            queue.Add(fighter);
        }
        // For a fight that was not canceled: experience is granted only if creatures remain, and
        // the while loop keeps upgrading until Experience drops below AllExperience. Then either
        // the team builder opens (team wiped out) or a new fight starts after State is reset to
        // FightEnded.
        if (State != FightState.FightCanceling)
        {
            int count = 0;
            foreach (Creatures creatures in Hero.CreaturesArray)
            {
                if (!creatures.IsEmpty())
                {
                    count += creatures.Count;
                }
            }
            if (count > 0)
            {
                Hero.Experience += Exps;
                while (Hero.Experience >= Hero.AllExperience)
                {
                    Hero.Upgrade();
                }
            }
            Refresh();
            if (count == 0)
            {
                ShowTeamBuilding();
            }
            else
            {
                State = FightState.FightEnded;
                Debug.Log("Begin fight because of State");
                BeginFight();
            }
        }
    }

    /// <summary>
    /// Picks a target among the opponents in team. An opponent already standing on fighter's
    /// position comes first, so an engaged fighter keeps fighting its current foe. Otherwise it
    /// picks the first opponent that no member of sameTeam occupies. For example, if C0 already
    /// stands on E0, C1 gets E1. Returns null when every opponent is occupied.
    /// </summary>
    private FighterComp FindFightTarget(FighterComp fighter, List<FighterComp> team, List<FighterComp> sameTeam)
    {
        foreach (var target in team)
        {
            if (GameConfig.AtSamePosition(fighter.gameObject, target.gameObject))
            {
                return target;
            }
        }
        foreach (var target in team)
        {
            bool found = false;
            foreach (var myTeamer in sameTeam)
            {
                if (GameConfig.AtSamePosition(target.gameObject, myTeamer.gameObject))
                {
                    found = true;
                    break;
                }
            }
            if (!found)
            {
                return target;
            }
        }
        return null;
    }

    /// <summary>
    /// Moves the source to the target and hits only if the move actually arrived, since StartMove
    /// can stop short. Clearing InAttack at the end releases the Fight loop.
    /// </summary>
    IEnumerator Attack(FighterComp source, FighterComp target)
    {
        //move
        InMove = true;
        StartCoroutine(MoveTo(source, target));
        while (InMove)
        {
            yield return new WaitForSeconds(AnimationWait);
        }

        if (GameConfig.AtSamePosition(source.gameObject, target.gameObject))
        {
            InHit = true;
            //hit
            StartCoroutine(Hit(source, target));
            while (InHit)
            {
                yield return new WaitForSeconds(AnimationWait);
            }
        }

        InAttack = false;
    }

    /// <summary>
    /// First turns both fighters to face each other, then plays the move-start animation and walks
    /// the source to the target. InMove is cleared either by the walk callback or, when already in
    /// place, at once.
    /// </summary>
    IEnumerator MoveTo(FighterComp source, FighterComp target)
    {
        // A positive x scale faces right and a negative one faces left. A source to the left of
        // its target must face right, and the target must face left.
        if (source.transform.localPosition.x < target.transform.localPosition.x)
        {
            if (source.transform.localScale.x < 0)
            {
                InTurnRight = true;
                StartCoroutine(TurnRight(source));
                while (InTurnRight)
                {
                    yield return new WaitForSeconds(AnimationWait);
                }
            }
            if (target.transform.localScale.x > 0)
            {
                InTurnLeft = true;
                StartCoroutine(TurnLeft(target));
                while (InTurnLeft)
                {
                    yield return new WaitForSeconds(AnimationWait);
                }
            }
        }
        else if (source.transform.localPosition.x > target.transform.localPosition.x)
        {
            if (source.transform.localScale.x > 0)
            {
                InTurnLeft = true;
                StartCoroutine(TurnLeft(source));
                while (InTurnLeft)
                {
                    yield return new WaitForSeconds(AnimationWait);
                }
            }
            if (target.transform.localScale.x < 0)
            {
                InTurnRight = true;
                StartCoroutine(TurnRight(target));
                while (InTurnRight)
                {
                    yield return new WaitForSeconds(AnimationWait);
                }
            }
        }
        else
        {
            // At equal x, the target is turned to face against the source: if both face left the
            // target turns right, and if both face right the target turns left.
            if (source.transform.localScale.x < 0)
            {
                if (target.transform.localScale.x < 0)
                {
                    InTurnRight = true;
                    StartCoroutine(TurnRight(target));
                    while (InTurnRight)
                    {
                        yield return new WaitForSeconds(AnimationWait);
                    }
                }
            }
            else if (target.transform.localScale.x > 0)
            {
                InTurnLeft = true;
                StartCoroutine(TurnLeft(target));
                while (InTurnLeft)
                {
                    yield return new WaitForSeconds(AnimationWait);
                }
            }
        }
        if (!GameConfig.AtSamePosition(source.gameObject, target.gameObject))
        {
            source.PlayAction(CreaturesConfig.ActionID.MoveStart, () =>
            {
                StartCoroutine(StartMove(source, target, () =>
                {
                    InMove = false;
                }));
            });
        }
        else
        {
            InMove = false;
        }        
    }

    /// <summary>
    /// Walks the fighter toward the target at 60 times the creature's speed, in units per second,
    /// for at most 20 frames. For example, speed 5 at 60 fps moves 5 units per frame, covering at
    /// most 100 units, so a distant target may not be reached.
    /// </summary>
    IEnumerator StartMove(FighterComp fighter, FighterComp target, ActionEndCallback callback)
    {
        // For this one town and creature index, the sprite and health bar images are hidden during
        // the walk and shown again afterwards.
        if (fighter.Creatures.TownIndex == 3 && fighter.Creatures.CreaturesIndex == 6)
        {
            fighter.GetComponent<Image>().enabled = false;
            fighter.transform.Find("HPSlider(Clone)/Background").GetComponent<Image>().enabled = false;
            fighter.transform.Find("HPSlider(Clone)/Fill Area/Fill").GetComponent<Image>().enabled = false;
        }
        fighter.PlayAction(CreaturesConfig.ActionID.Moving, () =>
        {
        });
        float speed = 60 * fighter.Creatures.GetSpeed();
        int count = 20;
        while (!GameConfig.AtSamePosition(fighter.gameObject, target.gameObject) && count > 0)
        {
            float step = speed * Time.deltaTime;
            fighter.transform.localPosition = Vector3.MoveTowards(fighter.transform.localPosition, target.transform.localPosition, step); 
            yield return null;
            count--;
        }
        if (fighter.Creatures.TownIndex == 3 && fighter.Creatures.CreaturesIndex == 6)
        {
            fighter.GetComponent<Image>().enabled = true;
            fighter.transform.Find("HPSlider(Clone)/Background").GetComponent<Image>().enabled = true;
            fighter.transform.Find("HPSlider(Clone)/Fill Area/Fill").GetComponent<Image>().enabled = true;
        }
        // The callback runs when the move-end animation completes, and the fighter then returns to
        // the holding pose.
        fighter.PlayAction(CreaturesConfig.ActionID.MoveEnd, () =>
        {
            if (callback != null)
            {
                callback();
            }
            fighter.PlayAction(CreaturesConfig.ActionID.Holding);
        });
    }

    /// <summary>
    /// Facing changes only when the turn animation completes, and that is also when InTurnLeft is
    /// cleared; MoveTo waits on it.
    /// </summary>
    IEnumerator TurnLeft(FighterComp fighter)
    {
        fighter.PlayAction(CreaturesConfig.ActionID.TurnLeft, () =>
        {
            fighter.transform.localScale = new Vector3(-1, 1, 0);
            InTurnLeft = false;
            fighter.PlayAction(CreaturesConfig.ActionID.Holding);
        });
        yield return null;
    }

    /// <summary>
    /// Mirror of TurnLeft: it sets the x scale to +1 (facing right) and clears InTurnRight in the
    /// animation callback.
    /// </summary>
    IEnumerator TurnRight(FighterComp fighter)
    {
        fighter.PlayAction(CreaturesConfig.ActionID.TurnRight, () =>
        {
            fighter.transform.localScale = new Vector3(1, 1, 0);
            InTurnRight = false;
            fighter.PlayAction(CreaturesConfig.ActionID.Holding);
        });
        yield return null;
    }

    /// <summary>
    /// Rolls the damage, credits crystals for player hits, and plays the attack animation, then the
    /// hit animation 0.1 s later. When the hit animation ends it applies the damage, reports the
    /// result, and either plays the death animation or returns to holding. InHit is cleared only at
    /// the very end of that chain.
    /// </summary>
    IEnumerator Hit(FighterComp source, FighterComp target)
    {
        var min = source.Creatures.GetMinDamage();
        var max = source.Creatures.GetMaxDamage();

        // A uniform float between min and max, times the hero level. For example, with min 2, max
        // 4 and level 3, damage falls between 6 and 12.
        float damage = UnityEngine.Random.Range((float)min, (float)max) * Hero.Level;

        if (source.IsPlayer)
        {
            // Player hits earn damage / 10 crystals, with at least 1 and no rounding. For example,
            // 25 damage gives 2.5 crystals and 7 damage gives 1.
            float crystalCount = System.Math.Max(1, damage / 10);
            PlayAddCrystalsAnimation(crystalCount, target);
            GameState.Instance.Crystals += crystalCount;
        }

        source.PlayAction(CreaturesConfig.ActionID.AttackFront, () =>
        {
            source.PlayAction(CreaturesConfig.ActionID.Holding);
        });
        yield return new WaitForSeconds(AnimationWait);
        target.PlayAction(CreaturesConfig.ActionID.Hitted, () =>
        {
            // HP is clamped at 0, and the number that perished is whatever drop in Count the HP
            // assignment produces on the target's stack.
            double hp = target.Creatures.HP;
            hp = System.Math.Max(0, hp - damage);
            var countBefore = target.Creatures.Count;
            target.Creatures.HP = hp;
            var perishCount = countBefore - target.Creatures.Count;
            GameComp comp = GameObject.Find("/Canvas").GetComponent<GameComp>();
            var sourceCount = source.Creatures.Count;
            // The message uses the singular or plural attacker name depending on the attacker
            // count, and reports one perished, several, or none.
            if (perishCount == 1)
            {
                if (sourceCount == 1)
                {
                    string sourceName = source.Creatures.GetName();
                    string targetName = target.Creatures.GetName();
                    string info = LocalizationManager.instance.GetLocalizedValue("The ") + sourceName + LocalizationManager.instance.GetLocalizedValue(" does ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage. One ") + targetName + LocalizationManager.instance.GetLocalizedValue(" perishes.");
                    comp.ShowInformation(info);
                }
                else
                {
                    string sourceName = source.Creatures.GetPluralName();
                    string targetName = target.Creatures.GetName();
                    string info = LocalizationManager.instance.GetLocalizedValue("The ") + sourceName + LocalizationManager.instance.GetLocalizedValue(" do ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage. One ") + targetName + LocalizationManager.instance.GetLocalizedValue(" perishes.");
                    comp.ShowInformation(info);
                }
            }
            else if (perishCount > 0)
            {
                if (sourceCount == 1)
                {
                    string sourceName = source.Creatures.GetName();
                    string targetName = target.Creatures.GetPluralName();
                    string info = LocalizationManager.instance.GetLocalizedValue("The ") + sourceName + LocalizationManager.instance.GetLocalizedValue(" does ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage. ") + perishCount + LocalizationManager.instance.GetLocalizedValue(" ") + targetName + LocalizationManager.instance.GetLocalizedValue(" perish.");
                    comp.ShowInformation(info);
                }
                else
                {
                    string sourceName = source.Creatures.GetPluralName();
                    string targetName = target.Creatures.GetPluralName();
                    string info = LocalizationManager.instance.GetLocalizedValue("The ") + sourceName + LocalizationManager.instance.GetLocalizedValue(" do ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage. ") + perishCount + LocalizationManager.instance.GetLocalizedValue(" ") + targetName + LocalizationManager.instance.GetLocalizedValue(" perish.");
                    comp.ShowInformation(info);
                }
            }
            else
            {
                if (sourceCount == 1)
                {
                    string sourceName = source.Creatures.GetName();
                    string info = LocalizationManager.instance.GetLocalizedValue("The ") + sourceName + LocalizationManager.instance.GetLocalizedValue(" does ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage.");
                    comp.ShowInformation(info);
                }
                else
                {
                    string sourceName = source.Creatures.GetPluralName();
                    string info = LocalizationManager.instance.GetLocalizedValue("The ") + sourceName + LocalizationManager.instance.GetLocalizedValue(" do ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage.");
                    comp.ShowInformation(info);
                }
            }
            // A dead target is queued for removal and its AllHP is added to the experience only
            // after the death animation finishes.
            if (hp <= 0)
            {
                target.PlayAction(CreaturesConfig.ActionID.Death, () =>
                {
                    DeadMembers.Add(target);
                    Exps += target.AllHP;
                    Refresh();
                    InHit = false;
                });
            }
            else
            {
                Refresh();
                InHit = false;
                target.PlayAction(CreaturesConfig.ActionID.Holding);
            }
        });
    }

    /// <summary>
    /// Builds an enemy with the same creature index as the player's stack but from a random town,
    /// picked from 0 to TownConfig.Count - 1. Its count is scaled by 1 + Level/10 and truncated: 12
    /// creatures at level 5 give 18, and 5 at level 1 give 5.
    /// </summary>
    private Creatures GenerateEnemy(FighterComp fighterComp)
    {
        Creatures myCreatures = fighterComp.Creatures;
        int townIndex = UnityEngine.Random.Range(0, TownConfig.Count);
        return new Creatures(townIndex, myCreatures.CreaturesIndex, (int)(myCreatures.Count * (1 +  Hero.Level / 10f)));
    }

    /// <summary>
    /// Returns one enemy per player fighter, in the same order, which BeginFight uses to assign
    /// positions.
    /// </summary>
    private Creatures[] GenerateEnemies(List<FighterComp> myTeam)
    {
        List<Creatures> enemies = new List<Creatures>();
        foreach (var comp in myTeam)
        {
            var creatures = GenerateEnemy(comp);
            enemies.Add(creatures);
        }
        return enemies.ToArray();
    }

    /// <summary>
    /// Moves the object up 2 units and left 1 unit each frame until the state on animator layer 0
    /// reaches normalized time 1, then destroys it. The distance covered depends on frame rate.
    /// </summary>
    IEnumerator DestroyAfterMoveUpAnimation(Animator animator)
    {
        while (animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1)
        {
            Vector3 position = animator.transform.localPosition;
            position.y += 2;
            position.x -= 1;
            animator.transform.localPosition = position;
            yield return null;
        }
        Destroy(animator.gameObject);
    }

    /// <summary>
    /// Shows a floating "+count" label at the fighter's position. The label is moved to the
    /// fighter's parent so it does not depend on the fighter object, which may be destroyed while
    /// the label still floats.
    /// </summary>
    private void PlayAddCrystalsAnimation(double count, FighterComp fighter)
    {
        GameObject obj = Instantiate(transform.parent.Find("AddCrystals").gameObject, fighter.transform);
        obj.transform.localPosition = new Vector2(0, 0);
        obj.transform.localScale = Vector2.one;
        obj.transform.SetParent(fighter.transform.parent);
        obj.transform.Find("Count").GetComponent<Text>().text = "+" + GameConfig.FormatNumber(count);
        Animator animator = obj.GetComponent<Animator>();
        StartCoroutine(DestroyAfterMoveUpAnimation(animator));
    }

    /// <summary>
    /// Destroys the builder directly, without running the builder's own close callback, so State is
    /// not reset here.
    /// </summary>
    public void CloseTeamBuilder()
    {
        if (Builder != null)
        {
            Destroy(Builder);
            Builder = null;
        }
    }

    /// <summary>
    /// Bobs the arrow forever in a 40-frame cycle: 20 frames down 1 unit each, then 20 frames up,
    /// for a net movement of zero. The guide steps stop it with StopCoroutine.
    /// </summary>
    IEnumerator MoveArrow(GameObject arrow)
    {
        int count = 0;
        while (true)
        {
            if (count < 20)
            {
                arrow.transform.localPosition -= new Vector3(0, 1, 0);
            }
            else
            {
                arrow.transform.localPosition += new Vector3(0, 1, 0);
            }
            count = (count + 1) % 40;
            yield return null;
        }
    }

    /// <summary>
    /// First guide step. A copy of the Team button is placed on a dimming mask, with an arrow and a
    /// hint above it. Clicking the copy invokes the real button's handlers, removes the mask and
    /// moves on to town selection. The guard at the top keeps a second mask from stacking up.
    /// </summary>
    private void ShowGuideBeforeTeamBuilding()
    {
        if (transform.Find("MaskPanel(Clone)") != null)
        {
            return;
        }
        var mask = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        mask.transform.localScale = Vector3.one;
        mask.transform.localPosition = Vector3.zero;

        var team = transform.Find(TownConfig.GetName(HeroIndex, false) + "Hero(Clone)/Team").gameObject;
        var teamCopy = Instantiate(team, team.transform.parent);
        teamCopy.transform.SetParent(mask.transform);
        var arrow = Instantiate(transform.parent.Find("ArrowDown").gameObject, mask.transform);
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = teamCopy.transform.localPosition + new Vector3(0, 100, 0);
        // A temporary object with a RectTransform serves as the source for the text object created
        // under the mask, and is destroyed right afterwards.
        var empty = new GameObject("text", new System.Type[] { typeof(RectTransform)});
        var textObj = Instantiate(empty, mask.transform);
        Destroy(empty);
        textObj.transform.localScale = Vector3.one;
        textObj.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 60, 0);
        var text = textObj.AddComponent<Text>();
        text.color = Color.white;
        text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        text.fontSize = 30;
        text.alignment = TextAnchor.MiddleCenter;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.text = LocalizationManager.instance.GetLocalizedValue("Click here to build a combat team.");
        var routine = StartCoroutine(MoveArrow(arrow));
        var button = teamCopy.GetComponent<Button>();
        button.onClick.AddListener(() => {
            team.GetComponent<Button>().onClick.Invoke();
            StopCoroutine(routine);
            Destroy(mask);
            ShowGuideSelectTown();
        });
    }

    /// <summary>
    /// Second guide step: highlights a town in the team builder's town scroll, namely the first
    /// unlocked town in GameState.Instance.Towns. If none is unlocked, unlockIndex ends up equal to
    /// the number of towns.
    /// </summary>
    private void ShowGuideSelectTown()
    {
        var mask = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        mask.transform.localScale = Vector3.one;
        mask.transform.localPosition = Vector3.zero;

        int unlockIndex = 0;
        foreach (Town candidate in GameState.Instance.Towns)
        {
            if (candidate.Unlocked)
            {
                break;
            }
            unlockIndex++;
        }

        var town = transform.Find("TeamBuilder(Clone)/TownScroll").gameObject;
        // Scrolls the content left so the highlighted town is visible: 138 units per town beyond
        // the second, at most 5 steps, with 58 units less from index 7 on. For example, index 4
        // gives 276 and index 8 gives 690 - 58 = 632.
        if (unlockIndex >= 3)
        {
            var content = town.transform.Find("Viewport/Content").gameObject;
            RectTransform rect = content.GetComponent<RectTransform>();
            Vector2 offsetMin = rect.offsetMin;
            Vector2 offsetMax = rect.offsetMax;
            float offsetX = 138 * System.Math.Min(unlockIndex - 2, 5);
            if (unlockIndex >= 7)
            {
                offsetX -= 58;
            }
            offsetMin.x -= offsetX;
            offsetMax.x -= offsetX;
            rect.offsetMin = offsetMin;
            rect.offsetMax = offsetMax;
        }
        int count = 0;
        foreach (Transform child in town.transform.Find("Viewport/Content"))
        {
            if (count == unlockIndex)
            {
                town = child.gameObject;
                break;
            }
            count++;
        }
        var townCopy = Instantiate(town, town.transform.parent);
        townCopy.transform.SetParent(mask.transform);
        townCopy.GetComponent<Image>().sprite = GameState.Instance.Towns[unlockIndex].GetSprite();
        townCopy.transform.Find("Name").GetComponent<Text>().text = GameState.Instance.Towns[unlockIndex].GetName(true);

        var arrow = Instantiate(transform.parent.Find("ArrowDown").gameObject, mask.transform);
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = townCopy.transform.localPosition + new Vector3(58, 60, 0);
        var empty = new GameObject("text", new System.Type[] { typeof(RectTransform) });
        var textObj = Instantiate(empty, mask.transform);
        Destroy(empty);
        textObj.transform.localScale = Vector3.one;
        textObj.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 60, 0);
        var text = textObj.AddComponent<Text>();
        text.color = Color.white;
        text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        text.fontSize = 30;
        // The hint text is anchored left for the first towns, right for the last ones, and
        // centered between them, so it stays near the arrow.
        if (unlockIndex < 3)
        {
            text.alignment = TextAnchor.MiddleLeft;
        }
        else if (unlockIndex > 6)
        {
            text.alignment = TextAnchor.MiddleRight;
        }
        else
        {
            text.alignment = TextAnchor.MiddleCenter;
        }
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.text = LocalizationManager.instance.GetLocalizedValue("Scroll and select an available town.");
        var routine = StartCoroutine(MoveArrow(arrow));
        var button = townCopy.GetComponent<Button>();
        // Clicking the copy records the town selection in the guide state, forwards the click to
        // the real town entry and starts the drag-and-drop hint.
        button.onClick.AddListener(() => {
            HeroGuideState = GuideState.GuideTownSelected;
            town.GetComponent<Button>().onClick.Invoke();
            StopCoroutine(routine);
            Destroy(mask);
            ShowGuideDragDrop();
        });
    }

    /// <summary>
    /// Third guide step. A copy of the first builder creature is shown with its DragComp removed,
    /// so the copy cannot be dragged. The Button added to the mask lets a click anywhere on it
    /// dismiss the hint, and no further step is chained from here.
    /// </summary>
    private void ShowGuideDragDrop()
    {
        var mask = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        mask.transform.localScale = Vector3.one;
        mask.transform.localPosition = Vector3.zero;

        var oneCreature = transform.Find("TeamBuilder(Clone)/Creature").gameObject;
        var creatureCopy = Instantiate(oneCreature, oneCreature.transform.parent);
        creatureCopy.transform.SetParent(mask.transform);
        DragComp dc = creatureCopy.GetComponent<DragComp>();
        if (dc != null)
        {
            Destroy(dc);
        }
        var arrow = Instantiate(transform.parent.Find("ArrowDown").gameObject, mask.transform);
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = creatureCopy.transform.localPosition + new Vector3(0, 70, 0);
        var empty = new GameObject("text", new System.Type[] { typeof(RectTransform) });
        var textObj = Instantiate(empty, mask.transform);
        Destroy(empty);
        textObj.transform.localScale = Vector3.one;
        textObj.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 60, 0);
        var text = textObj.AddComponent<Text>();
        text.color = Color.white;
        text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        text.fontSize = 30;
        text.alignment = TextAnchor.MiddleLeft;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.text = LocalizationManager.instance.GetLocalizedValue("Drag creatures from here to Hero creature slot.");
        var routine = StartCoroutine(MoveArrow(arrow));
        var button = mask.AddComponent<Button>();
        button.onClick.AddListener(() => {
            StopCoroutine(routine);
            Destroy(mask);
        });
    }

    /// <summary>
    /// Guide step for starting a fight, which Update opens at GuideTeamBuilt. Clicking the copy
    /// presses the real Fight button, requests a banner if the parent is still in guide mode, ends
    /// the guide and shows the final step.
    /// </summary>
    private void ShowGuideFight()
    {
        var mask = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        mask.transform.localScale = Vector3.one;
        mask.transform.localPosition = Vector3.zero;

        var fight = transform.Find(TownConfig.GetName(HeroIndex, false) + "Hero(Clone)/Fight").gameObject;
        var fightCopy = Instantiate(fight, fight.transform.parent);
        fightCopy.transform.SetParent(mask.transform);
        var arrow = Instantiate(transform.parent.Find("ArrowDown").gameObject, mask.transform);
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = fightCopy.transform.localPosition + new Vector3(0, 100, 0);
        var empty = new GameObject("text", new System.Type[] { typeof(RectTransform) });
        var textObj = Instantiate(empty, mask.transform);
        Destroy(empty);
        textObj.transform.localScale = Vector3.one;
        textObj.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 60, 0);
        var text = textObj.AddComponent<Text>();
        text.color = Color.white;
        text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        text.fontSize = 30;
        text.alignment = TextAnchor.MiddleCenter;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.text = LocalizationManager.instance.GetLocalizedValue("Click here to start fighting.");
        var routine = StartCoroutine(MoveArrow(arrow));
        var button = fightCopy.GetComponent<Button>();
        button.onClick.AddListener(() => {
            fight.GetComponent<Button>().onClick.Invoke();
            var parent = transform.parent.GetComponent<GameComp>();
            if (parent.InGuide)
            {
                parent.RequestBanner();
            }
            parent.InGuide = false;
            HeroGuideState = GuideState.NoGuide;
            StopCoroutine(routine);
            Destroy(mask);
            ShowGuideSelectAnotherTown();
        });
    }

    /// <summary>
    /// Final guide step: points at the parent's ShowTowns button and forwards the click to it.
    /// </summary>
    private void ShowGuideSelectAnotherTown()
    {
        var mask = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        mask.transform.localScale = Vector3.one;
        mask.transform.localPosition = Vector3.zero;

        var showTown = transform.parent.Find("ShowTowns").gameObject;
        var showTownCopy = Instantiate(showTown, showTown.transform.parent);
        showTownCopy.transform.SetParent(mask.transform);
        var arrow = Instantiate(transform.parent.Find("ArrowDown").gameObject, mask.transform);
        arrow.transform.localScale = Vector3.one;
        arrow.transform.localPosition = showTownCopy.transform.localPosition + new Vector3(72, 150, 0);
        var empty = new GameObject("text", new System.Type[] { typeof(RectTransform) });
        var textObj = Instantiate(empty, mask.transform);
        Destroy(empty);
        textObj.transform.localScale = Vector3.one;
        textObj.transform.localPosition = arrow.transform.localPosition + new Vector3(0, 60, 0);
        var text = textObj.AddComponent<Text>();
        text.color = Color.white;
        text.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        text.fontSize = 30;
        text.alignment = TextAnchor.MiddleLeft;
        text.horizontalOverflow = HorizontalWrapMode.Overflow;
        text.verticalOverflow = VerticalWrapMode.Overflow;
        text.text = LocalizationManager.instance.GetLocalizedValue("Click here to select towns.");
        var routine = StartCoroutine(MoveArrow(arrow));
        var button = showTownCopy.GetComponent<Button>();
        button.onClick.AddListener(() => {
            showTown.GetComponent<Button>().onClick.Invoke();
            StopCoroutine(routine);
            Destroy(mask);
        });
    }

    /// <summary>
    /// Casts a spell on the living enemy with the most HP, but only during FightBegan and only one
    /// spell at a time. It waits until the current attack finishes. If no player fighter has HP
    /// left, or no enemy does, it stops and clears InSpell.
    /// </summary>
    public IEnumerator CastSpell(SpellComp spellComp)
    {
        if (State == FightState.FightBegan)
        {
            if (!InSpell)
            {
                InSpell = true;
                while (InAttack)
                {
                    yield return null;
                }
                bool hasMember = false;
                foreach (var member in MyTeam)
                {
                    if (member.Creatures.HP > 0)
                    {
                        hasMember = true;
                        break;
                    }
                }
                if (!hasMember)
                {
                    InSpell = false;
                    yield break;
                }
                int spellIndex = spellComp.SpellIndex;
                double maxHP = 0;
                FighterComp target = null;
                // Only HP strictly above the running maximum replaces the target, so among equal
                // HP values the earliest enemy wins, and enemies at 0 HP are never chosen.
                foreach (var member in EnemyTeam)
                {
                    if (member.Creatures.HP > maxHP)
                    {
                        target = member;
                        maxHP = member.Creatures.HP;
                    }
                }
                if (target == null)
                {
                    InSpell = false;
                    yield break;
                }
                if (!GameState.Instance.MuteEffect)
                {
                    AudioSource.PlayClipAtPoint(Resources.Load<AudioClip>("Sounds/" + SpellConfig.GetSoundName(spellIndex)), Camera.main.transform.position);
                }
                // Damage is the spell's base damage times the hero level, doubled while the
                // double-spell boost is active. For example, base 50, level 4 and the boost give
                // 400 damage and 40 crystals.
                double damage = SpellConfig.GetDamage(spellIndex) * Hero.Level;
                if (DoubleSpell != null)
                {
                    damage *= 2;
                }
                double crystalCount = System.Math.Max(1, damage / 10);
                PlayAddCrystalsAnimation(crystalCount, target);
                GameState.Instance.Crystals += crystalCount;
                string name = SpellConfig.GetName(spellIndex, false);
                GameObject spell = transform.parent.Find(name).gameObject;
                var spellcast = Instantiate(spell, target.transform.parent);
                spellcast.transform.localScale = Vector3.one;
                spellcast.transform.localPosition = target.transform.localPosition;
                // The effect is placed 36 units to the left of a right-facing target and to the
                // right of a left-facing one. It is then reparented to this panel and destroyed
                // after the length of the first animation clip.
                if (target.transform.localScale.x > 0)
                {
                    spellcast.transform.localPosition -= new Vector3(36, 0, 0);
                }
                else
                {
                    spellcast.transform.localPosition += new Vector3(36, 0, 0);
                }
                spellcast.transform.SetParent(this.transform);
                var anim = spellcast.GetComponent<Animator>();
                Destroy(anim.gameObject, anim.runtimeAnimatorController.animationClips[0].length);
                
                // The spell's own state is reset and the damage applied only when the target's hit
                // animation completes. Reporting follows Hit's rules, with the spell name as the
                // subject.
                target.PlayAction(CreaturesConfig.ActionID.Hitted, () =>
                {
                    spellComp.Reset();
                    double hp = target.Creatures.HP;
                    hp = System.Math.Max(0, hp - damage);
                    var countBefore = target.Creatures.Count;
                    target.Creatures.HP = hp;
                    var perishCount = countBefore - target.Creatures.Count;
                    GameComp comp = GameObject.Find("/Canvas").GetComponent<GameComp>();
                    if (perishCount == 1)
                    {
                        string targetName = target.Creatures.GetName();
                        string info = LocalizationManager.instance.GetLocalizedValue("The ") + SpellConfig.GetName(spellIndex, true) + LocalizationManager.instance.GetLocalizedValue(" does ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage. One ") + targetName + LocalizationManager.instance.GetLocalizedValue(" perishes.");
                        comp.ShowInformation(info);
                        
                    }
                    else if (perishCount > 0)
                    {
                        string targetName = target.Creatures.GetPluralName();
                        string info = LocalizationManager.instance.GetLocalizedValue("The ") + SpellConfig.GetName(spellIndex, true) + LocalizationManager.instance.GetLocalizedValue(" does ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage. ") + perishCount + LocalizationManager.instance.GetLocalizedValue(" ") + targetName + LocalizationManager.instance.GetLocalizedValue(" perish.");
                        comp.ShowInformation(info);
                    }
                    else
                    {
                        string info = LocalizationManager.instance.GetLocalizedValue("The ") + SpellConfig.GetName(spellIndex, true) + LocalizationManager.instance.GetLocalizedValue(" does ") + damage.ToString("N0") + LocalizationManager.instance.GetLocalizedValue(" damage.");
                        comp.ShowInformation(info);
                    }
                    // InSpell clears only after the death animation (on a kill) or right after the
                    // refresh. Both the Fight loop and further casts wait on it.
                    if (hp <= 0)
                    {
                        target.PlayAction(CreaturesConfig.ActionID.Death, () =>
                        {
                            DeadMembers.Add(target);
                            Exps += target.AllHP;
                            Refresh();
                            InSpell = false;                            
                        });
                    } else
                    {
                        Refresh();
                        InSpell = false;
                        target.PlayAction(CreaturesConfig.ActionID.Holding);
                    }
                });
            }
            else
            {
                Debug.Log("One spell in process");
            }
        }        
    }

    /// <summary>
    /// Each call refills the timer to the full duration, so a repeated call extends an active
    /// boost. The indicator is created only when none exists: it is laid out inside the hero frame
    /// and then moved under the hero landscape, or under this panel if that is missing.
    /// </summary>
    public void AddDoubleSpell()
    {
        DoubleSpellRemainSeconds = DoubleSpellAllSeconds;
        var heroFrame = transform.Find("HeroFrame(Clone)");        
        if (DoubleSpell == null)
        {
            this.DoubleSpell = Instantiate(transform.parent.Find("DoubleSpell").gameObject, heroFrame);
            RectTransform rect = this.DoubleSpell.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.offsetMin = new Vector2(-44, 192);
            rect.offsetMax = new Vector2(44, 280);
            string name = TownConfig.GetName(HeroIndex, false);
            var hero = transform.Find(name + "Hero(Clone)");
            if (hero != null)
            {
                DoubleSpell.transform.SetParent(hero);
            }
            else
            {
                DoubleSpell.transform.SetParent(transform);
            }
        }
    }

    /// <summary>
    /// Same as AddDoubleSpell, with the auto-spell timer and the indicator placed further right.
    /// </summary>
    public void AddAutoSpell()
    {
        AutoSpellRemainSeconds = AutoSpellAllSeconds;
        var heroFrame = transform.Find("HeroFrame(Clone)");
        if (AutoSpell == null)
        {
            this.AutoSpell = Instantiate(transform.parent.Find("AutoSpell").gameObject, heroFrame);
            RectTransform rect = this.AutoSpell.GetComponent<RectTransform>();
            rect.localScale = Vector3.one;
            rect.localPosition = Vector3.zero;
            rect.pivot = new Vector2(0.5f, 0.5f);
            rect.offsetMin = new Vector2(312, 192);
            rect.offsetMax = new Vector2(400, 280);
            string name = TownConfig.GetName(HeroIndex, false);
            var hero = transform.Find(name + "Hero(Clone)");
            if (hero != null)
            {
                AutoSpell.transform.SetParent(hero);
            }
            else
            {
                AutoSpell.transform.SetParent(transform);
            }
        }
    }
    
    /// <summary>
    /// Lifecycle of the battle loop. Only FightEnded allows BeginFight, and FightCanceling stops
    /// the Fight loop without rewards.
    /// </summary>
    private enum FightState
    {
        FightBegan,
        FightCanceling,
        FightEnded,
    }

    public enum GuideState
    {
        GuideEntered, //enter into a town
        GuideTownSelected, //select a town
        GuideTeamClosing, //close team building
        GuideTeamBuilt, //army is built for the town
        GuideFight, //start fight for the town
        NoGuide //guide finished or guide is not started
    }
}
