/*
 * Runs the inventory sub screen. Setup must come first: it stores the parent screen and callbacks
 * that Init passes to the tabs and that RefreshSubScreenTexts reads. Show scales the panel in and
 * then calls TabOpened. TabOpened runs Init once and then refreshes the view state and the title
 * on every opening. Close clears cached textures, closes the current tab, recounts unseen items
 * and returns the main screen to its main view.
 */
using System;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Garvotor.UI;
using UnityEngine;
using UnityEngine.UI;
using Garvotor.Tweening;
using Game.Facades;
using Game.Data.Player;
using Game.PlayerData;
using Game.Utils;
using Game.Blueprints;
using Game.Localization;
using Game.UI;
using Game.Logic;
using Game.ServerData;
using Game.Catalog;
using Game.Providers;

namespace Game.UI
{	
	public class InventorySubScreen : MonoBehaviour
    {
		/// <summary>
		/// Read from the parent screen to choose the title text.
		/// </summary>
		public enum SelectionState
		{
			NONE,
			REPLACE,
			LOCATE
		}

        public Button CloseButton;
		public InventoryRarityTabsContainer RarityTabsContainer;

        /// <summary>
        /// Placeholder values for the label templates; RefreshSubScreenTexts fills "tab_title".
        /// </summary>
        private Dictionary<string, object> _replace;
		private LabelLocalization[] _localizationLabels;
		
        private bool _initialized;
        private MainScreen _parentMainScreen;
		private System.Action<string> OnItemSelectedForPlace { get; set;}

		public System.Action<InventoryItem, string, List<PreviewItemData>> OnPreviewInventoryModel;

		public bool IsOpened { get; private set; }

		private InventoryFacade InventoryFacade
		{
			get
			{
				return InventoryFacade.Instance;
			}
		}

		void Awake()
		{
			LocalizationLabelsWithoutInstantiatedChildren();
		}

        public void Setup(MainScreen mainScreen, 
						System.Action<InventoryItem, string, List<PreviewItemData>> onPreviewInventoryModel,
                          System.Action<string> onItemSelectedForPlace)
        {
            _parentMainScreen = mainScreen;
            OnPreviewInventoryModel = onPreviewInventoryModel;
            OnItemSelectedForPlace = onItemSelectedForPlace;
        }

		private void LocalizationLabelsWithoutInstantiatedChildren()
		{
			_replace = new Dictionary<string, object>();
			_localizationLabels = LocalizationHelper.RefreshTemplateLabels(gameObject, _replace);
		}

		public void TabOpened()
		{
			// Popups are closed before the lazy setup and refresh run.
			UIManager.Instance.CloseAllPopups();
			Init ();
            RefreshViewState ();
            RefreshSubScreenTexts();
		}

        private void Init()
		{
            // Setup runs once per instance; later openings only refresh.
            if(_initialized)
                return;
            
			_initialized = true;

            // The unseen counter is reset on the first opening only.
            InventoryFacade.SetUnseenItems(0);
            LocalizationLabelsWithoutInstantiatedChildren();
            InitializeButtons();
            // This subscription is what OnDestroy removes.
            InventoryFacade.AddOnHypercubeItemsChangedListener(this.OnUserInventoryChanged);
            RarityTabsContainer.Initialize(OnPreviewInventoryModel, OnItemSelectedForPlace);

			CreateBlockerCollider ();
		}

		void CreateBlockerCollider(){
			// The collider is sized to the rect at first opening and is not resized later.
			var screenRectTransform = GetComponent<RectTransform>();
			Vector2 areaOfScreens = new Vector2 (screenRectTransform.rect.width, screenRectTransform.rect.height);
			var areaBlocker = gameObject.AddComponent<BoxCollider2D> ();
			areaBlocker.size = areaOfScreens;
		}

        private void InitializeButtons()
        {
            CloseButton.onClick.AddListener(OnCloseButtonClick);
        }

		public void TabOpening()
		{
			RefreshSubScreenTexts();
		}

        private void RefreshViewState()
        {
            RarityTabsContainer.RefreshViewState();
        }

		private void RefreshSubScreenTexts()
		{
			// NONE keeps this default; REPLACE and LOCATE replace it with their own text ids.
			string tid = "tid_model_plural";
			switch (_parentMainScreen.SelectionState)
			{
				case SelectionState.REPLACE:
					tid = "TID_popup_replace_model_title";
					break;
                case SelectionState.LOCATE:
					tid = "TID_place_model";
					break;
			}

			_replace["tab_title"] = GameLocalizationManager.Instance.getText(tid);
			LocalizationHelper.RefreshTemplateLabels(_localizationLabels, _replace);
		}

		public void OnUserInventoryChanged()
		{
			RefreshViewState();
		}

        private void OpenShopPoup()
		{
			// Finds the active main screen by name and moves it to the shop view.
			MainScreen mainScreen = UIManager.Instance.GetActiveScreen<MainScreen>("MainScreen");
			mainScreen.GoToShopScreen();
        }

        public void Close()
		{
			// Cached textures are cleared before the tab closes and the unseen count is
			// recalculated.
			BlueprintsManager.Instance.ClearTextureMemoryCache();
			RarityTabsContainer.Close();
			InventoryFacade.CalculateUnseenItems();
			MainScreen mainScreen = UIManager.Instance.GetActiveScreen<MainScreen>("MainScreen");
			mainScreen.RefreshMapInventoryNotification ();
			mainScreen.GoToMainScreen();
        }

        private void OnCloseButtonClick()
		{
			// The parent's edit is cancelled before the sub screen closes.
			_parentMainScreen.OnCancelEditionButtonClick();
            Close();
        }

        private void OnDestroy()
        {
            // Without Init no listener was added, so there is nothing to remove.
            if(!_initialized)
                return;
            
            InventoryFacade.RemoveOnHypercubeItemsChangedListener(OnUserInventoryChanged);
        }
        
		public void Hide(bool animate)
		{
			if(animate)
            {
				// Shrinks to one-thousandth scale over 0.3 seconds, then deactivates.
				TweenScale.Begin(this.transform.gameObject, 0.3f, Vector3.one * 0.001f)
						  .SetPlayMethod(Tweener.Method.EaseOut)
						  .SetOnFinished(OnClosingAnimationFinished);
			}
			else
            {
				OnClosingAnimationFinished();
			}
		}

		private void OnClosingAnimationFinished()
		{
			gameObject.SetActive(false);
			// IsOpened turns false only after hiding ends, so Show during the hide animation is
			// ignored.
			IsOpened = false;
		}
		
		public void Show(bool animate)
		{
			if(!IsOpened)
			{
				// Set at once, so a second Show while opening is ignored.
				IsOpened = true;

				// The title is refreshed before the object becomes active, so it never shows stale
				// text.
				TabOpening();
				gameObject.SetActive(true);

                
				if(animate)
                {
					var finalPos = Vector3.one;
					// Starts from near-zero scale so the tween grows it to full size.
					transform.localScale = Vector3.one * 0.001f;
					TweenScale.Begin(this.gameObject, 0.3f, finalPos)
						.SetPlayMethod(Tweener.Method.EaseOut)
						.SetOnFinished(OnOpeingAnimationFinished);
				}
				else
                {
					transform.localScale = Vector3.one;
					OnOpeingAnimationFinished();
				}
			}
		}

		private void OnOpeingAnimationFinished()
		{
			// The full setup and refresh wait until the panel reaches full size.
			TabOpened();
		}
	}
}
