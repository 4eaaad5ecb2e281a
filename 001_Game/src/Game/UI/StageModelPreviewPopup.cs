/*
 * A preview popup for a story stage's model. It extends ModelPreviewPopup with challenge stats,
 * the island name's colour and background gradient, and a rebuild button. A stage is found by
 * scanning every island for a stage whose BlueprintId matches the given name. Stats the stage
 * already holds are shown directly; otherwise a partial view is shown while the stats are fetched,
 * and a late reply is dropped if another stage is now on screen. Texts are filled once the stage's
 * blueprint finishes loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Blueprints;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.PlayerData;
using Game.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Game.UI
{
    public class StageModelPreviewPopup : ModelPreviewPopup
    {
        public const string POPUP_NAME = "StageModelPreviewPopup";
        private string modelIslandName;

        public ChallengeDataViewController ChallengeDataViewController;
        public UIGradient bkgGradient;
        public Button BtnRebuild;
        public TextMeshProUGUI islandNameTxt;
        public IslandVisualProperties[] PropertiesPerIsland;
        private string _currentStageId;

        private MapFacade MapFacade
        {
            get { return AbstractFacade<MapFacade>.Instance; }
        }

        protected override void OnPopupAwake()
        {
            base.OnPopupAwake();
            BtnRebuild.onClick.AddListener(OnRebuild);
        }

        protected override void ShowModel(BlueprintDefinition bpDef)
        {
            base.ShowModel(bpDef);

            var stage = GetStage(bpDef.Id);
            // This records which stage a pending stats request belongs to.
            _currentStageId = stage.Id;

            if (HasValidStageStats(stage))
            {
                ChallengeDataViewController.Init(stage.Stats, stage.Grade, false);
            }
            else
            {
                ChallengeDataViewController.InitPartial(stage.Grade, false);
                GetChallengeData(stage);
            }
        }

        private void GetChallengeData(Stage stage)
        {
            GameInstances.commandsManager.UpdateStageStats(stage.Id, delegate(StageStats StageStats)
            {
                OnUpdateStageStatsSuccess(StageStats, stage.Id);
            }, OnUpdateStageStatsFail);
        }

        private void OnUpdateStageStatsFail(string error, string message)
        {
            // On failure only the loading indicator is hidden, and the partial view stays.
            ChallengeDataViewController.HideLoading();
        }

        private void OnUpdateStageStatsSuccess(StageStats stats, string stageId)
        {
            // This drops a reply for an earlier stage that arrives after the popup has moved on to
            // another stage.
            if (_currentStageId == stageId)
            {
                ChallengeDataViewController.ShowStats(stats);
            }
        }

        protected override void FillTexts()
        {
            var args = new Dictionary<string, object>
            {
                {"name", modelName},
                {"island", modelIslandName}
            };
            LocalizationHelper.RefreshTemplateLabels(gameObject, args);

            // The colour and gradient come from the PropertiesPerIsland entry whose id matches the
            // island.
            var props = IslandVisualProperties.FindPropertyById(PropertiesPerIsland, modelIslandName);
            islandNameTxt.color = props.TittleTextColor;
            bkgGradient.enabled = false;
            bkgGradient.EffectGradient = props.Gradient;
            bkgGradient.enabled = true;
        }

        protected override void GetModelData(string bpName)
        {
            // The island and model names are set right away, before the blueprint loads. FillTexts
            // runs later, and only if that load succeeds.
            modelIslandName = string.Empty;
            var stage = GetStage(bpName);

            modelIslandName = stage.Island.Id;
            modelName = stage.DisplayName;

            var bp = MonoBehaviourSingleton<BlueprintsManager>.Instance.GetBlueprintDefinition(stage.BlueprintId,
                stage.BlueprintVersion);
            StartCoroutine(LoadBlueprint(bp));
        }

        private Stage GetStage(string bpName)
        {
            foreach (var island in MapFacade.GetIslands())
            {
                foreach (var stage in island.Stages)
                {
                    if (stage.BlueprintId == bpName)
                    {
                        return stage;
                    }
                }
            }
            return null;
        }

        private bool HasValidStageStats(Stage stage)
        {
            const int TIMEOUT_SECONDS = 10000;
            // Stats are valid only when they are not empty and Seconds is under 10000. For
            // example, 9999 is shown directly, while 10000 triggers a server fetch.
            return !stage.Stats.IsEmpty() && stage.Stats.Seconds < TIMEOUT_SECONDS;
        }

        private IEnumerator LoadBlueprint(AsyncResult<BlueprintDefinition> result)
        {
            // The async result is checked once per frame.
            while (!result.IsDone)
            {
                yield return null;
            }
            if (result.Success)
            {
                FillTexts();
            }
        }

        private void OnRebuild()
        {
            // The popup closes before the replay starts. CurrentBlueprintId is taken from the base
            // popup.
            Close();
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().ReplayStoryLevel(CurrentBlueprintId);
        }
    }
}
