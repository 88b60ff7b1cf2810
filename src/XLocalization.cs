/*
 * Looks a key up in the current language's "key=text" file, reparsing it whenever
 * MainGameManager's LocalLanguage has changed since the last call; an unknown key returns itself.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Texts of the local language, from Resources/Localization ("key=text" lines).
/// </summary>
public static class XLocalization
{
    static Dictionary<string, string> texts;
    static string loadedLanguage;

    public static string Get(string key)
    {
        if (loadedLanguage != MainGameManager.Instance.LocalLanguage)
        {
            loadedLanguage = MainGameManager.Instance.LocalLanguage;
            texts = new Dictionary<string, string>();
            TextAsset file = (TextAsset)Resources.Load("Localization/" + loadedLanguage, typeof(TextAsset));
            foreach (string line in file.text.Split('\n'))
            {
                int separator = line.IndexOf('=');
                // Only the first '=' splits, so "a=b=c" maps a to "b=c"; lines without '=' or
                // starting with it are skipped.
                if (separator > 0)
                {
                    texts[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
                }
            }
        }
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }
}
