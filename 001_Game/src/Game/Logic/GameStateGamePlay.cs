/*
 * Runs a build level as a game state. Entering loads the "Gameplay" scene additively; the first
 * update creates the level container, picks the constructor type, initializes it with the
 * blueprint, the challenge and the state callbacks, and attaches a game-mode controller. Random
 * challenges start their intro task during that setup, while other types run a story or tutorial
 * intro from StartGame, which runs once the model's voxels are created. WaitIntro waits for both
 * the intro task and the screen, then shows a game-mode selector or calls StartBuilding directly.
 * The finish, rebuild and base-building callbacks switch states.
 */
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.Menu;
using Game.UI;
using Game.UI.Popups.Gameplay;
using Game.Utils;
using Game.Utils.FeatureFlag;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Game.Metrics;

namespace Game.Logic
{
    public class GameStateGamePlay : GameStateLogic, IGameStateParametrizable
    {
        /// <summary>
        /// Created in InitConstructor on the first update and null before it, which is why
        /// OnUpdateState checks it.
        /// </summary>
        public GameVoxelConstructor Constructor { get; private set; }
        public ConstructorHelper ConstructorCheats { get; private set; }
        public VoxelColorsMenu Menu { get; private set; }
        public GameCameraController Camera { get; set; }
        private GameObject LevelContainer { get; set; }
        private InventoryFacade InventoryFacade => AbstractFacade<InventoryFacade>.Instance;
        private GameStateGamePlayParameters _gameStateParameters;
        private GameplayScreen _gamePlayScreen;
        /// <summary>
        /// Taken from the parameters and may be null, since that constructor argument is optional;
        /// WaitIntro reads it to decide on the selector popup.
        /// </summary>
        private List<IGameModeDefinition> _gameModeDefitions;
        private ChallengeDefinition _challengeDefinition;

        public void SetGameStateParameters(IGameStateParameter parameter)
        {
            // The "as" cast leaves the field null when given any other parameter type.
            _gameStateParameters = parameter as GameStateGamePlayParameters;
        }

        protected override void OnEnterState()
        {
             SceneManager.LoadScene("Gameplay", LoadSceneMode.Additive);
        }

        private void InitConstructor(GameStateGamePlayParameters parameter)
        {
            ChallengeDefinition challengeDefinition = parameter.ChallengeDefinition;
            BlueprintDefinition bpDef = parameter.BlueprintDefinition;
            var gameModeDefinition = parameter.SelectedGameModeDefinition;
        
            Debug.LogFormat("Gameplay SetLevelData - blueprint: {0}", bpDef.Id);

            // LevelContainer must exist before GetVoxelConstructor, which adds the constructor
            // component to it.
            LevelContainer = UnityEngine.Object.Instantiate(AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/EmptyLevel"));
            Constructor = GetVoxelConstructor(challengeDefinition);
            Constructor.Initialize(bpDef, challengeDefinition, OnFinishGame, OnRebuild, GoToBaseBuilding, LevelContainer);
            // OnModelVoxelCreated is called back once the model's voxels exist, which leads to
            // StartGame and the screen.
            Constructor.InitializeVoxelModel(OnModelVoxelCreated);

            ConstructorCheats = new ConstructorHelper(Constructor);

            _gameModeDefitions = parameter.GameModeDefinitons;
            GameModeControllerBase gameModeController = CreateGameModeController(gameModeDefinition);
            Constructor.SetGameMode(gameModeController);

            // Stored before TryExecuteRandomTask, which reads it to decide whether the intro
            // starts now.
            _challengeDefinition = challengeDefinition;
            TryExecuteRandomTask();

            AnalyticsManager.Instance.SendEvent(MetricEvents.EVENT_GP_START_BUILD, MetricsDataGenerator.DataForStartBuild(challengeDefinition));
        }

        private GameVoxelConstructor GetVoxelConstructor(ChallengeDefinition challengeDefinition) {
            // The rush constructor is used only when the "exploitMode" feature is on and the
            // challenge is random, or is a stage on an island numbered above 1; && binds tighter
            // than ||. With the feature on, island 1 gives GameVoxelConstructor and island 2 gives
            // RushGameVoxelConstructor; with it off, GameVoxelConstructor is always used.
            if (AbstractFacade<FeatureService>.Instance.IsFeatureEnable("exploitMode")
            && ( (challengeDefinition is RandomChallengeDefinition) || (challengeDefinition is StageChallengeDefinition) && (challengeDefinition as StageChallengeDefinition).StageData.Island.Number > 1 )) {
                return LevelContainer.AddComponent<RushGameVoxelConstructor>();
            }
            return LevelContainer.AddComponent<GameVoxelConstructor>();
        }

        private GameModeControllerBase CreateGameModeController(IGameModeDefinition gameModeDefinition)
        {
            var gameModeFactory = new GameModeFactory();
            // The factory builds the controller for the given definition, bound to Constructor, so
            // this must run after Constructor is set.
            var gameModeController = gameModeFactory.CreateGameModeController(gameModeDefinition, Constructor);
            return gameModeController;
        }


        private void TryExecuteRandomTask()
        {
            // Random challenges start their intro here during setup, before the model and screen
            // exist; the check at 435 is the complement, so each ModelType gets one intro path.
            if (_challengeDefinition.ModelType == Game.GameData.ChallengeDefinition.GameMode.RANDOM)
            {
                ExecuteHypercubeTask();
            }
        }

        private void TryExecuteStoryOrTutorialTask()
        {
            if (_challengeDefinition.ModelType != Game.GameData.ChallengeDefinition.GameMode.RANDOM)
            {
                // Non-random challenges start their intro only after StartGame has shown the
                // screen.
                ExecuteStoryTask();
            }
        }

        protected override void OnUpdateState()
        {
            // Setup runs on the update where stateUpdatesCount equals 1, after the scene load
            // requested in OnEnterState.
            if (stateUpdatesCount == 1)
            {
                UnityEngine.Debug.Log("GAMEPLAY State");
                Resources.UnloadUnusedAssets();
                InitConstructor(_gameStateParameters);
            }

            if (Constructor != null && Constructor.IsPlaying)
            {
                // Updates are forwarded only while the constructor reports it is playing.
                Constructor.UpdateGame();
            }
        }

        private void OnModelVoxelCreated()
        {
           StartGame();
        }

        private void OnFinishGame(IGameStateParameter parameters)
        {
            // When the finish hands back new gameplay parameters, the state restarts as GamePlay
            // without the loader; any other parameters return to FromState with it.
            if(parameters is GameStateGamePlayParameters)
            {
                MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.GamePlay, parameters);
                return;
            }

            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToStateWithLoader(_gameStateParameters.FromState, parameters);
        }

