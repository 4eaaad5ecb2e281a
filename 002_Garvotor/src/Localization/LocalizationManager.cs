/*
 * Singleton that owns the active language and resolves translated text. At startup it builds a
 * TextManager from LocalizationConfig and picks a language from PlayerPrefs, then from the device,
 * then from the configured fallback. Every change goes through SetLanguage, which saves the
 * choice, switches the TextManager and then raises LanguageChanged so labels re-read their texts.
 * GetText expands {param} and {#KEY} placeholders repeatedly until the text stops changing, and
 * the params overload then fills the "@%1", "@%2" positional slots. Fonts are delegated to
 * FontsManager when it is enabled.
 */
namespace Garvotor.Localization {
    using System;
    using System.Collections.Generic;
    using System.Text.RegularExpressions;
    using System.Text;
    using UnityEngine;
    using Object = UnityEngine.Object;

    [RequireComponent(typeof(LocalizationConfig))]
    public class LocalizationManager : Garvotor.Utils.MonoBehaviourSingleton<LocalizationManager> {

        public enum Language {
            en, es, pt, fr, it, de, ca, cn, zh, da, el, fi, ja, ko, nb, nl, ru, sv, tr, vi
        }

        /// <summary>
        /// Static buffer reused by every ReplaceText call; it is emptied at the start of each call
        /// rather than reallocated.
        /// </summary>
        private static readonly StringBuilder TextBuffer = new StringBuilder();
        /// <summary>
        /// Matches a brace pair with no whitespace or braces inside, such as "{name}" or
        /// "{#TITLE}". The single capture group includes the braces.
        /// </summary>
        private static readonly Regex KeySearcher = new Regex(@"({[^\s\{\}]+})", RegexOptions.IgnoreCase);

        /// <summary>
        /// A placeholder that starts with this character names another text key to insert, not a
        /// parameter.
        /// </summary>
        private const char InnerKey = '#';
        private const char SeparationKey = '_';
        /// <summary>
        /// Caps the extra expansion passes in GetText, which stops an expansion that keeps
        /// changing, such as a text that includes its own key.
        /// </summary>
        private const int ReplaceIterationLimit = 256;

        private const string PreferenceKey = "LanguageSelected";
        /// <summary>
        /// Positional slots are 1-based: argument 0 fills "@%1".
        /// </summary>
        private const string ReplaceIndexedValueKeyHeader = "@%";
        private const string ReplaceIndexedValueKey = "@%{0}";

        private TextManager _textManager;
        protected Dictionary<Language, Dictionary<string, string>> _localizations;
        /// <summary>
        /// Null when the config disables fonts; DynamicFontsEnabled tests exactly that.
        /// </summary>
        protected FontsManager _fontsManager;

        private Language _currentLanguage;

        /// <summary>
        /// The TextManager must exist before ReadSavedLanguage, which checks its Localizations and
        /// sets its CurrentLang.
        /// </summary>
        protected override void Initialize() {
            var localizationConfig = GetComponent<LocalizationConfig>();
            this._textManager = new TextManager(localizationConfig.FilesPath, localizationConfig.TextTemplatesPath, localizationConfig.FallbackLanguage, localizationConfig.LanguagesMask);
            this._fontsManager = localizationConfig.FontsConfiguration;
            ReadSavedLanguage();
        }

        /// <summary>
        /// Starts with an empty delegate so SetLanguage can raise it without a null check, even
        /// when no label has subscribed.
        /// </summary>
        public event EventHandler<LanguageChangedEventArgs> LanguageChanged = delegate { };

        public bool DynamicFontsEnabled {
            get { return _fontsManager != null; }
        }

        public Language CurrentLanguage {
            get { return _currentLanguage; }

            // Setting the language that is already active does nothing: no PlayerPrefs write and
            // no event. ReadSavedLanguage calls SetLanguage directly, so startup always raises the
            // event once.
            set {
                var newValue = value;

                if (newValue == _currentLanguage)
                {
                    return;
                }

                SetLanguage(newValue);
            }
        }

