/*
 * Container variant that builds each item's view by cloning a prefab and removes a view by
 * destroying the clone. The item is not used while building. The base class binds it afterwards
 * through InitUIItem.
 */
using UnityEngine;

namespace Garvotor.UI
{
    public class ItemsContainerFromPrefabUI<ItemT, ItemUIT> : ItemsContainerUI<ItemT, ItemUIT> where ItemUIT : ItemUI<ItemT>
    {
        public ItemUIT uiItemPrefab;

        protected override ItemUIT BuildUIForItem(ItemT item)
        {
            return Instantiate(uiItemPrefab.gameObject).GetComponent<ItemUIT>();
        }

        protected override void DestroyUIItem(ItemUIT uiItem)
        {
            Destroy(uiItem.gameObject);
        }
    }
}
