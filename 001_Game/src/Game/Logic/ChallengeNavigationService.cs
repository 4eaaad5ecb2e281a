/*
 * Starts every kind of level by fetching blueprint data, then switching GameLogic into the
 * GamePlay state with a GameStateGamePlayParameters built from the challenge, the blueprint and a
 * game mode. Each public entry point starts a coroutine on the shared coroutine runner and waits
 * on an AsyncResult from BlueprintsManager. On success it hands off to GameLogic; on failure it
 * logs, re-enables input and shows an error popup whose button runs the caller's onFailed. The
 * gameState argument passes through to the gameplay parameters unchanged, and model previews use
 * the same load path but end in a popup instead of a state switch.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Garvotor.Utils;
using Game.Api;
using Game.Blueprints;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using Game.Metrics;
using Game.Utils;
using Garvotor.UI;
using Game.UI;
using UnityEngine;
using Game.Data.Challenge;

namespace Game.Logic
{
    public class ChallengeNavigationService
    {
        private readonly GameModeFactory _gameModeFactory = new GameModeFactory();

        /// <summary>
        /// These getters read the global instance on every access instead of caching it, so the
        /// service always uses whatever instance is registered at call time.
        /// </summary>
        private Garvotor.UI.IUIManager UIManager { get { return GameInstances.uiManager; } }
        private Api.ICommandsManager CommandsManager { get { return GameInstances.commandsManager; } }
        private GameLogic GameLogic { get { return MonoBehaviourSingleton<GameLogic>.Instance; } }
        private PlayerFacade PlayerFacade { get { return PlayerFacade.Instance; } }
        private WalletFacade WalletFacade { get { return WalletFacade.Instance; } }
        private MapFacade MapFacade { get { return MapFacade.Instance; } }

        /// <summary>
        /// Only logs when no random challenge is queued. With the cheat auto-complete flag set, the
        /// level is finished without loading anything. Otherwise the analytics check runs and a
        /// mode is chosen, or the factory default is used when the player has no definitions. The
        /// queued challenge is removed right after the coroutine starts, not after the blueprint
        /// arrives, so the coroutine works from the definition it was handed.
        /// </summary>
        public void PlayRandomLevel(Action onFailed, GameState gameState)
        {
            if (PlayerFacade.RandomChallengeAvailable())
            {
                if (CheatTool.Instance.AutoComplete)
                {
                    CheatTool.Instance.CompleteRandomLevel();
                    PlayerFacade.RemoveNextRandomChallenge();
                }
                else
                {
                    UpdateStats();
                    List<IGameModeDefinition> gameModes = PlayerFacade.GetGameModeDefinitions();
                    if (gameModes != null)
                    {
                        IGameModeDefinition selectedGameMode = SelecteGameMode(gameModes);
                        // Only this branch also passes the full definition list on to gameplay;
                        // the default-mode branch passes none.
                        OnChallengeReceived(PlayerFacade.GetRandomChallenge(), selectedGameMode, onFailed, gameState, gameModes);
                    }
                    else OnChallengeReceived(PlayerFacade.GetRandomChallenge(), _gameModeFactory.GetDefaultGameModeDefinition(), onFailed, gameState);
                    PlayerFacade.RemoveNextRandomChallenge();
                }
            }
            else Debug.Log("There isn't a challenge already assigned. Waiting");
        }

        /// <summary>
        /// Looks the mode up in a fixed initial list keyed by how many random challenges were
        /// played; a null result means no fixed entry applies, and a random mode is drawn from the
        /// given definitions. In debug builds, a cheat-selected mode other than NONE replaces the
        /// lookup result.
        /// </summary>
        private IGameModeDefinition SelecteGameMode(List<IGameModeDefinition> gameModes)
        {
            GameModes? gameMode = GameModeInitialList.GetGameModeByHypercubesPlayed(PlayerFacade.GetStats().PlayedRandomCount);

            if (Debug.isDebugBuild && CheatTool.Instance.GameMode != GameModes.NONE)
            {
                gameMode = CheatTool.Instance.GameMode;
            }

            return gameMode != null ? _gameModeFactory.GetGameModeDefinitionByName(gameModes, (GameModes)gameMode) : _gameModeFactory.GetRandomGameModeDefinition(gameModes);
        }

        private void OnChallengeReceived(ChallengeDefinition challenge, IGameModeDefinition selectedGameMode, Action onFailed, GameState gameState, List<IGameModeDefinition> gameModes = null)
        {
            // Loads run on the shared coroutine runner because this class is not a MonoBehaviour
            // and cannot start coroutines itself.
            GameInstances.coroutineRunner.StartCoroutine(LoadChallenge(challenge, selectedGameMode, gameModes, onFailed, gameState));
        }

        /// <summary>
        /// Sends the first-hypercube event with the highest island reached, the queued challenge's
        /// blueprint id and the soft currency balance. It reads the queued challenge, so it must
        /// run before that challenge is removed.
        /// </summary>
        private void UpdateStats()
        {
            if (IsFirstTimePlayerPlayAChallenge())
            {
                int maxIsland = MapFacade.GetMaxIslandReached();
                string modelInChallenge = PlayerFacade.GetRandomChallenge().BlueprintId;
                int softCurrency = WalletFacade.GetSoftCurrency();
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_FIRST_HYPERCUBE, MetricsDataGenerator.DataForFirstHyperCube(maxIsland, modelInChallenge, softCurrency));
            }
        }

        private bool IsFirstTimePlayerPlayAChallenge()
        {
            // True only when exactly one random challenge has been counted, so the event fires for
            // that single count value.
            return PlayerFacade.GetStats().PlayedRandomCount == 1;
        }

        private IEnumerator LoadChallenge(ChallengeDefinition challenge, IGameModeDefinition selectedGameMode, List<IGameModeDefinition> gameModes, Action onFailed, GameState gameState)
        {
            // Requests the exact blueprint version the challenge names; yielding the AsyncResult
            // suspends until the request has finished.
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(challenge.BlueprintId, challenge.BlueprintVersion);
            yield return getBlueprint;
            if (getBlueprint.Success)
            {
                OnLevelReceived(challenge, getBlueprint.Data, selectedGameMode, gameModes, gameState);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", challenge.BlueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }

        private void OnLevelReceived(ChallengeDefinition challenge, BlueprintDefinition blueprint, IGameModeDefinition selectedGameMode, List<IGameModeDefinition> gameModes, GameState gameState)
        {
            // Only the random-level path supplies gameModes; other paths leave it null. This path
            // switches state without the loader, unlike the story, replay and sequence paths.
            var parameters = new GameStateGamePlayParameters(gameState, challenge, blueprint, selectedGameMode, gameModes);
            GameLogic.SwitchToState(GameState.GamePlay, parameters);
        }

        /// <summary>
        /// Shared failure handler for every load path. Input is re-enabled through the
        /// SetInputEnabled task before the popup is shown. The popup always uses the NO_INTERNET
        /// message key whatever the real cause, and any result from it runs onFailed.
        /// </summary>
        private void OnGetBlueprintFailed(Action onFailed)
        {
            TaskConfiguredManager.Instance.Execute("SetInputEnabled", new TaskParameter<bool>(true));
            string errorMessage = "NO_INTERNET";
            MessagePopup.Show("ERROR", errorMessage, (popup, res) => { onFailed.Invoke(); });
        }

        /// <summary>
        /// A failed validation and a request error both end in the same error popup; a received
        /// challenge is loaded with the default game mode.
        /// </summary>
        public void PlayCustomLevel(string modelId, Action onFailed, GameState gameState)
        {
            CommandsManager.GetCustomChallenge(modelId, (Validation validation) => OnPlayCustomValidation(validation, onFailed),
                (challenge) => OnCustomLevelReceived(challenge, onFailed, gameState),
                (code, message) => OnPlayCustomError(onFailed));
        }

        private void OnPlayCustomValidation(Validation validation, Action onFailed)
        {
            if (!validation.Success)
                OnGetBlueprintFailed(onFailed);
        }

        private void OnPlayCustomError(Action onFailed)
        {
            OnGetBlueprintFailed(onFailed);
        }

        private void OnCustomLevelReceived(ChallengeDefinition challenge, Action onFailed, GameState gameState)
        {
            OnChallengeReceived(challenge, _gameModeFactory.GetDefaultGameModeDefinition(), onFailed, gameState);
        }

        public void ReplayStoryLevel(string blueprintId, Action onFailed, GameState gameState)
        {
            GameInstances.coroutineRunner.StartCoroutine(LoadLevel(blueprintId, onFailed, gameState));
        }

        /// <summary>
        /// The loader screen hides all others before the request. Version 1 is always requested
        /// here, and the replay definition then takes its version from the blueprint that came
        /// back. The stage is found by scanning every stage of every island: if several stages
        /// share the id the last one scanned wins, and if none does the stage is passed on as null.
        /// </summary>
        private IEnumerator LoadLevel(string blueprintId, Action onFailed, GameState gameState)
        {
            UIManager.ShowScreen("LoaderScreen", null, UIScreenShowMode.HIDE_ALL);
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(blueprintId, 1);
            yield return getBlueprint;
            if (getBlueprint.Success)
            {
                Game.PlayerData.Stage stage = null;
                var islands = MapFacade.GetIslands();
                foreach (var island in islands)
                {
                    foreach (var stg in island.Stages)
                    {
                        if (stg.BlueprintId == blueprintId)
                        {
                            stage = stg;
                        }
                    }
                }

                var bpDef = getBlueprint.Data;
                var gamePlayParameters = new GameStateGamePlayParameters(gameState, new ReplayStageChallengeDefinition(stage, bpDef.Version), bpDef, _gameModeFactory.GetDefaultGameModeDefinition());
                GameLogic.SwitchToStateWithLoader(GameState.GamePlay, gamePlayParameters);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", blueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }

        /// <summary>
        /// Stops every coroutine running on BlueprintsManager before the new requests start. The
        /// stage load and the thumbnail download then run side by side, and the thumbnail result
        /// does not affect whether the level starts.
        /// </summary>
        public void PlayStoryLevel(Game.PlayerData.Stage stage, Action onFailed, GameState gameState)
        {
            MonoBehaviourSingleton<BlueprintsManager>.Instance.StopAllCoroutines();
            GameInstances.coroutineRunner.StartCoroutine(LoadStage(stage, onFailed, gameState));
            GameInstances.coroutineRunner.StartCoroutine(DownloadBlueprintThumbnail(stage));
        }

        private IEnumerator LoadStage(Game.PlayerData.Stage stage, Action onFailed, GameState gameState)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(stage.BlueprintId, stage.BlueprintVersion);
            yield return getBlueprint;
            if (getBlueprint.Success)
            {
                OnStoryLevelReceived(stage, getBlueprint.Data, gameState);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", stage.BlueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }

        /// <summary>
        /// A failed thumbnail download is only logged; nothing waits on this coroutine.
        /// </summary>
        private IEnumerator DownloadBlueprintThumbnail(Game.PlayerData.Stage stage)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintThumbnail(stage.BlueprintId, stage.BlueprintVersion, stage.thumbnailUrl);
            yield return getBlueprint;
            if (!getBlueprint.Success)
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", stage.BlueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
        }

        private void OnStoryLevelReceived(Game.PlayerData.Stage stage, BlueprintDefinition blueprint, GameState gameState)
        {
            var parameters = new GameStateGamePlayParameters(gameState, new StageChallengeDefinition(stage), blueprint, _gameModeFactory.GetDefaultGameModeDefinition());
            GameLogic.SwitchToStateWithLoader(GameState.GamePlay, parameters);
        }

        /// <summary>
        /// challengesRules is indexed by the same positions as blueprintsIds, so it needs an entry
        /// at every index of that list.
        /// </summary>
        public void PlaySequenceLevels(List<string> blueprintsIds, List<List<IGameRule>> challengesRules, Action onFailed, GameState gameState)
        {
            GameInstances.coroutineRunner.StartCoroutine(LoadMultiLevel(blueprintsIds, challengesRules, onFailed, gameState));
        }

        private IEnumerator LoadMultiLevel(List<string> blueprintsIds, List<List<IGameRule>> challengesRules, Action onFailed, GameState gameState)
        {
            UIManager.ShowScreen("LoaderScreen", null, UIScreenShowMode.HIDE_ALL);
            // All blueprints are fetched in one request, so the chain is built only once every one
            // of them is available.
            AsyncResult<List<BlueprintDefinition>> getBlueprints = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprints(blueprintsIds);
            yield return getBlueprints;

            if (getBlueprints.Success && blueprintsIds.All(id => getBlueprints.Data.Any(bp => bp.Id == id)))
            {
                BlueprintDefinition blueprint = null;
                SequenceChallengeDefinition sequence = null;
                // Builds a linked chain from the end backwards so each definition can hold the one
                // after it. For ids [A, B, C]: i=2 makes C with no next, i=1 makes B pointing to
                // C, and i=0 makes A pointing to B. After the loop, sequence is A and blueprint is
                // A's, so play starts at the first id. With an empty id list, both stay null.
                for (int i = blueprintsIds.Count - 1; i >= 0; i--)
                {
                    string blueprintId = blueprintsIds[i];
                    // First needs the result to contain a blueprint with this id; the order of the
                    // returned list does not matter.
                    blueprint = getBlueprints.Data.First(bp => bp.Id == blueprintId);
                    sequence = new SequenceChallengeDefinition(i, blueprintId, blueprint.Version, blueprint.DisplayName, challengesRules[i], sequence);
                }

                GameStateGamePlayParameters parameters = new GameStateGamePlayParameters(gameState, sequence, blueprint, _gameModeFactory.GetDefaultGameModeDefinition());
                GameLogic.SwitchToStateWithLoader(GameState.GamePlay, parameters);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprints {0}: {1} - {2}", blueprintsIds, getBlueprints.ErrorCode, getBlueprints.ErrorMessage);
                OnGetBlueprintFailed(onFailed);
            }
        }

        /// <summary>
        /// The wait blocker is shown at once and hidden on both outcomes: by ShowPreview after its
        /// popup opens, or by the failure branch of LoadModelForPreview before the error popup.
        /// </summary>
        public void PreviewModel(string blueprintId, int blueprintVersion, string previewPopup, List<PreviewItemData> blueprintsList, Action onFailed, Action<string> onPlace)
        {
            UIManager.ShowWaitBlocker();
            GameInstances.coroutineRunner.StartCoroutine(LoadModelForPreview(blueprintId, blueprintVersion, onFailed, (bpDef) => ShowPreview(bpDef, blueprintsList, previewPopup, onPlace)));
        }
        
        /// <summary>
        /// The popup name chooses the parameter type. Only the two inventory popups receive
        /// onPlace; any other name gets plain preview parameters with no place callback.
        /// </summary>
        private void ShowPreview(BlueprintDefinition blueprintDefinition, List<PreviewItemData> blueprintsList, string previewPopup, Action<string> onPlace)
        {
            if (previewPopup == "InventoryModelPreviewPopup")
            {
                InventoryModelPreviewPopupParameters popupParameters = new InventoryModelPreviewPopupParameters
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList,
                    OnPlace = onPlace
                };
                UIManager.ShowPopup(previewPopup, popupParameters);
            }
            else if (previewPopup == "InventoryPersonalModelPreviewPopup")
            {
                InventoryPersonalModelPreviewPopupParameters popupParameters = new InventoryPersonalModelPreviewPopupParameters
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList,
                    OnPlace = onPlace
                };
                UIManager.ShowPopup(previewPopup, popupParameters);
            }
            else
            {
                ModelPreviewPopupParameters popupParameters = new ModelPreviewPopupParameters
                {
                    bpDef = blueprintDefinition,
                    blueprintsList = blueprintsList
                };
                UIManager.ShowPopup(previewPopup, popupParameters);
            }

            UIManager.HideWaitBlocker();
        }

        /// <summary>
        /// Hands the loaded blueprint to onSuccess instead of switching state, so the caller
        /// decides what to show.
        /// </summary>
        private IEnumerator LoadModelForPreview(string blueprintId, int blueprintVersion, Action onFailed, Action<BlueprintDefinition> onSuccess)
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(blueprintId, blueprintVersion);
            yield return getBlueprint;
            if (getBlueprint.Success)
            {
                onSuccess(getBlueprint.Data);
            }
            else
            {
                Debug.LogErrorFormat("Could not get blueprint {0}: {1} - {2}", blueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
                UIManager.HideWaitBlocker();
                OnGetBlueprintFailed(onFailed);
            }
        }
    }
}
