/*
 * Loads the saved GameState when the game starts. It fills the static sound and buy-sprite slots
 * that other components read, and loads the localized text file named after the system language.
 * After that, Update saves the game state once per accumulated second. Saving only counts time
 * while the root "/Canvas" has a GameComp that is not in guide mode.
 */
using UnityEngine;

public class CameraComp : MonoBehaviour
{
    private float Seconds = 0;

    void Awake()
    {
        GameState.Instance.Load();
        GameConfig.ButtonEffect = Resources.Load<AudioClip>("Sounds/BUTTON");
        GameConfig.TailWindEffect = Resources.Load<AudioClip>("Sounds/TAILWIND");
        GameConfig.GoodLuckEffect = Resources.Load<AudioClip>("Sounds/GOODLUCK");
        GameConfig.Pickup01Effect = Resources.Load<AudioClip>("Sounds/PICKUP01");
        GameConfig.NWHEROLVEffect = Resources.Load<AudioClip>("Sounds/NWHEROLV");
        GameConfig.Pickup04Effect = Resources.Load<AudioClip>("Sounds/PICKUP04");

        BuildingConfig.GoldBuy = Resources.Load<Sprite>("Images/IBUY30_0_0");
        BuildingConfig.CrystalBuy = Resources.Load<Sprite>("Images/IRCBTNS_0_0");

        // 设置本地化语言
        SystemLanguage lang = Application.systemLanguage;
        Debug.Log("LANG: " + Application.systemLanguage);
        // Plain Chinese is mapped to the simplified variant, so the file loaded is
        // "ChineseSimplified.json".
        if (lang == SystemLanguage.Chinese)
        {
            lang = SystemLanguage.ChineseSimplified;
        }
        // The file name is the enum's name plus ".json", for example "English.json".
        LocalizationManager.instance.LoadLocalizedText(lang + ".json");
    }

    void Start()
    {
        
    }

    void Update()
    {
        GameObject canvasGameobj = GameObject.Find("/Canvas");
        if (canvasGameobj != null)
        {
            GameComp gameComp = canvasGameobj.GetComponent<GameComp>();
            // During the guide the counter is paused, not reset, so saving resumes from the time
            // already counted.
            if (gameComp != null && (gameComp.InGuide == false))
            {
                Seconds += Time.deltaTime;
                if (Seconds >= 1.0f)
                {
                    GameState.Instance.Save();
                    // Setting the counter to 0 drops any overshoot; a frame that reaches 1.02 s
                    // starts the next count from 0, not 0.02.
                    Seconds = 0;
                }
            }
        }
    }
}
