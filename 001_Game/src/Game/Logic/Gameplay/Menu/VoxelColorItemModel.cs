/*
 * Holds one palette color's selection flag and its stock, kept between 0 and the amount given at
 * construction. Example: removing 5 from a stock of 3 gives 0, and returning one at full stock
 * changes nothing.
 */
using System;
using Game.Logic.Gameplay.Constructor;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemModel
    {
        private bool _isSelected;
        private int _totalStock;
        private int _currentStock;
        private string _color;

        public VoxelColorItemModel(string color, int stock)
        {
            _isSelected = false;
            _color = color;
            _totalStock = stock;
            _currentStock = stock;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
        }

        public int CurrentStock
        {
            get { return _currentStock; }
        }

        public string Color
        {
            get => _color;
            protected set => _color = value;
        }

        public void Select(bool value)
        {
            _isSelected = value;
        }

        public void RemoveOneFromStock()
        {
            RemoveManyFromStock(1);
        }

        public void RemoveManyFromStock(int amount)
        {
            _currentStock = Math.Max(0, _currentStock - amount);
        }

        public void ReturnOneToStock()
        {
            if (_currentStock < _totalStock)
            {
                _currentStock += 1;
            }
        }

        /// <summary>
        /// Restores the construction-time total, not only the amount that was removed.
        /// </summary>
        public void ResetStock()
        {
            _currentStock = _totalStock;
        }
    }
}
