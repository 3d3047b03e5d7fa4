// Stand-in for the game's two scene files and its fighter prefabs: builds, in code, the blank
// objects that the scripts look up by name, with the scripts attached where the scenes attach them.
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

internal static class Scenes
{
    private const float FighterClipSeconds = 0.3f;
    private const float EffectClipSeconds = 1f;

    internal static void Build(string sceneName)
    {
        if (sceneName == "LoadScene")
        {
            Make(null, "Slider", typeof(Slider)).transform.SetParent(Make(null, "Canvas", typeof(LoadComp)).transform, false);
        }
        else if (sceneName == "GameScene")
        {
            BuildGameScene();
        }
        else
        {
            // A name other than the two scenes throws here; Unity's SceneManager.LoadScene instead
            // logs an error for a scene it cannot load.
            throw new ArgumentException("No scene " + sceneName);
        }
    }

    /// <summary>
    /// The fighter prefab "Fighters/NAME" for each fighter name of CreaturesConfig: an image and an
    /// animator, both off, with a clip for every action.
    /// </summary>
    internal static GameObject LoadPrefab(string path)
    {
        for (int i = 0; i < TownConfig.Count * CreaturesConfig.CountPerTown; i++)
        {
            if (path == "Fighters/" + CreaturesConfig.GetFighterNamePrefix(0, i))
            {
                // Each call builds a new object, whereas Resources.Load returns the same loaded
                // prefab asset every time.
                GameObject fighter = GameObject.Detached(path.Substring("Fighters/".Length));
                fighter.AddComponent<Image>().enabled = false;
                Animator animator = fighter.AddComponent<Animator>();
                animator.enabled = false;
                Array actions = Enum.GetValues(typeof(CreaturesConfig.ActionID));
                AnimationClip[] clips = new AnimationClip[actions.Length];
                for (int a = 0; a < clips.Length; a++)
                {
                    clips[a] = new AnimationClip(CreaturesConfig.GetActionName((CreaturesConfig.ActionID)actions.GetValue(a)), FighterClipSeconds);
                }
                animator.runtimeAnimatorController = new RuntimeAnimatorController(clips);
                return fighter;
            }
        }
        return null;
    }

