/*
 * The settings popup that the menu buttons open: its languages dropdown shows the current
 * language and, when another is chosen, switches the game to it.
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
            Languages.Dropdown.onValueChanged.AddListener(value => Languages.OnValueChanged());
        }
    }
}
