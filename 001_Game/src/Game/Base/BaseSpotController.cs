/*
 * Drives one building spot on the base map: it turns taps into selection, replace, collect or
 * options actions, shows the placed model, and runs the reward-collection sequence. A tap in
 * selection mode hands the spot to the tap callback, or asks for confirmation when the spot is
 * occupied; outside selection mode an idle spot calls the callback with null, a ready spot
 * collects, and any other spot scrolls to itself and opens an options tooltip. Collecting plays
 * sparkles and a flying-reward effect, waits for the configured flying task, then sends a
 * CollectSpot command whose result clears the Collecting flag. Placing sends StartSpot and then
 * loads the blueprint and texture in parallel coroutines, with the texture routine waiting on the
 * blueprint routine before it builds the sprite. A screen-space production status widget follows
 * the spot every frame and is destroyed along with it.
 */
using System;
using System.Collections;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.Tweening;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Api;
using Game.Blueprints;
using Game.Data.Player.Base;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Metrics;
using Game.PlayerData;
using Game.TaskTriggers;
using Game.UI;
using Game.UI.Popups;
using BasePopup = Game.UI.Popups.BasePopup;
using Game.Utils;
using Game.Trades;
using UnityEngine;
using UnityEngine.Events;

namespace Game.Base
{
    public class BaseSpotController : ClickeableGameObject, IAnimableComponent
    {
        /// <summary>
        /// Minimum seconds between the start of texture loading and the placing animation.
        /// </summary>
        private const float PlaceModelDelay = 0.5f;
        private const string PlaceModelSound = "Place_model";
        private const string Active = "Active";
        private const string Inactive = "Inactive";
        private const string Placing = "Placing";
        private const string Selection = "Selection";
        private const string StartFlyingTrigger = "Phase1";
            
        public SpriteRenderer SpotSpriteCurrency;
        public Sprite SoftCurrency;
        public Sprite HardCurrency;

        private BlueprintDefinition _bpDefinition;
        private Action<BaseSpotController> _onSpotTap;
        private Action<BaseSpotController> _onTryCollectSpot;
        private Vector3 _modelStartSize;
        private SpriteRenderer _modelSprite;
        private Spot _spot;
        private GameObject _currentFx;
        private Animator _animator;

        private BaseSpotProductionStatusController _baseSpotProductionStatusController;
        private bool _isInSelectionState;
        private GameObject _spotRewardFlying;
        private SoundChannel _collectCurrencyTravelChannel;
        /// <summary>
        /// True while LoadTexture runs, so ShowSelectionState does not swap the placing animation
        /// for the Active one.
        /// </summary>
        private bool _isPlacingItem;
        /// <summary>
        /// Kept so LoadTexture can yield on it and build the sprite only after _bpDefinition is
        /// loaded.
        /// </summary>
        private Coroutine _loadBlueprintRoutine;

        public string Id { get { return _spot.Id; } }
        public bool Collecting { get; private set; }

        private BlueprintsManager BlueprintsManager
        {
            get { return MonoBehaviourSingleton<BlueprintsManager>.Instance; }
        }

        public void Init(Spot spot, Action<BaseSpotController> onSpotTap, Action<BaseSpotController> onTryCollectSpot)
        {
            _onSpotTap = onSpotTap;
            _onTryCollectSpot = onTryCollectSpot;
            _spot = spot;

            // Registration uses ComponentId, which reads _spot, so _spot must be assigned first.
            RegisterComponent();
                
            // Expects a child "modelParent" with a grandchild "model" carrying a SpriteRenderer;
            // Find returns null otherwise and the next call throws.
            _modelSprite = transform.Find("modelParent").Find("model").GetComponent<SpriteRenderer>();
            _modelStartSize = Vector3.one * 1f;
                
            _animator = GetComponent<Animator>();

            AddTag(_spot.Id);
        }

        public void InitView()
        {
            // Restores the model of an already running or ready spot on load, without the placing
            // animation.
            if (_spot.IsProductive || _spot.IsReady)
            {
                OnPlacedItem(InventoryFacade.Instance.GetItemByBlueprintId(_spot.BlueprintId),false);
            }
        }

