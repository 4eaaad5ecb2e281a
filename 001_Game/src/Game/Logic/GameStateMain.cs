/*
 * Game state for the map. On its first update it loads the Map scene additively, then shows the
 * main screen, sets up map scrolling and plays any reward or post-challenge animations for the
 * result it was entered with. That result comes from GameStateMainParameters set before entry, and
 * the helpers treat absent parameters as no result. It also answers main-screen actions by passing
 * navigation to ChallengeNavigationService or FreeModeService, usually saving the map camera
 * position first, and it unloads the Map scene on exit.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Locks.Definitions;
using Garvotor.Tasks;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Api.Effects;
using Game.Appboy.Model;
using Game.Data.FreeMode;
using Game.Facades;
using Game.GameData;
using Game.Logic.FreeMode;
using Game.Map;
using Game.Metrics;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Game.Logic
{
	public class GameStateMain : GameStateLogic, IGameStateParametrizable, IMainScreenActions
	{
        private readonly ChallengeNavigationService _challengeNavigationService = new ChallengeNavigationService();
        
        private MainStateHelper _cheatHelper;
		private GameStateMainParameters _gameStateParameters;
        private readonly FreeModeService _freeModeService = new FreeModeService();
        /// <summary>
        /// Created anew on each entry, so the post-challenge flags start false; reading them before
        /// OnEnterState throws.
        /// </summary>
        private PostGameplayAnimationService _animationsService;
        
        public bool PostChallengeActionsFinished => _animationsService.PostChallengeActionsFinished;
        public bool PostChallengeActionsStarted => _animationsService.PostChallengeActionsStarted;

        public MapController MapController { get; set; }

        private GameLogic GameLogic => MonoBehaviourSingleton<GameLogic>.Instance;
        private IUIManager UIManager => GameInstances.uiManager;
        private Facades.InventoryFacade InventoryFacade => Facades.InventoryFacade.Instance;

        public void SetGameStateParameters(IGameStateParameter parameter)
		{
			// The as cast yields null for any other parameter type, which later reads treat as no
			// parameters.
			_gameStateParameters = parameter as GameStateMainParameters;
		}

		protected override void OnEnterState()
        {
            _animationsService = new PostGameplayAnimationService();
            _cheatHelper = new MainStateHelper();
        }

        protected override void OnUpdateState()
		{
			// All work below happens once, on the first counted update of this state.
			if (stateUpdatesCount != 1)
			{
				return;
			}

			Resources.UnloadUnusedAssets();
			Debug.Log("MAIN State");
            // An additive load keeps the current scenes; OnExitState unloads this scene again.
            var operation = SceneManager.LoadSceneAsync("Map", LoadSceneMode.Additive);
			GameInstances.coroutineRunner.StartCoroutine(WaitAndShowMainScreen(operation));
            MonoBehaviourSingleton<AppboyManager>.Instance.RefreshNewsfeeds();
            Facades.MapFacade.Instance.LoadFakeRankingPlayers();
        }
        
        private IEnumerator WaitAndShowMainScreen(AsyncOperation operation)
        {
            // Polls once per frame until the scene finishes loading; MapCreated uses
            // MapController, which must be set by then.
            while (!operation.isDone)
            {
                yield return null;
            }

            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_VIEW_MAP);

            ShowMainScreen();
            MapCreated();
            // The calculator is optional: the startup time event is sent only when an instance
            // exists.
            if(MonoBehaviourSingleton<StartupTimeCalculator>.Instance != null)
                MonoBehaviourSingleton<StartupTimeCalculator>.Instance.SendEventTimeToStartApplication();
        }

        private void ShowMainScreen()
        {
            var parameters = new MainScreenParameters(this);
            UIManager.ShowScreen("MainScreen", parameters);
        }

        private void MapCreated()
        {
            // Without a challenge result, an empty result is used so map scrolling and the
            // post-challenge step still get a value; without parameters, the model to place is
            // null.
            var result = HasChallengeResult() ? _gameStateParameters.ChallengeResult : EmptyChallengeResult.Create(null);
            var modelToPlaceId = _gameStateParameters != null ? _gameStateParameters.ModelToPlaceId : null;
            MapController.InitMapScroll(result);
            // The free mode reward runs first, then the post-challenge animations, which call
            // OnFinishPostChallengeAnimations once their task ends.
            ExecutePostFreemodeAnimations();
            ExecutePostChallengeAnimations(result, modelToPlaceId);
        }
        
        private void ExecutePostFreemodeAnimations()
        {
            if(!HasFreeModeResult())
                return;

            // The reward animation plays only when the free mode blueprint is not already placed
            // as a personal item.
            var placedInCorrectPosition = Facades.InventoryFacade.Instance.IsPersonalItemPlaced(_gameStateParameters.FreeModeResult.BlueprintId);

            if(!placedInCorrectPosition)
                _animationsService.ExecuteFreeModeRewardAnimation(_gameStateParameters.FreeModeResult, "MapFreeModeRewardAnimation");
        }

        private void ExecutePostChallengeAnimations(ChallengeResult result, string modelToPlaceId)
        {
            _animationsService.ExecutePostChallengeAnimations(result, OnFinishPostChallengeAnimations, modelToPlaceId, "MapRandomRewardAnimation");
        }
        
        private void OnFinishPostChallengeAnimations()
        {
            // Activated stages animate after a won stage or after any stage replay.
            if ((_gameStateParameters.ChallengeResult.Won && _gameStateParameters.ChallengeResult.IsStageChallenge()) ||
                _gameStateParameters.ChallengeResult.IsReplayStageChallenge())
            {
                MapController.AnimateActivatedStages();
            }
            Facades.TriggersFacade.Instance.CheckTriggers(); // an island the won stage unlocked (session flag) is announced
        }

        public bool HasChallengeResult()
        {
            return _gameStateParameters != null && _gameStateParameters.ChallengeResult != null;
        }
        
        private bool HasFreeModeResult()
        {
            return _gameStateParameters != null && _gameStateParameters.FreeModeResult != null;
        }

        private void ShowStageXpReward(int prevXp)
        {
            var fromXp = prevXp;
            var toXp = Facades.PlayerFacade.Instance.GetUserXp();
            UIManager.GetActiveScreen<MainScreen>("MainScreen").AnimXP(fromXp, toXp);
        }

        /// <summary>
        /// Returns the blueprint of the random challenge just played, else the first inventory
        /// item's blueprint, else null.
        /// </summary>
        public string GetLastHypercubeModelWon()
        {
            string blueprintId = null;

			if (HasChallengeResult() && _gameStateParameters.ChallengeResult.IsRandomChallenge())
			{
				blueprintId = _gameStateParameters.ChallengeResult.ChallengeDefinition.BlueprintId;
			}

			if (blueprintId == null && InventoryFacade.GetItems().Count > 0)
			{
				blueprintId = InventoryFacade.GetItems()[0].BlueprintId;
			}

			return blueprintId;
        }

        public int GetPrevXp()
        {
            // Requires parameters that carry a challenge result; otherwise this throws.
            return _gameStateParameters.ChallengeResult.PrevXp;
        }
        

        /**
         * Actions
         */
        public void ShowStageXpRewardWithLastStageWon()
        {            
            ShowStageXpReward(_gameStateParameters.ChallengeResult.PrevXp);
        }

        public void PlayStoryLevel(Stage stage)
        {
            // The camera position is saved before the map is left; ShowMainScreen and
            // GameState.Main are passed to the navigation service.
            MapController.SaveCameraPosition();
            _challengeNavigationService.PlayStoryLevel(stage, ShowMainScreen, GameState.Main);
        }
        
        public void PlaySequenceLevels(List<string> blueprintsIds, List<List<Logic.Gameplay.GameRules.IGameRule>> challengesRules)
        {

            MapController.SaveCameraPosition();
            _challengeNavigationService.PlaySequenceLevels(blueprintsIds, challengesRules, ShowMainScreen, GameState.Main);
        }

        public void ReplayStoryLevel(string blueprintId)
        {
            _challengeNavigationService.ReplayStoryLevel(blueprintId, ShowMainScreen, GameState.Main);
        }
        
        public void PreviewModel(string blueprintId, int blueprintVersion, string previewPopup, List<PreviewItemData> blueprintsList = null)
        {
            _challengeNavigationService.PreviewModel(blueprintId, blueprintVersion, previewPopup, blueprintsList, ShowMainScreen, OnItemSelectedForPlace);
        }

        protected override void OnExitState()
        {
            // Destroys the helper made in OnEnterState and unloads the scene loaded on the first
            // update.
            _cheatHelper.Destroy();
            SceneManager.UnloadSceneAsync("Map");
        }
        
        private void SetMainScreenMode(MainScreen.MainScreenMode mode)
        {
            UIManager.GetActiveScreen<MainScreen>("MainScreen").Mode = mode;
        }

        /// <summary>
        /// Fixed values: this state offers the base button but never the map button.
        /// </summary>
        public bool CanShowMapButton => false;

        public bool CanShowBaseButton => true;

        public void OnTapHypercube()
        {
            MapController.SaveCameraPosition();
            _challengeNavigationService.PlayRandomLevel(ShowMainScreen, GameState.Main);
        }

        public void OnPlayCustomLevel(string modelId)
        {
            _challengeNavigationService.PlayCustomLevel(modelId, ShowMainScreen, GameState.Main);
        }

        public void OnPreviewInventoryModel(InventoryItem item, string popupName, List<PreviewItemData> blueprintsList)
        {
            PreviewModel(item.BlueprintId, item.BlueprintVersion, popupName, blueprintsList);
        }

        public void OnItemSelectedForPlace(string item)
        {
            // Switches to BaseBuilding carrying only the chosen model id, with no challenge or
            // free mode result.
            GameLogic.SwitchToStateWithLoader(GameState.BaseBuilding, new GameStateMainParameters(null, null, item));
        }

        public void OnTapEditionCancel()
        {
            SetMainScreenMode(MainScreen.MainScreenMode.IDLE);
        }

        public void OnTapFreeMode(string openedFrom, IFreeModeModelLoader modelLoader, string blueprintId = "", string blueprintDisplayName = "")
        {
            MapController.SaveCameraPosition();
            _freeModeService.GoToFreeMode(blueprintId, blueprintDisplayName, openedFrom, GameState.Main, modelLoader);
        }

        public void OnGoToMap()
        {
            // Shows the loader as an overlay, then switches to BaseBuilding with no parameters;
            // the camera position is saved after the switch call.
            UIManager.ShowScreen("LoaderScreen", null, UIScreenShowMode.Overlay);
            GameLogic.SwitchToStateWithLoader(GameState.BaseBuilding, null);
            MapController.SaveCameraPosition();
        }

        public bool HasUnlockedIsland()
        {
            if (!IsLastPlayedStage())
            {
                return false;
            }

            // Example: a new stage on island 2 looks up island 3 and gives true only if that
            // island exists, is unlocked and the result is not a replay.
            var nextIsland = GetStagePlayedNextIsland();
            var isReplay = _gameStateParameters.ChallengeResult.IsReplayStageChallenge();
            return nextIsland != null && !nextIsland.IsLocked && !isReplay;
        }

        public Island GetStagePlayedNextIsland()
        {
            if (!IsLastPlayedStage())
            {
                return null;
            }

            var definition = (StageChallengeDefinition)_gameStateParameters.ChallengeResult.ChallengeDefinition;
            // The next island is the stage's island number plus one; the caller handles a null
            // island.
            return Facades.MapFacade.Instance.GetIsland(definition.StageData.Island.Number + 1);
        }

        private bool IsLastPlayedStage()
        {
            // Also requires ChallengeResult to be set whenever parameters exist, since its
            // definition is read directly.
            return _gameStateParameters != null && _gameStateParameters.ChallengeResult.ChallengeDefinition is StageChallengeDefinition;
        }
    }
}
