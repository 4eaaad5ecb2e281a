/*
 * Binds one Stage data object to its map sprite. The stage's state (Deactivated, Activated,
 * Completed) is turned into StageControllerAnimation states, localized labels and a downloaded
 * thumbnail sprite. A tap is routed by cheat mode, editing mode and then state: an activated stage
 * starts its story level, a deactivated one is bought through commandsManager, and a completed one
 * opens a model preview. The purchase callback plays feedback, sends analytics and starts the
 * level one second later. Initialize must run before anything else, and OnDestroy undoes its event
 * subscriptions and task-trigger registration. Deferred unlock and completion animations are
 * flagged on the stage and played by the Check* methods.
 */
using Garvotor.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.Assertions;
using Garvotor.Tweening;
using Garvotor.Utils;
using Garvotor.Localization;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Sound;
using Game.Facades;
using Game.Settings;
using Game.Api;
using Game.Trades;
using Game.Data.Player.World.Events;
using Garvotor;
using Game.Logic;
using Game.Blueprints;
using Game.Utils;
using Game.UI;
using Game.Metrics;
using Game.TaskTriggers;
using Game.PlayerData;
using Game.Logic.Gameplay.Menu;

namespace Game.Map
{
    public class StageController : MapPurcheseableGameObject, IAnimableComponent
    {
        private const string SELECT_MODEL_SOUND = "Select_model";

        private Stage _stage;
        private global::Game.Logic.Gameplay.Menu.StageControllerAnimation stageAnimation;
        private GradeViewController _gradeViewController;
        private SpriteRenderer spriteModel;
        /// <summary>
        /// Guards PlayStoryLevel so repeated taps, or a tap plus the delayed start after buying,
        /// launch the level only once. Only Initialize clears it.
        /// </summary>
        private bool startingLevel;
        /// <summary>
        /// Becomes true only after a successful definition load. It stops repeat loads and decides
        /// whether PlayStoryLevel shows the loader screen.
        /// </summary>
        private bool isBlueprintLoaded;
        /// <summary>
        /// Captured once, so FixScale works from the original scale and successive thumbnails do
        /// not compound.
        /// </summary>
        private Vector3 baseModelScale;

        public void Initialize(Stage stage)
        {
            this._stage = stage;
            // Can be null if no child has a GradeViewController; the animation component's
            // Initialize tolerates that.
            this._gradeViewController = this.GetComponentInChildren<GradeViewController>();
            this.startingLevel = false;

            // ComponentId reads _stage.Id, so the stage must be assigned before registering.
            RegisterComponent();

            // Needs a child path modelParent/model with a SpriteRenderer; without it this line
            // throws and initialization stops here.
            this.spriteModel = this.transform.Find("modelParent").Find("model").GetComponent<SpriteRenderer>();
            this.baseModelScale = this.spriteModel.transform.localScale;
            this.isBlueprintLoaded = false;

            // These handlers are removed in OnDestroy; the pair must stay matched.
            stage.stageActivated += OnStageActivated;
            stage.stageCompleted += OnStageCompleted;

            this.stageAnimation = this.GetComponent<StageControllerAnimation>();
            this.stageAnimation.Initialize(this._gradeViewController);
        }

        /// <summary>
        /// Completed models can be previewed only after the player has finished the tutorial.
        /// </summary>
        private bool ModelPreviewEnabled
        {
            get
            {
                return AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial();
            }
        }

        private MapFacade MapFacade
        {
            get
            {
                return AbstractFacade<MapFacade>.Instance;
            }
        }

        #region MapPurcheseableGameObject

        public override void SetLayer(int layer)
        {
            this.spriteModel.sortingOrder = layer;
        }

        #endregion

        /// <summary>
        /// DebugIgnoreLocks forces the activated view whatever the state. Any state outside the
        /// three handled ones changes no animation, but the labels are still refreshed.
        /// </summary>
        public void UpdateView()
        {
            if (GameSettings.DebugIgnoreLocks || IsActivated())
            {
                SetActivatedState();
            }
            else if (this._stage.State == StageState.Deactivated)
            {
                SetDeactivatedState();
            }
            else if (this._stage.State == StageState.Completed)
            {
                SetCompletedState();
            }

            RefreshText();
        }

        private bool IsActivated()
        {
            return this._stage.State == StageState.Activated;
        }

