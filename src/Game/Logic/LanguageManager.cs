/*
 * Localized text lookup for two languages, English ("en") and Chinese ("zh_CN"). Initialize must
 * run before GetValue or SetLanguage. It takes the saved id from PlayerPrefs, or the system
 * language when none is saved. It then loads every language's key=value file from "Languages/<id>"
 * up front and fetches the GameEventManager. SetLanguage switches by display name, saves the id
 * and broadcasts LANGUAGE_CHANGE. GetValue reads the current language's dictionary.
 */
using Game.Domain;
using Game.Util;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic
{
    /// <summary>
    /// Pairs an id, used as the file name and the saved preference, with a display name.
    /// </summary>
    public class LanguageItem
    {
        public string id { get; }
        public string name { get; }

        public LanguageItem(string id, string name)
        {
            this.id = id;
            this.name = name;
        }
    }

    public class LanguageManager : IInitialize
    {
        private static readonly string PREFS_KEY = "language";
        private static readonly IList<LanguageItem> LANGS;
        private LanguageItem language;
        private IDictionary<string, IDictionary<string, string>> dicts;
        private GameEventManager gameEventManager;

        static LanguageManager()
        {
            LANGS = new List<LanguageItem>();
            LANGS.Add(new LanguageItem("en", "English"));
            LANGS.Add(new LanguageItem("zh_CN", "中文"));
        }

        public void Initialize()
        {
            // An unknown stored id makes FindById throw, so only ids in LANGS may be saved under
            // this key.
            language = FindById(PlayerPrefs.GetString(PREFS_KEY, GetSysLanguage()));
            dicts = new Dictionary<string, IDictionary<string, string>>();
            foreach (LanguageItem item in LANGS)
            {
                dicts.Add(item.id, Load(item.id));
            }
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
        }

        private string GetSysLanguage()
        {
            // Any system language whose name starts with "Chinese" maps to zh_CN, and every other
            // language maps to English.
            if (Application.systemLanguage.ToString().StartsWith("Chinese"))
                return "zh_CN";
            else return "en";
        }

        private IDictionary<string, string> Load(string id)
        {
            IDictionary<string, string> dict = new Dictionary<string, string>();
            TextAsset textAsset = ResourceLoader.Load<TextAsset>("Languages/" + id);
            // A missing file leaves that language with an empty dictionary, so every GetValue for
            // it returns null.
            if (textAsset == null)
            {
                Debug.Log("can not find language resource : " + id);
                return dict;
            }
            // Splitting on '\n' alone can leave a '\r' at a line's end, and the Trim calls below
            // remove it.
            string[] lines = textAsset.text.Split('\n');
            foreach (string line in lines)
            {
                // Lines starting with # are comments. A line with no '=', or with '=' first (index
                // 0), is skipped.
                if (line.StartsWith("#"))
                    continue;
                int index = line.IndexOf('=');
                if (index > 0)
                {
                    string key = line.Substring(0, index).Trim();
                    string value = line.Substring(index + 1).Trim();
                    // A literal backslash-n in a value becomes a real newline, so "a\nb" in the
                    // file shows as two lines.
                    value = value.Replace("\\n", "\n");
                    // Assigning through the indexer lets a later duplicate key override an earlier
                    // one.
                    dict[key] = value;
                }
            }
            return dict;
        }

        public void SetLanguage(string name)
        {
            Debug.Log("set language : " + name);
            // The match ignores case, so "english" selects en. An unknown name throws before
            // anything is saved or broadcast.
            language = FindByName(name);
            PlayerPrefs.SetString(PREFS_KEY, language.id);
            gameEventManager.Broadcast(GameEvent.LANGUAGE_CHANGE);
        }

        public string GetLanguage()
        {
            return language.name;
        }

        public IList<LanguageItem> GetLanguages()
        {
            return LANGS;
        }

        public string GetValue(string key)
        {
            IDictionary<string, string> dict = dicts[language.id];
            // A missing key returns null rather than throwing.
            if (!dict.ContainsKey(key))
                return null;
            return dict[key];
        }

        private LanguageItem FindByName(string name)
        {
            foreach (LanguageItem item in LANGS)
            {
                if (item.name.ToLower().Equals(name.ToLower()))
                    return item;
            }
            throw new Exception("not supported language name : " + name);
        }

        private LanguageItem FindById(string id)
        {
            foreach (LanguageItem item in LANGS)
            {
                if (item.id.Equals(id))
                    return item;
            }
            throw new Exception("not supported language id : " + id);
        }
    }
}
