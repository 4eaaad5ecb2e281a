using Garvotor.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.UI
{
    [RequireComponent(typeof(TMP_Text))]
    public class LanguageDropdownItem : MonoBehaviour, IPointerClickHandler
    {
        public TMP_Text Label;

        public TMP_FontAsset RusianFont;
        public TMP_FontAsset VietnamesseFont;
        public TMP_FontAsset ChinesseFont;
        public TMP_FontAsset JapanesseFont;
        public TMP_FontAsset KoreanFont;

        void Start() 
        {
            SetFontByLanguage();
        }

        /* SetFontByLanguage used to fix font issue on LanguagesDropdown
        (Some language like Vietnames and Russian text not shown well ) */
        private void SetFontByLanguage()
        {
            if (Label.text == "Русский")
            {
                // font for russian
                Label.font = RusianFont;
            }
            else if (Label.text == "简体中文" || Label.text == "中文")
            {
                // font for chinee
                Label.font = ChinesseFont;
            }
            else if (Label.text == "日本語")
            {
                // font for japanese
                Label.font = JapanesseFont;
            }
            else if (Label.text == "한국어")
            {
                // font for korean
                Label.font = KoreanFont;
            }
            else if (Label.text == "Tiếng Việt")
            {
                // font for vietnamese
                Label.font = VietnamesseFont;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            TaskConfiguredManager.Instance.Execute("ButtonPressed", new SelectedLanguageFontEvent());
        }
    }
}
