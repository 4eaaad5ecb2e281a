/*
 * Root screen of the main UI. OnInit takes the action handlers from MainScreenParameters, builds
 * the map and inventory sub screens from prefabs, syncs the hypercube button, and subscribes to
 * random-challenge and unseen-item notifications; OnClose undoes those subscriptions, stops
 * coroutines and destroys the map. Most button handlers forward to IMainScreenActions, while
 * navigation, popups and analytics go through the UI and analytics singletons. The Mode property
 * switches the map between its idle dock and the cancel-edition button, and the Android back key
 * is handled in the order editing, inventory, quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.UI;
using Garvotor.UI.Events;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Garvotor.Utils.Events;
using Garvotor.Tasks;
using Garvotor.Tasks.Infraestructure;
using Garvotor.Tweening;
using Game.Data;
using Game.Events;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.Tasks;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using Game.Metrics;
using Game.Metrics.EventsData;
using Game.Logic.FreeMode;
using Assets.Scripts.Game.GlitchEffect;

namespace Game.UI
{
    public class MainScreen : UIScreen
    {
        public const string SCREEN_NAME = "MainScreen";

        private const string TAB_INVENTORY = "MainsScreenTabInventory";
        private const string TAB_MAP = "MainsScreenTabMap";
        
        public GameObject loaderBlockGO;
        public Transform subscreensContainer;

        [HideInInspector] public bool IsMapScrolling = false;
        
        public event EventHandler<ShowScreenEventArgs> OnShowSubScreen;

        public enum MainScreenMode
        {
            IDLE,
            EDITING
        }

        private IMainScreenActions _mainScreenActions;

        private InventorySubScreen _inventorySubscreen;

        private MapScreen _map;
        
        private MainScreenMode _mode;

        /// <summary>
        /// Set by OpenInventory before the inventory is shown.
        /// </summary>
        public InventorySubScreen.SelectionState SelectionState { get; set; }

        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;
        private PlayerFacade PlayerFacade => AbstractFacade<PlayerFacade>.Instance;

        private bool forceScrollEnabled = true;

        protected override void OnInit(UIBaseParameters parameters)
        {
            // parameters must be MainScreenParameters; any other type makes the cast yield null
            // and the next line throw.
            MainScreenParameters mainScreenParameters = parameters as MainScreenParameters;
            _mainScreenActions = mainScreenParameters.MainScreenActions;
            MonoBehaviourSingleton<UIManager>.Instance.GetComponentInChildren<HUDVersion>().UpdateValues();
            // Must run before UpdateRandomButtonState and the Mode assignment, since both
            // dereference the _map created here.
            CreateScreenTabs();
            UpdateRandomButtonState();
            Player.Instance.RandomChallengeReceived += OnRandomChallengeReceived;
            loaderBlockGO.SetActive(false);
            Mode = MainScreenMode.IDLE;
            InventoryFacade.AddUnseenItemsListener(RefreshMapInventoryNotification);
            // Base initialization runs last, after the sub screens and listeners exist.
            base.OnInit(parameters);
        }
        
        private void CreateScreenTabs()
        {
            var prefabMap = AssetsManager.LoadPrefab("Prefabs/Screens/Main/"+TAB_MAP);
            _map = Instantiate(prefabMap).GetComponent<MapScreen>();
            // Passing false to SetParent keeps the prefab's local layout instead of preserving its
            // world position.
            _map.transform.SetParent(subscreensContainer, false);
            _map.ParentMainScreen = this;

            var prefabInventory = AssetsManager.LoadPrefab("Prefabs/Screens/Main/"+TAB_INVENTORY);
            _inventorySubscreen = Instantiate(prefabInventory).GetComponent<InventorySubScreen>();
            _inventorySubscreen.transform.SetParent(subscreensContainer, false);

            // The inventory receives this screen plus the preview and place callbacks from the
            // action handlers, then starts hidden so the map is what shows.
            _inventorySubscreen.Setup(this, _mainScreenActions.OnPreviewInventoryModel, _mainScreenActions.OnItemSelectedForPlace);
            _inventorySubscreen.Hide(false);
        }

        protected override void OnButtonPress(string btnName)
        {
            Debug.LogFormat("Button {0} pressed", btnName);

            string taskKey = string.Empty;
            // Only ButtonRandom has its own task; every other button name runs the generic
            // ButtonPressed task.
            switch (btnName)
            {
                case "ButtonRandom":
                    taskKey = "ButtonRandomPressed";
                    break;
                default:
                    taskKey = "ButtonPressed";
                    break;
            }

            TaskConfiguredManager.Instance.Execute(taskKey, new TaskParameters());
        }

        /// <summary>
        /// The map counts as active whenever the inventory is not opened; there is no separate map
        /// state.
        /// </summary>
        public bool IsMapActive => !_inventorySubscreen.IsOpened;

        public void GoToMainScreen()
        {
            if (_inventorySubscreen.IsOpened)
            {
                _inventorySubscreen.Hide(true);
            }
        }

        public void OpenInventory(InventorySubScreen.SelectionState selectionState = InventorySubScreen.SelectionState.NONE)
        {
            // Stored before Show so the state is in place when the inventory opens; the inventory
            // button leaves it at NONE.
            SelectionState = selectionState;
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_INVENTORY);
            _inventorySubscreen.Show(true);
            // Subscribers hear about the inventory only after it has been shown.
            if (OnShowSubScreen != null) OnShowSubScreen(this, new ShowScreenEventArgs("Inventory"));
            TriggersFacade.Instance.CheckTriggers();
        }

        public void OnInventoryButtonClick()
        {
            OpenInventory();
        }

        public void GoToShopScreen()
        {
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_SHOP_INVENTORY);
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("ShopPopup", null, UIPopupShowMode.BLOCK_PARENT_AND_HIDE_PARENT);
        }
        
        public void OnCancelEditionButtonClick()
        {
            _mainScreenActions.OnTapEditionCancel();
        }

        public void OnMapButtonClick()
        {
            _mainScreenActions.OnGoToMap();
        }

        public void OnMenuButtonClick()
        {
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("SettingsPopup",null,UIPopupShowMode.BLOCK_PARENT_AND_HIDE_PARENT);
        }
        
        public void OnShopButtonClick()
        {
            GoToShopScreen();
        }


        public void OnFreeModeButtonClick()
        {
            OnTapFreeMode("map", new FreeModeEmptyModelLoader());
        }

        public void OnEditPersonalModelClick(string blueprintId, string blueprintDisplayName, FreeModeExistingModelLoader freeModeExistingModelLoader)
        {
            OnTapFreeMode("edition", freeModeExistingModelLoader, blueprintId, blueprintDisplayName);
        }

        /// <summary>
        /// Shared by the free-mode button (source map, empty loader, empty blueprint strings) and
        /// by model editing (source edition, existing loader and blueprint).
        /// </summary>
        void OnTapFreeMode(string openedFrom, IFreeModeModelLoader modelLoader, string blueprintId="", string blueprintDisplayName="")
        {
            _mainScreenActions.OnTapFreeMode(openedFrom, modelLoader, blueprintId, blueprintDisplayName);            
        }

        public void CloseSubScreens()
        {
            // Unlike GoToMainScreen, which calls Hide(true), this uses the inventory's Close
            // method.
            if (_inventorySubscreen.IsOpened)
            {
                _inventorySubscreen.Close();
            }
        }

        public void AnimXP(int @from, int to)
        {
            // Looks up the first UserUI child on each call rather than caching it.
            GetComponentInChildren<UserUI>().AnimXpChange(from, to);
        }

        public bool IsAnimatingXP()
        {
            return GetComponentInChildren<UserUI>().IsAnimatingXp;
        }

        public void RefreshMapInventoryNotification()
        {
            _map.RefreshInventoryNotificationValue(true);
        }
        
        public void PauseNotifications()
        {
            _map.PauseNotifications();
        }

        public void ShowGlitchAndContinue(float duration)
        {
            StartCoroutine(DoGlitchAndContinue(duration));
        }

        IEnumerator DoGlitchAndContinue(float duration)
        {
            // Waits for the end of the frame, then shows GlitchScreen2 over the previous screen
            // for duration seconds before closing it. StopAllCoroutines in OnClose cancels a
            // pending close.
            yield return new WaitForEndOfFrame();

            MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("GlitchScreen2", new GlitchScreen2Parameters(), UIScreenShowMode.HIDE_PREVIOUS);
            yield return new WaitForSeconds(duration);
            (MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen("GlitchScreen2")).Close();
        }

        public void OnCustomChallengeButtonClick(string modelId)
        {
            // Ignored while any popup is open. Input is switched off before the map transition,
            // and the custom level starts when the transition coroutine invokes the callback.
            if (!MonoBehaviourSingleton<UIManager>.Instance.AnyPopupActive)
            {
                TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParameter<bool>(false));
                StartCoroutine(_map.DoTransitionAndPlay(() => _mainScreenActions.OnPlayCustomLevel(modelId)));
            }
        }

        private void OnRandomChallengeReceived(object sender, EventArgs args)
        {
            // Re-evaluates whether the map's hypercube is interactive each time the player
            // receives a random challenge.
            UpdateRandomButtonState();
        }

        private void UpdateRandomButtonState()
        {
            _map.UpdateCanInteractWithHypercube();
        }

        public MainScreenMode Mode
        {
            get => _mode;
            set
            {
                _mode = value;
                // IDLE shows the dock and hides the cancel-edition button, and EDITING does the
                // opposite. The setter needs _map, so it only works after CreateScreenTabs.
                _map.Dock.SetActive(value == MainScreenMode.IDLE);
                _map.CancelEditionButton.gameObject.SetActive(value == MainScreenMode.EDITING);
            }
        }

        public bool CanShowMapButton => _mainScreenActions.CanShowMapButton;

        public bool CanShowBaseButton => _mainScreenActions.CanShowBaseButton;

        public bool IsCurrentModeEditing()
        {
            return _mode == MainScreenMode.EDITING;
        }

        protected override void OnClose()
        {
            // Mirrors the subscriptions made in OnInit so the player singleton and the facade stop
            // calling into a closed screen.
            Player.Instance.RandomChallengeReceived -= OnRandomChallengeReceived;
            InventoryFacade.RemoveUnseenItemsListener(RefreshMapInventoryNotification);

            // Ends the glitch coroutine and any other running ones before the map is destroyed.
            StopAllCoroutines();
            
            _map.Destroy();
        }

        public bool GetSlideViewEnabled()
        {
            // A plain flag that starts true and is only read and written through these two
            // methods.
            return forceScrollEnabled;
        }
        public void SetSlideViewEnabled(bool enable)
        {
            forceScrollEnabled = enable;
        }

        public override void OnAndroidBackKey ()
        {
                if (_mode == MainScreenMode.EDITING) {
                    OnCancelEditionButtonClick();
                } else if (_inventorySubscreen.IsOpened) {
                    _inventorySubscreen.Close();
                }
                else {
                    ShowApplicationQuit();
                }
        }

        private void ShowApplicationQuit()
        {
            var message = "BACK";
            var title = "CONFIRM_EXIT";
            // Only the left button quits; any other result just dismisses the confirmation.
            ConfirmationPopup.Show(message, title, (UIPopup popup, UIPopupResult res) => {
                if (res == UIPopupResult.LeftButton)
                {
                    Application.Quit();
                }
            });
        }

        public Transform GetBasePanelFrontTransform()
        {
            return _map.BasePanelFront;
        }

        public void OnTapHypercube()
        {
           _mainScreenActions.OnTapHypercube();
        }

        public bool IsInventoryOpen()
        {
            return _inventorySubscreen.IsOpened;
        }

        public Transform GetProductionStatusContainerTransform()
        {
            return _map.ProductionStatusContainer;
        }

        public void PlayRandom()
        {
            _map.PlayRandom();
        }
        

        public void OnInventoryChanged()
        {
            _inventorySubscreen.OnUserInventoryChanged();
        }
        
    }
}
