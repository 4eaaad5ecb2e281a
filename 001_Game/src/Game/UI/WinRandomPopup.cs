/*
 * Reward popup shown after a challenge is won. It previews the won model in a render texture,
 * highlights its rarity, shows any soft-currency reward, and lets the player continue, place the
 * model or sell it. Place and sell share the _actionsEnabled guard so that only one of them starts
 * per showing. Every close path goes through OnClosing, which removes the preview, and then
 * OnPopupClosed, which runs the OnContinue callback from the parameters. The TakePhoto hooks hide
 * the popup and its preview while a photo popup is open.
 */
using Garvotor.Localization;
using Garvotor.Locks.Definitions;
using Garvotor.Sound;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Functional.Maybe;
using Game.Api;
using Game.Api.Effects;
using Game.Data.Player.Economy;
using Game.Data.Player.Inventory;
using Game.Extensions;
using Game.Facades;
using Game.Inputs;
using Game.Localization;
using Game.Metrics;
using Game.PlayerData;
using Game.Trades;
using Game.Utils;
using Game.Utils.Collections;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class WinRandomPopup : UIPopup, ITakePhotoPopupInstantiator
    {
        public const string POPUP_NAME = "WinRandomPopup";	//	Popup Name

        public WinRandomPopupPanels rateAndInfoPanels;			//	the panel of the popup containing infomation about the item the player just won

        public WinRandomPopupData WinRandomPopupData;

        public GameObject LoaderBlockGO;						//	Loader Bloquer

        public Button ContinueButton;							//	Continue Btn

        public Button SellModelButton;							//	Sell Btn

        public Button PlaceModelButton;							//	Place Btn
        public GameObject SellModelInfo;
        public GameObject CurrenciesHeader;

        /// <summary>
        /// Cleared by the first place or sell action, and set again only on init or when a sale is
        /// cancelled, so a double tap cannot start two actions.
        /// </summary>
        private bool _actionsEnabled;

        public List<GameObject> exceptionalUI;
        public UserUI Hud;
        public RawImage Portrait;
        public RenderTexture Texture;

        ModelPortraitManager _preview;
        Action _onContinue;
        Action _onPlace;
        string _blueprintName;
        SoundChannel _coinSoundChannel;

        private InventoryFacade InventoryFacade
        {
            get
            {
                return InventoryFacade.Instance;
            }
        }

        protected override void OnPopupAwake()
        {
            LoaderBlockGO.SetActive(false);
        }

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            // Reset on every init so each showing starts with actions allowed.
            _actionsEnabled = true;

            // Parameters must be WinPopupParameters. The `as` cast gives null for any other type,
            // and the reads below would then fail.
            var p = parameters as WinPopupParameters;

            SetContinueBtnListener();
            SetSellModelBtnState();
            SetPlaceModelBtnState();

            _onContinue = p.OnContinue;
            _onPlace = p.OnPlace;
            SetEffects(p);

            // Kept because the sale later uses this id to look up the inventory item and to send
            // the sell command.
            _blueprintName = p.BpDef.Id;
            CreateModelPortraitManager(p.BpDef);

            WinRandomPopupData.Initialize(p.ChallengeDef, p.Effects);
            InitializeTakePhoto();
        }

        public void OnPlace()
        {
            if (!_actionsEnabled) return;
            _actionsEnabled = false;

            DisableButtons();
            // _onPlace runs before Close, and the OnContinue callback still runs afterwards from
            // OnPopupClosed.
            _onPlace.Invoke();
            Close();
        }

        private void SetContinueBtnListener()
        {
            ContinueButton.onClick.AddListener(CloseOk);
        }

        private void SetSellModelBtnState()
        {
            // When the "sellModels" feature is off, the sell button and its info object are hidden
            // instead of wired.
            if (FeatureService.Instance.IsFeatureEnable("sellModels"))
            {
                SellModelButton.onClick.AddListener(OnSellModelClick);
            }
            else
            {
                SellModelButton.gameObject.SetActive(false);
                SellModelInfo.SetActive(false);
            }
        }

        private void SetPlaceModelBtnState()
        {
            PlaceModelButton.onClick.AddListener(() => OnPlace());
        }

        private void SetEffects(WinPopupParameters p)
        {
            // Each AddModel effect restyles the hex UI in turn, so with several the last rarity
            // decides the look. Only the first AddSoftCurrency quantity, if any, is shown.
            p.Effects.OfType<AddModel>().Select(addModel => addModel.Model.Rarity).ForEach(SetHexUIByRarity);
            p.Effects.OfType<AddSoftCurrency>().Select(addSoftCurrency => addSoftCurrency.Quantity).FirstMaybe().Do(ShowSoftCurrencyReward);
        }

        private void ShowSoftCurrencyReward(int quantity)
        {
            Hud.ShowSoftCurrencyReward(quantity);

            StartCoroutine(ShowCoinAnimationHeader(null));
        }

        void SetHexUIByRarity(ModelRarity rarity)
        {
            // The exceptional-only objects are shown only for EXCEPTIONAL and hidden for every
            // other rarity.
            exceptionalUI.ForEach(go => go.SetActive(rarity == ModelRarity.EXCEPTIONAL));
            this.GetComponent<RarityHexUIGradient>().SetImagesGradients(rarity, true);
        }

        void CreateModelPortraitManager(GameData.BlueprintDefinition bpDef)
        {
            // Renders the blueprint's model into Texture, which Portrait then displays. The
            // preview object is removed in OnClosing.
            _preview = ModelPortraitManager.Create(bpDef, Texture, 0);
            _preview.Show();
            Portrait.texture = Texture;
            _preview.GenerateAndSaveThumb(0, null);
        }

        void OnSellModelClick()
        {
            if (!_actionsEnabled) return;
            _actionsEnabled = false;

            DisableButtons();

            var item = InventoryFacade.GetItemByModelId(_blueprintName);
            // The amount offered is the sell reward for the item's rarity, passed through
            // RewardHelper.GetScAmount. This is the same value WinRandomPopupData shows as the
            // model cost.
            var scAmount = RewardHelper.GetScAmount(InventoryFacade.GetItemSellReward(item.Rarity));
            ConfirmationPopup.Show("SELL", "TID_popup_sell_text", new string[1] { scAmount.ToString() }, (popup, result) =>
            {
                if (result == UIPopupResult.OK)
                {
                    OnModelSold(item);
                }
                else
                {
                    // On cancel the buttons and the guard are restored so the player can choose
                    // again.
                    EnableButtons();
                    _actionsEnabled = true;
                }
            });
        }

        void OnModelSold(InventoryItem item)
        {
            // Locks all three buttons, including Continue, while the sell command is pending.
            SellModelButton.interactable = false;
            PlaceModelButton.interactable = false;
            ContinueButton.interactable = false;

            GameInstances.commandsManager.SellModel(_blueprintName, (validation) =>
            {
                if (validation.Success)
                {
                    // After a successful sale, this logs the sale metric, sets the SELL_FROM
                    // session flag, removes the item from the unseen items, and closes with OK
                    // once the coin animation ends.
                    AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_INV_SELL_MODEL, MetricsDataGenerator.DataForSellItem(_blueprintName, "end_popup"));

                    SessionFlags.SetFlag(SessionFlagNames.SELL_FROM.ToString(), true);

                    InventoryFacade.RemoveFromUnseenItems(item);

                    StartCoroutine(ShowCoinAnimationHeader(() => CloseOk()));
                }
            }, null, null);
        }

        /// <summary>
        /// Leaves ContinueButton enabled; OnModelSold locks it separately.
        /// </summary>
        private void DisableButtons()
        {
            PlaceModelButton.interactable = false;
            SellModelButton.interactable = false;
        }

        private void EnableButtons()
        {
            PlaceModelButton.interactable = true;
            SellModelButton.interactable = true;
        }

        void CloseOk()
        {
            ClosePopup(UIPopupResult.OK);
        }

        /// <summary>
        /// The header slides in over 0.5 s, the HUD refreshes at 0.5 s, the header holds for 2 s
        /// and slides back over 0.5 s. The callback runs about 3 s after the start.
        /// </summary>
        IEnumerator ShowCoinAnimationHeader(Action callback)
        {
            var tweener = Tweener.Begin<TweenRectPosition>(CurrenciesHeader, 0.5f);
            tweener.PlayForward();
            yield return new WaitForSeconds(0.5f);
            Hud.Refresh();
            yield return new WaitForSeconds(2);
            tweener.PlayReverse();
            yield return new WaitForSeconds(0.5f);

            if (callback != null)
            {
                callback.Invoke();
            }
        }

        /// <summary>
        /// Used by the back key once rating is done. It shows the loader blocker and closes through
        /// Close rather than ClosePopup(OK).
        /// </summary>
        void onContinue()
        {
            LoaderBlockGO.SetActive(true);
            Close();
        }

        protected override void OnClosing()
        {
            // Removes the preview before the base closing logic runs.
            _preview.Remove();
            base.OnClosing();
        }

        protected override void OnPopupClosed()
        {
            base.OnPopupClosed();
            // Runs on every close path, including after place and sell.
            _onContinue.Invoke();
        }

        public override void OnAndroidBackKey()
        {
            // Until the panels report Rated, a back press is passed to their Continue instead of
            // closing the popup.
            if (rateAndInfoPanels.Rated)
            {
                onContinue();
            }
            else
            {
                rateAndInfoPanels.Continue();
            }
        }

        public void InitializeTakePhoto()
        {
            GetComponent<TakePhotoComponent>().Initialize();
        }

        public void TakePhotoPopupOpened()
        {
            SetDataEnabled(false);
        }

        public void TakePhotoPopupClosed()
        {
            SetDataEnabled(true);
        }

        void SetDataEnabled(bool enable)
        {
            // Hides the preview and the popup while the photo popup is open. The default input tag
            // is enabled only while they are hidden, which is the inverse of enable.
            _preview.gameObject.SetActive(enable);
            gameObject.SetActive(enable);
            MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(!enable);
        }

        /// <summary>
        /// Reads from WinRandomPopupData, so its Initialize must have found an item.
        /// </summary>
        public string GetBlueprintId()
        {
            return WinRandomPopupData.GetBlueprintId();
        }
    }
}
