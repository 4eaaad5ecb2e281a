/*
 * Connects the dock buttons on the map or base view to the parent MainScreen and starts random
 * challenges from a hypercube view. ParentMainScreen must be assigned before any handler runs,
 * because the click handlers and the visibility callback passed to TimeSkipper and CollectAll read
 * it. Tapping the hypercube does nothing if no challenge is available. Otherwise it starts the
 * game directly, or first offers a rewarded ad when the player has pending videos. Starting hides
 * the production status and, unless auto-complete is on, shows a glitch screen before calling
 * OnTapHypercube.
 */
using System;
using System.Collections;
using Assets.Scripts.Game.UI.Screens.MainScreen.map.Hypercube;
using Assets.Scripts.Game.VideoAds.Controller;
using Garvotor.Extension.PopUp;
using Garvotor.Game.UI.Popups;
using Garvotor.Localization;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Appboy.Model;
using Game.Base;
using Game.Facades;
using Game.Metrics;
using Game.UI.Screens.MainScreen.map;
using Game.UI.Screens.MainScreen.map.New_Base;
using Game.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace Game.UI
{
    public class MapScreen : MonoBehaviour
    {
        /// <summary>
        /// Stays null until ParentMainScreen is assigned.
        /// </summary>
        private MainScreen _parentMainScreen;

        /// <summary>
        /// FormerlySerializedAs keeps the inspector values that were saved under the older
        /// lowercase field names.
        /// </summary>
        [FormerlySerializedAs("dock")]
        public GameObject Dock;
        [FormerlySerializedAs("inventoryButton")]
        public Button InventoryButton;
        [FormerlySerializedAs("mapButton")]
        public Button MapButton;
        [FormerlySerializedAs("baseButton")]
        public Button BaseButton;
        [FormerlySerializedAs("menuButton")]
        public Button MenuButton;
        [FormerlySerializedAs("scButton")]
        public Button ScButton;
        [FormerlySerializedAs("hcButton")]
        public Button HcButton;
        [FormerlySerializedAs("freeModeButton")]
        public Button FreeModeButton;
        [FormerlySerializedAs("cancelEditionButton")]
        public Button CancelEditionButton;
        [FormerlySerializedAs("productionStatusContainer")]
        public Transform ProductionStatusContainer;
        [FormerlySerializedAs("basePanelFront")]
        public Transform BasePanelFront;
        public TimeSkipper TimeSkipper;
        public CollectAll CollectAll;
        [FormerlySerializedAs("inventoryNotis")]
        public NotificationsCounter InventoryNotis;
        /// <summary>
        /// Awake instantiates only one of the two prefabs, chosen by the "limitedHypercube" feature
        /// flag.
        /// </summary>
        public HypercubeView LimitedHypercubePrefab;
        public HypercubeView UnlimitedHypercubePrefab;
        public Transform HypercubeContainer;

        /// <summary>
        /// Created in Awake, so PlayRandom and UpdateCanInteractWithHypercube need Awake to have
        /// run first.
        /// </summary>
        private HypercubeView _hypercube;
        private IAdController _adController;

        public MainScreen ParentMainScreen
        {
            get { return _parentMainScreen; }
            // Assigning the parent also sets the map and base button visibility and refreshes
            // TimeSkipper and CollectAll. This assignment is the first point at which those
            // buttons reflect the real state.
            set
            {
                _parentMainScreen = value;
                MapButton.gameObject.SetActive(_parentMainScreen.CanShowMapButton);
                BaseButton.gameObject.SetActive(_parentMainScreen.CanShowBaseButton);
                SetButtonsVisibility();
            }
        }

        private InventoryFacade InventoryFacade
        {
            get { return InventoryFacade.Instance; }
        }

        private void Awake()
        {
            _adController = GameInstances.adController;
            
            InventoryButton.onClick.AddListener(OnInventoryButtonClick);
            MapButton.onClick.AddListener(OnMapButtonClick);
            // The map and base buttons share one handler, and MainScreen decides what it does.
            BaseButton.onClick.AddListener(OnMapButtonClick);
            HcButton.onClick.AddListener(OnShopButtonClick);
            ScButton.onClick.AddListener(OnShopButtonClick);
            FreeModeButton.onClick.AddListener(OnFreeModeButtonClick);
            MenuButton.onClick.AddListener(OnMenuButtonClick);
            CancelEditionButton.onClick.AddListener(OnCancelEditionButtonClick);
            // Both components receive CanShowBaseButtons, which reads _parentMainScreen. Their
            // UpdateActive must therefore not run before the parent is set.
            TimeSkipper.Configure(CanShowBaseButtons);
            CollectAll.Configure(CanShowBaseButtons);

            InstantiateHypercube();
        }

        private void InstantiateHypercube()
        {
            if(FeatureService.Instance.IsFeatureEnable("limitedHypercube"))
            {
                _hypercube = Instantiate(LimitedHypercubePrefab, HypercubeContainer);
            }
            else
            {
                _hypercube = Instantiate(UnlimitedHypercubePrefab, HypercubeContainer);
            }

            // The hypercube's play action routes every tap through the availability and pending-ad
            // checks below.
            _hypercube.SetPlayAction(OnRandomChallengeButtonClick);
        }

        private void Start()
        {
            // Passes force as false for the first count shown.
            RefreshInventoryNotificationValue(false);
        }

        private void OnInventoryButtonClick()
        {
            ParentMainScreen.OnInventoryButtonClick();
        }

        private void OnShopButtonClick()
        {
            ParentMainScreen.OnShopButtonClick();
        }

        private void OnFreeModeButtonClick()
        {
            // When freeMode is disabled, each click instantiates a new locked-mode tooltip under
            // the button's parent instead of opening the mode.
            if (FeatureService.Instance.IsFeatureEnable("freeMode"))
            {
                ParentMainScreen.OnFreeModeButtonClick();
            }
            else
            {
                var container = FreeModeButton.transform.parent;
                var go = AssetsManager.LoadPrefab("Prefabs/Screens/Main/LockedFreeModeInfoTooltip");
                
                Instantiate(go, container);
            }
        }

        private void OnMenuButtonClick()
        {
            ParentMainScreen.OnMenuButtonClick();
        }

        private void OnCancelEditionButtonClick()
        {
            ParentMainScreen.OnCancelEditionButtonClick();
        }

        /// <summary>
        /// Skips the availability and ad checks and calls StartChallenge on the hypercube directly.
        /// </summary>
        public void PlayRandom()
        {
            _hypercube.StartChallenge();
        }

        private void OnRandomChallengeButtonClick()
        {
            // The special animation plays on every tap, even when no challenge is available.
            _hypercube.ForceSpecialAnim();
            if (RandomChallengeAvailable())
            {
                if (HasPendingVideo())
                {
                    ShowAdMessageOrStartGame();
                }
                else
                {
                    StartRandomGame();
                }
            }
        }

        private bool RandomChallengeAvailable()
        {
            return PlayerFacade.Instance.RandomChallengeAvailable();
        }

        void ShowAdMessageOrStartGame()
        {
            // When an ad is available, the popup callback ignores its result and always goes on to
            // play the ad. When no ad is available, a failure event is logged and the game starts
            // anyway.
            if (_adController.Available())
            {
                MessagePopup.Show("VIDEO_PENDING", "VIDEO_PENDING",
                (popup, res) =>
                {
                    ShowAdAndStartGame();
                });
            }
            else
            {
                AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_FAILED_PENDING_AD);
                StartRandomGame();
            }
        }

        private void ShowAdAndStartGame()
        {
            // Closing the ad without watching it is a no-op, so the game does not start and the
            // pending-ad count stays the same.
            Action onClose = () => { };

            Action onAdWatched = () =>
            {
                AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_WATCHED_VIDEO_REWARD,
                    MetricsDataGenerator.DataForVideoAddOffer(PlayerFacade.Instance.GetRandomChallenge(), "fail_building"));
                // The pending-ad count drops only after the ad has been watched, and the game
                // starts right after.
                GameInstances.commandsManager.DecreasePendentAds();
                StartRandomGame();
            };

            _adController.PlayAd(onClose, onAdWatched, "NoMoreTime");
        }

        private void StartRandomGame()
        {
            // Sets input enabled to the AutoComplete flag, so input is off for a normal run and on
            // under auto-complete.
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParameter<bool>(CheatTool.Instance.AutoComplete));
            ProductionStatusContainer.gameObject.SetActive(false);
            StartCoroutine(DoTransitionAndPlay(_parentMainScreen.OnTapHypercube));
        }

        /// <summary>
        /// Under auto-complete this ignores play and calls OnTapHypercube directly, then refreshes
        /// hypercube interaction and player state. Otherwise it waits for the end of the frame,
        /// shows the loader block and the glitch screen, waits GlitchScreen2.MIN_TIME, and then
        /// invokes play.
        /// </summary>
        public IEnumerator DoTransitionAndPlay(Action play)
        {
            if (CheatTool.Instance.AutoComplete)
            {
                ParentMainScreen.OnTapHypercube();
                UpdateCanInteractWithHypercube();
                PlayerFacade.Instance.CheckPlayerState();
                yield return null;
            }
            else
            {
                yield return new WaitForEndOfFrame();

                ParentMainScreen.loaderBlockGO.SetActive(true);
                MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("GlitchScreen2", new GlitchScreen2Parameters(), UIScreenShowMode.IMMEDIATELY_EXCLUSIVE);
                yield return new WaitForSeconds(GlitchScreen2.MIN_TIME);

                play();
            }
        }

        static bool HasPendingVideo()
        {
            return PlayerFacade.Instance.GetStats().HasPendingAds();
        }

        void OnMapButtonClick()
        {
            ParentMainScreen.OnMapButtonClick();
        }

        /// <summary>
        /// force is passed straight through to the counter.
        /// </summary>
        public void RefreshInventoryNotificationValue(bool force)
        {
            InventoryNotis.SetValue(InventoryFacade.GetUnseenItemsCount(), force);
        }

        /// <summary>
        /// Hands the current unseen count to the counter's pause rather than displaying it.
        /// </summary>
        public void PauseNotifications()
        {
            InventoryNotis.PauseValue(InventoryFacade.GetUnseenItemsCount());
        }

        /// <summary>
        /// The base buttons follow the same flag as the map button.
        /// </summary>
        private bool CanShowBaseButtons()
        {
            return _parentMainScreen.CanShowMapButton;
        }

        private void SetButtonsVisibility()
        {
            TimeSkipper.UpdateActive();
            CollectAll.UpdateActive();
        }
        
        /// <summary>
        /// This is a public method, not Unity's OnDestroy, so the owner must call it to detach the
        /// click handlers.
        /// </summary>
        public void Destroy()
        {
            InventoryButton.onClick.RemoveListener(OnInventoryButtonClick);
            MapButton.onClick.RemoveListener(OnMapButtonClick);
            BaseButton.onClick.RemoveListener(OnMapButtonClick);
            ScButton.onClick.RemoveListener(OnShopButtonClick);
            HcButton.onClick.RemoveListener(OnShopButtonClick);
            FreeModeButton.onClick.RemoveListener(OnFreeModeButtonClick);
            MenuButton.onClick.RemoveListener(OnMenuButtonClick);
            CancelEditionButton.onClick.RemoveListener(OnCancelEditionButtonClick);

            TimeSkipper.Configure(CanShowBaseButtons);
            CollectAll.Configure(CanShowBaseButtons);
        }

        /// <summary>
        /// Hypercube interaction is enabled only while a random challenge is available.
        /// </summary>
        public void UpdateCanInteractWithHypercube()
        {
            _hypercube.CanInteract(RandomChallengeAvailable());
        }
    }
}