        public override void OnTap()
        {
            // Taps are ignored while a collection is in progress, including taps forwarded from
            // the production status widget.
            if (Collecting)
            {
                return;    
            }
                
            if (_isInSelectionState)
            {
                if (_spot.IsIdle)
                {
                    if (_onSpotTap != null)
                    {
                        _onSpotTap(this);
                    }
                }
                else
                {
                    OpenReplaceItemPopUpAndPlace();
                }
            }
            else if (_spot.IsIdle)
            {
                if (_onSpotTap != null)
                {
                    // Null tells the callback the tap came from an idle spot outside selection
                    // mode rather than a spot chosen for placement.
                    _onSpotTap(null);
                }
            }
            else if (_spot.IsReady)
            {
                OnCollect();
            }
            else
            {
                OnShowOptions();
            }
        }

        private void OnShowOptions()
        {
            // Options open only when tooltips are enabled and no collection is running; the popup
            // opens after a 0.3 second scroll to the spot.
            if (!BaseFacade.Instance.AreTooltipsEnabled())
                return;

            bool isCollecting = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().IsCollecting;
            if (isCollecting)
                return;

            BaseFacade.Instance.ScrollToSpot(_spot.Patch.Lot.Id, _spot.Patch.Id, _spot.Id, ShowOptionsPopup, 0.3f);
        }

        private void OpenReplaceItemPopUpAndPlace()
        {
            ConfirmationPopup.Show("REPLACE_MODEL", "REPLACE_MODEL", delegate (UIPopup popup, UIPopupResult result) {
                    // Only an OK result forwards the spot for replacement; any other result does
                    // nothing.
                    if (result == UIPopupResult.OK && _onSpotTap != null)
                    {
                        _onSpotTap(this);
                    }
                }
            );
        }

        private void OnCollect()
        {
            if (_onTryCollectSpot != null)
                _onTryCollectSpot(this);
                
            // Collecting is set and the collecting count raised before any effect plays; the count
            // is lowered in WaitRewardFlyingFinish only when the server validates the collect.
            Collecting = true;
            BaseFacade.Instance.SumCollectingSpot();
            GameObject sparklesPrefab = AssetsManager.LoadPrefab("Prefabs/Base/RewardSpotFx");
            GameObject spotRewardSparkles = Instantiate(sparklesPrefab, transform);
            // Both the sparkles and the flying effect start at the spot raised by the production
            // status offset, so they line up with the hidden status widget.
            spotRewardSparkles.transform.position = transform.position + ProductionStatusPositionOffset();
                
            _baseSpotProductionStatusController.gameObject.SetActive(false);

            PlayCollectSound();
            AnimateFlyingToHud();
        }

        private void PlayCollectSound()
        {
            // A reward with any soft currency counts as soft currency; anything else is treated as
            // hard currency, and CurrencyIconId, RewardTrigger and SendCollectEvent use the same
            // test.
            bool isSCReward = RewardHelper.GetScAmount(_spot.Performance.Reward) > 0;
            if (isSCReward)
            {
                PlaySound("Cube_collect_SFX");
            }
            else
            {
                PlaySound("Gem_pickup_SFX");
            }
        }

        private void AnimateFlyingToHud()
        {
            GameObject rewardFlyingPrefab = AssetsManager.LoadPrefab("Prefabs/Base/RewardFlyinsFx");
            
            // The flying effect is a UI object, so the spot's world position is converted to
            // screen space with the main camera.
            Transform basePanelTransform =  MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen<MainScreen>().GetBasePanelFrontTransform();
            _spotRewardFlying = Instantiate(rewardFlyingPrefab, basePanelTransform);
            _spotRewardFlying.transform.position = Camera.main.WorldToScreenPoint(transform.position + ProductionStatusPositionOffset());

            AnimationEventListener animationListener = _spotRewardFlying.GetComponent<AnimationEventListener>();
            // The flight starts from the "Phase1" animation event; the handler removes itself
            // first so later events with that name do not start it again.
            animationListener.AddAction(StartFlyingTrigger, delegate
            {
                animationListener.RemoveAction(StartFlyingTrigger);
                TaskStatus collectTaskStatus = StartFlyingAnimation();
                StartCoroutine(WaitRewardFlyingFinish(collectTaskStatus));
            });

            Animator animator = _spotRewardFlying.GetComponent<Animator>();
            animator.SetTrigger(RewardTrigger());
        }