    private static void BuildGameScene()
    {
        Make(null, "Main Camera", typeof(Camera), typeof(CameraComp));
        Transform canvas = Make(null, "Canvas", typeof(GameComp), typeof(AudioSource)).transform;
        ((RectTransform)canvas).sizeDelta = new Vector2(1080, 1920);

        Make(canvas, "Title", typeof(Text));
        foreach (string name in new[] { "ShowTowns", "ShowHeroes", "VideoRewards", "Menu", "Crystals" })
        {
            Make(canvas, name, typeof(Button), typeof(Image));
        }
        Texts(canvas.Find("Crystals"), "Count");
        Texts(Make(canvas, "Golds").transform, "Count", "Speed");
        Texts(Make(canvas, "InfoBar").transform, "Info");
        Make(canvas, "MaskPanel", typeof(Image));
        Make(canvas, "ArrowDown", typeof(Image));

        foreach (string selector in new[] { "Town", "Hero" })
        {
            Transform panel = Make(canvas, selector + "Selector", selector == "Town" ? typeof(TownSelectorComp) : typeof(HeroSelectorComp)).transform;
            Texts(panel, "Title");
            for (int i = 0; i < TownConfig.Count; i++)
            {
                Texts(Make(panel, selector, typeof(Button), typeof(Image)).transform, "Title");
            }
        }
        foreach (string name in new[] { "GoldPanel", "CrystalPanel" })
        {
            Transform panel = Make(canvas, name).transform;
            Texts(panel, "Title");
            Texts(Make(panel, "Icon").transform, "Count");
            Buttons(panel, "Buy", "Cancel");
        }
        Transform dialog = Make(canvas, "DialogPanel").transform;
        Texts(dialog, "Title");
        Buttons(dialog, "Cancel");
        dialog = Make(canvas, "DialogPanel2").transform;
        Texts(dialog, "Title");
        Buttons(dialog, "OK", "Cancel");

        Transform video = Make(canvas, "VideoPanel", typeof(VideoComp)).transform;
        Texts(video, "Title");
        foreach (string name in new[] { "Creatures", "HeroUpgrade", "DoubleGolds", "DoubleSpell", "AutoSpell" })
        {
            Texts(Buttons(video, name), "Text");
        }
        Buttons(video, "Cancel");

        GameObject shop = Make(canvas, "IAPPanel", typeof(IAPComp));
        Texts(shop.transform, "Title");
        Transform restore = Buttons(shop.transform, "Restore");
        Texts(restore, "Text");
        restore.GetComponent<Button>().onClick.AddPersistentListener(shop.GetComponent<IAPComp>(), "RestoreTransactions");
        Buttons(shop.transform, "Cancel");
        for (int i = 0; i <= 8; i++)
        {
            IAPButton product = Buttons(shop.transform, "Product" + i).gameObject.AddComponent<IAPButton>();
            product.productId = "product" + i;
            product.onPurchaseComplete.AddPersistentListener(shop.GetComponent<IAPComp>(), "BuySuccess", i);
        }

        Transform menu = Make(canvas, "MenuPanel", typeof(MenuComp)).transform;
        Texts(menu, "Title");
        Texts(Make(menu, "MusicToggle", typeof(Toggle)).transform, "Label");
        Texts(Make(menu, "EffectToggle", typeof(Toggle)).transform, "Label");
        foreach (string name in new[] { "More", "Share", "Feedback", "Facebook", "Recreate" })
        {
            Texts(Buttons(menu, name), "Text");
        }
        Buttons(menu, "Cancel");

        Transform rewards = Make(canvas, "CreaturesRewardsPanel").transform;
        Texts(rewards, "Title");
        Texts(Make(rewards, "Creatures", typeof(Image)).transform, "Name");
        Buttons(rewards, "Cancel");

        Make(canvas, "TownFrame", typeof(Image));
        Texts(Make(canvas, "TownSpeeder", typeof(Slider)).transform, "Info");
        for (int i = 0; i < TownConfig.Count; i++)
        {
            Transform landscape = Make(canvas, TownConfig.GetName(i), typeof(Image)).transform;
            for (int b = 0; b < BuildingConfig.CountPerTown; b++)
            {
                Make(landscape, "B" + b, typeof(Image));
            }
        }

        Transform building = Make(canvas, "Building").transform;
        Make(building, "Icon", typeof(Image));
        Buttons(building, "Buy");
        Make(building, "Timer", typeof(Slider));
        Texts(building, "Name", "RemainTime", "Level", "Cost", "Output");

        GameObject creatures = Make(canvas, "Creatures", typeof(Slider));
        creatures.GetComponent<Slider>().enabled = false;
        Make(creatures.transform, "Background", typeof(Image));
        Texts(creatures.transform, "Name", "Count");

        foreach (string name in new[] { "Celebrate", "Click", "Accelerate", "AddGolds", "AddCrystals" })
        {
            GameObject effect = Animated(canvas, name);
            if (name.StartsWith("Add"))
            {
                Texts(effect.transform, "Count");
            }
        }
        foreach (string name in new[] { "DoubleGoldProfit", "DoubleSpell", "AutoSpell" })
        {
            Texts(Make(Make(canvas, name).transform, "Slider", typeof(Slider)).transform, "RemainSeconds");
        }

        Make(canvas, "HeroFrame", typeof(Image));
        for (int i = 0; i < TownConfig.Count; i++)
        {
            Transform landscape = Make(canvas, TownConfig.GetName(i) + "Hero").transform;
            Make(landscape, "Hero", typeof(Image));
            Texts(Buttons(landscape, "Team"), "Text");
            Texts(Buttons(landscape, "Fight"), "Text");
        }

        Transform detail = Make(canvas, "HeroDetail").transform;
        Texts(Make(detail, "Hero", typeof(Image)).transform, "Name", "Level");
        Transform exp = Make(detail, "Exp").transform;
        Texts(exp, "Title", "Count");
        Make(exp, "Slider", typeof(Slider));
        Texts(Make(detail, "SPSlider", typeof(Slider)).transform, "Info");
        for (int i = 0; i < SpellConfig.Count; i++)
        {
            Transform spell = Make(detail, "Spell", typeof(Image)).transform;
            Texts(spell, "Name", "Count");
            Buttons(spell, "Button");
            Make(spell, "Slider", typeof(Slider));
        }
        for (int i = 0; i < HeroConfig.CreaturesCount; i++)
        {
            Texts(Make(detail, "Creature", typeof(Image)).transform, "Count");
        }

        Transform builder = Make(canvas, "TeamBuilder").transform;
        Make(builder, "Hero", typeof(Image));
        Texts(builder, "Title");
        foreach (string slot in new[] { "HC", "Creature" })
        {
            for (int i = 0; i < HeroConfig.CreaturesCount; i++)
            {
                GameObject go = Make(builder, slot, typeof(Image), typeof(BoxCollider2D));
                go.transform.localPosition = new Vector3(-330 + 110 * i, slot == "HC" ? 150 : -150, 0);
                go.GetComponent<BoxCollider2D>().size = new Vector2(100, 100);
                Texts(go.transform, "Count");
            }
        }
        Transform content = Make(Make(Make(builder, "TownScroll").transform, "Viewport").transform, "Content").transform;
        for (int i = 0; i < TownConfig.Count; i++)
        {
            Texts(Buttons(content, "Town" + i), "Name");
        }
        Buttons(builder, "Cancel");

        Transform hp = Make(canvas, "HPSlider", typeof(Slider)).transform;
        Make(hp, "Background", typeof(Image));
        Make(Make(hp, "Fill Area").transform, "Fill", typeof(Image));
        for (int i = 0; i < SpellConfig.Count; i++)
        {
            Animated(canvas, SpellConfig.GetName(i, false));
        }
    }

    private static GameObject Make(Transform parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name, components);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    private static void Texts(Transform parent, params string[] names)
    {
        foreach (string name in names)
        {
            Make(parent, name, typeof(Text));
        }
    }

    /// <summary>
    /// Makes the named buttons and returns the last.
    /// </summary>
    private static Transform Buttons(Transform parent, params string[] names)
    {
        Transform last = null;
        foreach (string name in names)
        {
            last = Make(parent, name, typeof(Button), typeof(Image)).transform;
        }
        return last;
    }

    private static GameObject Animated(Transform parent, string name)
    {
        GameObject go = Make(parent, name, typeof(Animator));
        go.GetComponent<Animator>().runtimeAnimatorController = new RuntimeAnimatorController(new AnimationClip(name, EffectClipSeconds));
        return go;
    }
}