        private void ReadSavedLanguage() {
            string savedLanguage = PlayerPrefs.GetString(PreferenceKey, string.Empty);

            if (!string.IsNullOrEmpty(savedLanguage))
            {
                try
                {
                    // Enum.Parse is case-sensitive and throws on a saved name that is not a
                    // Language member. That exception is logged, and selection falls through to
                    // the device language.
                    SetLanguage((Language)Enum.Parse(typeof(Language), savedLanguage));

					Debug.LogFormat("I18n: set current language from player pref: {0}", savedLanguage);
                    return;
                }
                catch(Exception e)
                {
					Debug.LogWarningFormat("I18n: Could not set current language from Player Prefs. Exception: {0}", e);
                }
            }

            var deviceLanguage = GetSystemLanguage();

            // The device code always parses, because Get2LetterISOCodeFromSystemLanguage only
            // returns Language names. It is used only if TextManager has texts for it. Otherwise
            // FallbackLanguage is used, and it must be an exact member name such as "en" or
            // Enum.Parse throws.
            if (_textManager.Localizations.ContainsKey((Language)Enum.Parse(typeof(Language), deviceLanguage)))
            {
                SetLanguage((Language)Enum.Parse(typeof(Language), deviceLanguage));
            }
            else
            {
                SetLanguage((Language)Enum.Parse(typeof(Language), _textManager.FallbackLanguage));
            }
        }

        public string GetSystemLanguage() {
            return Get2LetterISOCodeFromSystemLanguage(Application.systemLanguage, Language.en);
        }

        /// <summary>
        /// Order matters here. _currentLanguage is updated before GetLanguageCode reads it, so the
        /// new code is the one saved. TextManager switches before the event, so handlers that call
        /// GetText already read the new texts. Switching from en to fr saves "fr", and handlers get
        /// OldLang en and NewLang fr.
        /// </summary>
        private void SetLanguage(Language lang) {
            var oldLang = _currentLanguage;
            _currentLanguage = lang;
            PlayerPrefs.SetString(PreferenceKey, GetLanguageCode());
            PlayerPrefs.Save();

            _textManager.CurrentLang = _currentLanguage;

            LanguageChanged(this, new LanguageChangedEventArgs(oldLang, _currentLanguage));
        }


        /// <summary>
        /// Passes the key straight to TextManager, with no upper-casing and no placeholder
        /// expansion.
        /// </summary>
        public string this[string key] {
            get {
                return _textManager[key];
            }
        }

        public string GetLanguageCode() {
            return CurrentLanguage.ToString();
        }

        public bool ContainKey(string key)
        {
            return _textManager.ContainsKey(key);
        }

        /// <summary>
        /// Takes a text key. Returns true when the key's stored text holds a {…} placeholder, or
        /// when the key string itself contains "@%".
        /// </summary>
        public bool IsDynamicText(string text) {
            return KeySearcher.Match(this[text]).Success || text.Contains(ReplaceIndexedValueKeyHeader);;
        }

        public string GetText(string key, int iterationLimit = ReplaceIterationLimit) {
            return GetText(key, null, iterationLimit);
        }

        /// <summary>
        /// Each pass resolves one level of nesting, and placeholders without a value stay as they
        /// are, so they don't keep the loop going. Example: "TITLE" is "{#GAME} {lvl}", "GAME" is
        /// "Quest", and lvl is 3. The first pass gives "Quest 3", and the second returns it
        /// unchanged, which ends the loop. With the default limit of 256, the loop runs at most 257
        /// passes.
        /// </summary>
        public string GetText(string key, Dictionary<string, object> replaceObj, int iterationLimit = ReplaceIterationLimit) {
            key = key.ToUpper();
            var text = this[key];

            string lastValue;

            do {
                lastValue = text;
                text = ReplaceText(text, replaceObj);
            } while (iterationLimit-- > 0 && lastValue != text);

            return text;
        }

        /// <summary>
        /// Expands nested keys first with no dictionary, then replaces every occurrence of each
        /// slot. With args ("Ana", 5), "@%1" becomes "Ana" and "@%2" becomes "5".
        /// </summary>
        public string GetText(string key, params object[] replaceObj) {
            var text = GetText(key, ReplaceIterationLimit);

            for (int i = 0; i < replaceObj.Length; i++) {
                var replaceKey = string.Format(ReplaceIndexedValueKey, i + 1);
                text = text.Replace(replaceKey, replaceObj[i].ToString());
            }

            return text;
        }