        private TaskStatus StartFlyingAnimation()
        {
            // The travel sound channel is kept so WaitRewardFlyingFinish can stop it when the
            // flight ends.
            _collectCurrencyTravelChannel = PlaySound("Travel_collect_SFX");

            return TaskConfiguredManager.Instance.Execute("RewardFlying", new
            {
                sparklesTransform = _spotRewardFlying.transform,
                fromPos = _spotRewardFlying.transform.position,
                iconId = CurrencyIconId(),
                spotId = _spot.Id
            });
        }

        private IEnumerator WaitRewardFlyingFinish(TaskStatus taskStatus)
        {
            // Polls once per frame until the RewardFlying task reports it has completed.
            while (!taskStatus.Completed)
            {
                yield return null;
            }
            _collectCurrencyTravelChannel.Stop();

            // The CollectSpot command is sent only after the flight animation ends.
            GameInstances.commandsManager.CollectSpot(_spot.Id, delegate (Validation validation)
                {
                    if (validation.Success)
                    {
                        BaseFacade.Instance.SubstractCollectingSpot();
                        SendCollectEvent();

                    }
                    else
                    {
                        // A failed validation reports a reload error and shows a popup whose close
                        // restarts the app.
                        GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_RELOAD_ERROR, MetricsDataGenerator.DataForErrorReloadEvent("CollectSpot ValidationFailed", string.Empty));
                        MessagePopup.Show("ERROR", "ERROR_RELOAD", delegate(UIPopup popup, UIPopupResult res) {
                            MonoBehaviourSingleton<GameLogic>.Instance.RestartApp();
                        });
                    }
                    // Runs on both success and failure, so the spot accepts taps again and the
                    // status widget reappears.
                    Collecting = false;
                    RestartProductionStateIndicator();
                }
            );
        }

