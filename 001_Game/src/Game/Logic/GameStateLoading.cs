/*
 * Game state that runs startup loading in stages through dependency graphs of
 * LoadingTaskContainer. On the first update it starts the preloading tasks. Once the splash has
 * ended it shows the game splash screen and runs either the full loading graph the first time or a
 * shorter restart graph after a full load has completed. Both graphs end by switching to
 * BaseBuilding, and the full one then also starts post-loading tasks.
 */
using Garvotor.LocalNotifications;
using Garvotor.Sound;
using Garvotor.TaskTriggers;
using Garvotor.Utils;
using Game.AB;
using Game.Loading;
using Game.Loading.Tasks;
using Game.PlayerData;
using SimpleJSON;
using UnityEngine;
using Player = Game.PlayerData.Player;

namespace Game.Logic
{
	public class GameStateLoading : GameStateLogic
	{
		private const string LOAD_PROPERTIES_ID = "loadProperties";
		private const string LOAD_SETTINGS_ID = "loadSettings";
		private const string CONFIG_LOGGING_ID = "configLogging";
		private const string IRON_SOURCE_ID = "ironSource";
		private const string SIGN_UP_ID = "signUp";
		private const string GET_PLAYER_STATE_ID = "getPlayerState";
		private const string GET_PRODUCTS_ID = "getProducts";
		private const string GET_USER_MODELS_ID = "getUserModels";
		private const string CACHE_BLUEPRINTS_ID = "cacheBlueprints";
		private const string SHOW_PLAYER_PRESETS = "showPlayerPresets";
		private const string LOAD_LOCKS_AND_TASKS = "loadLocksAndTasks";
		private const string LOAD_AVAILABLE_FEATURES = "loadAvailableFeatures";

		/// <summary>
		/// started makes the splash branch run once per entry; initialized turns true after the
		/// first full load and selects the restart path afterwards.
		/// </summary>
		private bool started;
		private bool initialized;
		/// <summary>
		/// Set from outside through OnEterSplashEnded and not cleared on entry.
		/// </summary>
		private bool _eterSplashEnded;

		/// <summary>
		/// Each Execute method replaces this, so it exposes whichever container was started last.
		/// </summary>
		public LoadingTaskContainer Loader { get; private set; }
		
		protected override void OnEnterState()
		{
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
			Application.targetFrameRate = 60;
			
			Debug.LogFormat("FX Volume {0}", MonoBehaviourSingleton<SoundManager>.Instance.UIVolume);
			Debug.LogFormat("Music Volume {0}", MonoBehaviourSingleton<SoundManager>.Instance.MusicVolume);

			// Only started is reset here; initialized and the splash flag carry over into a later
			// entry.
			started = false;
		}

		public void OnEterSplashEnded()
		{
			_eterSplashEnded = true;
		}

		protected override void OnUpdateState()
		{
			// Runs on the first counted update of the state only.
			if (stateUpdatesCount == 1)
			{
				ExecutePreloadingTasks();
			}

			if (!started && _eterSplashEnded)
			{
				started = true;
				MonoBehaviourSingleton<Garvotor.UI.UIManager>.Instance.ShowScreen("GameSplashScreen");

				if (initialized)
				{
					ExecuteRestartingTasks();
				}
				else
				{
					ExecuteLoadingTasks();
				}
			}
		}

		private void ExecutePreloadingTasks()
		{
			Loader = new LoadingTaskContainer();

			Loader.AddTask(LOAD_PROPERTIES_ID, new LoadPropertiesLoadingTask(1.0f));
			// Settings wait for properties and logging waits for settings; locks and tasks have no
			// dependency and may run alongside them.
			Loader.AddTask(LOAD_SETTINGS_ID, new LoadSettingsLoadingTask(1.0f)).AddDependencies(LOAD_PROPERTIES_ID);
			Loader.AddTask(LOAD_LOCKS_AND_TASKS, new LoadLocksAndTasksLoadingTask(1.0f));
			Loader.AddTask(CONFIG_LOGGING_ID, new ConfigLoggingLoadingTask(0.1f)).AddDependencies(LOAD_SETTINGS_ID);

			Loader.Execute();
		}
		
