/*
 * The settings popup that the menu buttons open: its languages dropdown shows the current
 * language (the dropdown's view hands a choice to LanguagesDropdown.OnValueChanged).
 */
using Garvotor.UI;

namespace Game.UI
{
    public class SettingsPopup : UIPopup
    {
        public LanguagesDropdown Languages;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            Languages.Initialize();
        }
    }
}
