/*
 * Builds one inventory tab for a single rarity on a looping vertical scroll. Initialize stores the
 * callbacks and registers one cell prefab, keyed by the lowercased rarity name, then rebuilds
 * through OrderAndCreateItemsViews. That rebuild clears the item list, lets a subclass fill and
 * sort it, pads short lists with null placeholders, resets the scroll's cell count and toggles the
 * empty-state text. The scroll calls back into OnItemCreated and GetTypeForItem for each cell, so
 * _tabRarityItems must be filled before cells refill. Taps go to placement in editing mode and to
 * preview otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.UI;
using UnityEngine;
using UnityEngine.UI;
using Game.Facades;
using Game.Data.Player;
using Inventory = Game.Data.Player.Inventory;
using Game.Pagination;
using Game.PlayerData;
using Game.Utils;
using Game.Metrics;

namespace Game.UI
{	
	public class InventoryRarityTab : MonoBehaviour, ILoopScrollContainer
	{
		/// <summary>
		/// Padding happens only when the count is above this value and below
		/// MAX_DUMMY_ITEMS_NEEDED, so an empty tab stays empty and shows the no-models text.
		/// </summary>
		private const int MIN_DUMMY_ITEMS_NEEDED = 0;
		/// <summary>
		/// Example: a tab with 1 item gets 2 null entries, so 3 cells are shown; a tab with 3 or
		/// more gets none.
		/// </summary>
		private const int MAX_DUMMY_ITEMS_NEEDED = 3;
		private const string TAP_ON_INV_ITEM_SOUND = "Select_model";

		private System.Action<string> OnItemSelectedForPlace { get; set;}

		public LoopVerticalScrollRect LoopScroll;
		public GameObject noModelsText;

		protected System.Action<InventoryItem, string, List<PreviewItemData>> OnPreviewInventoryModel;

		/// <summary>
		/// Cell indices index straight into this list; after a rebuild it may end with null
		/// placeholder entries.
		/// </summary>
		protected List<InventoryItem> _tabRarityItems;
		protected Inventory.ModelRarity _tabRarity;

		/// <summary>
		/// Holds only views whose item is non-null, so TabClosed can clear their new-item
		/// indicators.
		/// </summary>
		private List<InventoryItemViewBase> _tabRarityItemsView;

		public virtual void Initialize(Inventory.ModelRarity rarity,
									   System.Action<InventoryItem, string, List<PreviewItemData>> onPreviewInventoryModel,
									   System.Action<string> onItemSelectedForPlace)
		{
			OnPreviewInventoryModel = onPreviewInventoryModel;
			OnItemSelectedForPlace = onItemSelectedForPlace;
			_tabRarity = rarity;

			// Example: COMMON gives key "common" and prefab path
			// "Prefabs/Screens/Main/InventoryItemcommon"; the same lowercased form is what
			// GetTypeForItem returns.
			string tabRarity = _tabRarity.ToString().ToLower();
			Dictionary<string, string> prefabNames = new Dictionary<string, string>(){
				{tabRarity, string.Format("{0}InventoryItem{1}", 
								"Prefabs/Screens/Main/", tabRarity)}
			};
			LoopScroll.InitializePrefabsPool(this, prefabNames);
			_tabRarityItems = new List<InventoryItem>();
			_tabRarityItemsView = new List<InventoryItemViewBase>();
			AddExceptionalTabAnimationToExceptionalRarity (); // before the cells: an exceptional cell adds its shine to it
			OrderAndCreateItemsViews();
			SetTextState();
		}

		/// <summary>
		/// Ordering must run before padding, because the subclass sort reads Quantity on every
		/// entry and would fail on the null placeholders; padding last also keeps the nulls at the
		/// end.
		/// </summary>
		protected void OrderAndCreateItemsViews(){
			CleanItems();
			FillWithInventoryItems();
			OrderList ();
			FillWithDummyItems ();
			RefreshScrollCells ();
			SetTextState();
		}

		/// <summary>
		/// Base hook adds nothing, so the base tab stays empty unless a subclass fills the list.
		/// </summary>
		protected virtual void FillWithInventoryItems(){}

		protected virtual void OrderList(){}

		private void FillWithDummyItems()
		{
			//this Fill all tabs with dummys to create a contours to illusion items are in black slots if something is missing
			if(_tabRarityItems.Count > MIN_DUMMY_ITEMS_NEEDED && _tabRarityItems.Count < MAX_DUMMY_ITEMS_NEEDED) {
				int actualAmountOfItems = _tabRarityItems.Count;
				for(int i = 0; i < MAX_DUMMY_ITEMS_NEEDED - actualAmountOfItems; i++) {
					_tabRarityItems.Add(null);
				}
			}
		}

		/// <summary>
		/// The creation callback is assigned before the refill, so cells built during the refill
		/// already reach OnItemCreated.
		/// </summary>
		private void RefreshScrollCells()
		{
			Debug.LogFormat("Init scroll cells: count {0}", _tabRarityItems.Count);

			LoopScroll.OnItemCreated = OnItemCreated;
			RefillCells(_tabRarityItems.Count);
		}

		/// <summary>
		/// The view's CurrentIndex picks the matching list entry; a null entry sets up a
		/// placeholder view that is not tracked. RemoveAll drops views Unity has since destroyed,
		/// which compare equal to null.
		/// </summary>
		private void OnItemCreated(GameObject itemGo)
		{
			InventoryItemViewBase itemView = itemGo.GetComponent<InventoryItemViewBase>();
			int CurrentIndex = itemView.CurrentIndex;
			InventoryItem item = _tabRarityItems [CurrentIndex];
			itemView.Setup(item, OnItemTap);
			_tabRarityItemsView.RemoveAll (iv => iv == null);
			if (item != null) 
				_tabRarityItemsView.Add (itemView);
			
		}

		/// <summary>
		/// Placeholder slots fall back to the first entry's rarity; that entry exists because
		/// padding only happens when the list already has at least one item.
		/// </summary>
		public string GetTypeForItem(int itemIdx)
		{
			InventoryItem item = _tabRarityItems[itemIdx] ?? _tabRarityItems[0];
			return item.Rarity.ToString().ToLower();
		}
		private void RefillCells(int count)
		{
			// Existing cells are cleared before the new total is set, then filling starts again
			// from index 0.
			LoopScroll.ClearCells();
			LoopScroll.totalCount = count;
			LoopScroll.RefillCells(0);
		}

		private void SetTextState()
		{
			// Padding never turns an empty list into a non-empty one, so this reflects whether any
			// real item is present.
			noModelsText.SetActive(_tabRarityItems.Count == 0);
		}

		void AddExceptionalTabAnimationToExceptionalRarity() {
			// Only the exceptional tab gets this component; TabOpened looks it up for that rarity
			// alone.
			if (_tabRarity == Inventory.ModelRarity.EXCEPTIONAL) {
				gameObject.AddComponent<ExceptionalTabAnimation> ();
			}
		}

		/// <summary>
		/// The visible screen must be a MainScreen, or the cast throws. The sound plays in both
		/// modes, even when placement is refused.
		/// </summary>
		private void OnItemTap(InventoryItem item)
		{
			TaskConfiguredManager.Instance.Execute("ButtonPressed", new ButtonPressedParam());
			MainScreen mainScreen = (MainScreen)UIManager.Instance.GetVisibleScreen();
			if(mainScreen.Mode == MainScreen.MainScreenMode.EDITING) {
				OnItemPlace(item);
			} else {
				OnPreviewModel(item);
			}
			PlaySoundFx(TAP_ON_INV_ITEM_SOUND);
		}

		protected virtual void OnPreviewModel(InventoryItem item)
		{
		}

		private void OnItemPlace(InventoryItem item)
		{
			// Items with zero quantity cannot be placed; the tap then only plays the sound.
			if(item.Quantity > 0) {
				AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_INV_SELECT_MODEL, MetricsDataGenerator.DataForInventoriedItem(item.BlueprintId));
				OnItemSelectedForPlace.Invoke(item.BlueprintId);
				MainScreen mainScreen = (MainScreen)UIManager.Instance.GetVisibleScreen();
				mainScreen.CloseSubScreens();
			}
		}

		public virtual void UpdateBlueprintsId() {
		}

		private void PlaySoundFx(string audioClip) {
			// Example: "Select_model" loads "AudioClips/Fx/Select_model" from Resources on every
			// tap.
			string soundUrl = String.Format("{0}{1}", "AudioClips/Fx/", audioClip);
			SoundManager.Instance.PlayUISound(Resources.Load<AudioClip> (soundUrl));
		}

		/// <summary>
		/// Marks the rarity seen on the facade; the exceptional tab also forwards to the animation
		/// component added in Initialize.
		/// </summary>
		public void TabOpened() 
		{
			InventoryFacade.Instance.ModelsRaritiesSeen (_tabRarity);
			if (_tabRarity == Inventory.ModelRarity.EXCEPTIONAL) {
				GetComponent<ExceptionalTabAnimation> ().TabOpened ();
			}
		}

		public void TabClosed() 
		{
			// Marks the rarity seen again on leaving, then turns off the new-item marks on every
			// tracked view.
			InventoryFacade.Instance.ModelsRaritiesSeen (_tabRarity);
			DisableUnseenItemsIndicator ();
		}

		void DisableUnseenItemsIndicator() {
			_tabRarityItemsView.ForEach (itemView => {
				if (itemView != null) {
					itemView.DisableNewItemIndicator ();
				}
			});
		}

		private void CleanItems()
		{
			// The list is null if the object is destroyed before Initialize ran.
			if(_tabRarityItems != null)
				_tabRarityItems.Clear();
		}

		protected virtual void OnDestroy()
		{
			CleanItems();
		}

		/// <summary>
		/// Used as a LINQ Select with index, so Index becomes the item's position in the already
		/// filtered sequence; the item itself is changed, not a copy.
		/// </summary>
		protected InventoryItem ItemWithIndex(InventoryItem item, int index) {
			item.Index = index;
			return item;
		}

		protected bool IsItemVisible(InventoryItem item) {
			// Empty items stay visible unless the "hideEmptyModels" feature is enabled.
			return item.Quantity > 0 || !FeatureService.Instance.IsFeatureEnable ("hideEmptyModels");
		}
	}
}