		private void ExecuteRestartingTasks()
		{
			// The player is reset before signing up again and fetching a fresh player state and
			// models.
			Player.Instance.Restart();
			Loader = new LoadingTaskContainer(OnRestartTasksCompleted);
			Loader.AddTask(SIGN_UP_ID, new SignUpLoadingTask(10.0f));
			Loader.AddTask(GET_PLAYER_STATE_ID, new GetPlayerStateLoadingTask(10.0f)).AddDependencies(SIGN_UP_ID);
			Loader.AddTask(GET_USER_MODELS_ID, new GetUserModelsLoadingTask()).AddDependencies(GET_PLAYER_STATE_ID);

			Loader.Execute();
		}

		private void OnRestartTasksCompleted()
		{
			TaskTriggersService.Instance.Resume();
			MonoBehaviourSingleton<NotificationsManager>.Instance.ApplicationStarted();
			MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.BaseBuilding);
		}

		private void ExecuteLoadingTasks()
		{
			Loader = new LoadingTaskContainer(OnLoadTasksCompleted);

			Loader.AddTask(SHOW_PLAYER_PRESETS, new ShowPlayerPresetsLoadingTask());
			// Order: presets, then sign-up; player state and available features each wait only on
			// sign-up, and user models wait on player state.
			Loader.AddTask(SIGN_UP_ID, new SignUpLoadingTask(10.0f)).AddDependencies(SHOW_PLAYER_PRESETS);
			Loader.AddTask(GET_PLAYER_STATE_ID, new GetPlayerStateLoadingTask(10.0f)).AddDependencies(SIGN_UP_ID);
			Loader.AddTask(LOAD_AVAILABLE_FEATURES, new LoadAvailableFeaturesTask(2.0f)).AddDependencies(SIGN_UP_ID);
			Loader.AddTask(GET_USER_MODELS_ID, new GetUserModelsLoadingTask()).AddDependencies(GET_PLAYER_STATE_ID);
			
			Loader.Execute();
		}

		private void OnLoadTasksCompleted()
		{
			TaskTriggersService.Instance.Init();
			CheatTool.Instance.Init();
			// Marks the full load as done, so the next entry into this state takes the restart
			// path.
			initialized = true;
			
			MonoBehaviourSingleton<NotificationsManager>.Instance.ApplicationStarted();
			CreateScreenyBlueprint();
			MonoBehaviourSingleton<GameLogic>.Instance.SwitchToState(GameState.BaseBuilding);
			// Runs after the switch to BaseBuilding and has no completion callback, so these tasks
			// finish in the background.
			ExecutePostLoadingTasks();
		}
		
		private void ExecutePostLoadingTasks()
		{
			Loader = new LoadingTaskContainer();
			Loader.AddTask(LOAD_PROPERTIES_ID, new LoadPropertiesLoadingTask(1.0f));
			// AddDependencies is called with no arguments, so these tasks have no dependencies and
			// can start together.
			Loader.AddTask(IRON_SOURCE_ID, new IronSourceLoadingTask(5.0f)).AddDependencies();
			Loader.AddTask(GET_PRODUCTS_ID, new GetProductsLoadingTask(10.0f)).AddDependencies();
			Loader.AddTask(CACHE_BLUEPRINTS_ID, new CacheBlueprintsLoadingTask(10.0f)).AddDependencies();
			Loader.Execute();
		}

		private void CreateScreenyBlueprint()
		{
			// The text asset must exist at this Resources path; otherwise Resources.Load returns
			// null and reading its text throws.
			var asset = Resources.Load<TextAsset>("screenyBlueprint/screeny");
			var blueprintDefinition = new GameData.BlueprintDefinition(JSONNode.Parse(asset.text));

			MonoBehaviourSingleton<Blueprints.BlueprintsManager>.Instance.SaveBlueprint(blueprintDefinition);
		}
	}
}