        private void SendCollectEvent()
        {
            bool isSCReward = RewardHelper.GetScAmount(_spot.Performance.Reward) > 0;
            string rewardCurrency = isSCReward ? "softCurrency" : "hardCurrency";
            int rewardAmount = RewardHelper.GetAmount(_spot.Performance.Reward);
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_COLLECT_SPOT,
                MetricsDataGenerator.DataForCollectSpot(rewardAmount, rewardCurrency));
        }
            
        private string CurrencyIconId()
        {
            bool isSCReward = RewardHelper.GetScAmount(_spot.Performance.Reward) > 0;
            return isSCReward ? "scIcon" : "hcIcon";
        }

        private void RestartProductionStateIndicator()
        {
            _baseSpotProductionStatusController.gameObject.SetActive(true);
            _baseSpotProductionStatusController.Restart();
        }

        private string RewardTrigger()
        {
            bool isSCReward = RewardHelper.GetScAmount(_spot.Performance.Reward) > 0;
            return isSCReward ? "SCReward" : "HCReward";
        }

       private void ShowOptionsPopup()
       {
           // The tooltip offers replace and remove actions and is raised by
           // ActionsTooltipPositionOffset above the spot.
           var paramters = new BasePopup.SpotOptionsTooltipParamters
           {
               Target = transform, OnReplace = ReplaceItem, OnRemove = RemoveItem, Spot = _spot,
               TooltipHightOffset = ActionsTooltipPositionOffset()
           };
           MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("PopupToolTipOptions", paramters, UIPopupShowMode.Click);
       }

        private void ReplaceItem()
        {
            if (_onSpotTap != null)
            {
                _onSpotTap(this);
            }
        }

        private void RemoveItem()
        {
            // Blueprint and rarity are captured before StopSpot so the remove event reports the
            // model that was on the spot when removal was requested.
            var blueprintId = _spot.BlueprintId;
            var rarity = _spot.Rarity;
            GameInstances.commandsManager.StopSpot(_spot.Id, validation => {
                if (validation.Success)
                {
                    SendRemoveEvent(blueprintId, rarity);
                    // The view updates only after the server validates; on failure nothing
                    // changes.
                    OnRemovedItem();
                }
            });
        }

        public void OnRemovedItem()
        {
            _bpDefinition = null;
            SetInactiveStateView();
            _modelSprite.sprite = null;
            DestroyProductionStatusGameobject();
            SpawnFx("FXExplosionRemoveModel");
        }

        public void PlaceItem(InventoryItem item)
        {
            // Only a Productive spot counts as a replacement; its previous blueprint id goes into
            // the replace event.
            var wasActive = _spot.State == SpotState.Productive;
            var prevModelId = wasActive ? _spot.BlueprintId : null;
            GameInstances.commandsManager.StartSpot(_spot.Id, item.ModelId,item.Type, validation =>
            {
                if (validation.Success)
                {
                    SendPlaceEvent(item, wasActive, prevModelId);
                    OnPlacedItem(item,true);
                }
            });
        }

        private void SendPlaceEvent(InventoryItem item, bool wasActive, string prevModelId)
        {
            if (wasActive)
            {
                // firstTime is read before the flag is set, so only the first replacement reports
                // true; the local flag is set and the server told once.
                var firstTime = !PlayerFacade.Instance.GetStats().HasEverReplacedModel;
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_REPLACE_MODEL,
                    MetricsDataGenerator.DataForReplaceModel(item.BlueprintId, item.Rarity, _spot.Id, prevModelId, firstTime));
                if(!PlayerFacade.Instance.GetStats().HasEverReplacedModel)
                {
                    PlayerFacade.Instance.GetStats().HasEverReplacedModel = true;
                    GameInstances.commandsManager.RegisterReplaceModelFirstTime();
                }
            }
            else
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_PLACE_MODEL,
                    MetricsDataGenerator.DataForPlaceModel(item.BlueprintId, item.Rarity, _spot.Id));
            }
        }

        private void SendRemoveEvent(string blueprintId, ModelRarity rarity)
        {
            // Same first-time pattern as replacement: read the flag, send the event, then set the
            // flag and register it with the server.
            var firstTime = !PlayerFacade.Instance.GetStats().HasEverRemovedModel;
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_BB_REMOVE_MODEL,
                MetricsDataGenerator.DataForRemoveModel(blueprintId, rarity, _spot.Id,firstTime));
            if(!PlayerFacade.Instance.GetStats().HasEverRemovedModel)
            {
                PlayerFacade.Instance.GetStats().HasEverRemovedModel = true;
                GameInstances.commandsManager.RegisterRemoveModelFirstTime();
            }
        }

        private void OnPlacedItem(InventoryItem item, bool showAnim)
        {
            // Clearing the old definition makes both offsets return zero until the new blueprint
            // loads.
            _bpDefinition = null;
            // Both coroutines start together, but LoadTexture waits on this routine before it uses
            // _bpDefinition.
            _loadBlueprintRoutine = StartCoroutine(LoadBlueprint(item.BlueprintId, item.BlueprintVersion, item.Type));
            StartCoroutine(LoadTexture(item.BlueprintId, item.BlueprintVersion, showAnim));
            DestroyProductionStatusGameobject();
            // The old status widget is replaced with a new one bound to the current spot.
            InstantiateProductionStatusGameobject();
        }

        private void InstantiateProductionStatusGameobject()
        {
            GameObject productionStatusGameobject = AssetsManager.LoadPrefab("Prefabs/Base/ProductionStatus");
            if (productionStatusGameobject == null)
            {
                return;
            }
                
            MainScreen mainScreen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen<MainScreen>();
            Transform container = mainScreen.GetProductionStatusContainerTransform();
            GameObject productionStatus = Instantiate(productionStatusGameobject, container);
            _baseSpotProductionStatusController = productionStatus.GetComponent<BaseSpotProductionStatusController>();
            // Tapping the widget runs the same OnTap logic as tapping the spot.
            _baseSpotProductionStatusController.Initialize(_spot, OnTap);
        }

        private void Update()
        {
            if (_baseSpotProductionStatusController != null)
            {         
                // Keeps the screen-space widget over the spot as the camera moves.
                _baseSpotProductionStatusController.transform.position = Camera.main.WorldToScreenPoint(transform.position + ProductionStatusPositionOffset());
            }
        }

        private Vector3 ProductionStatusPositionOffset()
        {
            // Half the larger of Height and Depth, scaled by 0.25; for example Height 8 and Depth
            // 4 give max(4, 2) × 0.25 = 1 unit up.
            return _bpDefinition != null ? Mathf.Max(_bpDefinition.Height * .5f, _bpDefinition.Depth * .5f) * Vector3.up * .25f : Vector3.zero;
        }

        private Vector3 ActionsTooltipPositionOffset()
        {
            // Same measure scaled by 0.1, so Height 8 and Depth 4 give 0.4 units up.
            return _bpDefinition != null ? Mathf.Max(_bpDefinition.Height * .5f, _bpDefinition.Depth * .5f) * Vector3.up * .1f : Vector3.zero;
        }

        public void ShowSelectionState(bool selected)
        {
            _isInSelectionState = selected;
            // The currency icon is chosen from the COMMON rarity reward, whatever rarity is
            // placed.
            SetSpotCurrencySprite();

            // Selection always wins; otherwise idle spots go inactive and occupied spots return to
            // Active unless a model is still being placed.
            if (selected)
            {
                PlayAnim(Selection);
            }
            else if (_spot.IsIdle)
            {
                SetInactiveStateView();
            }
            else if(!_isPlacingItem)
            {
                ClearFxs();
                PlayAnim(Active);
            }
        }

        private void SetSpotCurrencySprite()
        {
            SpotSpriteCurrency.sprite =
                RewardHelper.GetScAmount(_spot.PerformancePerRarity[ModelRarity.COMMON].Reward) > 0 ?
                    SoftCurrency : HardCurrency;
        }

        private void PlayAnim(string anim)
        {
            if (_animator != null)
            {
                _animator.Play(anim);
            }
        }

        public void AnimateTimeSkipped()
        {
            // Assumes a status widget exists, as it does for a spot that has a placed model.
            _baseSpotProductionStatusController.AnimateTimeSkipped();
        }

        private void SetInactiveStateView()
        {
            ClearFxs();
            PlayAnim(Inactive);
        }

        private IEnumerator LoadBlueprint(string blueprintId, int blueprintVersion,ModelType modelType)
        {
            // BASE models use the shared blueprint lookup and all other model types use the
            // personal one.
            var getBlueprint = modelType == ModelType.BASE
                ? BlueprintsManager.GetBlueprintDefinition(blueprintId, blueprintVersion)
                : BlueprintsManager.GetPersonalBlueprintDefinition(blueprintId, blueprintVersion);
                
            yield return getBlueprint;
                
            if (getBlueprint.Success)
            {
                _bpDefinition = getBlueprint.Data;
            }
            else
            {
                Debug.LogErrorFormat("Error getting blueprint {0}: {1} - {2}", blueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
        }

        private IEnumerator LoadTexture(string blueprintId, int blueprintVersion, bool showAnim = false)
        {
            _isPlacingItem = true;
            float startingTime = Time.time;
            var getTexture = BlueprintsManager.GetBlueprintTexture(blueprintId, blueprintVersion);

            yield return getTexture;
            // Waiting on the blueprint routine guarantees the size data is ready, or has failed,
            // before the sprite is built.
            yield return _loadBlueprintRoutine;

            if (getTexture.Success)
            {
                ClearFxs();
                if (showAnim)
                {
                    // The wait counts from the start of loading, so a load that took 0.7 s already
                    // meets the 0.5 s delay and does not wait again.
                    while (Time.time - startingTime < PlaceModelDelay)
                    {
                        yield return null;
                    }
                    PlayAnim(Placing);
                    SpawnPlacingFx();
                }
                else
                {
                    PlayAnim(Active);
                }

                Texture2D texture = getTexture.Data;

                // If the blueprint failed to load, no sprite is built even though the texture
                // arrived.
                if (_modelSprite != null && _bpDefinition != null)
                {
                    // The pivot drops by 1% of the blueprint Height; Height 10 gives a pivot Y of
                    // 0.5 - 0.1 = 0.4.
                    _modelSprite.sprite =
                        Sprite.Create(
                            texture,
                            new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f - (_bpDefinition.Height*0.01f)));
                    // Scale is normalised to a 256-pixel-wide texture, then grows with the largest
                    // dimension divided by 10, capped at 2: a 512-wide texture with largest
                    // dimension 30 gives 0.5 × min(2, 3) = 1.0.
                    _modelSprite.transform.localScale = _modelStartSize * (256f / _modelSprite.sprite.texture.width);
                    var maxScale = Mathf.Max(_bpDefinition.Width, Mathf.Max(_bpDefinition.Height, _bpDefinition.Depth));
                    _modelSprite.transform.localScale = _modelSprite.transform.localScale * Mathf.Min(2, maxScale/10f);
                }

            }
            else
            {
                Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
            }
            // Cleared on success and on failure alike, so selection changes can set the view
            // again.
            _isPlacingItem = false;
        }

        private void SpawnPlacingFx()
        {
            SpawnFx("FXCubosExplosionSpot");
            TaskConfiguredManager.Instance.Execute("ShakeCamera", new {duration = 0.8f});
            PlaySound(PlaceModelSound);
        }

        private void SpawnFx(string prefabName)
        {
            // The previous effect is destroyed two seconds later, not at once, so it can finish
            // while the new one starts.
            Destroy(_currentFx, 2);
            var loadPath = string.Format("{0}{1}", "Particles/Map/", prefabName);
            _currentFx = Instantiate(AssetsManager.LoadPrefab(loadPath));
            _currentFx.transform.SetParent(transform, false);
        }

        private void ClearFxs()
        {
            Destroy(_currentFx);
        }

        private void OnDestroy()
        {
            UnregisterComponent();
            DestroyProductionStatusGameobject();
        }

        private void DestroyProductionStatusGameobject()
        {
            if (_baseSpotProductionStatusController != null)
            {
                Destroy(_baseSpotProductionStatusController.gameObject);
            }
        }

        /// <summary>
        /// Clips are loaded by name from the AudioClips/Fx/ Resources folder on every call.
        /// </summary>
        private static SoundChannel PlaySound(string soundFxName)
        {
            var soundClip = Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", soundFxName));
            return MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(soundClip, 1);
        }

        #region IAnimableComponent

        public string ComponentId { get { return _spot.Id; } }

        public GameObject GetGameObject()
        {
            return gameObject;
        }

        public void RunTweens(bool forward = true, Action onComplete = null)
        {
        }

        public void StopTweens()
        {
        }

        public void RegisterComponent()
        {
            GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
        }

        public void UnregisterComponent()
        {
            // Unregistering is skipped when the task triggers manager instance is null.
            if (GameTaskTriggersManager.GetInstance() != null)
            {
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
            }
        }

        public void DoAnimation(string animId)
        {
            // The animation id is ignored; every request plays the same grow-and-bob tween.
            Debug.Log("Animating Stage");
            CenteredGrowPingPong(gameObject);
        }

        private void CenteredGrowPingPong(GameObject go)
        {
            // Over 0.7 s the object grows to 110% and rises 0.034 units, then plays back and forth
            // with no end.
            TweenScale.Begin(go, 0.7f, go.transform.localScale*1.1f).SetPlayMethod(Tweener.Method.ONCE_PING_PONG_FOREVER).SetPlayStyle(Tweener.Style.PLAY_YOYO);
            TweenPosition.Begin(go, 0.7f, new Vector3(go.transform.localPosition.x, go.transform.localPosition.y + 0.034f, go.transform.localPosition.z)).SetPlayMethod(Tweener.Method.ONCE_PING_PONG_FOREVER).SetPlayStyle(Tweener.Style.PLAY_YOYO);
        }

        #endregion
    }
}
