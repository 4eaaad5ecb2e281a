/*
 * Keeps a TMP dropdown in step with the localization manager's current language by matching
 * options on their localized display text. Initialize selects the option for the current language,
 * and OnValueChanged turns the chosen option's text back into a language and makes it current.
 */
using Garvotor.Localization;
using Garvotor.Utils;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class LanguagesDropdown : MonoBehaviour
    {
        public TMP_Dropdown Dropdown;

        public void Initialize()
        {
            string currentLanguage = LocalizationManager.GetLanguageLocalizedName(MonoBehaviourSingleton<LocalizationManager>.Instance.CurrentLanguage);
            for (int index = 0; index < Dropdown.options.Count; index++)
            {
                var option = Dropdown.options[index];
                // Find the current language for setting the dropdown
                if (option.text == currentLanguage)
                {
                    // The loop does not break, so if several options share the text the last one
                    // wins; with no match the dropdown keeps its value.
                    Dropdown.value = index;
                }
            }
        }

        public void OnValueChanged()
        {
            MonoBehaviourSingleton<LocalizationManager>.Instance.CurrentLanguage = LocalizationManager.GetLanguageByLocalizedName(Dropdown.options[Dropdown.value].text);
        }
    }
}
