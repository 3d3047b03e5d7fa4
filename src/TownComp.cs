/*
 * Builds and runs one town's panel in a Unity UI by cloning template objects that sit beside it
 * under the same parent. On Start it creates the frame, the speeder slider and the landscape, and
 * adds building rows up to the first unbuilt building. For a fresh town it may also start a
 * chained tutorial. Clicking the landscape raises the slider, and a full slider starts a countdown
 * that pauses its decay; otherwise Update drains it and copies its value into the town record
 * every frame. Each tutorial step's click handler tears its overlay down and calls the next step,
 * while State gates the final hero step.
 */
using Stores;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TownComp : MonoBehaviour
{
    /// <summary>
    /// Must be set to a valid town index before Start runs, because Start looks up the town record
    /// with it.
    /// </summary>
    public int TownIndex = -1;

    /// <summary>
    /// Tutorial progress: GuideEntered when the guide starts, LandscapeDone and UpgradeDone after
    /// those steps, ShowHero while the hero step is on screen, and NoGuide when no guide is running
    /// or it has finished.
    /// </summary>
    private enum TownState
    {
        GuideEntered,
        LandscapeDone,
        UpgradeDone,
        ShowHero,
        NoGuide
    }

    /// <summary>
    /// With the default NoGuide, ShowGuideHero returns at once unless the tutorial has reached
    /// UpgradeDone.
    /// </summary>
    private TownState State = TownState.NoGuide;

    /// <summary>
    /// The game-state record for this town, resolved in Start; Update writes the slider value back
    /// into it.
    /// </summary>
    private Town Town;

    private GameObject Landscape;
    private Slider TownSpeeder;
    /// <summary>
    /// True while CountDown waits; it blocks both click increments and the decay in Update, so the
    /// slider stays at 1 for the whole countdown.
    /// </summary>
    private bool InCountDown = false;
    /// <summary>
    /// Time gathered toward the next 0.02-second decay tick.
    /// </summary>
    private float Seconds = 0;

    public GameObject DoubleGoldProfit;
    /// <summary>
    /// Counted down in Update; divided by DoubleGoldProfitAllSeconds to give the banner's slider
    /// fraction, e.g. 15 of 60 seconds left shows 0.25.
    /// </summary>
    private float DoubleGoldProfitRemainSeconds;
    private float DoubleGoldProfitAllSeconds = TownConfig.DoubleGoldProfitSeconds;

    private void Start()
    {
        Town = GameState.Instance.Towns[TownIndex];
        // Templates are found by name under the parent, so Find returns null and this line throws
        // if a template is renamed or missing from the scene.
        GameObject townFrame = Instantiate(transform.parent.Find("TownFrame").gameObject, transform);
        townFrame.transform.localPosition = new Vector3(0, 280, 0);
        townFrame.transform.localScale = Vector3.one;

        GameObject townSpeeder = Instantiate(transform.parent.Find("TownSpeeder").gameObject, transform);
        townSpeeder.transform.localPosition = new Vector3(0, 500, 0);
        townSpeeder.transform.localScale = Vector3.one;
        TownSpeeder = townSpeeder.GetComponent<Slider>();
        // The label shows +0% until the first Update rewrites it.
        TownSpeeder.transform.Find("Info").GetComponent<Text>().text = LocalizationManager.instance.GetLocalizedValue("Gold") + " +0%";
        // The landscape template is chosen by the town's name, and its clone is placed at the
        // frame's position.
        Landscape = Instantiate(transform.parent.Find(Town.GetName()).gameObject, transform);
        Landscape.transform.localPosition = townFrame.transform.localPosition;
        Landscape.transform.localScale = Vector3.one;
        // Every building image B0 to B(CountPerTown-1) starts hidden; AddBuilding shows each one
        // as its building is built.
        for (int i = 0; i < BuildingConfig.CountPerTown; i++)
        {
            Landscape.transform.Find("B" + i).GetComponent<Image>().enabled = false;
        }
        // The button is added at run time. Each click adds 0.03, capped at 1, so from an empty
        // slider it takes 34 clicks with no decay, and more in practice.
        Landscape.AddComponent<Button>().onClick.AddListener(delegate ()
        {
            if (!GameState.Instance.MuteEffect)
            {
                AudioSource.PlayClipAtPoint(GameConfig.Pickup01Effect, Camera.main.transform.position);
            }
            if (!InCountDown)
            {
                TownSpeeder.value = Math.Min(1, TownSpeeder.value + 0.03f);
                // The exact comparison works because Math.Min returns the literal 1 once the sum
                // reaches or passes it.
                if (TownSpeeder.value == 1)
                {
                    // StartCoroutine runs CountDown up to its first yield right away, so
                    // InCountDown is already true before the next click.
                    StartCoroutine(CountDown(TownConfig.CountDownSeconds));
                }
            }
        });
        // Rows are added for every built building plus the first unbuilt one. The stop flag is set
        // on that building, its row is still added, and the loop breaks on the next pass. Example:
        // levels 3, 1, 0, 0 add rows 0, 1 and 2, and count ends at 3.
        int count = 0;
        bool stop = false;
        foreach (var building in Town.Buildings)
        {
            if (stop)
            {
                break;
            }
            if (building.Level == 0)
            {
                stop = true;
            }
            AddBuilding(building.BuildingIndex, false);
            count += 1;
        }
        // When every building is built, no unbuilt row is added, but AddBuilding with CountPerTown
        // still adds the last building's creatures bar and then returns before making a row.
        if (!stop)
        {
            AddBuilding(BuildingConfig.CountPerTown, false);
        }
        // Only a town whose first building is unbuilt (a single row) can start the tutorial, and
        // only while the parent GameComp is in guide mode.
        if (count == 1 && stop)
        {
            GameComp gameComp = GetComponentInParent<GameComp>();
            if (gameComp.InGuide)
            {
                State = TownState.GuideEntered;
                ShowGuideBuyBuilding();
            }
        }
    }

    /// <summary>
    /// Covers the town with a mask and copies the first row's Buy button above it. The copy is made
    /// beside the original and then reparented with its world position kept, so it sits exactly
    /// over the real button. Clicking the copy fires the real button's handlers before the next
    /// step begins.
    /// </summary>
    private void ShowGuideBuyBuilding()
    {
        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        BuildingComp buildingComp = transform.GetComponentInChildren<BuildingComp>();
        Transform target = buildingComp.transform.Find("Buy");
        Transform targetCopy = Instantiate(target, target.parent);
        targetCopy.SetParent(maskPanel.transform);
        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrowDown.transform.localScale = Vector3.one;
        arrowDown.transform.localPosition = targetCopy.localPosition + new Vector3(-75, 100, 0);

        // The temporary object is created at the scene root; only its clone under the mask is
        // kept, and the original is destroyed at the end of the frame.
        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, 70, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        mText.alignment = TextAnchor.MiddleRight;
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.text = LocalizationManager.instance.GetLocalizedValue("Cost ") + GameConfig.FormatNumber(BuildingConfig.GetBuildGolds(0, 0)) + LocalizationManager.instance.GetLocalizedValue(" golds to build")  + " [" + BuildingConfig.GetName(buildingComp.TownIndex, buildingComp.BuildingIndex) + "]";
        // MoveArrow runs on this component, not on the arrow, so each step must stop it before
        // destroying the mask.
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        targetCopy.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            target.GetComponent<Button>().onClick.Invoke();
            StopCoroutine(routine);
            Destroy(maskPanel);
            ShowGuideOutput();
        });
    }

    private void ShowGuideOutput()
    {
        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        BuildingComp buildingComp = transform.GetComponentInChildren<BuildingComp>();
        Transform target = buildingComp.transform.Find("Output");
        Transform targetCopy = Instantiate(target, target.parent);
        targetCopy.SetParent(maskPanel.transform);
        // The product of gold speed and collection seconds for arguments (0, 1). It is written
        // into both the copied Output label and the caption, so both show the same figure.
        double value = BuildingConfig.GetGoldSpeed(0, 1) * BuildingConfig.GetAllSeconds(0, 1);
        targetCopy.GetComponent<Text>().text = "+" + GameConfig.FormatNumber(value);

        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrowDown.transform.localScale = Vector3.one;
        arrowDown.transform.localPosition = targetCopy.localPosition + new Vector3(-10, 70, 0);
        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, 60, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        mText.alignment = TextAnchor.MiddleRight;
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.text = LocalizationManager.instance.GetLocalizedValue("Get ") + GameConfig.FormatNumber(value) + LocalizationManager.instance.GetLocalizedValue(" golds per collection");
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        // Here the mask itself is the button, so a click anywhere moves on to the next step.
        maskPanel.AddComponent<Button>().onClick.AddListener(delegate ()
        {
            StopCoroutine(routine);
            Destroy(maskPanel);
            ShowGuideBuildingInTown();
        });
    }

    private void ShowGuideBuildingInTown()
    {
        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        BuildingComp buildingComp = transform.GetComponentInChildren<BuildingComp>();
        // The path relies on Unity naming the landscape clone "<name>(Clone)", so
        // TownConfig.GetName must return the same string that Town.GetName gave in Start.
        Transform target = transform.Find(TownConfig.GetName(buildingComp.TownIndex) + "(Clone)" + "/B0");
        Transform targetCopy = Instantiate(target, target.parent);
        targetCopy.SetParent(maskPanel.transform);

        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrowDown.transform.localScale = Vector3.one;
        arrowDown.transform.localPosition = targetCopy.localPosition + new Vector3(0, 110, 0);
        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, 60, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        // Labels more than 200 units left of centre are left-aligned, and those more than 200
        // units right are right-aligned. With overflow enabled, off-centre text then grows toward
        // the middle instead of off the panel.
        if (text.transform.localPosition.x < -200)
        {
            mText.alignment = TextAnchor.MiddleLeft;
        }
        else if (text.transform.localPosition.x > 200)
        {
            mText.alignment = TextAnchor.MiddleRight;
        }
        else
        {
            mText.alignment = TextAnchor.MiddleCenter;
        }
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.text = LocalizationManager.instance.GetLocalizedValue("This is the new built") + " [" + BuildingConfig.GetName(buildingComp.TownIndex, buildingComp.BuildingIndex) + "]";
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        maskPanel.AddComponent<Button>().onClick.AddListener(delegate ()
        {
            StopCoroutine(routine);
            Destroy(maskPanel);
            ShowGuideCreatures();
        });
    }

    private void ShowGuideCreatures()
    {
        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        // Copies the first creatures bar found under this town so that it shows above the mask.
        CreaturesComp creaturesComp = transform.GetComponentInChildren<CreaturesComp>();
        GameObject creatures = creaturesComp.gameObject;
        GameObject creaturesCopy = Instantiate(creatures, creatures.transform.parent);
        creaturesCopy.transform.SetParent(maskPanel.transform);

        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrowDown.transform.localScale = Vector3.one;
        arrowDown.transform.localPosition = creaturesCopy.transform.localPosition + new Vector3(0, 150, 0);
        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, 80, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.alignment = TextAnchor.MiddleLeft;
        mText.text = LocalizationManager.instance.GetLocalizedValue("Creatures rised up in the building.\nYou can assign them to a Hero as combat team members.");
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        maskPanel.AddComponent<Button>().onClick.AddListener(delegate () 
        {
            StopCoroutine(routine);
            Destroy(maskPanel);
            ShowGuideLandscape();
        });
    }

    private void ShowGuideLandscape()
    {
        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        // "TownSpeeder(Clone)" is the name Unity gave the slider cloned in Start.
        GameObject townSpeeder = transform.Find("TownSpeeder(Clone)").gameObject;
        GameObject townSpeederCopy = Instantiate(townSpeeder, townSpeeder.transform.parent);
        townSpeederCopy.transform.SetParent(maskPanel.transform);

        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        // The negative y scale flips the arrow to point up at the slider above it, and the caption
        // goes below the arrow.
        arrowDown.transform.localScale = new Vector3(1, -1, 0);
        arrowDown.transform.localPosition = townSpeederCopy.transform.localPosition + new Vector3(0, -50, 0);
        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, -120, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        mText.alignment = TextAnchor.MiddleCenter;
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.text = LocalizationManager.instance.GetLocalizedValue("Click town landscape will increase gold profits.\nClick fast enough can make double the gold profits\nand keep for seconds");
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        maskPanel.AddComponent<Button>().onClick.AddListener(delegate ()
        {
            StopCoroutine(routine);
            Destroy(maskPanel);
            // LandscapeDone is recorded before the upgrade step starts, so ShowGuideHero still
            // refuses to run until that step finishes.
            State = TownState.LandscapeDone;
            ShowGuideUpgrade();
        });
    }

    private void ShowGuideUpgrade()
    {
        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        BuildingComp buildingComp = transform.GetComponentInChildren<BuildingComp>();
        Transform target = buildingComp.transform.Find("Buy");
        Transform targetCopy = Instantiate(target, target.parent);
        // The copy goes to the first BuildingComp row again, which still holds the building bought
        // in the first step.
        targetCopy.SetParent(maskPanel.transform);
        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrowDown.transform.localScale = Vector3.one;
        arrowDown.transform.localPosition = targetCopy.localPosition + new Vector3(-75, 100, 0);

        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, 100, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        mText.alignment = TextAnchor.MiddleRight;
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.text = LocalizationManager.instance.GetLocalizedValue("Cost ") + GameConfig.FormatNumber(BuildingConfig.GetBuildGolds(0, 1)) + LocalizationManager.instance.GetLocalizedValue(" golds to upgrade") + " [" + BuildingConfig.GetName(buildingComp.TownIndex, buildingComp.BuildingIndex) + "]\n" + LocalizationManager.instance.GetLocalizedValue("Higher level can get more golds per collection.");
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        targetCopy.GetComponent<Button>().onClick.AddListener(delegate ()
        {
            target.GetComponent<Button>().onClick.Invoke();
            StopCoroutine(routine);
            Destroy(maskPanel);
            // The hero step runs right away only if the building already holds creatures.
            // Otherwise State stays UpgradeDone, so a later call to the public ShowGuideHero can
            // still show it.
            State = TownState.UpgradeDone;
            var creatures = transform.GetComponentInChildren<CreaturesComp>();
            if (GameState.Instance.Towns[creatures.TownIndex].Buildings[creatures.CreatureIndex].Creatures.Count > 0)
            {
                ShowGuideHero();
            }
        });
    }

    /// <summary>
    /// Switches to ShowHero before building any UI, so repeated calls while the step is on screen
    /// return at once. After the click, State becomes NoGuide and the guide cannot run again.
    /// </summary>
    public void ShowGuideHero()
    {
        if (State != TownState.UpgradeDone)
        {
            return;
        }
        State = TownState.ShowHero;

        GameObject maskPanel = Instantiate(transform.parent.Find("MaskPanel").gameObject, transform);
        maskPanel.transform.localScale = Vector3.one;
        maskPanel.transform.localPosition = Vector3.zero;

        // ShowHeroes lives under the parent rather than this town, so the copy shares the parent
        // and is then moved into the mask with its world position kept.
        GameObject showHeroes = transform.parent.Find("ShowHeroes").gameObject;
        GameObject showHeroesCopy = Instantiate(showHeroes, showHeroes.transform.parent);
        showHeroesCopy.transform.SetParent(maskPanel.transform);
        GameObject arrowDown = Instantiate(transform.parent.Find("ArrowDown").gameObject, maskPanel.transform);
        arrowDown.transform.localScale = Vector3.one;
        arrowDown.transform.localPosition = showHeroesCopy.transform.localPosition + new Vector3(-72, 160, 0);

        GameObject rectTransform = new GameObject("text", typeof(RectTransform));
        GameObject text = Instantiate(rectTransform, maskPanel.transform);
        Destroy(rectTransform);
        text.transform.localScale = Vector3.one;
        text.transform.localPosition = arrowDown.transform.localPosition + new Vector3(0, 60, 0);
        Text mText = text.AddComponent<Text>();
        mText.color = Color.white;
        mText.font = Resources.GetBuiltinResource<Font>("Arial.ttf");
        mText.fontSize = 30;
        mText.alignment = TextAnchor.MiddleRight;
        mText.horizontalOverflow = HorizontalWrapMode.Overflow;
        mText.verticalOverflow = VerticalWrapMode.Overflow;
        mText.text = LocalizationManager.instance.GetLocalizedValue("Select a Hero for fight");
        Coroutine routine = StartCoroutine(MoveArrow(arrowDown));

        Button button = showHeroesCopy.GetComponent<Button>();
        button.onClick.AddListener(delegate ()
        {
            StopCoroutine(routine);
            Destroy(maskPanel);
            showHeroes.GetComponent<Button>().onClick.Invoke();
            State = TownState.NoGuide;
        });
    }

    /// <summary>
    /// Moves the arrow down one unit per frame for 20 frames, then up for 20, so each 40-frame
    /// cycle ends where it started. Speed follows the frame rate. The loop never ends by itself and
    /// must be stopped with StopCoroutine.
    /// </summary>
    private IEnumerator MoveArrow(GameObject arrow)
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
    /// Holds InCountDown true for the given seconds; the slider then resumes decaying from 1.
    /// </summary>
    private IEnumerator CountDown(float seconds)
    {
        InCountDown = true;
        yield return new WaitForSeconds(seconds);
        InCountDown = false;
    }

    private void Update()
    {
        if (!InCountDown)
        {
            // Seconds is reset to 0 rather than reduced, so at most one tick happens per frame and
            // any leftover time is lost. At 60 fps a tick falls about every second frame, and a
            // full slider needs 100 ticks to drain.
            Seconds += Time.deltaTime;
            if (Seconds >= 0.02f)
            {
                TownSpeeder.value = Math.Max(0, TownSpeeder.value - 0.01f);
                Seconds = 0;
            }
        }

        // The record is refreshed every frame, including during the countdown. The label rounds to
        // a whole percent, e.g. 0.374 shows "+37%".
        Town.SpeederValue = TownSpeeder.value;
        string gold = LocalizationManager.instance.GetLocalizedValue("Gold");
        TownSpeeder.transform.Find("Info").GetComponent<Text>().text = gold + " +" + (Town.SpeederValue * 100d).ToString("N0") + "%";

        if (DoubleGoldProfit != null)
        {
            // Clamped at 0, so the equality test below does fire.
            DoubleGoldProfitRemainSeconds = Math.Max(0, DoubleGoldProfitRemainSeconds - Time.deltaTime);
            float value = DoubleGoldProfitRemainSeconds / DoubleGoldProfitAllSeconds;
            DoubleGoldProfit.transform.Find("Slider").GetComponent<Slider>().value = value;
            // Adds the remaining seconds to midnight and formats the result as minutes and
            // seconds, e.g. 75 seconds shows "01:15". The hour is dropped, so an hour or more
            // would wrap.
            DateTime showTime = DateTime.Now.Date.AddSeconds(DoubleGoldProfitRemainSeconds);
            DoubleGoldProfit.transform.Find("Slider/RemainSeconds").GetComponent<Text>().text = showTime.ToString("mm:ss");
            if (DoubleGoldProfitRemainSeconds == 0)
            {
                // The field is cleared after destroying the banner, so this block stops running
                // and AddDoubleGoldProfit will build a new banner.
                Destroy(DoubleGoldProfit);
                DoubleGoldProfit = null;
            }
        }
    }

    //新建一个建筑，用于提升相关生物的召回数量。
    //恭喜的动画
    public void AddBuilding(int index, bool animated)
    {
        // The index is the row to unlock. The building at index-1 is the one just built, so index
        // 0 adds only a row, and in Start only indices above 0 add creatures bars.
        string information = string.Empty;

        if (index > 0)
        {
            var building = GameState.Instance.Towns[Town.TownIndex].Buildings[index - 1];
            if (building.Level > 0)
            {
                string built = LocalizationManager.instance.GetLocalizedValue("Built");
                string which = LocalizationManager.instance.GetLocalizedValue("which can raise");
                information = information + built + " [" + building.GetName() + "] " + which + " [" + building.Creatures.GetName() + "]. \n";

                //加一个生物滑动条
                GameObject mCreatures = Instantiate(transform.parent.Find("Creatures").gameObject, transform);
                // Creatures bars step 120 units right for each building, e.g. building 0 at x -360
                // and building 3 at x 0.
                mCreatures.transform.localPosition = new Vector3(-360 + 120 * (index - 1), -20, 0);
                mCreatures.transform.localScale = Vector3.one;
                mCreatures.AddComponent<CreaturesComp>().TownIndex = TownIndex;
                mCreatures.GetComponent<CreaturesComp>().CreatureIndex = index - 1;
                mCreatures.GetComponent<Slider>().enabled = true;
                var child = Landscape.transform.Find("B" + (index - 1));
                child.GetComponent<Image>().enabled = true;
                if (animated)
                {
                    if (!GameState.Instance.MuteEffect)
                    {
                        AudioSource.PlayClipAtPoint(GameConfig.GoodLuckEffect, Camera.main.transform.position);
                    }
                    var go = Instantiate(transform.parent.Find("Celebrate").gameObject, child);
                    go.transform.localPosition = Vector3.zero;
                    go.transform.localScale = Vector3.one;
                    Animator animator = go.GetComponent<Animator>();
                    // The celebration clone is destroyed after the length of its controller's
                    // first clip.
                    Destroy(animator.gameObject, animator.runtimeAnimatorController.animationClips[0].length);
                }
            }
        }

        // Past the last building there is no row to unlock. Only the built message is shown,
        // trimmed of its trailing space and newline.
        if (index >= BuildingConfig.CountPerTown)
        {
            if (animated)
            {
                transform.parent.GetComponent<GameComp>().ShowInformation(information.TrimEnd());
            }
            return;
        }

        GameObject buildingRow = Instantiate(transform.parent.Find("Building").gameObject, transform);
        // Rows stack 80 units apart downward, e.g. index 0 at -150 and index 2 at -310.
        buildingRow.transform.localPosition = new Vector3(0, -150 - 80 * (index), 0);
        buildingRow.transform.localScale = Vector3.one;
        BuildingComp buildingComp = buildingRow.AddComponent<BuildingComp>();
        buildingComp.TownIndex = Town.TownIndex;
        buildingComp.BuildingIndex = index;

        if (animated)
        {
            var unlockedBuilding = GameState.Instance.Towns[Town.TownIndex].Buildings[index];
            string unlock = LocalizationManager.instance.GetLocalizedValue("Unlock");

            // The message joins any built text with the unlock notice for the new row.
            transform.parent.GetComponent<GameComp>().ShowInformation(information + unlock + " [" + unlockedBuilding.GetName() + "].");
        }
    }

    //翻倍收成动画
    public void AddDoubleGoldProfit()
    {
        // Each call refills the timer. A call while the banner already exists only resets the
        // countdown and adds no second banner.
        DoubleGoldProfitRemainSeconds = DoubleGoldProfitAllSeconds;

        Transform townFrame = transform.Find("TownFrame(Clone)");

        if (DoubleGoldProfit == null)
        {
            // The banner is positioned by offsets relative to the frame and then reparented to the
            // town with its world position kept, so it stays over the frame while Update looks it
            // up through this field.
            DoubleGoldProfit = Instantiate(transform.parent.Find("DoubleGoldProfit").gameObject, townFrame);
            RectTransform rectTransform = DoubleGoldProfit.GetComponent<RectTransform>();
            rectTransform.localScale = Vector3.one;
            rectTransform.localPosition = Vector3.zero;
            rectTransform.pivot = new Vector2(0.5f, 0.5f);
            rectTransform.offsetMin = new Vector2(-44, 122);
            rectTransform.offsetMax = new Vector2(44, 210);
            DoubleGoldProfit.transform.SetParent(transform);
        }
    }
}
