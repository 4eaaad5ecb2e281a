/*
 * Runs one build challenge. It lays the blueprint out in voxel matrices and a platform usher,
 * creates the preloaded voxels over several frames, then runs the play loop, where placing and
 * removing voxels updates the counters in GameplayData and the colour stock. Callers go through
 * Initialize, then InitializeVoxelModel, whose callback fires once the preloaded voxels exist,
 * then SetColorsMenuInitialStock and SetGameMode, both of which need the state built there, and
 * then PreChallengeStarting and StartGame. Each frame UpdateGame feeds elapsed time to the rules.
 * When a rule ends the game, its result chooses a win animation and popup, a lose popup, or a
 * reset. A reset explodes the removable voxels, fades them out, restores the starting counters and
 * resumes. Every exit goes through ExecuteOnSuccess, which waits for the challenge's server
 * response before calling back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.VideoAds.Controller;
using Garvotor.Pax;
using Garvotor.Shared.Analytics;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Game.GameData;
using Side = Game.GameData.Voxel.Side;
using Game.Inputs;
using Game.Logic.Gameplay.ElementSpecifiers;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Logic.Gameplay.Menu;
using Game.Metrics;
using Game.Sound;
using TouchScript.Gestures;
using Game.UI;
using Game.Utils;
using Game.Facades;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class GameVoxelConstructor : BaseVoxelConstructor
    {
        public delegate void GameStartEventHandler();
        /// <summary>
        /// Starts as an empty lambda, so it can be raised without a null check. It is raised from
        /// WaitAndResume each time play starts or resumes after added time, but not after a bomb
        /// reset.
        /// </summary>
        public event GameStartEventHandler OnStart = () => { };

        public delegate void GameUpdateEventHandler();
        /// <summary>
        /// Raised at the end of every UpdateGame call that is not skipped because the game is
        /// paused or has no state.
        /// </summary>
        public event GameUpdateEventHandler OnUpdate = () => { };

        public delegate void GameFinishEventHabdler();
        /// <summary>
        /// Raised on a win or a loss and again from Dispose. A rule result of reset does not raise
        /// it.
        /// </summary>
        public event GameFinishEventHabdler OnFinish = () => { };

        public delegate void VoxelPlacedEventHabdler(VoxelController controller);
        /// <summary>
        /// Raised from VoxelCreated for both correct and incorrect placements, after the counters
        /// and the colour stock have been updated.
        /// </summary>
        public event VoxelPlacedEventHabdler OnVoxelPlaced = (a) => { };

        private IAdController _adController;

        /// <summary>
        /// Seconds left at which UpdateHud turns on the time alert. With a limit of 90 and 71
        /// seconds elapsed, 19 ≤ 20, so the alert is shown.
        /// </summary>
        private const int TimeAlertValue = 20;

        /// <summary>
        /// XP captured in Initialize, before the challenge is played. It is handed to the game-over
        /// and game-won parameter builders.
        /// </summary>
        private int _userPrevXp;
        private Action<IGameStateParameter> _onFinishGameCallback;
        private Action<IGameStateParameter> _onGotobaseBuilding;
        private Action _onRebuild;

        protected UI.GameplayScreen GameplayScreen;
        private VoxelColorsMenu _colorsMenu;

        public GameModeControllerBase GameModeController { get; private set; }

        /// <summary>
        /// Set by ShowAlertMode so that UpdateHud shows the alert only once. HideAlertMode clears
        /// it, so the alert can fire again after time is added.
        /// </summary>
        private bool _timeAlertMode;

        // Missing voxels
        private bool _showingMissingVoxels;

        // Gameplay tutorial
        private GameplayTutorial _gameplayTutorial;

        // Time limit
        private float _challengeBaseTime; // This is the base, without time extensions and power-ups

        /// <summary>
        /// Assigned only here; nothing in this class reads it.
        /// </summary>
        private bool autoSwitched;

        private BlueprintDefinition _blueprintDef;

        /// <summary>
        /// Challenge being played. It supplies the rules, the floor option, the completion hooks
        /// and the popups.
        /// </summary>
        protected ChallengeDefinition LvlDefinition;

        // Initials
        private int _startingDefaultVoxels;
        /// <summary>
        /// These two hold the correct and obligatory counts reached by the preloaded voxels alone.
        /// FinalizeExplosionMode restores the counters to them after a reset.
        /// </summary>
        private int _startingDefaultObligatoryVoxels;

        // Glitch
        private GlitchMaterialBehaviour _cubeErrorGlicth;

        /// <summary>
        /// Cleared when MakeColorsInvisible begins fading and set when alpha reaches 0.
        /// FinalizeExplosionMode polls it before resuming.
        /// </summary>
        private bool _alreadyInvisible;

        /// <summary>
        /// Glitch voxels created by CreateGlitchVoxel. They are destroyed and the list is cleared
        /// on every bomb explosion.
        /// </summary>
        private List<VoxelController> _glitchVoxelController;

        private VoxelStreak _voxelStreak;

        /// <summary>
        /// Colour-to-count tally of voxels that should already be taken out of the colour stock:
        /// either preloaded voxels or locked voxels that survive an explosion. SetInitialStock
        /// consumes it and then nulls it.
        /// </summary>
        private Dictionary<string, int> _initialStockRemoval;

        #region Facades

        protected PlayerFacade PlayerFacade
        {
            // Each facade accessor returns that facade's singleton Instance on every read.
            get { return Facades.PlayerFacade.Instance; }
        }

        protected GameplayFacade GameplayFacade
        {
            get { return Facades.GameplayFacade.Instance; }
        }

        private MapFacade MapFacade
        {
            get { return Facades.MapFacade.Instance; }
        }

        private TriggersFacade TriggersFacade
        {
            get { return Facades.TriggersFacade.Instance; }
        }


        #endregion

        public LosePopup LosePopup { get; private set; }

        public bool IsPlaying
        {
            // Being in the Playing state is not enough: this is false while an explosion runs, so
            // removals are ignored during resets.
            get { return GameStateData != null && GameStateData.State == GameplayState.Playing && !IsExploding; }
        }
        public GameRules.RulesManager RulesManager { get; protected set; }
        public GameplayData GameStateData { get; protected set; }
        public bool ModelVoxelsCreated { get; protected set; }

        public BlueprintDefinition BluePrintDefinition
        {
            get { return _blueprintDef; }
        }

        public void Initialize(BlueprintDefinition bpDef, ChallengeDefinition lvlDefinition, Action<IGameStateParameter> onFinishGame, Action onRebuild, Action<IGameStateParameter> onGoToBaseBuilding, GameObject levelContainer)
        {
            // A blueprint wider or deeper than PlatformSizeLimit in either direction gets the
            // big-model usher. Every other blueprint gets the normal one.
            if (bpDef.Width > PlatformSizeLimit || bpDef.Depth > PlatformSizeLimit)
            {
                UsherStrategy = new BigModelsUsher();
            }
            else
            {
                UsherStrategy = new NormalModelsUsher();
            }
            UsherStrategy.Initialize(bpDef, transform.Find("PlataforAnim"), lvlDefinition.PlatformTextureName());

            // Input stays off until WaitAndResume turns it back on.
            SetInputEnabled(false);
            ModelVoxelsCreated = false;
            _userPrevXp = PlayerFacade.GetUserXp();
            _blueprintDef = bpDef;
            LvlDefinition = lvlDefinition;
            _onFinishGameCallback = onFinishGame;
            _onRebuild = onRebuild;
            _onGotobaseBuilding = onGoToBaseBuilding;

            _gameplayTutorial = new GameplayTutorial(GameplayFacade.GetCamera(), lvlDefinition,
                UsherStrategy.GetVoxelsContainer(Vector3.zero));
            GameplayFacade.GetCamera().PanController = GetComponent<GameplayPanController>();
            GameplayFacade.GetCamera().SetFrontTapObjectEnabled(false, this);
            _placeVoxelFXPool = "PlaceVoxelFreeMode";

            _voxelStreak = new VoxelStreak();
            // Computed from the challenge rules before RulesManager exists. HasAutocolorRule, by
            // contrast, checks the live RulesManager.
            autoColor = GameRules.RulesManager.RulesSetContainsType<AutocolorRule>(GetChallengeRules());

            // The overrides below read _blueprintDef and LvlDefinition, so those fields are
            // assigned before this call to the base class.
            Initialize(levelContainer);
        }

        //Voxel Matrixomethods
        protected override void InitVoxelsMatrix()
        {
            // Sizes both matrices to width × height × depth from the blueprint. Only the
            // definition matrix is filled here; the controller matrix starts empty.
            int width = _blueprintDef.Width;
            int height = _blueprintDef.Height;
            int depth = _blueprintDef.Depth;
            VoxelsControllersMatrix = MatrixHelper.InitMatrix<VoxelController>(width, height, depth);
            VoxelsDefinitionMatrix = MatrixHelper.InitMatrix<VoxelDefinition>(width, height, depth);
            foreach (var voxelDef in _blueprintDef.VoxelsDef)
            {
                MatrixHelper.AddElement(VoxelsDefinitionMatrix, voxelDef.Position, voxelDef);
            }
        }

        protected override VoxelGameObject CreateVoxelGameObject(Vector3 position)
        {
            return new VoxelGameObject(VoxelPrefab, UsherStrategy as IGameplayModelsUsher, position);
        }

        protected override void CreateFloorVoxels()
        {
            // Floor nodes exist only for challenges that start from the floor. Otherwise
            // FloorVoxelsControllers is left as it was.
            if (!LvlDefinition.StartFromFloor)
            {
                return;
            }
            FloorVoxelsControllers = new List<FloorVoxelController>();

            // Creates one floor controller per blueprint definition in the bottom row (y = 0).
            var floorVoxels = MatrixHelper.GetElementsByY(VoxelsDefinitionMatrix, 0);
            for (var i = 0; i < floorVoxels.Count; i++)
            {
                var floorVoxelDef = floorVoxels[i];
                FloorVoxelsControllers.Add(CreateFloorVoxel(floorVoxelDef.Position, floorVoxelDef));
            }
        }

        private Action OnVoxelModelCreated { get; set; }

        public void InitializeVoxelModel(Action onVoxelModelCreated)
        {
            OnVoxelModelCreated = onVoxelModelCreated;

            // Clears the alert, then stops every running coroutine, including any earlier creation
            // or explosion, before the state is rebuilt.
            HideAlertMode();
            StopAllCoroutines();

            // ObligatoryVoxels may still be null before the first creation, which gives 0 here.
            // The real total is set after CreateInitialVoxelsAsync recomputes it.
            GameStateData = new GameplayData(
                _blueprintDef.VoxelsDef.Length,
                ObligatoryVoxels == null ? 0 : ObligatoryVoxels.Count,
                DialoguesIdHelper.GetChallengeTextId(LvlDefinition)
            );
            GameStateData.Reset();
            RulesManager = new GameRules.RulesManager();
            RulesManager.AddRules(GetChallengeRules(), true);

            var timeRule = GetChallengeTimeLimitRule();
            // Keeps the unextended limit. SetupTimeRules overwrites the rule's TimeLimit, so every
            // recalculation starts again from this base.
            _challengeBaseTime = timeRule != null ? timeRule.TimeLimit : 0;

            CreateInitialVoxels();
        }

        protected virtual GameRules.IGameRule[] GetChallengeRules()
        {
            // With the colorlessModels feature on, an AutocolorRule is appended to a copy of the
            // level's rules. Without it, the level's own array is returned.
            if (IsInColorlessMode())
            {
                var officialRules = LvlDefinition.LevelRules.ToList();
                officialRules.Add(new AutocolorRule());
                return officialRules.ToArray();
            }
            return LvlDefinition.LevelRules;
        }

        private static bool IsInColorlessMode()
        {
            return FeatureService.Instance.IsFeatureEnable("colorlessModels");
        }

        protected override bool PlacedVoxelIsIncorrect(IVoxelController controller, Side side)
        {
            // Under autocolour, a placed voxel is never judged incorrect, whatever its colour.
            if (HasAutocolorRule())
            {
                return false;
            }
            return base.PlacedVoxelIsIncorrect(controller, side);
        }

        private bool HasAutocolorRule()
        {
            return GameRules.RulesManager.RulesSetContainsType<AutocolorRule>(RulesManager.Rules.ToArray());
        }

        private void SetupTimeRules()
        {
            // Does nothing when the challenge has no time rule.
            var timeRule = GetChallengeTimeLimitRule();
            if (timeRule == null)
            {
                return;
            }

            var timeExtension = 0f;
            if (timeRule.Extension != null)
            {
                timeExtension = (float)timeRule.Extension.Time.TotalSeconds;
            }

            // Example: base 120, a 30 s extension, TimeExtensionsCount 1 and ExtraTimePercent 10
            // give (120 + 30) × 1.1 = 165 seconds.
            var totalTime = _challengeBaseTime;
            totalTime += GameStateData.TimeExtensionsCount * timeExtension;
            totalTime *= 1f + GameModeController.ExtraTimePercent / 100f;

            // The limit is written both into the rule and into GameStateData, so the HUD alert and
            // the rule agree.
            timeRule.TimeLimit = totalTime;
            GameStateData.ExtensionTime = timeExtension;
            GameStateData.SetTimeLimit(totalTime);
        }

        private TimeLimitRule GetChallengeTimeLimitRule()
        {
            // Prefers a TimeLimitRule and falls back to a TimeLimitResetRule. The return type
            // shows that the fallback is a kind of TimeLimitRule.
            return RulesManager.GetRuleByType<TimeLimitRule>() ?? RulesManager.GetRuleByType<TimeLimitResetRule>();
        }

        private void ChangeState(GameplayState state)
        {
            // Every state change is followed by a trigger check, so triggers see the new state
            // right away.
            GameStateData.ChangeState(state);
            TriggersFacade.CheckTriggers();
        }

        protected override void CreateInitialVoxels()
        {
            StartCoroutine(CreateInitialVoxelsAsync());
        }

        private IEnumerator CreateInitialVoxelsAsync()
        {
            var count = 0;
            foreach (var vDef in _blueprintDef.VoxelsDef)
            {
                // A voxel is visible at start when it is listed as a preloaded correct voxel or
                // lies in the fixed bottom rows.
                bool isVisible = IsVisibleCorrectInitialVoxel(_blueprintDef, vDef.Position);
                var controller = CreateVoxel(vDef, isVisible, false, true);

                // A preloaded fake voxel gets an extra wrong voxel at the same position. It counts
                // as an incorrect voxel and plays a glitch.
                if (IsVisibleFakeInitialVoxel(_blueprintDef, vDef.Position))
                {
                    VoxelController invController = CreateFakeIncorrectVoxel(vDef, vDef.Position, true, true, true);
                    AddIncorrectVoxel(invController.transform);

                    DoGlitch();
                }

                // Yields before the 1st, 101st, 201st… voxel, so a 250-voxel model spreads its
                // creation over three frame waits.
                if (count++ % 100 == 0)
                {
                    yield return new WaitForEndOfFrame();
                }
            }

            // Obligatory voxels are computed from the created controllers, so this must come after
            // the loop.
            ObligatoryVoxels = VoxelModelService.GetObligatoryVoxels(ControllersMatrix);

            foreach (var controller in MatrixHelper.GetElements(VoxelsControllersMatrix))
            {
                // Each visible voxel is counted and added to the stock tally. It is then locked so
                // that ordinary explosions skip it.
                if (controller.IsVisible)
                {
                    InitialVoxelCreated(controller);
                    controller.CanBeRemoved = false;
                }
            }

            _startingDefaultVoxels = GameStateData.CurrentCorrectVoxels;
            _startingDefaultObligatoryVoxels = GameStateData.CurrentCorrectObligatoryVoxels;

            // Sets the real obligatory total, replacing the value that was passed when
            // GameStateData was built.
            GameStateData.ModelTotalObligatoryVoxels = ObligatoryVoxels.Count;

            OnVoxelModelCreated();
        }

        protected override void OnRemoveFakeVoxel(IVoxelController controller)
        {
            base.OnRemoveFakeVoxel(controller);
            // Removing a fake voxel lowers the incorrect count. The analytics event marks it as an
            // erased incorrect voxel.
            RemoveIncorrectVoxel();

            var islandNumber = MapFacade.GetMaxIslandReached();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ERASED_VOXEL, MetricsDataGenerator.DataForErasedVoxel(_blueprintDef.Id, islandNumber, Facades.PlayerFacade.Instance.IsPlayerInTutorial(), LvlDefinition, true));
        }

        private bool IsVisibleCorrectInitialVoxel(BlueprintDefinition bpdDef, Vector3 position)
        {
            // && binds tighter than ||, so rows below FixedRows are visible even when
            // PreloadedCorrectVoxels is null. With FixedRows 2, every voxel at y 0 or 1 starts
            // visible.
            return bpdDef.PreloadedCorrectVoxels != null && Array.IndexOf(bpdDef.PreloadedCorrectVoxels, position) != -1 || position.y < _blueprintDef.FixedRows;
        }

        private bool IsVisibleFakeInitialVoxel(BlueprintDefinition bpDef, Vector3 position)
        {
            return bpDef.PreloadedFakeIncorrectVoxels != null && Array.IndexOf(bpDef.PreloadedFakeIncorrectVoxels, position) != -1;
        }

        public void PreChallengeStarting(UI.GameplayScreen screen)
        {
            // Stores the screen before ShowHud, which adds one module per rule and then shows the
            // colour menu and game info.
            GameplayScreen = screen;
            ShowHud();
        }

        public void StartGame(UI.GameplayScreen screen)
        {
            GameplayScreen = screen;

            // Does nothing when the game is already Paused. Otherwise it moves to Starting and
            // lets ResumeGame's coroutine switch to Playing.
            if (GameStateData.State != GameplayState.Paused)
            {
                //Start Event
                ChangeState(GameplayState.Starting);
                ResumeGame();
            }
        }

        public void SetColorsMenuInitialStock()
        {
            _colorsMenu = GameplayFacade.GetColorsMenu();
            SetInitialStock();
        }

        private void SetInitialStock()
        {
            // Resets the whole stock, then subtracts one unit per voxel already standing, by
            // colour. The tally is then dropped so it cannot be applied twice.
            _colorsMenu.ResetAllStock(false);
            if (_initialStockRemoval != null)
            {
                foreach (var voxelColor in _initialStockRemoval.Keys)
                {
                    _colorsMenu.RemoveVoxelsFromStock(voxelColor, _initialStockRemoval[voxelColor]);
                }
                _initialStockRemoval.Clear();
                _initialStockRemoval = null;
            }
        }

        // BackToMain btn
        public void OnBackToMain()
        {
            // Only honoured while paused and not exploding; in every other state the button does
            // nothing.
            if (IsExploding || GameStateData.State != GameplayState.Paused)
            {
                return;
            }

            // GameCanceled stops all coroutines. It must run before ExecuteOnSuccess starts its
            // own coroutine, or that coroutine would be stopped too.
            GameCanceled();
            ExecuteOnSuccess(() =>
                {
                    GameplayScreen.HideHudButtons();
                    StartCoroutine(ExitGame());
                }
            );
            SetInputEnabled(true);
        }

        private IEnumerator ExitGame()
        {
            // Explodes only if some voxel, correct or incorrect, is counted. An empty board skips
            // straight to the callback after one yield.
            if (GameStateData.CurrentCorrectVoxels + GameStateData.CurrentIncorrectVoxels > 0)
            {
                IsExploding = true;

                foreach (var floorVoxel in FloorVoxelsControllers)
                {
                    floorVoxel.UpdateNode(true);
                }

                ApplyBombExplosionToVoxels(false);

                yield return new WaitForSeconds(1);
            }
            else
            {
                yield return null;
            }

            // Leaving from the menu always reports an empty challenge result.
            var parameters = new GameStateMainParameters(EmptyChallengeResult.Create(LvlDefinition));
            _onFinishGameCallback(parameters);
        }

        public override void UpdateGame()
        {
            // While paused, neither time nor rules advance, and OnUpdate is not raised.
            if (GameStateData == null || GameStateData.State == GameplayState.Paused)
            {
                return;
            }

            base.UpdateGame();

            GameStateData.AddElapsedTime(Time.deltaTime);
            UpdateHud();

            _gameplayTutorial.Update(GameStateData);
            _voxelStreak.Update(GameStateData);

            // GameUpdate returning false means a rule ended the game. GameFinish returns that
            // rule, and its result type drives OnRuleCompleted.
            if (!RulesManager.GameUpdate(GameStateData))
            {
                OnRuleCompleted(RulesManager.GameFinish(GameStateData));
            }
            else
            {
                // Checked on every frame that no rule ends the game. When the current platform's
                // correct count equals its voxel total, the ChangePlatform task runs.
                if (IsCurrentPlatformCompleted())
                {
                    OnFinishPlatform();
                }
            }

            OnUpdate();
        }

        //TimerAlert
        private void ShowAlertMode()
        {
            // Marks the alert as shown and turns on the timer and camera alerts, the TimeAlert
            // task and the fast music.
            _timeAlertMode = true;
            SetTimeAlertVisible(true, LevelContainer);
        }

        private void HideAlertMode()
        {
            _timeAlertMode = false;
            SetTimeAlertVisible(false, LevelContainer);
        }

        private void SetTimeAlertVisible(bool visible, GameObject container)
        {
            // The gameplay screen may not exist yet, so its timer alert is only set when it is
            // present. The camera alert is always set.
            if (GameplayFacade.GetGamePlayScreen() != null)
            {
                GameplayFacade.GetGamePlayScreen().GameTimer.SetAlertVisible(visible);
            }
            GameplayFacade.GetCamera().SetAlertVisible(visible);

            // Only showing starts the task and the fast music. Hiding leaves the music as it is;
            // OnAddTime switches it back.
            if (visible)
            {
                TaskConfiguredManager.Instance.Execute("TimeAlert", new TaskTargetParameter<GameObject>(container));
                MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "random_fast")), true, 1f, false, 0f);
            }
        }

        public int GetCurrentStreak()
        {
            // Returns 0 when the challenge has no ChainedStreakRule.
            var currentStreakRule = RulesManager.GetRuleByType<ChainedStreakRule>();
            if (currentStreakRule != null)
            {
                return currentStreakRule.GetCurrentStreak();
            }
            return 0;
        }

        protected virtual void UpdateHud()
        {
            GameplayScreen.UpdateTexts();
            // The bomb button follows whether any voxels have been added.
            GameplayScreen.UpdateBtnBombState(GameStateData.HasAddedVoxels());

            // Fires once the time left is at most TimeAlertValue. Challenges with no limit
            // (TimeLimit 0) never alert.
            if (!_timeAlertMode && GameStateData.TimeLimit > 0
                && GameStateData.TimeLimit - GameStateData.TotalElapsedTime <= TimeAlertValue)
            {
                ShowAlertMode();
            }
        }

        public void StopGame()
        {
            // Pausing is the state in which the bomb and back buttons are accepted.
            ChangeState(GameplayState.Paused);
            SetInputEnabled(false);
        }

        public void ResumeGame()
        {
            // Resumes through a zero-second coroutine, then shows the HUD buttons at once.
            StartCoroutine(WaitAndResume(0));
            EnableBackButton();
        }

        private IEnumerator WaitAndResume(float duration)
        {
            yield return new WaitForSeconds(duration);
            ChangeState(GameplayState.Playing);
            SetInputEnabled(true);
            // Rules get GameStart each time play begins or resumes after added time.
            RulesManager.GameStart(GameStateData);
            OnStart();
        }

        /// <summary>
        /// Unlike WaitAndResume, this neither restarts the rules nor raises OnStart, so a bomb
        /// reset continues the same rule run.
        /// </summary>
        private IEnumerator WaitAndResumeFromBomb(float duration)
        {
            yield return new WaitForSeconds(duration);
            ChangeState(GameplayState.Playing);
            SetInputEnabled(true);
        }

        protected virtual void OnRuleCompleted(GameRules.IGameRule completedRule)
        {
            // Pauses, hides the alert, releases touches and closes popups before the result is
            // handled, so no input or popup outlives the round.
            StopGame();

            HideAlertMode();

            MonoBehaviourSingleton<InputManager>.Instance.ReleaseAllTouches();

            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();

            Debug.Log("Result " + completedRule.GetRuleType());

            if (completedRule.GetRuleType() == RuleType.Result.WIN)
            {
                if (OnFinish != null)
                {
                    OnFinish();
                }
                // the platform rule will continue to set at true the win result flag.
                // so, we need to restore it
                completedRule.SetEnabled(false);

                ChangeState(GameplayState.Finishing);

                GameplayScreen.HideModules();

                // Under autocolour, voxel colours are reset before the win animation plays.
                if (autoColor)
                {
                    ResetVoxelColors();
                }
                PlayWinAnim();
            }
            else if (completedRule.GetRuleType() == RuleType.Result.LOSE)
            {
                if (OnFinish != null)
                {
                    OnFinish();
                }
                ChangeState(GameplayState.Finishing);
                // The lose popup then lets the player add time or explode and leave.
                GameLost(completedRule);
            }
            else if  (completedRule.GetRuleType() == RuleType.Result.RESET)
            {
                // A reset result goes to Restarting and rebuilds the board without raising
                // OnFinish.
                ChangeState(GameplayState.Restarting);
                RestartGame();
            }
        }

        private void PlayWinAnim()
        {
            UsherStrategy.ShowAllPlatforms();
            // Positions derive from the platform count. With 3 width platforms the first vector's
            // x is 2 × 5 − 4 = 6, and the second's x is 10 with y = Height × 0.5 − 1 (9 for height
            // 20).
            TaskConfiguredManager.Instance.Execute("FinishChallengeWon", new TaskParameters<Vector3, Vector3, Transform, List<Material>, string>(
                new Vector3((UsherStrategy.NumWidthPlatforms - 1) * 5 - 4, -5, 8),
                new Vector3((UsherStrategy.NumWidthPlatforms - 1) * 5, _blueprintDef.Height * 0.5f - 1, 0),
                LevelContainer.transform,
                GetVoxelsMaterials(),
                LvlDefinition.FinishAnimEffect
            ));

            LvlDefinition.OnChallengeCompleted(true, false, GameStateData);

            // The camera animation calls OnGameWonAnimFinished when it ends, which shows the win
            // popup.
            GameplayFacade.GetCamera().AnimateGameWon(OnGameWonAnimFinished, UsherStrategy.NumWidthPlatforms,
                UsherStrategy.NumDepthPlatforms);
            // The HUD hides in steps: the character after 0.5 s, then the colour menu and game
            // info 0.5 s later.
            StartCoroutine(WaitAndHideHud(0.5f));
        }

        private void RestartGame()
        {
            // Elapsed time goes back to 0 before the board reset. The time limit is unchanged.
            GameStateData.SetElapsedTime(0);
            ResetAll();
        }

        #region Voxel creation

        protected override void SetupOuterVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {
            voxelGO.transform.localScale = Vector3.one;
        }

        protected override void SetupInnerVoxel(VoxelController controller, GameObject voxelGO, Vector3 position)
        {

            // Inner voxels are parented to the usher's container for their position; outer voxels
            // keep their parent and only get unit scale.
            voxelGO.transform.SetParent(UsherStrategy.GetInnerVoxelContainer(position));
            voxelGO.transform.localScale = Vector3.one;
        }

        #endregion

        protected override void UpdateNeighbourNodes(IVoxelController controller)
        {
            base.UpdateNeighbourNodes(controller);
            // For a ground-level voxel, the floor node directly below it is updated. The node flag
            // is the inverse of the voxel's visibility, and the loop stops at the first match.
            if (LvlDefinition.StartFromFloor && controller.GetPosition().y == 0)
            {
                foreach (var floorVoxel in FloorVoxelsControllers)
                {
                    if (floorVoxel.GetPosition() == controller.GetPosition() + Vector3.down)
                    {
                        floorVoxel.UpdateNode(!controller.IsVisible);
                        break;
                    }
                }
            }
        }

        protected override void OnRemoveVoxel(IVoxelController controller)
        {
            // Removal is ignored unless the game is playing and no DisableDeleteVoxelRule is
            // active. ForceRemoveVoxel is subject to the same guard.
            if (!IsPlaying || RulesManager.GetRuleByType<DisableDeleteVoxelRule>() != null)
            {
                return;
            }

            // The colour is returned while CurrentColor still holds the placed colour, before the
            // hide below changes it.
            _colorsMenu.ReturnVoxelToStock(((VoxelController)controller).CurrentColor);

            var islandNumber = MapFacade.GetMaxIslandReached();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ERASED_VOXEL, MetricsDataGenerator.DataForErasedVoxel(_blueprintDef.Id, islandNumber, Facades.PlayerFacade.Instance.IsPlayerInTutorial(), LvlDefinition, !controller.IsCorrect));
            if (controller.IsCorrect)
            {
                RemoveCorrectCorrectVoxel(controller.GetPlatformId, controller.IsOuterVoxel, controller.Definition.IsOptional());
            }
            else
            {
                RemoveIncorrectVoxel();
            }
            // Hidden last: hiding gives the voxel back its blueprint colour, and so makes it correct.
            controller.SetVisibility(false);
        }

        private void InitialVoxelCreated(IVoxelController controller)
        {
            if (_initialStockRemoval == null)
            {
                _initialStockRemoval = new Dictionary<string, int>();
            }
            // Counts the preloaded voxel as correct and tallies its colour. The first sighting of
            // a colour stores 1, and later ones increment it.
            AddCorrectCorrectVoxel(controller.GetPlatformId, controller.IsObligatoryVoxel());
            if (!_initialStockRemoval.ContainsKey(controller.CurrentColor))
            {
                _initialStockRemoval.Add(controller.CurrentColor, 1);
            }
            else
            {
                _initialStockRemoval[controller.CurrentColor]++;
            }
        }

        protected override void VoxelCreated(IVoxelController controller)
        {
            if (controller.IsCorrect)
            {
                // A correct placement raises the counts, with streak and HUD feedback only while
                // Playing.
                AddCorrectCorrectVoxel(controller.GetPlatformId, controller.IsObligatoryVoxel());
            }
            else
            {
                // An incorrect placement glitches and is recorded as the last incorrect voxel. It
                // then checks triggers, notifies the HUD and sends the misplaced-voxel analytics.
                DoGlitch();
                AddIncorrectVoxel((controller as Component).transform);

                TriggersFacade.CheckTriggers();

                GameplayScreen.OnIncorrectVoxelPlaced();
                var islandNumber = MapFacade.GetMaxIslandReached();
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ADD_MISSPLACED_VOXEL, MetricsDataGenerator.DataForMissplacedVoxel(_blueprintDef.Id, islandNumber, Facades.PlayerFacade.Instance.IsPlayerInTutorial(), LvlDefinition));
            }

            // Every placement, correct or not, takes one unit of its colour from the stock.
            _colorsMenu.RemoveVoxelFromStock(controller.CurrentColor);

            OnVoxelPlaced(controller as VoxelController);
        }

        private void AddCorrectCorrectVoxel(string platformId, bool isObligatory)
        {
            // Streak and HUD feedback apply only in the Playing state, so preloaded voxels counted
            // during creation do not build a streak.
            if (GameStateData.State == GameplayState.Playing)
            {
                GameStateData.CorrectVoxelsStreak++;
                GameplayScreen.OnCorrectVoxelPlaced();
            }
            GameStateData.CurrentCorrectVoxels++;
            if (isObligatory)
            {
                GameStateData.CurrentCorrectObligatoryVoxels++;
            }
            // Platform entries are created the first time that platform scores. A first correct
            // voxel on platform "p1" stores 0 and then increments it to 1.
            if (!GameStateData.CurrentCorrectVoxelsPerPlatofrm.ContainsKey(platformId))
            {
                GameStateData.CurrentCorrectVoxelsPerPlatofrm.Add(platformId, 0);
            }
            GameStateData.CurrentCorrectVoxelsPerPlatofrm[platformId]++;
        }

        private void RemoveCorrectCorrectVoxel(string platformId, bool isOuterVoxel, bool isOptional)
        {
            GameStateData.CurrentCorrectVoxels--;
            // The platform key exists because it was added when this voxel was counted as correct.
            GameStateData.CurrentCorrectVoxelsPerPlatofrm[platformId]--;
            if (isOuterVoxel && !isOptional)
            {
                GameStateData.CurrentCorrectObligatoryVoxels--;
            }
        }

        private void AddIncorrectVoxel(Transform voxelTranform)
        {
            // Any wrong voxel breaks the streak. TotalErrorsCount only ever grows; removing the
            // voxel lowers CurrentIncorrectVoxels alone.
            GameStateData.ResetCorrectVoxelStreak();
            GameStateData.CurrentIncorrectVoxels++;
            GameStateData.TotalErrorsCount++;
            GameStateData.LastIncorrectVoxel = voxelTranform;
        }

        private void RemoveIncorrectVoxel()
        {
            GameStateData.CurrentIncorrectVoxels--;
        }

        private void DoGlitch()
        {
            if (_cubeErrorGlicth == null)
            {
                // The glitch component is looked up once and cached.
                _cubeErrorGlicth = GetComponent<GlitchMaterialBehaviour>();
            }

            _cubeErrorGlicth.DoGlitch();
        }

        public override void OnBombPressed()
        {
            // Bombs are accepted only while paused and not exploding.
            if (IsExploding || GameStateData.State != GameplayState.Paused)
            {
                return;
            }

            GameStateData.AddBomb();

            TriggersFacade.CheckTriggers();
            base.OnBombPressed();
        }

        protected override void ResetAll()
        {
            // Resets screen, state and streak, explodes the removable voxels and rebuilds the
            // stock from the survivors. The fade and the finalize coroutines then run side by
            // side.
            GameplayScreen.Reset();
            GameStateData.Reset();
            _voxelStreak.Reset();

            foreach (var floorVoxel in FloorVoxelsControllers)
            {
                floorVoxel.UpdateNode(true);
            }

            ApplyBombExplosionToVoxels(false);
            SetInitialStock();
            _colorsMenu.RefreshStock();
            StartCoroutine(MakeColorsInvisible());
            StartCoroutine(FinalizeExplosionMode());
        }

        private void ApplyBombExplosionToVoxels(bool forceExplosion)
        {
            // A new tally replaces any earlier one. Voxels that do not explode are tallied by
            // colour so that SetInitialStock removes them from the stock again.
            IsExploding = true;
            _initialStockRemoval = new Dictionary<string, int>();
            foreach (var controller in MatrixHelper.GetElements(VoxelsControllersMatrix))
            {
                // Locked preloaded voxels survive unless forceExplosion is set; the game-over
                // explosion sets it to clear everything.
                if (controller.CanBeRemoved || forceExplosion)
                {
                    controller.ReceiveBombExplotion(true, false);
                }
                else
                {
                    if (!_initialStockRemoval.ContainsKey(controller.CurrentColor))
                    {
                        _initialStockRemoval.Add(controller.CurrentColor, 0);
                    }
                    _initialStockRemoval[controller.CurrentColor]++;
                }
            }

            if (_glitchVoxelController != null)
            {
                foreach (var glitchController in _glitchVoxelController)
                {
                    Destroy(glitchController.gameObject);
                }
                _glitchVoxelController.Clear();
            }
        }

        private IEnumerator FinalizeExplosionMode()
        {
            // Waits at least ExplosionTimer seconds, then keeps waiting each frame until the fade
            // reports alpha 0.
            yield return new WaitForSeconds(ExplosionTimer);

            //The explotion is based on 3 elements: a protection, a cpntrol variable and a time out.
            while (!_alreadyInvisible)
            {
                yield return null;
            }

            IsExploding = false;
            GameplayScreen.SetTimePause(IsExploding);

            // Counters go back to what the preloaded voxels alone gave, with no incorrect voxels.
            GameStateData.AddResetGame();
            GameStateData.SetCorrectVoxels(_startingDefaultVoxels);
            GameStateData.CurrentCorrectObligatoryVoxels = _startingDefaultObligatoryVoxels;
            GameStateData.SetIncorrectVoxels(0);

            // Restores full opacity after the fade, then resumes play 0.1 s later.
            SetVoxelsAlpha(255);

            StartCoroutine(WaitAndResumeFromBomb(0.1f));
        }

        private IEnumerator WaitAndHideHud(float delay)
        {
            yield return new WaitForSeconds(delay);
            GameplayScreen.HideCharacter();

            yield return new WaitForSeconds(0.5f);
            _colorsMenu.Hide();
            GameplayScreen.HideGameInfoUi();
        }

        private void ShowHud()
        {
            foreach (var gameRule in RulesManager.Rules)
            {
                // Each rule that names a screen module adds that module to the HUD.
                if (gameRule.GetScreenModuleName() != null)
                {
                    GameplayScreen.AddScreenModule(gameRule.GetScreenModuleName());
                }
            }
            StartCoroutine(WaitAndShowHud(0));
        }

        private IEnumerator WaitAndShowHud(float delay)
        {
            yield return new WaitForSeconds(delay);
            _colorsMenu.Show();
            GameplayScreen.ShowGameInfoUI();
        }

        private void OnGameWonAnimFinished()
        {
            LvlDefinition.OnGameWonAnimFinished();
            var winPopParms = new WinPopupParameters
            {
                BpDef = _blueprintDef,
                OnPlace = GoToBaseBuilding,
                OnContinue = OnGameWonPopupClosed,
                OnRebuild = RebuildModel
            };
            LvlDefinition.ShowWinPopup(winPopParms);
            ChangeState(GameplayState.Won);
            ShowAdsIfMust(LvlDefinition);
            // The built model is hidden 0.25 s after the popup opens, unless the camera_ar feature
            // is enabled.
            if (FeatureService.Instance.IsFeatureEnable("camera_ar") == false)
            {
                StartCoroutine(HideCreatedModelWhenPopupOpens());
            }
        }

        private void RebuildModel()
        {
            _onRebuild();
        }

        private IEnumerator HideCreatedModelWhenPopupOpens()
        {
            yield return new WaitForSeconds(0.25f);
            UsherStrategy.GetVoxelsContainer(Vector3.zero).gameObject.SetActive(false);
        }

        private void GameCanceled()
        {
            // Stopping all coroutines here cancels any running fade, explosion or resume before
            // leaving.
            StopAllCoroutines();
            LvlDefinition.OnChallengeCompleted(false, true, GameStateData);
            ShowAdsIfMust(LvlDefinition);
        }

        private void GameLost(GameRules.IGameRule rule)
        {
            MonoBehaviourSingleton<UIManager>.Instance.CloseAllPopups();
            ShowAdsIfMust(LvlDefinition);
            // The popup is kept in LosePopup so other code can reach it.
            LosePopup = ShowLosePopup(new LosePopupParameters(LvlDefinition, rule, OnGameLostPopupClosed, GameModeController.GameModeName));
        }

        private LosePopup ShowLosePopup(LosePopupParameters parameters)
        {
            return MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("LosePopup", parameters) as LosePopup;
        }

        private void OnGameLostPopupClosed(UIPopup popup, UIPopupResult result)
        {
            // Yes adds time. Every other result explodes the board and ends the game.
            if (result == UIPopupResult.Yes)
            {
                OnAddTime();
            }
            else
            {
                OnExplosionAndBackToMainMenu();
            }
        }

        private void OnAddTime()
        {
            // Counts one more extension, and SetupTimeRules rebuilds the limit from the base.
            // ResumeGame then restarts the rules and raises OnStart.
            GameStateData.TimeExtensionsCount++;
            SetupTimeRules();

            MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "random")), true, 1f, false, 0f);
            ResumeGame();
        }

        private void OnExplosionAndBackToMainMenu()
        {
            IsExploding = true;
            GameplayScreen.OnGameLostExplosionMode();
            // A forced explosion removes even the locked preloaded voxels. Game over follows after
            // ExplosionTimer.
            ApplyBombExplosionToVoxels(true);
            StartCoroutine(OnGameOverFinalizeExplosion());
        }

        private IEnumerator OnGameOverFinalizeExplosion()
        {
            yield return new WaitForSeconds(ExplosionTimer);
            OnGameOver();
        }

        private void OnGameOver()
        {
            ChangeState(GameplayState.Lost);
            LvlDefinition.OnChallengeCompleted(false, false, GameStateData);

            SetInputEnabled(true);
            // The finish callback runs only after the challenge stops waiting on the server.
            ExecuteOnSuccess(() => { _onFinishGameCallback(LvlDefinition.GetGameOverParameters(_userPrevXp)); });
            ShowAdsIfMust(LvlDefinition);
        }

        private void OnGameWonPopupClosed()
        {
            SetInputEnabled(true);
            // Continuing passes no blueprint id, whereas GoToBaseBuilding passes the built
            // blueprint's id.
            ExecuteOnSuccess(() => { _onFinishGameCallback(LvlDefinition.GetGameWonParameters(_userPrevXp, null)); });
        }

        private void GoToBaseBuilding()
        {
            var parameters = LvlDefinition.GetGameWonParameters(_userPrevXp, _blueprintDef.Id);
            ExecuteOnSuccess(() => { _onGotobaseBuilding(parameters); });
        }

        private void SetInputEnabled(bool inputEnabled)
        {
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParameter<bool>(inputEnabled));
        }

        private void ExecuteOnSuccess(Action action)
        {
            // The Unity object test is false once this component is destroyed, and then the action
            // never runs.
            if (this)
            {
                StartCoroutine(WaitSuccessAndExecute(action));
            }
        }

        private IEnumerator WaitSuccessAndExecute(Action action)
        {
            // Shows the wait blocker, then polls WaitServerResponse once per frame before running
            // the action.
            MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(true);
            while (LvlDefinition.WaitServerResponse) yield return null;
            action();
        }

        public virtual List<string> GetPaletteOrder()
        {
            return VoxelModelService.GetColorOrderByAparition(VoxelsDefinitionMatrix, _blueprintDef);
        }

        private void ShowAdsIfMust(ChallengeDefinition challengeDefinition)
        {
            // Plays an ad only when the player has pending ads. A failed ad is logged and lowers
            // the pending count, while a watched ad needs no handling here.
            if (PlayerHasPendingAds())
            {
                _adController = GameInstances.adController;

                Action onAdWatched = () =>
                {
                    // do nothing.
                };

                Action onFail = () =>
                {
                    MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
                        MetricEvents.EVENT_WATCHED_VIDEO_REWARD,
                        MetricsDataGenerator.DataForVideoAddOffer(challengeDefinition, "fail_building")
                    );
                    GameInstances.commandsManager.DecreasePendentAds(null, null);
                };

                _adController.PlayAd(onAdWatched, onFail, "NoMoreTime");
            }
        }

        private static bool PlayerHasPendingAds()
        {
            return PlayerFacade.Instance.GetStats().HasPendingAds();
        }

        //Tutorial Methods
        public void PlaceFirstAvailableVoxel()
        {
            // Walks the controller matrix in its own order and places the first hidden voxel that
            // sits on the first level or touches a visible voxel. It places one voxel at most.
            foreach (var voxelController in MatrixHelper.GetElements(ControllersMatrix))
            {
                if (!voxelController.IsVisible)
                {
                    if (voxelController.IsFirstLevelVoxel() || voxelController.HasVisibleNeighbor())
                    {
                        CreateVoxel(voxelController.GetPosition());
                        return;
                    }
                }
            }
        }

        public void CreateVoxel(Vector3 position)
        {
            // Ignored during explosions; there is no IsPlaying check here. Placement goes through
            // VoxelCreated, so counters, stock and events update as for a player's placement.
            if (IsExploding)
            {
                return;
            }

            VoxelController controller = MatrixHelper.GetElement(VoxelsControllersMatrix, position);
            controller.SetVisibility(true);

            VoxelCreated(controller);
        }

        public void SetGameMode(GameModeControllerBase gameModeController)
        {
            // GameStateData must already exist, so this comes after InitializeVoxelModel. The
            // limit is recalculated with the mode's extra-time percent.
            GameModeController = gameModeController;
            GameStateData.SetGameMode(GameModeController.GameModeName);
            SetupTimeRules();
        }

        //Shortcuts
        public void ShowNodesView()
        {
            // Toggles node display on both model voxels and floor voxels.
            foreach (var voxelController in MatrixHelper.GetElements(ControllersMatrix))
            {
                voxelController.ShowNodesView();
            }
            foreach (var floorVoxel in FloorVoxelsControllers)
            {
                floorVoxel.ShowNodesView();
            }
        }

        public void HideNodesView()
        {
            foreach (var voxelController in MatrixHelper.GetElements(ControllersMatrix))
            {
                voxelController.HideNodesView();
            }
            foreach (var floorVoxel in FloorVoxelsControllers)
            {
                floorVoxel.HideNodesView();
            }
        }

        public VoxelController CreateGlitchVoxel(Vector3 position)
        {
            if (_glitchVoxelController == null)
            {
                _glitchVoxelController = new List<VoxelController>();
            }

            // Uses the blueprint definition at that position. The created voxel is tracked so the
            // next explosion destroys it.
            VoxelDefinition def = MatrixHelper.GetElement(VoxelsDefinitionMatrix, position);

            DoGlitch();
            VoxelController invController = CreteGlitchStormVoxel(def, def.Position, true, true, true);

            _glitchVoxelController.Add(invController);

            return invController;
        }

        public void ForceRemoveVoxel(Vector3 position)
        {
            VoxelController controller = MatrixHelper.GetElement(ControllersMatrix, position);
            OnRemoveVoxel(controller);
        }

        private bool IsCurrentPlatformCompleted()
        {
            var currentCorrectVoxels = 0;
            // A platform with no entry yet counts as 0 correct. For example, 40 correct out of 40
            // voxels is complete, and a platform whose total is 0 counts as complete too.
            if (GameStateData.CurrentCorrectVoxelsPerPlatofrm.ContainsKey(UsherStrategy.CurrentPlatformId()))
            {
                currentCorrectVoxels = GameStateData.CurrentCorrectVoxelsPerPlatofrm[UsherStrategy.CurrentPlatformId()];
            }
            var currentPlatformVoxels = UsherStrategy.CurrentPlatformTotalVoxels();
            return currentCorrectVoxels == currentPlatformVoxels;
        }

        private void OnFinishPlatform()
        {
            TaskConfiguredManager.Instance.Execute("ChangePlatform", new EmptyTaskParameter());
        }

        public void ShowNextPlatform()
        {
            UsherStrategy.ShowNextPlatform();
        }

        public void ShowAllPlatforms()
        {
            UsherStrategy.ShowAllPlatforms();
        }

        private void EnableBackButton()
        {
            GameplayScreen.ShowHudButtons();
        }

        public event OnDisposeEventHabdler OnDispose;


        public delegate void OnDisposeEventHabdler();

        public new void Dispose()
        {
            // Raises OnFinish before destroying the object, and OnDestroy then does the cleanup.
            OnFinish();
            Destroy(gameObject);
        }

        protected override void OnDestroy()
        {
            // Every palette material is returned to full opacity so that a fade cannot persist
            // beyond this object.
            foreach (string colstr in this._blueprintDef.Palette)
            {
                this.ChangeAlphaToMaterial(colstr, 255);
            }

            this._gameplayTutorial.Remove();
            base.OnDestroy();

            // Subscribers to OnDispose are notified after the tutorial is removed and the base has
            // been destroyed.
            if (this.OnDispose != null)
            {
                this.OnDispose();
            }

            Destroy(this.gameObject);
        }

        private IEnumerator MakeColorsInvisible()
        {
            // After 0.75 s the alpha drops by 4 per yield: 255, 251, … 3, then clamps to 0. That
            // is 64 steps, after which the flag is set.
            _alreadyInvisible = false;
            yield return new WaitForSeconds(0.75f);
            var alpha = 255;
            while (alpha > 0)
            {
                yield return new WaitForSeconds(0f);
                alpha = Math.Max(0, alpha - 4);
                SetVoxelsAlpha(alpha);
            }
            _alreadyInvisible = true;
        }

        protected void ResetVoxelColors()
        {
            VoxelModelService.ResetVoxelsColor(ControllersMatrix, FloorVoxelsControllers);
            // Recolours voxels and floor through the service and makes the platform fully opaque.
            UsherStrategy.GetPlatformController().SetAlpha(1);
        }

        private void ChangeAlphaToMaterial(string colstr, byte alpha)
        {
            TextureChanger.Instance.ChangeAlphaToMaterial(colstr, alpha);
        }

        private List<Material> GetVoxelsMaterials()
        {
            return TextureChanger.Instance.GetVoxelsMaterials();
        }

        private void SetVoxelsAlpha(int alpha)
        {
            foreach (var color in _blueprintDef.Palette)
            {
                // Both the plain material and the node-prefixed material of each palette colour
                // are set. Callers pass 0–255, which fits in a byte.
                TextureChanger.Instance.ChangeAlphaToMaterial(color, (byte)alpha);
                TextureChanger.Instance.ChangeAlphaToMaterial(TextureChanger.PREFIX_NODE + color, (byte)alpha);
            }
        }

        public void RemoveFakeIncorrectVoxels()
        {
            // Iterates over a copy, so the collection can change while each fake voxel is removed.
            _fakeIncorrectVoxels.ToList().ForEach(OnRemoveFakeVoxel);
        }

        public void RemoveTutorials()
        {
            _gameplayTutorial.Remove();
        }
    }
}
