/*
 * Keeps a list of item views in step with a list of data items, parenting each view under a
 * container that must be a direct child. Subclasses decide how views are made and destroyed. This
 * class orders the views, binds each to its item through ItemUI.Init, and removes them. Adding or
 * inserting first activates the object. Disabling it clears all views when removeItemsOnDisable is
 * set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Garvotor.UI
{
    public abstract class ItemsContainerUI<ItemT, ItemUIT> : MonoBehaviour where ItemUIT : ItemUI<ItemT>
    {
        public Transform container;
        public bool removeItemsOnDisable = true;

        /// <summary>
        /// Its order matches the container's child order, since adding appends to both and
        /// inserting places the view just before the one already at that list index.
        /// </summary>
        List<ItemUIT> uiItems = new List<ItemUIT>();
        public List<ItemUIT> UIItems { get { return uiItems; } }

        /// <summary>
        /// Linear search using the items' Equals. Returns the first view whose item matches, or
        /// null.
        /// </summary>
        public ItemUIT GetUIItem(ItemT item)
        {
            for(int i = 0; i < uiItems.Count; i++)
            {
                if(uiItems[i].Item.Equals(item))
                {
                    return uiItems[i];
                }
            }
            return null;
        }

        public void OnDisable()
        {
            if(removeItemsOnDisable)
            {
                RemoveAllItems();
            }
        }

        /// <summary>
        /// A missing or misplaced container logs an error and leaves existing children in place.
        /// Otherwise every child of the container is destroyed, removing whatever views the scene
        /// or prefab placed there.
        /// </summary>
        public void Awake()
        {
            if(!container)
            {
                Debug.LogError("Missing container", this);
                return;
            }
            if(container.parent != transform)
            {
                Debug.LogError("Container must be a direct child", this);
                return;
            }

            for(int i = container.childCount - 1; i >= 0; i--)
            {
                GameObject.Destroy(container.GetChild(i).gameObject);
            }
        }

        #region Show & Hide
        public void Show()
        {
            if(gameObject.activeSelf == false)
            {
                gameObject.SetActive(true);
            }
        }

        public void ShowWithItems(List<ItemT> items)
        {
            RemoveAllItems();
            AddItems(items);
        }

        public void Hide()
        {
            if(gameObject.activeSelf == true)
            {
                gameObject.SetActive(false);
            }
        }
        #endregion

        #region Add items
        public void AddItems(List<ItemT> items)
        {
            Show();
            for(int i = 0; i < items.Count; i++)
            {
                AddItem(items[i]);
            }
        }

        public void AddItem(ItemT item)
        {
            // Activation comes before building. If this is the object's first activation, the
            // child clearing in Awake runs before the new view is parented.
            Show();

            var uiItem = BuildUIForItem(item);

            // SetParent with false keeps local position, rotation and scale, so the scale set here
            // is the one the view ends with.
            uiItem.transform.localScale = Vector3.one;
            uiItem.transform.SetParent(container, false);
            uiItems.Add(uiItem);

            InitUIItem(uiItem, item);
        }
        #endregion

        #region Insert items

        public void InsertItem(ItemT item, int index)
        {
            Show();

            var uiItem = BuildUIForItem(item);
            uiItem.transform.localScale = Vector3.one;
            uiItem.transform.SetParent(container, false);
            // index must lie between 0 and the current count, or List.Insert throws. The sibling
            // index keeps hierarchy order the same as list order.
            if(index < uiItems.Count)
            {
                uiItem.transform.SetSiblingIndex(uiItems[index].transform.GetSiblingIndex());
            }
            uiItems.Insert(index, uiItem);

            InitUIItem(uiItem, item);
        }

        #endregion

        #region Remove items
        public void RemoveItem(ItemT item)
        {
            var uiItem = GetUIItem(item);
            if(uiItem)
            {
                uiItems.Remove(uiItem);
                DestroyUIItem(uiItem);
            }
        }

        public void RemoveAllItems()
        {
            // Views are destroyed first and the list is cleared afterwards, so the list is never
            // changed while it is being walked.
            for(int i = uiItems.Count - 1; i >= 0; i--)
            {
                DestroyUIItem(uiItems[i]);
            }
            uiItems.Clear();
        }
        #endregion

        protected virtual void InitUIItem(ItemUIT uiItem, ItemT item)
        {
            uiItem.Init(item);
        }

        protected abstract ItemUIT BuildUIForItem(ItemT item);

        protected abstract void DestroyUIItem(ItemUIT uiItem);
    }
}
