/*
 * Binds one palette entry's model to its animator and to the container that owns it. Taps go to
 * the container, which handles selection across entries and calls back into Select. Stock changes
 * update the model first and then animate from the new count. Awake has to run before SetupInfo,
 * since it fetches the animator that SetupInfo uses.
 */
using System.Linq;
using Garvotor.Utils;
using Game.Iaps.Purchases;
using Game.Logic.Gameplay.Constructor;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Logic.Gameplay.Menu
{
    public class VoxelColorItemView : MonoBehaviour
    {
        public Button ColorSelectedButton;

        private VoxelColorItemModel _model;
        private VoxelColorItemAnimator _cubesAnimator;
        private VoxelColorItemsContainer _parent;

        public int CurrentStock
        {
            get { return _model.CurrentStock; }
        }

        public bool IsSelected
        {
            get { return _model.IsSelected; }
        }

        public string Color
        {
            get { return _model.Color; }
        }

        void Awake()
        {
            ColorSelectedButton.onClick.AddListener(OnTap);
            _cubesAnimator = transform.GetComponent<VoxelColorItemAnimator>();
        }

        public void SetupInfo(string color, int stock, VoxelColorItemsContainer parentList)
        {
            _model = new VoxelColorItemModel(color, stock);
            _parent = parentList;
            _cubesAnimator.SetColor(_model.Color);
            // Animating here runs StockUpdated at once, so an entry set up with zero stock is
            // hidden straight away.
            ResetStock(true);
        }

        void OnTap()
        {
            _parent.OnColorSelected(this);
        }

        public void Select(bool value)
        {
            _model.Select(value);
            _cubesAnimator.SetSelected(IsSelected, _model.CurrentStock);
        }

        public bool RemoveManyFromStock(int amount)
        {
            _model.RemoveManyFromStock(amount);
            _cubesAnimator.AnimateRemoveItem(_model.CurrentStock);
            
            // True while stock remains, false once the entry is empty.
            return _model.CurrentStock > 0;
        }

        public bool ReturnOneToStock()
        {
            _model.ReturnOneToStock();
            gameObject.SetActive(_model.CurrentStock > 0);

            // When this returned voxel is the only one left across all entries, it becomes the
            // selection. This happens before AnimateReturnItem, so the return clip sees it as
            // selected.
            if (VoxelIsTheOnlyOne())
            {
                _model.Select(true);
                _parent.OnColorSelected(this);
            }

            _cubesAnimator.AnimateReturnItem(IsSelected, _model.CurrentStock);
            return _model.CurrentStock > 0;
        }

        public void ResetStock(bool animate)
        {
            _model.ResetStock();
            if (animate)
            {
                OnStockUpdated();
            }
        }

        public void OnStockUpdated()
        {
            _cubesAnimator.StockUpdated(_model.CurrentStock);
        }

        private bool VoxelIsTheOnlyOne()
        {
            return _parent.GetStockCount() == 1;
        }
    }
}