        /// <summary>
        /// Copies the text between matches and substitutes each match. A "#" key gets the
        /// upper-cased key's text, a key found in parameters gets its value, and anything else is
        /// copied back with its braces. Example: "Hi {name}!" with name = "Ana" matches at 3 with
        /// length 6. It appends "Hi " and "Ana" and sets lastIndex to 9, and then the tail "!" is
        /// appended.
        /// </summary>
        private string ReplaceText(string text, Dictionary<string, object> parameters) {
            TextBuffer.Remove(0, TextBuffer.Length);
            var matches = KeySearcher.Matches(text);
            var lastIndex = 0;
            object value = null;

            for (int i = 0; i < matches.Count; i++) {
                var match = matches[i];

                if(match.Success) {
                    // The pattern has one capture group, so this loop runs once per match, using
                    // Groups[1].
                    for (int j = 1; j < match.Groups.Count; j++) {
                        var group = match.Groups[j];
                        var index = group.Index;
                        var length = group.Length;

                        TextBuffer.Append(text.Substring(lastIndex, index - lastIndex));
                        lastIndex = index + length;
                        // Strips the braces; length is at least 3 because the pattern needs one
                        // inner character.
                        var paramKey = text.Substring(index + 1, length - 2);

                        if (paramKey[0] == InnerKey) {
                            TextBuffer.Append(this[paramKey.Substring(1).ToUpper()]);
                        } else if (parameters != null && parameters.TryGetValue(paramKey, out value)) {
                            TextBuffer.Append(value);
                        } else {
                            TextBuffer.Append(text.Substring(index, length));
                        }
                    }
                }
            }

            TextBuffer.Append(text.Substring(lastIndex));
            return TextBuffer.ToString();
        }

        /// <summary>
        /// Uses the raw text with composite formatting such as "{0}", with no upper-casing of the
        /// key and no {…} expansion.
        /// </summary>
        public string Format(string key, params object[] args) {
            return string.Format(_textManager[key], args);
        }

        /// <summary>
        /// Returns the role id of a label's font as listed in the default language's table, or null
        /// when fonts are disabled. GetFontId throws when the font is not listed.
        /// </summary>
        public string GetDefaultFontId(Object font) {
            if(DynamicFontsEnabled) {
                return this._fontsManager.DefaultLang.GetFontId(font);
            }

            return null;
        }

        /// <summary>
        /// Resolves the id against the current language's font table, or returns null when fonts
        /// are disabled.
        /// </summary>
        public Object GetFont(string id) {
            if(DynamicFontsEnabled) {
                return this._fontsManager.GetFont(CurrentLanguage, id);
            }

            return null;
        }

        #region Static

        /// <summary>
        /// Returns a Language member name. System languages not handled here, such as Polish, give
        /// defaultLanguage. Chinese and ChineseTraditional both map to zh, and ChineseSimplified
        /// maps to cn.
        /// </summary>
        public static string Get2LetterISOCodeFromSystemLanguage(SystemLanguage lang, Language defaultLanguage) {
            Language defaultLang = defaultLanguage;

            switch(lang) {
                case SystemLanguage.Catalan: defaultLang = Language.ca; break;
                case SystemLanguage.ChineseSimplified: defaultLang = Language.cn; break;
                case SystemLanguage.Chinese:
                case SystemLanguage.ChineseTraditional: defaultLang = Language.zh; break;
                case SystemLanguage.Danish: defaultLang = Language.da; break;
                case SystemLanguage.Dutch: defaultLang = Language.nl; break;
                case SystemLanguage.English: defaultLang = Language.en; break;
                case SystemLanguage.Finnish: defaultLang = Language.fi; break;
                case SystemLanguage.French: defaultLang = Language.fr; break;
                case SystemLanguage.German: defaultLang = Language.de; break;
                case SystemLanguage.Greek: defaultLang = Language.el; break;
                case SystemLanguage.Italian: defaultLang = Language.it; break;
                case SystemLanguage.Japanese: defaultLang = Language.ja; break;
                case SystemLanguage.Korean: defaultLang = Language.ko; break;
                case SystemLanguage.Norwegian: defaultLang = Language.nb; break;
                case SystemLanguage.Portuguese: defaultLang = Language.pt; break;
                case SystemLanguage.Russian: defaultLang = Language.ru; break;
                case SystemLanguage.Spanish: defaultLang = Language.es; break;
                case SystemLanguage.Swedish: defaultLang = Language.sv; break;
                case SystemLanguage.Turkish: defaultLang = Language.tr; break;
                case SystemLanguage.Vietnamese: defaultLang = Language.vi; break;
                case SystemLanguage.Unknown: defaultLang = defaultLanguage; break;
            }

            return defaultLang.ToString();
        }

