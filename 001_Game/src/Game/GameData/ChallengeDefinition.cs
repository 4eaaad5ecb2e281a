/*
 * Describes a challenge the player builds, how the end of the game is handled, and the result
 * passed to later game states. ChallengeDefinition holds the shared fields and default behaviour.
 * LevelChallengeDefinition uses fixed tutorial rules and shows the stage win popup at once.
 * RandomChallengeDefinition reports completion to the server and waits for the returned effects
 * before showing its win popup. GameRule turns a JSON rule id into a rule instance, and
 * ChallengeResult wraps a definition with the win flag, effects and previous XP, plus type checks
 * for the challenge kind.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using Game.Logic;
using Game.Logic.Gameplay;
using Garvotor.UI;
using Game.UI;
using Game.Api.Effects;
using Game.Logic.Gameplay.GameRules;
using Game.Utils;
using Game.Facades;
using System.Collections;
using Garvotor.Utils;
using Game.Metrics;

namespace Game.GameData
{
	//Base Class for challenge definitions like levels, random levels, stage levels etc.
	public class ChallengeDefinition
	{
		public enum GameMode
		{
			STORY,
			RANDOM,
			TUTORIAL
		}


		/// <summary>
		/// Set by OnChallengeCompleted from its arguments.
		/// </summary>
		protected bool _win;

		protected GameplayData _gameplayData;
		protected List<IEffect> _effects;

		protected string _displayName;
		protected string _blueprintId;
		protected int _blueprintVersion;
		protected bool _isFirstTime;
		/// <summary>
		/// True while the outcome still depends on a server reply. RandomChallengeDefinition clears
		/// it when effects arrive, or at once on a loss.
		/// </summary>
		protected bool _waitServerResponse;
		protected IGameRule[] _levelRules;
		protected int _startingX, _startingY, _startingZ;
		protected bool _startFromFloor;
		protected GameMode _modelType;

		public ChallengeDefinition()
		{
			// Defaults are: start from the floor at the origin, wait for the server, and count as
			// a first time. Subclass constructors override some of these.
			_startFromFloor = true;
			_startingX = 0; _startingY = 0; _startingZ = 0;
			_waitServerResponse = true;
			_isFirstTime = true;
		}
	

		//PROPERTIES
		public List<IEffect> Effects { get { return _effects; } }
		public string DisplayName { get { return _displayName; } }
		public string BlueprintId { get { return _blueprintId; } }
		public int BlueprintVersion { get { return _blueprintVersion; } }
		public bool IsFirstTime { get { return _isFirstTime; } }
		public bool WaitServerResponse { get { return _waitServerResponse; } }
		public IGameRule[] LevelRules { get { return _levelRules; } }
		public int StartingX { get { return _startingX; } }
		public int StartingY { get { return _startingY; } }
		public int StartingZ { get { return _startingZ; } }
		public bool StartFromFloor { get { return _startFromFloor; } }
        public GameMode ModelType { get { return _modelType; } }


        public virtual string FinishAnimEffect
        {
            get
            {
                return "Particles/FX_EndStageModel";
            }
        }
    
   		//METHODS
		public virtual string PlatformTextureName()
		{
			return "Textures/Platforms/randomPlatform";
		}

		public virtual void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
		{
			// The analytics event is sent before the state is stored, and it reads the gameplay
			// camera from the GameLogic singleton.
			SendEvent(win, gameStateData);
			_win = win;
			_gameplayData = gameStateData;
		}

		protected void SendEvent(bool win, GameplayData gameStateData)
		{
			GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_FINISH_BUILD,
				MetricsDataGenerator.DataForFinishLevel(gameStateData, 0, 0, this, win, MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Camera));
		}

		//Used to handle the end of the game once especial anims are played
		public virtual void OnGameWonAnimFinished()
		{
		}

		//Call the corresponding popups defined in subclasses
		public virtual void ShowWinPopup(WinPopupParameters parameters)
		{
		}

		public virtual Color[] GetBackgroundColors()
		{
			// Returns two default colours. RandomChallengeDefinition supplies its own pair.
			return new Color[] { default(Color), default(Color) };
		}

		public virtual IGameStateParameter GetGameOverParameters(int userPrevXp)
		{
			// Effects may still be null here, for example for a level challenge, which never sets
			// them.
			return new GameStateMainParameters(new ChallengeResult(this, false, Effects, userPrevXp));
		}
	
		public virtual IGameStateParameter GetGameWonParameters(int userPrevXp, string modelToPlaceId = null )
		{
			// The null argument and the optional model id are passed to GameStateMainParameters
			// unchanged.
			return new GameStateMainParameters(new ChallengeResult(this, true, Effects, userPrevXp), null, modelToPlaceId);
		}

	}

	public class EmptyChallengeResult : ChallengeResult
	{
		/// <summary>
		/// Passes a null definition to the base and sets it afterwards. Won is false, Effects is
		/// null and PrevXp is 0.
		/// </summary>
		public EmptyChallengeResult(ChallengeDefinition definition) : base(null, false, null, 0)
		{
			ChallengeDefinition = definition;
		}

		public static EmptyChallengeResult Create(ChallengeDefinition definition)
		{
			return new EmptyChallengeResult(definition);
		}
	}

	public class ChallengeResult
	{
		public ChallengeDefinition ChallengeDefinition { get; protected set; }
		public bool Won { get; protected set; }
		public int PrevXp { get; protected set; }
		public List<IEffect> Effects;

		public ChallengeResult(ChallengeDefinition definition, bool won, List<IEffect> effects, int prevXp)
		{
			ChallengeDefinition = definition;
			Won = won;
			Effects = effects;
			PrevXp = prevXp;
		}

		public bool IsStageChallenge()
		{
			return ChallengeDefinition is StageChallengeDefinition;
		}

		public bool IsReplayStageChallenge()
		{
			return ChallengeDefinition is ReplayStageChallengeDefinition;
		}

		public bool IsRandomChallenge()
		{
			return ChallengeDefinition is RandomChallengeDefinition;
		}

		public bool IsEmptyChallenge()
		{
			return this is EmptyChallengeResult;
		}

		/// <summary>
		/// True for every definition that is neither random nor stage, including level challenges
		/// and a null definition.
		/// </summary>
		public bool HasNotDoneModel()
		{
			return !IsRandomChallenge() && !IsStageChallenge();
		}
	}

    public class GameRule
    {
        public const string TIME_TRIAL = "TIME_TRIAL";
        public const string TIME_TRIAL_RESET = "TIME_TRIAL_RESET";
        public const string DISABLE_CANCEL = "DISABLE_CANCEL";
        public const string DISABLE_BOMB = "DISABLE_BOMB";
        public const string DISABLE_DELETE = "DISABLE_DELETE";
        public const string DISABLE_RESET_CAMERA = "DISABLE_RESET_CAMERA";

        /// <summary>
        /// Maps a rule's id to its factory and passes it the properties node. An unknown id logs an
        /// error and returns null, and the caller stores that null in its rules array.
        /// </summary>
        public static IGameRule CreateRule(JSONNode ruleData)
        {
            var ruleId = ruleData["id"].Value;

            var properties = ruleData["properties"];
            switch (ruleId)
            {
                case TIME_TRIAL_RESET:
                    return TimeLimitResetRule.CreateResetRule(properties);
                case TIME_TRIAL:
                    return TimeLimitRule.Create(properties);
                case DISABLE_CANCEL:
                    return DisableCancelRule.Create(properties);
                case DISABLE_RESET_CAMERA:
                    return DisableResetCameraRule.Create(properties);
                case DISABLE_BOMB:
                    return DisableBombRule.Create(properties);
                case DISABLE_DELETE:
                    return DisableDeleteVoxelRule.Create(properties);
                default:
                    Debug.LogError("Invalid rule data");
                    return null;
            }
        }
    }

    public class LevelChallengeDefinition : ChallengeDefinition
	{
		//CONSTRUCTOR
		public LevelChallengeDefinition(string displayName, string blueprintId, int blueprintVersion)
		{
			_displayName = displayName;
			_blueprintId = blueprintId;
			_blueprintVersion = blueprintVersion;
			// Level challenges always use only the optional-voxels win rule, never rules from
			// data. They run in tutorial mode and neither wait for the server nor count as a first
			// time.
			_levelRules = GetRules();
			_modelType = GameMode.TUTORIAL;
			_waitServerResponse = false;
			_isFirstTime = false;
		}
	
		private IGameRule[] GetRules()
		{
			return new IGameRule[1] { new OptionalVoxelsRule(100, true, RuleType.Result.WIN) };
		}
	
		//OVERRIDES
		public override void ShowWinPopup(WinPopupParameters parameters)
		{
			// The popup receives this definition before it is shown. The base call does nothing.
			parameters.ChallengeDef = this;
			base.ShowWinPopup(parameters);
			ShowWinStagePopup(parameters);
		}

		private void ShowWinStagePopup(WinPopupParameters parameters)
		{
			MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinStagePopup", parameters, UIPopupShowMode.WaitBlocker);
		}
	}

	public class RandomChallengeDefinition : ChallengeDefinition
	{
		//CONSTRUCTOR
		public RandomChallengeDefinition(string displayName, string blueprintId, int blueprintVersion, bool isFirstTime, params IGameRule[] rules)
		{
			_displayName = displayName;
			_blueprintId = blueprintId;
			_blueprintVersion = blueprintVersion;
			_levelRules = rules;
			_modelType = GameMode.RANDOM;
            _isFirstTime = isFirstTime;
        }

		public RandomChallengeDefinition(JSONNode lvlData)
		{
			_displayName = lvlData["displayName"].Value;

            _blueprintId = lvlData["blueprintId"].Value;
			_blueprintVersion = lvlData["blueprintVersion"].AsInt;
			_levelRules = GetRules(lvlData["rules"].AsArray);
			_modelType = GameMode.RANDOM;
			// firstTime defaults to false when the key is missing.
			_isFirstTime = lvlData["firstTime"] != null ? lvlData["firstTime"].AsBool : false;
        }

        //OVERRIDES
        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
		{
			base.OnChallengeCompleted(win, quit, gameStateData);
            // The elapsed time is truncated to an int. Effects come back through
            // OnChallengeEffectsReceived.
            GameInstances.commandsManager.CompleteChallenge(win, (int) gameStateData.TotalElapsedTime, quit, OnChallengeEffectsReceived);

            // On a win, the wait blocker is hidden until OnGameWonAnimFinished shows it again. On
            // a loss, the wait flag is cleared at once rather than in the callback.
            if (win)
            {
				MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(false);
            }
            else
            {
				_waitServerResponse = false;
            }
		}

        public override string FinishAnimEffect
        {
            get
            {
                return "Particles/FX_EndRandomModel";
            }
        }

        public override void OnGameWonAnimFinished()
        {
			MonoBehaviourSingleton<UIManager>.Instance.SetWaitBlockerVisibility(true);
        }

		private void OnChallengeEffectsReceived(List<IEffect> effects)
		{
            // Setting _effects releases the coroutine polling in ShowWinPopupWhenPrizesAvailable.
            _effects = effects;
			_waitServerResponse = false;
			AbstractFacade<PlayerFacade>.Instance.CheckPlayerState();
		}
	
		public override void ShowWinPopup(WinPopupParameters parameters)
		{
			// Runs on the shared coroutine runner so the popup can wait across frames for the
			// server's effects.
			GameInstances.coroutineRunner.StartCoroutine(ShowWinPopupWhenPrizesAvailable(parameters));
		}

		private IEnumerator ShowWinPopupWhenPrizesAvailable(WinPopupParameters parameters)
		{
			// Polls once per frame until the server callback has set _effects.
			while (_effects == null)
			{
				yield return new WaitForEndOfFrame();
			}
        
			parameters.ChallengeDef = this;
			parameters.Effects = _effects;
			ShowWinRandomPopup(parameters);
		}

		private void ShowWinRandomPopup(WinPopupParameters parameters)
		{
			MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinRandomPopup", parameters, UIPopupShowMode.WaitBlocker);
		}

		private IGameRule[] GetRules(JSONArray rulesData)
		{
			// One extra slot holds the win rule. For example, two JSON rules give an array of
			// three, with the optional-voxels rule last.
			IGameRule[] rules = new IGameRule[rulesData.Count + 1];

			for (int i = 0; i < rulesData.Count; i++)
			{
				rules[i] = GameRule.CreateRule(rulesData[i]);
			}
			rules[rules.Length - 1] = new OptionalVoxelsRule(100, true, RuleType.Result.WIN);
			return rules;
		}

		public override Color[] GetBackgroundColors()
		{
			return new Color[] { ColorUtils.Create(0, 39, 71), ColorUtils.Create(173, 0, 192) };
		}
	}
}
