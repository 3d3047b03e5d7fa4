/*
 * Drives the game from standard input. It loads the first scene and runs 0.05-second frames until
 * a root Canvas with a GameComp exists, then prints a report. After that it reads one command per
 * line (click, drag, wait or show), runs it and prints the report again: golds, gold speed,
 * crystals, the info bar text and the open panels. A failed object lookup or an unknown command
 * prints an error line, and reading continues.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: loads the first scene, runs frames of simulated time and turns the
/// commands read from standard input into a player's presses and drags.
/// </summary>
public static class Program
{
    private const float FrameSeconds = 0.05f;

    public static void Main()
    {
        SceneManager.LoadScene("LoadScene");
        // The first scene's Canvas has no GameComp, so frames keep running until the game scene's
        // Canvas is found; the first Find rules out null before GetComponent is called.
        while (GameObject.Find("/Canvas") == null || GameObject.Find("/Canvas").GetComponent<GameComp>() == null)
        {
            Engine.Frame(FrameSeconds);
        }
        // One extra frame lets the game scene's components run before the first report reads
        // GameState and the info text.
        Engine.Frame(FrameSeconds);
        Report();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // This splits on runs of spaces, so a blank or space-only line gives no words and is
            // skipped without a report.
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            Run(words);
            Report();
        }
    }

    /// <summary>
    /// Click and wait advance time themselves, and drag passes the frame length to Engine.Drag.
    /// Show only reads the object tree and runs no frame.
    /// </summary>
    private static void Run(string[] words)
    {
        switch (words[0])
        {
            case "click":
                Transform target = Need(words, 1);
                if (target == null)
                {
                    return;
                }
                // An enabled Toggle is flipped directly instead of pressed; a disabled Toggle
                // falls through to the Button check.
                Toggle toggle = target.GetComponent<Toggle>();
                if (toggle != null && toggle.enabled)
                {
                    toggle.isOn = !toggle.isOn;
                }
                else if (!Engine.Press(target.GetComponent<Button>()))
                {
                    Console.WriteLine("error: nothing to press at " + words[1]);
                }
                // The frame runs even when nothing was pressed, so a failed click still advances
                // time by 0.05 s.
                Engine.Frame(FrameSeconds);
                break;
            case "drag":
                Transform from = Need(words, 1);
                Transform to = Need(words, 2);
                if (from != null && to != null)
                {
                    Engine.Drag(from.position, to.position, FrameSeconds);
                }
                break;
            case "wait":
                // The argument is parsed with the invariant culture, so "wait 1.5" means one and a
                // half seconds on any machine locale.
                Engine.Wait(float.Parse(words[1], CultureInfo.InvariantCulture), FrameSeconds);
                break;
            case "show":
                Transform shown = Need(words, 1);
                if (shown != null)
                {
                    Show(shown, words[1]);
                }
                break;
            default:
                Console.WriteLine("error: unknown command " + words[0]);
                break;
        }
    }

    /// <summary>
    /// Resolves argument number index as an object path. A missing argument or an unknown path
    /// prints an error and returns null, which every caller treats as skipping the command.
    /// </summary>
    private static Transform Need(string[] words, int index)
    {
        Transform found = words.Length > index ? Engine.Find(words[index]) : null;
        if (found == null)
        {
            Console.WriteLine("error: no object at " + (words.Length > index ? words[index] : "(none)"));
        }
        return found;
    }

    /// <summary>
    /// Prints each Text, Slider and Toggle of t and of its whole subtree, depth first, each line
    /// starting with the object's path.
    /// </summary>
    private static void Show(Transform t, string path)
    {
        Text text = t.GetComponent<Text>();
        Slider slider = t.GetComponent<Slider>();
        Toggle toggle = t.GetComponent<Toggle>();
        if (text != null)
        {
            // Newlines become " | " so that each object prints on one line.
            Console.WriteLine(path + ": " + text.text.Replace("\n", " | "));
        }
        if (slider != null)
        {
            Console.WriteLine(path + ": " + slider.value.ToString("0.00", CultureInfo.InvariantCulture));
        }
        if (toggle != null)
        {
            Console.WriteLine(path + ": " + (toggle.isOn ? "on" : "off"));
        }
        // Siblings with the same name get a suffix after the first: three children named Spell
        // print as Spell, Spell#1 and Spell#2.
        Dictionary<string, int> seen = new Dictionary<string, int>();
        foreach (Transform child in t)
        {
            int n;
            // TryGetValue leaves n at 0 for a name not seen yet.
            seen.TryGetValue(child.name, out n);
            seen[child.name] = n + 1;
            Show(child, path + "/" + child.name + (n > 0 ? "#" + n : string.Empty));
        }
    }

    private static void Report()
    {
        GameState state = GameState.Instance;
        Console.WriteLine("golds " + GameConfig.FormatNumber(state.Golds) + ", gold/s " + GameConfig.FormatNumber(state.GetGoldSpeed()) + ", crystals " + GameConfig.FormatNumber(state.Crystals));
        Transform canvas = Engine.Find("Canvas");
        // Reads InfoBar/Info under the Canvas without a null check, so it needs the game scene to
        // be loaded.
        Console.WriteLine("info: " + canvas.Find("InfoBar/Info").GetComponent<Text>().text.Replace("\n", " | "));
        List<string> open = new List<string>();
        foreach (Transform child in canvas)
        {
            // Unity appends "(Clone)" to instantiated copies, so only such children of the Canvas
            // are listed as open.
            if (child.name.EndsWith("(Clone)"))
            {
                open.Add(child.name);
            }
        }
        Console.WriteLine("open: " + string.Join(", ", open));
    }
}
