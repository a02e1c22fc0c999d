/*
 * Loads language packs from JSON text assets and serves localized strings by key. Lang is a lazily
 * created singleton: its first access reads every TextAsset under "Lang/" into a LangPack, then
 * chooses the active language. That choice comes from ForceSetLanguage, or else from matching the
 * system language against each pack's code. GetText looks keys up in the chosen pack's dictionary.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System;

public class LangPack
{
    public int Code;
    public string CodeName;
    public Dictionary<string, object> Dictionary = new Dictionary<string, object>();

    public LangPack() { }

    public bool Load(string text)
    {
        // The text must hold a JSON object with "code", "codeName" and "Dictionary" entries. A
        // missing entry throws instead of making Load return false.
        Dictionary<string, object> dictionary = MiniJSON.Json.Deserialize(text) as Dictionary<string, object>;

        Code = int.Parse(dictionary["code"].ToString());
        CodeName = dictionary["codeName"].ToString();
        Dictionary = dictionary["Dictionary"] as Dictionary<string, object>;

        return true;
    }
}

public class Lang : ScriptableObject
{
    public enum Language { English = 0, Japanese, Korean, Spanish, ChineseSimplified, ChineseTranditional, System }

    private static object syncRoot = new System.Object();
    private static volatile Lang _Instance = null;
    public static Lang I
    {
        get
        {
            if (_Instance == null)
            {
                // Double-checked locking: the second null test inside the lock keeps two threads
                // from both creating and loading an instance.
                lock (syncRoot)
                {
                    if (_Instance == null)
                    {
                        _Instance = ScriptableObject.CreateInstance<Lang>();

                        _Instance.Load();
                    }
                }
            }

            return _Instance;
        }
    }

    public Language SelectLanguage;
    public Language ForceSetLanguage = Language.System;
    private List<LangPack> LangPacks = new List<LangPack>();

    public bool Load()
    {
        // Clearing first lets Load run again without duplicating packs.
        if (LangPacks.Count > 0)
            LangPacks.Clear();

        SystemLanguage curSystemLanguage = Application.systemLanguage;

        TextAsset[] textAssets = Resources.LoadAll<TextAsset>("Lang/");
        int length = textAssets.Length;
        for (int i = 0; i < length; ++i)
        {
            LangPack langPack = new LangPack();
            LangPacks.Add(langPack);
            if (!langPack.Load(textAssets[i].text))
            {
                return false;
            }
        }

        if (ForceSetLanguage == Language.System)
        {
            bool bFindLanguage = false;

            for (int i = 0; i < length; ++i)
            {
                if (LangPacks[i].Code == (int)curSystemLanguage)
                {
                    // The pack's list index is cast to Language, so asset order must follow the
                    // enum order; a match at index 1 selects Japanese.
                    SelectLanguage = (Language)i;
                    bFindLanguage = true;
                    break;
                }
            }

            if (!bFindLanguage)
            {
                SelectLanguage = Language.English;
            }
        }
        else
        {
            SelectLanguage = ForceSetLanguage;
        }

        return true;
    }

    public string GetCodeName(int index)
    {
        return LangPacks[index].CodeName;
    }

    public int GetLangCount()
    {
        return LangPacks.Count();
    }

    public int GetCurIndex()
    {
        return (int)SelectLanguage;
    }

    public string GetText(string id, Language language = Language.System)
    {
        string resultText = string.Empty;

        string key = id.Trim();
        int index = (int)language;
        // While playing, the selected language always wins and the argument only matters in edit
        // mode.
        if (Application.isPlaying || language == Language.System)
            index = (int)SelectLanguage;

        // Unknown keys return the trimmed key itself, so " Title " yields "Title".
        if (LangPacks[index].Dictionary.ContainsKey(key) == false)
        {
            resultText = key;
        }
        else
            resultText = LangPacks[index].Dictionary[key] as string;

        return resultText;
    }
}
