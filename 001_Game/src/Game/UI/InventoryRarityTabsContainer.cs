/*
 * Creates one tab per ModelRarity value under the slide view, using the personal prefab for
 * PERSONAL and the hypercube prefab for the rest. Rarity buttons and the two mode buttons move the
 * slide view by casting a rarity to its int screen index. OnTabSelected updates the button visuals
 * and, only when the rarity changes, closes the old tab and opens the new one. It also records the
 * last non-personal tab so the hypercube mode button can return to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Game.Data.Player;
using Inventory = Game.Data.Player.Inventory;
using Game.PlayerData;
using Garvotor.Utils.Assets;
using Garvotor.Utils;
using Game.UI;
using Game.Facades;
using Game.Utils;

namespace Game.UI
{	
	/// <summary>
	/// Links one rarity to its button and to the two visuals swapped when that tab becomes active
	/// or inactive.
	/// </summary>
	[System.Serializable]
    public class InventoryTabButtons
    {
        public Game.Data.Player.Inventory.ModelRarity Rarity;
        public Button Btn;
        public GameObject ActiveAsset;
        public GameObject InactiveAsset;
    }

	public class InventoryRarityTabsContainer : MonoBehaviour
	{
        private const string INVENTORY_TAB_HYPERCUBE = "InventoryTabHypercube";
        private const string INVENTORY_TAB_PERSONAL = "InventoryTabPersonal";
        
        public HorizontalSlideView SlideScrollRect;
        public List<InventoryTabButtons> TabButtons;
        public Button HypercubeModeBtn;
        public Button PersonalModeBtn;
        public GameObject HypercubeMode;
        public GameObject PersonalMode;
        public GameObject FreeModeBlocker;

		/// <summary>
		/// Has one entry for every enum value, since it is built by looping over the same enum.
		/// </summary>
		private Dictionary<Inventory.ModelRarity, InventoryRarityTab> _rarityTabs;

		private Inventory.ModelRarity _actualRarity;
		/// <summary>
		/// Holds the enum's zero value until a different non-personal tab is selected.
		/// </summary>
		private Inventory.ModelRarity _lastHypercubeRaritySelectedTab;

        public void Initialize (
            System.Action<InventoryItem, string, List<PreviewItemData>> onPreviewInventoryModel,
            System.Action<string> onItemSelectedForPlace
        ) {
			// Set before the first forced selection, which compares against it to decide whether
			// to switch tabs.
			_actualRarity = Inventory.ModelRarity.COMMON;
            SetButtonsListener ();
            InstantiateRarityTabs(onPreviewInventoryModel, onItemSelectedForPlace);
            // Screen indices 0 through 3 are what rarity values cast to int are matched against.
            SlideScrollRect.SetTabsIndexs(new int[]{0,1,2,3});
			SlideScrollRect.UpdateTabScreensSize (gameObject);
			// Screen 0 is shown and the buttons are coloured; TabOpened only runs if 0 differs
			// from the rarity set above.
			ForceTabAndAnimate (0);
		}

        private void SetButtonsListener () {
            foreach (var tabButton in TabButtons) {
                // The lambda captures this per-iteration copy, so each button scrolls to its own
                // rarity.
                var view = tabButton;
                tabButton.Btn.onClick.AddListener (() => { MoveScrollToTab ((int)view.Rarity); });
            }
            HypercubeModeBtn.onClick.AddListener (OnHypercubeMainTabSelected);
            PersonalModeBtn.onClick.AddListener (OnPersonalMainTabSelected); 
        }

        private void InstantiateRarityTabs( System.Action<InventoryItem, string, List<PreviewItemData>> onPreviewInventoryModel,
                                             System.Action<string> onItemSelectedForPlace) {
            _rarityTabs = new Dictionary<Inventory.ModelRarity, InventoryRarityTab> ();
            foreach (Inventory.ModelRarity rarity in Enum.GetValues(typeof(Inventory.ModelRarity))){
                string tabToLoad = rarity == Inventory.ModelRarity.PERSONAL ? INVENTORY_TAB_PERSONAL : INVENTORY_TAB_HYPERCUBE;
                InventoryRarityTab tab = Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Main/" + tabToLoad)).GetComponent<InventoryRarityTab>();
                // Passing false keeps the prefab's local layout values under the new parent.
                tab.gameObject.transform.SetParent(this.SlideScrollRect.transform, false);
                tab.Initialize(rarity, onPreviewInventoryModel, onItemSelectedForPlace);
                Debug.LogFormat ("Instantiate rarity scroll {0}", rarity);
                _rarityTabs.Add (rarity, tab);
            }
        }

		private void ForceTabAndAnimate(int rarity){
			SlideScrollRect.ForceScrollToStartingTab (rarity);
			OnTabSelected (rarity);
		}

		private void OnTabSelected(int raritySelected) {
			Inventory.ModelRarity newRarity = (Inventory.ModelRarity) raritySelected;
			AnimateRarityButtonsColors (raritySelected);
			// We will send this event only if the rarity is new
			if (!(_actualRarity.Equals (newRarity))) {
				//Exit from past selected tab and go to new one animations
				_rarityTabs[_actualRarity].TabClosed();
				_actualRarity = newRarity;
				_rarityTabs[_actualRarity].TabOpened();
				//if the last rarity seleceted is a mode keep the state
				if(newRarity != Inventory.ModelRarity.PERSONAL) {
					_lastHypercubeRaritySelectedTab = _actualRarity;
				}
			}
		}

		/// <summary>
		/// Asking for the tab already shown does nothing, so its button press has no effect.
		/// </summary>
		private void MoveScrollToTab(int tab) {
			if ((int)_actualRarity != tab) {
				SlideScrollRect.GoToScreen (tab);
				OnTabSelected (tab);
			}
		}

		private void OnHypercubeMainTabSelected(){
			// Goes back to the last non-personal tab recorded in OnTabSelected.
			MoveScrollToTab ((int)_lastHypercubeRaritySelectedTab);
		}

		private void OnPersonalMainTabSelected(){
			MoveScrollToTab((int) Inventory.ModelRarity.PERSONAL);
		}

		private void AnimateRarityButtonsColors(int rarity) {
			foreach (var tabBtn in TabButtons) {
                bool show = ((int)tabBtn.Rarity == rarity);
                tabBtn.InactiveAsset.SetActive(!show);
                tabBtn.ActiveAsset.SetActive(show);
            }
        // Shows the hypercube panel for any tab but PERSONAL and the personal panel for PERSONAL
        // only.
        HypercubeMode.SetActive(rarity != (int) Inventory.ModelRarity.PERSONAL);
            PersonalMode.SetActive(rarity == (int) Inventory.ModelRarity.PERSONAL);
		}

        public void RefreshViewState () {
            // The blocker shows when "freeMode" is disabled. The personal button then stays usable
            // only while the blocker is not active in the hierarchy, which is also false when a
            // parent is inactive.
            FreeModeBlocker.SetActive(!FeatureService.Instance.IsFeatureEnable("freeMode"));
            PersonalModeBtn.interactable = !FreeModeBlocker.activeInHierarchy;
            // Rebuilds every tab's preview list so previews match the current items.
            UpdateBlueprintsId ();
        }

        private void UpdateBlueprintsId () {
            foreach (Inventory.ModelRarity rarity in Enum.GetValues(typeof(Inventory.ModelRarity))) {
                _rarityTabs[rarity].UpdateBlueprintsId();    
            }
        }

		public void Close()
		{
			// Only the tab now in view gets TabClosed.
			_rarityTabs[_actualRarity].TabClosed();
		}
	}
}
