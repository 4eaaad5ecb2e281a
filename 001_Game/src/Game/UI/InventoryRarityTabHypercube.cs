/*
 * Fills a rarity tab from the facade's ordered list for that rarity, keeps visible items, numbers
 * them, then sorts items in stock first and, within each group, by descending index. It listens
 * for hypercube inventory changes and rebuilds on each one until destroyed.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game.PlayerData;
using Game.Pagination;
using Game.Facades;
using System.Linq;

namespace Game.UI
{	
	public class InventoryRarityTabHypercube : InventoryRarityTab
	{
		List<PreviewItemData> _itemsBlueprintsPreviewData;

		public override void Initialize (Data.Player.Inventory.ModelRarity rarity,
										 System.Action<InventoryItem, string, List<PreviewItemData>> onPreviewInventoryModel,
										 System.Action<string> onItemSelectedForPlace)
		{
			// Subscribed before the base setup runs; the matching removal is in OnDestroy.
			InventoryFacade.Instance.AddOnHypercubeItemsChangedListener(OrderAndCreateItemsViews);
			base.Initialize (rarity, onPreviewInventoryModel, onItemSelectedForPlace);
		}

		protected override void FillWithInventoryItems()
		{
			_tabRarityItems = InventoryFacade.Instance.GetOrderedInventoryItemList(_tabRarity)
                                                              .Where (IsItemVisible)	
                                                              .Select (ItemWithIndex)
                                                              .ToList ();
		}

		protected override void OrderList()
		{
			_tabRarityItems.Reverse();
			// The comparer decides every pair by stock and then Index, which is unique per item,
			// so the result does not depend on the prior Reverse. Example: indices 0 (qty 2), 1
			// (qty 0), 2 (qty 5) sort to 2, 0, 1.
			_tabRarityItems.Sort((a, b) =>
			{
                if ((a.Quantity == 0 && b.Quantity == 0) || (a.Quantity > 0 && b.Quantity > 0)) {
                    return a.Index > b.Index ? -1 : 1;
                }
                return a.Quantity > 0 ? -1 : 1;
			});
		}

		protected override void OnPreviewModel(InventoryItem item){
			// Passes the list built by the last UpdateBlueprintsId call; it is null until that has
			// run.
			OnPreviewInventoryModel.Invoke(item, "InventoryModelPreviewPopup", _itemsBlueprintsPreviewData);
		}

		public override void UpdateBlueprintsId () {
			// Null placeholders are skipped, so the preview list follows the tab's order over real
			// visible items only.
			_itemsBlueprintsPreviewData = _tabRarityItems
				.Where (item => item != null)
				.Where (IsItemVisible)
				.Select (item => new PreviewItemData (item.BlueprintId, item.BlueprintVersion))
				.ToList();
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			InventoryFacade.Instance.RemoveOnHypercubeItemsChangedListener(OrderAndCreateItemsViews);
		}
	}
}