        /// <summary>
        /// The templates receive the stage number, the cost from CostHelper.GetScAmount and a STATE
        /// key. A deactivated stage reads LOCKED or INACTIVE depending on IsLocked, and any
        /// unlisted state also reads LOCKED.
        /// </summary>
        private void RefreshText()
        {
            Dictionary<string, object> templateData = new Dictionary<string, object>();
            templateData.Add("STAGE_NUMBER", this._stage.Number);
            templateData.Add("STAGE_COST", CostHelper.GetScAmount(this._stage.Cost));

            switch (this._stage.State)
            {
                case StageState.Deactivated:
                    if (this._stage.IsLocked)
                        templateData.Add("STATE", "LOCKED");
                    else
                        templateData.Add("STATE", "INACTIVE");
                    break;
                case StageState.Activated:
                    templateData.Add("STATE", "ACTIVE");
                    break;
                case StageState.Completed:
                    templateData.Add("STATE", "COMPLETED");
                    break;
                default:
                    templateData.Add("STATE", "LOCKED");
                    break;
            }
            LocalizationHelper.RefreshTemplateLabels(this.gameObject, templateData);
        }

        /// <summary>
        /// The build animation plays on every call, but the definition is requested only while it
        /// has not yet loaded.
        /// </summary>
        private void SetActivatedState()
        {
            this.stageAnimation.StageActivated();
            if(isBlueprintLoaded){
                return;
            }
                base.StartCoroutine(LoadBlueprint(this._stage.BlueprintId, this._stage.BlueprintVersion));
        }

