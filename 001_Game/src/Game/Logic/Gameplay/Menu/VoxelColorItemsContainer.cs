/*
 * Builds the list of palette entries, keeps one selected and pushes the selected color to the
 * gameplay constructor. Entries are created in paletteOrder, skipping colors without stock. Stock
 * changes go to the entry of the given color. When an entry empties or stock is reset, the first
 * entry with stock takes the selection. StartGame slides the container in and selects an entry
 * only once the tween finishes.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tweening;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using UnityEngine;
using Vector3 = UnityEngine.Vector3;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemsContainer : MonoBehaviour
    {
        public Transform ColorItemsContainer;
        public TweenRectPosition TweenContainerPosition;

        private List<VoxelColorItemView> _items;

        public void SetupColorPalette(string[] palette, Dictionary<string, int> stock, List<string> paletteOrder)
        {
            _items = new List<VoxelColorItemView>();
            foreach (var color in paletteOrder)
            {
                // Every color in paletteOrder must be a key in stock, because the dictionary
                // indexer throws otherwise.
                var stockCount = stock[color];
                if (stockCount <= 0)
                    continue;
                var listItem = Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/ListItem"), ColorItemsContainer);
                listItem.GetComponent<VoxelColorItemView>().SetupInfo(color, stockCount, this);
                _items.Add(listItem.GetComponent<VoxelColorItemView>());
            }
        }

        public void StartGame()
        {
            TweenContainerPosition.SetOnFinished(OnStartTweenCompleted).Play(true);
        }

        void OnStartTweenCompleted()
        {
            var selectedItem = _items.FirstOrDefault(colorItem => colorItem.CurrentStock > 0);
            if (selectedItem != null)
            {
                OnColorSelected(selectedItem);
            }
        }

        /// <summary>
        /// The constructor receives the color before any entry animates. The chosen entry is then
        /// selected and every other entry deselected.
        /// </summary>
        public void OnColorSelected(VoxelColorItemView item)
        {
            GameLogic.Instance.GetGameStateGamePlay().Constructor.SetColorSelected(item.Color);

            item.Select(true);
            foreach (var colorItem in _items)
            {
                if (colorItem != item)
                {
                    colorItem.Select(false);
                }
            }
        }

        public void RemoveVoxelsFromStock(string color, int amount)
        {
            // The color must belong to an entry; otherwise ItemOfColor returns null and the
            // following call fails.
            var item = ItemOfColor(color);
            item.RemoveManyFromStock(amount);
            if (item.CurrentStock > 0)
                return;

            SelectFirstItemWithStock();
        }

        public void ReturnVoxelToStock(string color)
        {
            var item = ItemOfColor(color);
            item.ReturnOneToStock();
        }

        public void ResetAllStock(bool animate)
        {
            foreach (var item in _items)
            {
                item.ResetStock(animate);
            }
            SelectFirstItemWithStock();
        }

        private void SelectFirstItemWithStock()
        {
            var firstItem = _items.FirstOrDefault(item => item.CurrentStock > 0);
            if (firstItem != null)
            {
                OnColorSelected(firstItem);
            }
        }

        public void RefreshStock()
        {
            foreach (var item in _items)
            {
                item.OnStockUpdated();
            }
        }

        /// <summary>
        /// Sum across all entries. An entry uses it to tell whether its returned voxel is the only
        /// one left.
        /// </summary>
        public int GetStockCount()
        {
            return _items.Sum(item => item.CurrentStock);
        }

        private VoxelColorItemView ItemOfColor(string color)
        {
            return _items.FirstOrDefault(item => item.Color == color);
        }
    }
}
