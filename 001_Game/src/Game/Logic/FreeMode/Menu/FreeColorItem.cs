/*
 * One colour of the free-mode colour menu: a button filled with the colour and a mark shown while
 * it is the selected one. Tapping it tells the menu.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.FreeMode.Menu
{
    public class FreeColorItem : MonoBehaviour
    {
        public Button ColorButton;
        public Image ColorImage;
        public GameObject SelectedMark;

        private FreeColorMenu _menu;

        public string Color { get; private set; }

        public bool IsSelected { get; private set; }

        /// <summary>
        /// Fields left unset in the inspector fall back to the Button and Image on this same
        /// object, which is what a menu item built without the prefab carries.
        /// </summary>
        public void Setup(string color, FreeColorMenu menu)
        {
            Color = color;
            _menu = menu;

            if (ColorButton == null)
            {
                ColorButton = GetComponent<Button>();
            }
            if (ColorImage == null)
            {
                ColorImage = GetComponent<Image>();
            }

            if (ColorButton != null)
            {
                ColorButton.onClick.AddListener(OnTap);
            }
            UnityEngine.Color parsed;
            // If the string is not a colour Unity can parse, the image keeps its current colour,
            // but the item still reports the string as its Color and can still be selected.
            if (ColorImage != null && ColorUtility.TryParseHtmlString(color, out parsed))
            {
                ColorImage.color = parsed;
            }
            // Every item starts unselected; the menu then marks one at a time through
            // OnColorSelected.
            Select(false);
        }

        public void Select(bool selected)
        {
            IsSelected = selected;
            if (SelectedMark != null)
            {
                SelectedMark.SetActive(selected);
            }
        }

        /// <summary>
        /// Depends on Setup having stored the menu first.
        /// </summary>
        private void OnTap()
        {
            _menu.OnColorSelected(this);
        }
    }
}