        /// <summary>
        /// Maps to the SystemLanguage enum's name; Language.nb gives "Norwegian". Every current
        /// member is listed, so "Unknown" results only from a value outside the enum.
        /// </summary>
        public static string GetLanguageName(Language lang) {
            SystemLanguage toReturn = SystemLanguage.Unknown;
            
			switch(lang) {
                case Language.ca: toReturn = SystemLanguage.Catalan; break;
                case Language.cn: toReturn = SystemLanguage.ChineseSimplified; break;
                case Language.zh: toReturn = SystemLanguage.Chinese; break;
                case Language.da: toReturn = SystemLanguage.Danish; break;
                case Language.de: toReturn = SystemLanguage.German; break;
                case Language.el: toReturn = SystemLanguage.Greek; break;
                case Language.en: toReturn = SystemLanguage.English; break;
                case Language.es: toReturn = SystemLanguage.Spanish; break;
                case Language.fi: toReturn = SystemLanguage.Finnish; break;
                case Language.fr: toReturn = SystemLanguage.French; break;
                case Language.it: toReturn = SystemLanguage.Italian; break;
                case Language.ja: toReturn = SystemLanguage.Japanese; break;
                case Language.ko: toReturn = SystemLanguage.Korean; break;
                case Language.nb: toReturn = SystemLanguage.Norwegian; break;
                case Language.nl: toReturn = SystemLanguage.Dutch; break;
                case Language.pt: toReturn = SystemLanguage.Portuguese; break;
                case Language.ru: toReturn = SystemLanguage.Russian; break;
                case Language.sv: toReturn = SystemLanguage.Swedish; break;
                case Language.tr: toReturn = SystemLanguage.Turkish; break;
                case Language.vi: toReturn = SystemLanguage.Vietnamese; break;
                default: break;
            }

            return toReturn.ToString();
        }

        /// <summary>
        /// Members not listed here, such as ca or da, give an empty string.
        /// </summary>
        public static string GetLanguageLocalizedName(Language lang) {
            string toReturn = string.Empty;

            switch(lang) {
                case Language.en: toReturn = @"English"; break;
                case Language.es: toReturn = @"Español"; break;
                case Language.fr: toReturn = @"Français"; break;
                case Language.it: toReturn = @"Italiano"; break;
                case Language.de: toReturn = @"Deutsch"; break;
                case Language.pt: toReturn = @"Português"; break;
                case Language.ru: toReturn = @"Русский"; break;
                case Language.tr: toReturn = @"Türkçe"; break;
                case Language.zh: toReturn = @"简体中文"; break;
                case Language.ja: toReturn = @"日本語"; break;
                case Language.ko: toReturn = @"한국어"; break;
                case Language.cn: toReturn = @"中文"; break;
                case Language.vi: toReturn = @"Tiếng Việt"; break;
                default: break;
            }

            return toReturn;
        }

        /// <summary>
        /// Reverses GetLanguageLocalizedName for the names it returns. Any other string, including
        /// "English" and the empty string, gives en.
        /// </summary>
        public static Language GetLanguageByLocalizedName(string lang) {
            Language toReturn = Language.en;

            switch(lang) {
                case @"Español": toReturn = Language.es; break;
                case @"Français": toReturn = Language.fr; break;
                case @"Italiano": toReturn = Language.it; break;
                case @"Deutsch": toReturn = Language.de; break;
                case @"Português": toReturn = Language.pt; break;
                case @"Русский": toReturn = Language.ru; break;
                case @"Türkçe": toReturn = Language.tr; break;
                case @"简体中文": toReturn = Language.zh; break;
                case @"日本語": toReturn = Language.ja; break;
                case @"한국어": toReturn = Language.ko; break;
                case @"中文": toReturn = Language.cn; break;
                case @"Tiếng Việt": toReturn = Language.vi; break;
                default: break;
            }

            return toReturn;
        }

        #endregion
    }
}
