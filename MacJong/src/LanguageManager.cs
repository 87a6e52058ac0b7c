/*
 * Keeps the texts of one language, loaded from the Languages text resource, and returns the text
 * for a key, or the key itself when there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LanguageManager
{
    public static int loadedLang = 0;
    static Dictionary<string, string> texts = new Dictionary<string, string>();

    public static string GetText(string key)
    {
        string text;
        return texts.TryGetValue(key, out text) ? text : key;
    }

    // Languages.txt: one line per key, the key then its text in each language, tab-separated
    public static IEnumerator LoadLanguage(int lang)
    {
        TextAsset languages = Resources.Load<TextAsset>("Languages");
        texts.Clear();
        foreach (string line in languages.text.Split('\n'))
        {
            string[] columns = line.Split('\t');
            // Column 0 holds the key, so language lang is in column lang+1. A line too short for
            // that column leaves its key unset. An escaped \n in the file becomes a real line
            // break.
            if (columns.Length > lang + 1)
                texts[columns[0]] = columns[lang + 1].Replace("\\n", "\n");
        }
        loadedLang = lang;
        yield break;
    }
}
