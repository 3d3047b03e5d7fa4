using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Holds the texts of the loaded language file. Keys are the English texts, so a missing file or
/// key shows the key itself.
/// </summary>
public class LocalizationManager
{
    public static LocalizationManager instance = new LocalizationManager();

    private Dictionary<string, string> LocalizedText = new Dictionary<string, string>();

    public void LoadLocalizedText(string fileName)
    {
        LocalizedText = new Dictionary<string, string>();
        string path = Path.Combine(Application.streamingAssetsPath, fileName);
        if (File.Exists(path))
        {
            LocalizationData data = JsonUtility.FromJson<LocalizationData>(File.ReadAllText(path));
            foreach (LocalizationItem item in data.items)
            {
                LocalizedText[item.key] = item.value;
            }
        }
        else
        {
            Debug.Log("No language file " + path);
        }
    }

    public string GetLocalizedValue(string key)
    {
        string value;
        return LocalizedText.TryGetValue(key, out value) ? value : key;
    }
}
