/*
 * The free-mode colour menu: one item per colour of the palette rule, no stock (a colour never runs
 * out). Selecting an item makes its colour the one the editor places and paints with.
 * Items come from the "Prefabs/Screens/FreeMode/FreeColorItem" prefab, or are built plainly (an
 * image with a button) when that prefab is missing.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Facades;
using Game.Logic.FreeMode.FreeModeRules;
using Garvotor.Utils.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.FreeMode.Menu
{
    public class FreeColorMenu : MonoBehaviour
    {
        public const string ItemPrefabPath = "Prefabs/Screens/FreeMode/FreeColorItem";

        public Transform ColorItemsContainer;

        private readonly List<FreeColorItem> _items = new List<FreeColorItem>();

        public FreeColorItem SelectedItem { get; private set; }

        /// <summary>
        /// Rebuilds the menu: old items are destroyed and the selection is cleared, so the caller
        /// selects again afterwards, for example with SelectFirstOrDefault. A null rule falls back
        /// to the default palette. Each palette string gets one item, in palette order.
        /// </summary>
        public void SetupColorPalette(ColorPaletteFreeModeRule paletteRule)
        {
            ClearItems();
            IEnumerable<string> palette = paletteRule != null ? paletteRule.Palette : ColorPaletteFreeModeRule.DefaultPalette.ToList();
            foreach (var color in palette)
            {
                var item = CreateItem(color);
                item.Setup(color, this);
                _items.Add(item);
            }
        }

        /// <summary>
        /// Does nothing on an empty palette, which leaves SelectedItem null.
        /// </summary>
        public void SelectFirstOrDefault()
        {
            var first = _items.FirstOrDefault();
            if (first != null)
            {
                OnColorSelected(first);
            }
        }

        /// <summary>
        /// Tapping an item and SelectFirstOrDefault both come here. Only the given item stays
        /// marked. Its colour is also passed to the free-mode constructor, when one exists, so that
        /// placing and painting use it.
        /// </summary>
        public void OnColorSelected(FreeColorItem item)
        {
            SelectedItem = item;
            foreach (var colorItem in _items)
            {
                colorItem.Select(colorItem == item);
            }

            var constructor = AbstractFacade<FreeModeFacade>.Instance.Constructor();
            if (constructor != null)
            {
                constructor.SelectColor(item.Color);
            }
        }

        private Transform Container
        {
            // Without a container set, items are parented under the menu's own object.
            get { return ColorItemsContainer != null ? ColorItemsContainer : transform; }
        }

        private FreeColorItem CreateItem(string color)
        {
            var prefab = AssetsManager.LoadPrefab(ItemPrefabPath);
            GameObject itemObject;
            if (prefab != null)
            {
                itemObject = Instantiate(prefab, Container, false);
            }
            else
            {
                // Fallback item: it is given an Image and a Button here so that
                // FreeColorItem.Setup can find them with GetComponent.
                itemObject = new GameObject("FreeColorItem");
                itemObject.transform.SetParent(Container, false);
                itemObject.AddComponent<Image>();
                itemObject.AddComponent<Button>();
            }
            // For the string "#FF0000" the object is named "Color#FF0000".
            itemObject.name = "Color" + color;

            // Works whether or not the prefab already carries the FreeColorItem component.
            var item = itemObject.GetComponent<FreeColorItem>();
            if (item == null)
            {
                item = itemObject.AddComponent<FreeColorItem>();
            }
            return item;
        }

        private void ClearItems()
        {
            foreach (var item in _items)
            {
                // The null check skips items whose objects were already destroyed elsewhere.
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            _items.Clear();
            SelectedItem = null;
        }
    }
}
