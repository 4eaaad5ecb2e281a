/*
 * Shows the personal models tab. Its list comes from the facade's personal list in the facade's
 * order and is loaded in pages. A page load starts from the load button or when Update sees the
 * scroll position reach 1. GetMoreModels asks PersonalModelsLoader for more, refills the cells
 * from the end and tells the main screen. It also moves the loading dummy and animator between the
 * content and the viewport. _loading and _loadingFailed stop Update from starting loads while one
 * runs or after a failure.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Utils;
using Garvotor.UI;
using Game.Data.Player;
using Game.Pagination;
using Game.PlayerData;
using Game.Facades;
using Game.Utils;
using System.Linq;

namespace Game.UI
{	
	public class InventoryRarityTabPersonal : InventoryRarityTab
	{
		private const string START_LOADING_ANIM = "startLoading";
		private const string FINISH_LOADING_ANIM = "finishLoading";
		private const string ERROR_LOADING_ANIM = "errorLoading";
		private const int MAX_COLUMNS = 3;

		public Button LoadModelsButton;
		public Animator LoadModelsAnimator = null;
		public Transform DummyItemForLoading = null;
		private List<PreviewItemData> _itemsPersonalBlueprintsPreviewData;

		/// <summary>
		/// Set to true when a load starts and back to false only on a successful load.
		/// </summary>
		private bool _loading = false;
		/// <summary>
		/// Once a load fails, Update stops loading on its own; only the button can start the next
		/// attempt.
		/// </summary>
		private bool _loadingFailed = false;

		private InventoryFacade InventoryFacade
		{
			get
			{
				return InventoryFacade.Instance;
			}
		}

		public override void Initialize
        (Data.Player.Inventory.ModelRarity rarity, 
                                       System.Action<InventoryItem, string, List<PreviewItemData>> onPreviewInventoryModel,
         System.Action<string> onItemSelectedForPlace)
		{
			LoadModelsButton.onClick.AddListener (LoadMoreModels);
            InventoryFacade.AddOnPersonalItemsChangedListener (OrderAndCreateItemsViews);
			base.Initialize (rarity, onPreviewInventoryModel, onItemSelectedForPlace);
		}


        /// <summary>
        /// Nothing happens once the facade reports the last page. Stopping coroutines first means a
        /// button press during a load restarts it instead of running two at once.
        /// </summary>
        private void LoadMoreModels()
		{
            if (InventoryFacade.IsLastPage()) {
                return;
            }
			StopAllCoroutines();
			StartCoroutine(GetMoreModels());
		}

		private void Update()
		{
			// Any position at or past 1 counts, so overscroll also triggers a load.
			bool isAtBottom = LoopScroll.normalizedPosition.y >= 1.0f;
			if (isAtBottom && !_loading && !_loadingFailed){
				LoadMoreModels();
			}
		}

		protected override void FillWithInventoryItems()
		{
			_tabRarityItems = InventoryFacade.GetOrderedPersonalInventoryItemList()
											 .Where(item => IsItemVisible(item))
											 .Select(ItemWithIndex)
											 .ToList();
		}

		/// <summary>
		/// Keeps the facade's order; no sorting is applied to personal items.
		/// </summary>
		protected override void OrderList(){}

		protected override void OnPreviewModel(InventoryItem item){
			OnPreviewInventoryModel.Invoke(item, "InventoryPersonalModelPreviewPopup", _itemsPersonalBlueprintsPreviewData);
		}

		/// <summary>
		/// The list was already filtered for visibility when filled, so only null placeholders need
		/// skipping here.
		/// </summary>
		public override void UpdateBlueprintsId () {
			_itemsPersonalBlueprintsPreviewData = new List<PreviewItemData> ();
			foreach (var item in _tabRarityItems) {
				if (item == null) {
					continue;
				}
				_itemsPersonalBlueprintsPreviewData.Add (new PreviewItemData (item.BlueprintId, item.BlueprintVersion));
			}
		}

		private IEnumerator GetMoreModels()
		{
			// The dummy and animator go into the scroll content while loading, so they sit among
			// the cells.
			SetLoadingData (true, START_LOADING_ANIM, LoopScroll.content, false);

            AsyncResult<bool> result = PersonalModelsLoader.GetModels();
            yield return result;

            if (result.Success) {
                // A successful load rebuilds the list but does not pad it or refresh the
                // empty-state text.
                FillWithInventoryItems();
                LoopScroll.totalCount = _tabRarityItems.Count;
                LoopScroll.RefillCellsFromEnd(0);
                MainScreen mainScreen = (MainScreen)UIManager.Instance.GetVisibleScreen();
                mainScreen.OnInventoryChanged();
                // Forcing the move puts the dummy back under the viewport whatever the item count.
                SetLoadingData (false, FINISH_LOADING_ANIM, LoopScroll.viewport, true);
            } else {
                Debug.LogErrorFormat("Failed loaded models with error {0} - {1}", result.ErrorCode, result.ErrorMessage);
                LoadModelsAnimator.SetTrigger(ERROR_LOADING_ANIM);
            }
			// Runs after both branches, so a success clears an earlier failure and lets Update
			// load again.
			_loadingFailed = !result.Success;
        }

		private void SetLoadingData(bool isLoading, string animName, Transform parent, bool force){
			_loading = isLoading;
			LoadModelsAnimator.SetTrigger (animName);
			SetDummyParentsForUXCuteness (parent, force);
		}

		private void SetDummyParentsForUXCuteness(Transform parent, bool force){
			// Example: with 6 items the dummy is moved, with 7 it stays unless forced; the
			// animator is always moved.
			if(_tabRarityItems.Count % 3 == 0 || force){
				DummyItemForLoading.SetParent (parent);
			}
			LoadModelsAnimator.transform.SetParent (parent);
		}

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Removes the listener added in Initialize so a destroyed tab is no longer rebuilt.
            InventoryFacade.RemoveOnPersonalItemsChangedListener(OrderAndCreateItemsViews);
        }
	}
}
