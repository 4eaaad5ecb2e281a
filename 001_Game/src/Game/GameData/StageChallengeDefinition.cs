/*
 * A story stage played from the map: builds the stage's blueprint with no time limit (the timer
 * counts up) and is won with every obligatory voxel in place. A won stage gets a grade from the
 * wrong voxels placed and its stats, sent to the server to complete the stage, and shown by the
 * stage win popup.
 */
using System;
using System.Collections.Generic;
using Game.Api;
using Game.Api.Effects;
using Game.Data.Challenge;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;

namespace Game.GameData
{
    public class StageChallengeDefinition : ChallengeDefinition
    {
        /// <summary>
        /// Share of wrong voxels (against the model's voxels) still worth two stars; none is three.
        /// </summary>
        private const float TwoStarsErrorRatio = 0.1f;

        private StageCompletedData _completedData;

        public Stage StageData { get; private set; }

        public StageChallengeDefinition(Stage stage)
            : this(stage, stage.BlueprintVersion, stage.State != StageState.Completed)
        {
        }

        protected StageChallengeDefinition(Stage stage, int blueprintVersion, bool isFirstTime)
        {
            StageData = stage;
            _displayName = stage != null ? stage.DisplayName : string.Empty;
            _blueprintId = stage != null ? stage.BlueprintId : string.Empty;
            _blueprintVersion = blueprintVersion;
            _isFirstTime = isFirstTime;
            _levelRules = new IGameRule[] { new OptionalVoxelsRule(100, true, RuleType.Result.WIN) };
            _modelType = GameMode.STORY;
        }

        public override string PlatformTextureName()
        {
            if (StageData == null || StageData.Island == null)
            {
                return base.PlatformTextureName();
            }
            return "Textures/Platforms/" + StageData.Island.Id;
        }

        public override void OnChallengeCompleted(bool win, bool quit, GameplayData gameStateData)
        {
            base.OnChallengeCompleted(win, quit, gameStateData);

            if (!win || StageData == null)
            {
                _waitServerResponse = false;
                return;
            }

            int previousBuilds = StageData.Stats != null ? StageData.Stats.BuiltCount : 0;
            _completedData = CreateCompletedData(StageData.Id, gameStateData, previousBuilds + 1);
            _waitServerResponse = true;
            GameInstances.commandsManager.CompleteStage(_completedData, OnCompleteStageValidation, OnStageCompleted, OnCompleteStageError);
        }

        private void OnCompleteStageValidation(Validation validation)
        {
            if (!validation.Success)
            {
                Debug.LogErrorFormat("Stage {0} could not be completed: {1}", StageData.Id, validation.Cause);
                _waitServerResponse = false;
            }
        }

        private void OnStageCompleted(List<IEffect> effects)
        {
            _effects = effects;
            _waitServerResponse = false;
        }

        private void OnCompleteStageError(string code, string message)
        {
            Debug.LogErrorFormat("Stage {0} completion failed: {1} - {2}", StageData.Id, code, message);
            _waitServerResponse = false;
        }

        public override void ShowWinPopup(WinPopupParameters parameters)
        {
            parameters.ChallengeDef = this;
            parameters.Effects = _effects;
            parameters.StageCompletedData = _completedData ?? CreateCompletedData(StageData != null ? StageData.Id : BlueprintId, _gameplayData, 1);
            base.ShowWinPopup(parameters);
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup("WinStagePopup", parameters, UIPopupShowMode.WaitBlocker);
        }

        /// <summary>
        /// Grade and stats of a won build: three stars with no wrong voxel placed, two with up to
        /// one wrong voxel in ten model voxels, one otherwise.
        /// </summary>
        internal static StageCompletedData CreateCompletedData(string stageId, GameplayData data, int builtCount)
        {
            if (data == null)
            {
                return new StageCompletedData(stageId, 1) { BuiltCount = builtCount };
            }

            int errors = data.TotalErrorsCount;
            int grade;
            if (errors == 0)
            {
                grade = 3;
            }
            else if (errors <= Mathf.Max(1, data.ModelTotalVoxels) * TwoStarsErrorRatio)
            {
                grade = 2;
            }
            else
            {
                grade = 1;
            }

            return new StageCompletedData(stageId, grade)
            {
                Seconds = (int)data.TotalElapsedTime,
                Glitches = errors,
                Missed = Math.Max(0, data.MissingVoxels),
                TotalVoxels = data.ModelTotalVoxels,
                MaxStreak = data.MaxStreak,
                BuiltCount = builtCount
            };
        }
    }
}
