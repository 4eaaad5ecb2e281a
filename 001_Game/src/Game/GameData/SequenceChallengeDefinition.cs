/*
 * One level of a chain of tutorial levels (the first models the player builds): played under the
 * rules given for its place in the chain, it shows the tutorial win popup, and continuing from a
 * won level starts the next one of the chain with its blueprint, fetched when the level is won.
 * The last level, or placing the model, leaves the chain as any challenge does.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Blueprints;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.UI;
using Game.Utils;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;

namespace Game.GameData
{
    public class SequenceChallengeDefinition : ChallengeDefinition
    {
        /// <summary>
        /// Where the chain is played from (the base) and where it returns.
        /// </summary>
        private const GameState SequenceFromState = GameState.BaseBuilding;

        private readonly int _index;
        private readonly SequenceChallengeDefinition _next;
        private BlueprintDefinition _nextBlueprint;

        public SequenceChallengeDefinition(int index, string blueprintId, int blueprintVersion, string displayName, List<IGameRule> rules, SequenceChallengeDefinition next)
        {
            _index = index;
            _next = next;
            _blueprintId = blueprintId;
            _blueprintVersion = blueprintVersion;
            _displayName = displayName;
            _levelRules = rules != null ? rules.ToArray() : new IGameRule[] { new OptionalVoxelsRule(100, true, RuleType.Result.WIN) };
            _modelType = GameMode.TUTORIAL;
            _waitServerResponse = false;
        }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            base.OnChallengeCompleted(win, quit, gameStateData);

            _nextBlueprint = null;
            if (win && _next != null)
            {
                _waitServerResponse = true;
                GameInstances.coroutineRunner.StartCoroutine(FetchNextBlueprint());
            }
            else
            {
                _waitServerResponse = false;
            }
        }

        private IEnumerator FetchNextBlueprint()
        {
            var getBlueprint = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(_next.BlueprintId, _next.BlueprintVersion);
            yield return getBlueprint;

            if (getBlueprint.Success)
            {
                _nextBlueprint = getBlueprint.Data;
            }
            else
            {
                Debug.LogErrorFormat("Sequence level {0}: could not get the next blueprint {1}: {2} - {3}", _index, _next.BlueprintId, getBlueprint.ErrorCode, getBlueprint.ErrorMessage);
            }
            _waitServerResponse = false;
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            parameters.ChallengeDef = this;
            base.ShowWinPopup(parameters);
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinTutorialChallengePopup", parameters, UIPopupShowMode.WaitBlocker);
        }

        /// <summary>
        /// Continuing a won level plays the next level of the chain when there is one and its
        /// blueprint arrived; placing the model (modelToPlaceId set) leaves the chain.
        /// </summary>
        public override IGameStateParameter GetGameWonParameters(int userPrevXp, string modelToPlaceId = null)
        {
            if (modelToPlaceId == null && _next != null && _nextBlueprint != null)
            {
                Debug.LogFormat("Sequence level {0} won, next level {1}", _index, _next.BlueprintId);
                return new GameStateGamePlayParameters(SequenceFromState, _next, _nextBlueprint, new GameModeFactory().GetDefaultGameModeDefinition());
            }
            return base.GetGameWonParameters(userPrevXp, modelToPlaceId);
        }
    }
}