        private void OnRebuild()
        {
            // This is a direct cast, so it throws InvalidCastException unless the challenge is a
            // StageChallengeDefinition. The replay keeps the stage data, blueprint version and
            // selected mode and returns to Main. No mode list is passed, so WaitIntro skips the
            // selector.
            StageChallengeDefinition stageChallenge = (StageChallengeDefinition) _challengeDefinition;
            ReplayStageChallengeDefinition replayStageChallengeDefinition = new ReplayStageChallengeDefinition(stageChallenge.StageData, stageChallenge.BlueprintVersion);
            var parameters = new GameStateGamePlayParameters(GameState.Main, replayStageChallengeDefinition, _gameStateParameters.BlueprintDefinition, _gameStateParameters.SelectedGameModeDefinition);
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.GamePlay, parameters);
        }

        private void GoToBaseBuilding(IGameStateParameter parameters)
        {
            // The parameters from the constructor are passed through unchanged.
            MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.BaseBuilding, parameters);
        }

        private void StartGame()
        {
            // The screen's buttons call straight into the constructor, except the camera reset,
            // which this state handles.
            var gamePlayScreenParameters = new GamePlayScreenParameters(Constructor.RulesManager, 
                Constructor.OnBackToMain, Constructor.OnBombPressed, OnResetCameraPosition, Constructor.StopGame,
                Constructor.ResumeGame, _challengeDefinition.ModelType, Constructor.GameStateData);

            UIManager.Instance.ShowScreen("GameplayScreen", gamePlayScreenParameters);
            // Setting _gamePlayScreen here releases WaitIntro, which for random challenges may
            // already be waiting on it.
            _gamePlayScreen = UIManager.Instance.GetActiveScreen<GameplayScreen>("GameplayScreen");
            Constructor.PreChallengeStarting(_gamePlayScreen);
            Menu = _gamePlayScreen.VoxelColorsMenu;
            // The palette is set up from the blueprint, with the constructor's palette order and
            // auto-color setting, before Menu.StartGame; the initial color stock is set after it.
            Menu.SetupColorPalette(_gameStateParameters.BlueprintDefinition, Constructor.GetPaletteOrder(), Constructor.AutoColor);
            Menu.StartGame();
            Constructor.SetColorsMenuInitialStock();
            TryExecuteStoryOrTutorialTask();
        }

        private void ExecuteStoryTask()
        {
            if (IsScreenyChallenge())
            {
                // Only the challenge whose blueprint id matches the tutorial's screeny id gets
                // this zoom of 0.7.
                Camera.SetZoom(0.7f);
            }

            // "island1" is the default background; stage and replay challenges use their island's
            // id instead.
            string backgroundTextureId = "island1";
            if (_challengeDefinition is StageChallengeDefinition)
            {
                backgroundTextureId = ((StageChallengeDefinition)_challengeDefinition).StageData.Island.Id;
            }
            else if(_challengeDefinition is ReplayStageChallengeDefinition)
            {
                backgroundTextureId = ((ReplayStageChallengeDefinition)_challengeDefinition).StageData.Island.Id;
            }

            string explosionPrefabPath = "Particles/FXEditorEnterPlatformExplosion";
            var explosionPrefab = AssetsManager.LoadPrefab(explosionPrefabPath);
            var intsroTextId = DialoguesIdHelper.GetFormattedTextId(_challengeDefinition, "{0}_intro");
            var firstTimePlaying = !AbstractFacade<PlayerFacade>.Instance.HasCompletedTutorial();
            // The intro's end timing is 2 for tutorials and 3.5 otherwise.
            var timeEndedCoroutine = _challengeDefinition.ModelType == Game.GameData.ChallengeDefinition.GameMode.TUTORIAL ? 2f : 3.5f;
            // Entries 0 and 1 are read below, so the challenge must return at least two background
            // colors.
            var colors = _challengeDefinition.GetBackgroundColors();

            var task = TaskConfiguredManager.Instance.Execute("GameplayPreChallenge",
                new {
                        prefExplosion = explosionPrefab,
                        parent = LevelContainer.transform,
                        root = LevelContainer,
                        introTextId = intsroTextId,
                        fontStyle = "default_intro",
                        firstColor = colors[0],
                        secondColor = colors[1],
                        backgroundTexture = backgroundTextureId,
                        firstTimePlaying = firstTimePlaying,
                        timeEndedCoroutine = timeEndedCoroutine
                    });
            GameInstances.coroutineRunner.StartCoroutine(WaitIntro(task));
        }

        private bool IsScreenyChallenge()
        {
            return _challengeDefinition.BlueprintId == GameplayTutorial.SCREENY_BLUEPRINT_ID;
        }

        private void ExecuteHypercubeTask()
        {
            string explosionPrefabPath = "Particles/FXEditorEnterPlatformExplosion";
            var explosionPrefab = AssetsManager.LoadPrefab(explosionPrefabPath);
            // Random intros use the same explosion prefab and background colors as story intros,
            // but no text, background texture or timing.
            var colors = _challengeDefinition.GetBackgroundColors();

            Debug.Log("Execute RandomPreChallenge task");
            var task = TaskConfiguredManager.Instance.Execute("RandomPreChallenge",
                new {
                        prefExplosion = explosionPrefab,
                        parent = LevelContainer.transform,
                        root = LevelContainer,
                        firstColor = colors[0],
                        secondColor = colors[1]
                    });
            GameInstances.coroutineRunner.StartCoroutine(WaitIntro(task));
        }

        private IEnumerator WaitIntro(TaskStatus status)
        {
            // One frame is always skipped, then polling continues until the task has finished and
            // the screen exists; for a random intro the task may finish first.
            yield return null;
            while(! status.Completed || _gamePlayScreen == null) // a random intro starts before the model and its screen are made
            {
                yield return null;
            }

            // The selector is shown only when more than one game mode is offered and the inventory
            // is not empty; with two modes and an empty inventory building starts directly. The
            // popup's OnClose leads to OnGameModeSelected.
            if(_gameModeDefitions != null && _gameModeDefitions.Count > 1 && InventoryFacade.GetInventoryCount() > 0)
            {
                var parameters = new GameModeSelectorPopupParameters
                {
                    GameModeDefinitionList = _gameModeDefitions,
                    SelectedGameMode = Constructor.GameModeController.GameModeDefinition,
                    OnClose = OnGameModeSelected
                };

                UIManager.Instance.ShowPopup("GameModeRandomSelector", parameters, UIPopupShowMode.TRANSITION);
            }
            else
            {
                StartBuilding();
            }
        }

        private void OnGameModeSelected(IGameModeDefinition gameMode)
        {
            // The colors come from the constructor's current controller and go to the mode intro
            // task, which is started without waiting before building starts.
            Color[] colors = Constructor.GameModeController.BackgroundColors;
            TaskConfiguredManager.Instance.Execute("GameModePreChallenge",
                new
                {
                    firstColor = colors[0],
                    secondColor = colors[1]
                });
            StartBuilding();
        }

        private void StartBuilding()
        {
            Debug.Log("PreChallenge completed");
            // Building starts on the screen stored by StartGame, and the level animator's root
            // motion is turned on after it.
            Constructor.StartGame(_gamePlayScreen);
            LevelContainer.GetComponent<Animator>().applyRootMotion = true;
        }

        private void OnResetCameraPosition()
        {
            // The camera is reset and then panned back to its origin with an argument of 2.
            Camera.CameraPositionReset();
            Camera.PanController.AnimateBackToOrigin(2f);
        }

        protected override void OnExitState()
        {     
            // The constructor and the color menu are disposed before the scene is unloaded.
            Constructor.Dispose();
            Menu.Dispose();
            // The wait for the server that ended the level ends with it.
            UIManager.Instance.HideWaitBlocker();

            SceneManager.UnloadSceneAsync("Gameplay");
        }
    }
}
