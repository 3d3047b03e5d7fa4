// Stand-in for the game engine's Application (UnityEngine): the machine's language, the folders of
// the build and of the user, and addresses to open (printed and kept, as there is no browser).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string PersistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "idle-towns");

        /// <summary>
        /// Every address that OpenURL was given, in order.
        /// </summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;

        /// <summary>
        /// The language of the machine's culture: Chinese cultures map to the Chinese values, others
        /// by the language's English name, English where none fits.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                if (culture.TwoLetterISOLanguageName == "zh")
                {
                    string name = culture.Name;
                    if (name.Contains("Hant") || name.EndsWith("TW") || name.EndsWith("HK") || name.EndsWith("MO"))
                    {
                        return SystemLanguage.ChineseTraditional;
                    }
                    return name.Contains("Hans") || name.EndsWith("CN") || name.EndsWith("SG") ? SystemLanguage.ChineseSimplified : SystemLanguage.Chinese;
                }
                while (!culture.IsNeutralCulture && !culture.Equals(CultureInfo.InvariantCulture))
                {
                    culture = culture.Parent;
                }
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName, out language) ? language : SystemLanguage.English;
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(PersistentDataPath);
                return PersistentDataPath;
            }
            set { PersistentDataPath = value; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Open " + url);
            OpenedURLs.Add(url);
        }
    }
}
