/*
 * Loads every localization table and answers text lookups for the selected language. Either loads
 * tables from Resources by language name or takes prebuilt tables. When a fallback language is
 * set, shared templates are added to it and its entries fill the gaps in the other languages. The
 * CurrentLang setter must run before the indexer or ContainsKey is used, because both read
 * currentLocalization.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Garvotor.Localization
{
    public class TextManager
    {
        private Dictionary<LocalizationManager.Language, Dictionary<string, string>> localizations;
        private Dictionary<string, string> currentLocalization;
        private string FilesPath;
        private string TextTemplatesPath;
        /// <summary>
        /// Bit i selects the i-th value in Enum.GetValues order. For example, 5 (binary 101) loads
        /// the first and third languages.
        /// </summary>
        private int LanguagesMask;
        private LocalizationManager.Language currentLang;

        public TextManager(string filesPath, string textTemplatesPath, string fallbackLanguage, int languagesMask)
        {
            FilesPath = filesPath;
            TextTemplatesPath = textTemplatesPath;
            FallbackLanguage = fallbackLanguage;
            LanguagesMask = languagesMask;
            localizations = GetLocalizationsFromFiles();
        }

        /// <summary>
        /// Uses the given tables in place. Fallback and template entries are added into the
        /// caller's dictionaries.
        /// </summary>
        public TextManager(Dictionary<LocalizationManager.Language, Dictionary<string, string>> localizations, string textTemplatesPath, string fallbackLanguage)
        {
            TextTemplatesPath = textTemplatesPath;
            FallbackLanguage = fallbackLanguage;
            localizations = GetLocalizations(localizations);
        }

        public Dictionary<LocalizationManager.Language, Dictionary<string, string>> Localizations { get => localizations; }
        public string FallbackLanguage { get; private set; }

        public LocalizationManager.Language CurrentLang
        {
            get => currentLang;
            set
            {
                currentLang = value;
                // Throws KeyNotFoundException if the language was not loaded, for example when its
                // bit is missing from LanguagesMask.
                currentLocalization = localizations[value];
            }
        }

        private Dictionary<LocalizationManager.Language, Dictionary<string, string>> GetLocalizations(Dictionary<LocalizationManager.Language, Dictionary<string, string>> locs)
        {
            ILocalizationParser parser = new CsvLocalizationParser();
            localizations = locs;

            TextAsset textTemplates;
            Dictionary<string, string> templetesDict = null;
            Dictionary<string, string> fallbackDictionary = null;

            if (!string.IsNullOrEmpty(TextTemplatesPath))
            {
                textTemplates = Resources.Load<TextAsset>(TextTemplatesPath);
                templetesDict = parser.Parse(textTemplates.text);
            }

            // The fallback language is matched by comparing the enum name as a string with
            // FallbackLanguage. Template keys must not already be in that table, because
            // Dictionary.Add throws on duplicates.
            if (!string.IsNullOrEmpty(FallbackLanguage))
            {
                foreach (var langKey in localizations.Keys)
                {
                    if (langKey.ToString() == FallbackLanguage)
                    {
                        fallbackDictionary = localizations[langKey];
                        if (templetesDict != null)
                        {
                            foreach (var term in templetesDict)
                            {
                                fallbackDictionary.Add(term.Key, term.Value);
                            }
                        }
                    }
                }
            }

            // For each other language, only keys it lacks are copied from the fallback table, so
            // its own translations take priority.
            foreach (var langKey in localizations.Keys)
            {
                if (fallbackDictionary != null && FallbackLanguage != langKey.ToString())
                {
                    if (langKey.ToString() == FallbackLanguage)
                    {
                        localizations[langKey] = fallbackDictionary;
                        continue;
                    }

                    Debug.LogFormat("Add fallback lang {0} to lang {1}", FallbackLanguage, langKey.ToString());
                    foreach (var term in fallbackDictionary)
                    {
                        if (!localizations[langKey].ContainsKey(term.Key))
                        {
                            localizations[langKey].Add(term.Key, term.Value);
                        }
                    }
                }
            }

            return localizations;
        }

        private Dictionary<LocalizationManager.Language, Dictionary<string, string>> GetLocalizationsFromFiles()
        {
            // Languages are read from the enum in its value order. This order defines which mask
            // bit stands for which language.
            Array langs = Enum.GetValues(typeof(LocalizationManager.Language));

            ILocalizationParser parser = new CsvLocalizationParser();
            localizations = new Dictionary<LocalizationManager.Language, Dictionary<string, string>>();

            TextAsset textTemplates;
            Dictionary<string, string> templetesDict = null;
            Dictionary<string, string> fallbackDictionary = null;

            if (!string.IsNullOrEmpty(TextTemplatesPath))
            {
                textTemplates = Resources.Load<TextAsset>(TextTemplatesPath);
                // Each Resources path must name an existing TextAsset, because Resources.Load
                // returns null for a missing one and reading .text then throws.
                templetesDict = parser.Parse(textTemplates.text);
            }

            // Templates are folded into the fallback table only. They reach other languages
            // through the merge below, so without a fallback language the templates are parsed but
            // not used.
            if (!string.IsNullOrEmpty(FallbackLanguage))
            {
                textTemplates = Resources.Load<TextAsset>(Path.Combine(FilesPath, FallbackLanguage));
                fallbackDictionary = parser.Parse(textTemplates.text);

                if (templetesDict != null)
                {
                    foreach (var term in templetesDict)
                    {
                        try
                        {
                            fallbackDictionary.Add(term.Key, term.Value);
                        }
                        catch (Exception e)
                        {
                            // A template key that the fallback file already defines keeps the
                            // file's value. The duplicate is logged and skipped.
                            Debug.LogErrorFormat("Key duplicated {0} - Error: {1}", term.Key, e);
                        }
                    }
                }
            }

            for (int i = 0; i < langs.Length; i++)
            {
                int index = (1 << i);
                if ((index & LanguagesMask) == index)
                {
                    LocalizationManager.Language lang = (LocalizationManager.Language)langs.GetValue(i);

                    if (lang.ToString() == FallbackLanguage)
                    {
                        // The fallback language shares the fallbackDictionary instance instead of
                        // being parsed a second time.
                        localizations.Add(lang, fallbackDictionary);
                        continue;
                    }

                    string path = Path.Combine(FilesPath, lang.ToString());
                    textTemplates = Resources.Load<TextAsset>(path);

                    // Seeding with the fallback table gives every language all fallback keys, and
                    // its own file overrides them. With no fallback, fallbackDictionary is null
                    // and the file is parsed alone.
                    Dictionary<string, string> localization = parser.Parse(textTemplates.text, fallbackDictionary);

                    localizations.Add(lang, localization);
                }
            }

            return localizations;
        }

        public string this[string key]
        {
            get
            {
                // Keys are upper-cased to match the parser, so lookups ignore case.
                if (currentLocalization.TryGetValue(key.ToUpper(), out var value))
                {
                    return value;
                }
                // A missing key returns itself upper-cased, for example "menu_play" gives
                // "MENU_PLAY". This way a missing translation shows up on screen.
                return key.ToUpper();
            }
        }

        public bool ContainsKey(string key)
        {
            return currentLocalization.ContainsKey(key.ToUpper());
        }
    }
}
