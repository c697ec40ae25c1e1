/*
 * Loads a comma-separated table from the Resources asset named Localization into a key-to-text
 * dictionary and serves lookups from it. GetString loads the table on first use. LoadLocalization
 * picks one text column from the system language and reads each non-empty line, with the first
 * field as the key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class LocalizationManager : BaseGameManager<LocalizationManager>
{
    private Dictionary<string, string> localization;

    public string GetString(string key)
    {
        if (localization != null)
        {
            if (localization.ContainsKey(key))
            {
                return localization[key];
            }
            else
            {
                // A missing key returns this fixed text instead of throwing.
                return "NOT FOUND";
            }
        }
        else
        {
            // The first lookup builds the dictionary and then retries; later calls read it
            // directly.
            LoadLocalization();
            return GetString(key);
        }
    }

    public void LoadLocalization()
    {
        var csvFile = Resources.Load<TextAsset>("Localization");
        string[] lines =  csvFile.text.Split('\n');

        localization = new Dictionary<string, string>();

        int defaultIndex;
        // The language index selects column index+1, so Russian (1) reads column 2 and unlisted
        // languages read column 1.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.Russian:
                defaultIndex = 1;
                break;
            case SystemLanguage.Portuguese:
                defaultIndex = 2;
                break;
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
            case SystemLanguage.ChineseTraditional:
                defaultIndex = 4;
                break;
            case SystemLanguage.French:
                defaultIndex = 5;
                break;
            default:
                defaultIndex = 0;
                break;
        }

        if (!Application.isEditor && IsBrazilianLang())
        {
            defaultIndex = 3;
        }

        foreach (var line in lines)
        {
            if (string.IsNullOrEmpty(line))
            {
                continue;
            }

            var split = SplitCsvLine(line);

            // Dictionary.Add throws on a repeated key, and a row with fewer fields than the chosen
            // column throws an index error.
            localization.Add(split[0], split[defaultIndex + 1]);
        }
    }

    public static string[] SplitCsvLine(string line)
    {
        // Each match yields one field. Quoted fields come without their surrounding quotes, and an
        // empty position before a comma gives an empty string.
        return (from Match m in Regex.Matches(line,
            @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
            RegexOptions.ExplicitCapture)
            select m.Groups[1].Value).ToArray();
    }

    private static bool IsBrazilianLang()
    {
        return false;
    }
}