        /// <summary>
        /// Only the success flag is kept; the definition itself is not stored here. After a failure
        /// the flag stays false, so the next state change or level start tries again or shows the
        /// loader.
        /// </summary>
        private IEnumerator LoadBlueprint(string blueprintId, int blueprintVersion)
        {
            AsyncResult<GameData.BlueprintDefinition> getBlueprint =
                BlueprintsManager.Instance.GetBlueprintDefinition(blueprintId, blueprintVersion);

            yield return getBlueprint;

            if (getBlueprint.Success) {
                isBlueprintLoaded = true;
            } else {		
                Debug.LogErrorFormat("Error getting blueprint {0}: {1} - {2}", blueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
        }



        /// <summary>
        /// While an unlock animation is pending, the stage keeps its locked pose so that
        /// CheckActivationAnimation can later play the unlock from it. Otherwise an unlocked stage
        /// shows the buy pose.
        /// </summary>
        private void SetDeactivatedState()
        {
            if (this._stage.IsLocked || this._stage.AnimateActivated)
                this.stageAnimation.StageLocked();
            else
                this.stageAnimation.StageBuy();
        }

        private void SetCompletedState()
        {

            // When a completion animation is pending, CheckCompletedAnimation plays it and loads
            // the blueprint and thumbnail itself. The auto-complete cheat skips that deferral so
            // the idle state appears at once.
            if (this._stage.AnimateCompleted && !CheatTool.Instance.AutoComplete)
            {
                return; // Deferred animation to be triggered, do nothing
            }

            if(!isBlueprintLoaded){
                base.StartCoroutine(LoadBlueprint(this._stage.BlueprintId, this._stage.BlueprintVersion));
            }
            
            this.stageAnimation.StageCompletedIdle(this._stage.Grade);
            LoadStageThumbnail();
        }

        /// <summary>
        /// Plays the unlock only once. Setting Done and clearing the flag stops later calls, and
        /// SetDeactivatedState, from treating it as pending.
        /// </summary>
        public void CheckActivationAnimation()
        {
            if (this._stage.AnimateActivated)
            {
                this.stageAnimation.StageUnlocked();
                this._stage.AnimateActivatedDone = true;
                this._stage.AnimateActivated = false;
            }
        }

        public void CheckCompletedAnimation()
        {
            if(this._stage.AnimateCompleted)
            {
                this.stageAnimation.StageCompleted(this._stage.Grade);

                // Clearing the flag makes the next SetCompletedState show the idle pose instead of
                // deferring again.
                this._stage.AnimateCompleted = false;
                if(!isBlueprintLoaded){
                    base.StartCoroutine(LoadBlueprint(this._stage.BlueprintId, this._stage.BlueprintVersion));
                }
                LoadStageThumbnail();
            }
        }

        private void LoadStageThumbnail()
        {
            base.StartCoroutine(LoadTexture(this._stage.BlueprintId, this._stage.BlueprintVersion, this._stage.thumbnailUrl));
        }

        /// <summary>
        /// Both a success flag and non-null data are needed. Otherwise the error is logged and the
        /// current sprite is kept.
        /// </summary>
        IEnumerator LoadTexture(string blueprintId, int blueprintVersion, string thumbnailUrl)
        {
            AsyncResult<Texture2D> getTexture = BlueprintsManager.Instance.GetBlueprintThumbnail(blueprintId, blueprintVersion, thumbnailUrl);

            yield return getTexture;

            if (getTexture.Success && getTexture.Data != null)
            {
                SetSprite(getTexture.Data);                
            }
            else
            {
                Debug.LogErrorFormat("Error getting blueprint texture {0}: {1} - {2}", blueprintId, getTexture.ErrorCode, getTexture.ErrorMessage);
            }
        }

        private void SetSprite(Texture2D image)
        {   
            // The download may finish after this object is destroyed; Unity's null comparison
            // catches the destroyed renderer.
            if (this.spriteModel == null)
            {
                return;
            }

            Texture2D tex = image;

            // The sprite covers the whole texture with a centre pivot.
            Rect rect = new Rect(0, 0, tex.width, tex.height);
            Vector2 pivot = new Vector2(0.5f, 0.5f);
            
            spriteModel.sprite = Sprite.Create(tex, rect, pivot);

            FixScale(image);
        }

        private void FixScale(Texture2D image)
        {
            // Keeps the model the same on-screen width whatever the texture size. With a base x
            // scale of 0.5, a 512 px texture gives 256*0.5/512 = 0.25 and a 256 px one keeps 0.5.
            // Y uses the same value and z keeps the base.
            float value = 256f * this.baseModelScale.x / image.width;
            this.spriteModel.transform.localScale = new Vector3(value, value, this.baseModelScale.z);
        }

        /// <summary>
        /// Follows the same routing as OnTap's activated and deactivated branches, minus the cheat
        /// and editing checks. A completed stage does nothing here.
        /// </summary>
        public void BuyAndPlayLevel()
        {
            if (GameSettings.DebugIgnoreLocks || IsActivated())
            {
                PlayStoryLevel();
            }
            else if (this._stage.State == StageState.Deactivated)
            {
                GameInstances.commandsManager.ActivateStage(this._stage.Id, OnActivateValidation);
            }
        }

        /// <summary>
        /// Branch order matters: the auto-complete cheat wins first, and editing mode then blocks
        /// play and purchase before any state is checked.
        /// </summary>
        public override void OnTap()
        {
            if (CheatTool.Instance.AutoComplete)
            {
                // SetCompletedState is the callback, and with AutoComplete on it skips the
                // deferral and shows the idle state at once.
                CheatTool.Instance.CompleteStage(this._stage, SetCompletedState);
            }
            else if (MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<MainScreen>("MainScreen").IsCurrentModeEditing())
            {
                MessagePopup.Show("CANT_PLACE_MODEL", "CANT_PLACE_MODEL");
            }
            else if (GameSettings.DebugIgnoreLocks || IsActivated())
            {
                PlayStoryLevel();
            }
            else if (this._stage.State == StageState.Deactivated)
            {
                GameInstances.commandsManager.ActivateStage(this._stage.Id, OnActivateValidation);
            }
            else if(this._stage.State == StageState.Completed)
            {
                // Collects every completed stage on every island, in island then stage order, so
                // the preview popup can browse them. The list is built even when the preview is
                // not allowed.
                var stages = new List<PreviewItemData>();

                foreach(var island in MapFacade.GetIslands()){
                    foreach(var stage in island.Stages)
                    {
                        if(stage.State == StageState.Completed)
                        {
                            stages.Add(new PreviewItemData(stage.BlueprintId, stage.BlueprintVersion));
                        }
                    }
                } 

                if (ModelPreviewEnabled)
                {
                    MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().PreviewModel(this._stage.BlueprintId, this._stage.BlueprintVersion, "StageModelPreviewPopup", stages);
                    PlaySound("Select_model");
                }
            }
        }

        private void PlayStoryLevel()
        {
            if (startingLevel)
                return;

            startingLevel = true;

            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Stage_select"), 1f);

            // A modal loader covers the wait when the blueprint definition has not loaded yet.
            if (!this.isBlueprintLoaded) {
                MonoBehaviourSingleton<UIManager>.Instance.ShowScreen("LoaderScreen", UIScreenShowMode.MODAL);
            }

            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().PlayStoryLevel(this._stage);
        }

        /// <summary>
        /// Any rejection plays the blocked sound and sends a failed-unlock event. Only CantAfford
        /// and Locked add a message: a no-coins popup, or a task given the stage and island ids.
        /// Success plays the buy sound and the bought animation, sends unlock and coins-spent
        /// events, then starts the level after the delay.
        /// </summary>
        private void OnActivateValidation(Validation validation)
        {
            if (!validation.Success)
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Stage_blocked"), 1f);

                if (validation.Cause == RejectCause.CantAfford)
                {
                    ShowMessagePopupNoCoins();
                }
                else if (validation.Cause == RejectCause.Locked)
                {
                    TaskConfiguredManager.Instance.Execute("StageLockedMessage", new VariablesBag<string, string>(this._stage.Id, _stage.Island.Id));
                }

                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_BUY_LEVEL, MetricsDataGenerator.DataForUnlockStage(this._stage, false));
            }
            else
            {
                MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + "Stage_buy"), 1f);

