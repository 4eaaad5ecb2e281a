/*
 * Holds the settings that LocalizationManager reads once when it initializes: text file paths, the
 * fallback language code, a languages mask handed on to TextManager, and the font table.
 */
using System;
using UnityEngine;

namespace Garvotor.Localization {
    public class LocalizationConfig : MonoBehaviour {

        [SerializeField]
        private int languagesMask = 0;

        public int LanguagesMask {
            get { return languagesMask; }
            set { languagesMask = value; }
        }

        public bool FontsManagerEnabled = false;

        public string FilesPath = string.Empty;

        public string TextTemplatesPath = string.Empty;

        public string FallbackLanguage = "en";

        [SerializeField]
        private FontsManager _fontsConfiguration = new FontsManager();

        /// <summary>
        /// Returns null while fonts are disabled, which LocalizationManager takes to mean no
        /// dynamic fonts.
        /// </summary>
        public FontsManager FontsConfiguration {
            get { return FontsManagerEnabled ? _fontsConfiguration : null; }
        }

        /// <summary>
        /// Yields SystemLanguage names in the enum's declaration order; for example, Language.nb
        /// gives "Norwegian".
        /// </summary>
        public string[] GetLanguages() {
            var values = Enum.GetValues(typeof(LocalizationManager.Language));
            string[] toReturn = new string[values.Length];
            int i = 0;
            foreach (var value in values) {
                toReturn[i] = LocalizationManager.GetLanguageName((LocalizationManager.Language) value);
                i++;
            }

            return toReturn;
        }

    }
}
