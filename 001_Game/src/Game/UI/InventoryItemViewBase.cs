/*
 * Shows one inventory item in a scrolled list cell: thumbnail, name and quantity labels, counters,
 * a new-item marker and button ids. Setup binds an item, or hides the content for null, and
 * refreshes everything. The thumbnail loads asynchronously and is dropped if the cell has been
 * bound to another item by the time it arrives. Exceptional items register their shine animation
 * with the nearest ExceptionalTabAnimation above them. A tap on preview hands the bound item to
 * the callback given to Setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using Game.Sound;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class InventoryItemViewBase : MonoBehaviour, ICellIndexable
    {
        public Image Thumb;
        public GameObject ImgLoader;
        public GameObject UnseenImage;
        public GameObject ItemGameobjectsParent;
        public GameObject EmptyCounterHolder;
        public Animation ShineExceptionalAnimation;
        public List<GameObject> ModelCountHolders;

        private ButtonId[] _buttonIds;

        private Action<InventoryItem> _onItemTap;
        private InventoryItem _item;
        private Sprite _sprite;
        private bool _loadingSprite;

        private LabelLocalization[] _labels;

        private readonly Dictionary<string, object> _replace = new Dictionary<string, object>();

        public int CurrentIndex { get; private set; }

        public void Setup(InventoryItem item, Action<InventoryItem> onItemTap)
        {
            ItemGameobjectsParent.SetActive(item != null);
            // A null item hides the content and keeps the previous binding and callback.
            if (item == null)
            {
                return;
            }
            
            // Cleared on every bind so that OnVisible starts a fresh texture load for the new
            // item.
            _loadingSprite = false;
            _sprite = null;

            _onItemTap = onItemTap;
            _item = item;

            UnseenImage.SetActive(AbstractFacade<InventoryFacade>.Instance.IsItemUnseen(_item));
            UpdateButtonsIds();
            OnVisible();
            AddShineExceptionalAnimations();
        }

        private void AddShineExceptionalAnimations()
        {
            if (_item.Rarity != ModelRarity.EXCEPTIONAL)
            {
                return;
            }
            // Searches parents, including inactive ones, and takes the first match. If there is no
            // match, indexing [0] throws.
            GetComponentsInParent<ExceptionalTabAnimation>(true)[0].AddAnimation(ShineExceptionalAnimation);
        }

        private void OnVisible()
        {
            ImgLoader.SetActive(true);
            Thumb.gameObject.SetActive(false);
            
            if (!_loadingSprite)
            {
                if (_sprite != null)
                {
                    Thumb.gameObject.SetActive(true);
                }
                else
                {
                    _loadingSprite = true;
                    // Runs on a shared coroutine runner rather than on this component, so the load
                    // continues while this view is inactive.
                    GameInstances.coroutineRunner.StartCoroutine(LoadTexture(_item.BlueprintId,
                        _item.BlueprintVersion));
                }
            }

            RefreshText();
            RefreshState();
        }

        public void SetScrollCellIndex(int idx)
        {
            CurrentIndex = idx;
        }

        #region Private

        private void RefreshState()
        {
            if (IsPersonalItem())
                return;
            
            // The counters follow the quantity. At 0, both the empty holder and the count holders
            // show; at 1, both are hidden; at 3, the empty holder is hidden and the count holders
            // show.
            EmptyCounterHolder.SetActive(_item.Quantity == 0);
            ModelCountHolders.ForEach(go =>
            {
                go.SetActive(_item.Quantity != 1);
            });
        }

        private void RefreshText()
        {
            _replace["quantity"] = _item.Quantity;
            _replace["name"] = _item.DisplayName;
            // Template labels are collected once from this object and its children, then reused on
            // later refreshes.
            if (_labels == null)
            {
                _labels = LocalizationHelper.RefreshTemplateLabels(gameObject, _replace);
            }
            else
            {
                LocalizationHelper.RefreshTemplateLabels(_labels, _replace);
            }
        }

        private void UpdateButtonsIds()
        {
            if (_buttonIds == null)
            {
                _buttonIds = GetComponentsInChildren<ButtonId>(true);
            }

            foreach (ButtonId buttonId in _buttonIds)
            {
                // Appends the item's blueprint id to each button's ComponentId, so a reused cell's
                // ids name the item it now shows.
                buttonId.Id = buttonId.ComponentId + _item.BlueprintId;
            }
        }

        private IEnumerator LoadTexture(string blueprintId, int blueprintVersion)
        {
            InventoryItem requestedItem = _item;
            AsyncResult<Texture2D> getTexture = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintTexture(blueprintId, blueprintVersion);
            yield return getTexture;

            // The cell may have been rebound while waiting, and this reference check discards a
            // texture meant for an earlier item.
            if (requestedItem != _item)
            {
                yield break;
            }

            if (getTexture.Success)
            {
                Texture2D blueprintTexture = getTexture.Data;
                
                _sprite = Sprite.Create(blueprintTexture, new Rect(0, 0, blueprintTexture.width, blueprintTexture.height), new Vector2(0.5f, 0.5f));
                // Unity's null check here also covers a Thumb destroyed during the load.
                if (Thumb != null)
                {
                    Thumb.sprite = _sprite;
                    Thumb.gameObject.SetActive(true);
                    ImgLoader.SetActive(false);
                }
            }
            else
            {
                // On failure the loader stays visible and _loadingSprite stays set.
                Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId,
                    getTexture.ErrorCode, getTexture.ErrorMessage);
            }
        }

        #endregion

        public void OnPreview()
        {
            Debug.Log("Preview");
            _onItemTap(_item);
        }

        public void DisableNewItemIndicator()
        {
            UnseenImage.SetActive(false);
        }
        
        private bool IsPersonalItem()
        {
            return _item.Rarity == ModelRarity.PERSONAL;
        }
    }
}