                this.stageAnimation.StageBought();

                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_BUY_LEVEL, MetricsDataGenerator.DataForUnlockStage(this._stage, true));
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_MONT_COIN_SPENT, MetricsDataGenerator.DataForCoinsSpent("stage",CostHelper.GetScAmount(this._stage.Cost)));

                StartCoroutine(WaitForAnimationAndGoToPlayStage());
            }
        }

        /// <summary>
        /// The one-second wait lets the bought animation play before the level loads.
        /// </summary>
        private IEnumerator WaitForAnimationAndGoToPlayStage()
        {
            yield return new WaitForSeconds(1.0f);

            PlayStoryLevel();
        }

        private void OnStageActivated(object sender, ActivateStageEventArgs args)
        {
        }

        private void OnStageCompleted(object sender, CompleteStageEventArgs args)
        {
        }

        /// <summary>
        /// Removes the handlers added in Initialize so the stage's events no longer reach a
        /// destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            this._stage.stageActivated -= OnStageActivated;
            this._stage.stageCompleted -= OnStageCompleted;

            UnregisterComponent();
        }

        /// <summary>
        /// The stage id is the key used to register and unregister with the task trigger manager.
        /// </summary>
        public string ComponentId
        {
            get { return this._stage.Id; }
        }

        public GameObject GetGameObject() { return this.gameObject; }

        public void RunTweens(bool forward = true, System.Action onComplete = null){}
        public void StopTweens() { }

        public void RegisterComponent()
        {
            GameTaskTriggersManager.GetInstance().RegisterAnimableComponent(ComponentId, this);
        }

        public void UnregisterComponent()
        {

            // The manager instance can be null at this point, so unregistering is skipped then.
            if (GameTaskTriggersManager.GetInstance() != null)
            {
                GameTaskTriggersManager.GetInstance().UnregisterAnimableComponent(ComponentId);
            }
        }

        /// <summary>
        /// animId is ignored; every request plays the same grow and bob loop.
        /// </summary>
        public void DoAnimation(string animId)
        {
            Debug.Log("Animating Stage");
            CenteredGrowPingPong(this.gameObject);
        }

        /// <summary>
        /// Over 0.7 s the object scales to 1.1 times its current size and rises 0.034 in local y,
        /// then ping-pongs back on repeat. The loop never ends on its own.
        /// </summary>
        private void CenteredGrowPingPong(GameObject go)
        {
            TweenScale.Begin(go, 0.7f, go.transform.localScale*1.1f).SetPlayMethod(Garvotor.Tweening.Tweener.Method.PingPong).SetPlayStyle(Garvotor.Tweening.Tweener.Style.Repeat);
            TweenPosition.Begin(go, 0.7f, new Vector3(go.transform.localPosition.x, go.transform.localPosition.y+0.034f, go.transform.localPosition.z)).SetPlayMethod(Garvotor.Tweening.Tweener.Method.PingPong).SetPlayStyle(Garvotor.Tweening.Tweener.Style.Repeat);
        }

        private void PlaySound(string audioClip)
        {
            MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>("AudioClips/Fx/" + audioClip), 1f);
        }
    }
}
