// Stand-in for the NativeShare plug-in: there is no share sheet here, so it prints what it was
// given and keeps it.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare : MonoBehaviour
{
    /// <summary>
    /// Each share's text, address and title, in order.
    /// </summary>
    public static readonly List<string[]> Shared = new List<string[]>();

    public void ShareScreenshotWithText(string text, string url, string title)
    {
        System.Console.WriteLine("Share: " + title + " / " + text + " " + url);
        Shared.Add(new string[] { text, url, title });
    }
}
