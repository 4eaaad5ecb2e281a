/*
 * Runs the configured animation task that follows a finished challenge or free mode session and
 * tracks its progress in two flags. Stage and replay results run the map post-challenge task, and
 * random results run a reward animation task. Other results are marked started and finished at
 * once. A coroutine polls each task's status every frame, then sets Finished and calls the given
 * callback.
 */
using System;
using System.Collections;
using Garvotor.Locks.Definitions;
using Garvotor.Tasks;
using Garvotor.Utils;
using Game.Facades;
using Game.Metrics;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;

namespace Game.Logic
{
    public class PostGameplayAnimationService
    {
        /// <summary>
        /// Started means the post-challenge step was entered, and Finished means its task completed
        /// or none was needed; the early returns in the stage branch leave both false and never
        /// call the callback.
        /// </summary>
        public bool PostChallengeActionsStarted { get; private set; }
        public bool PostChallengeActionsFinished { get; private set; }
        
        public void ExecutePostChallengeAnimations(GameData.ChallengeResult result, Action onFinishPostChallengeAnimations, string modelToPlaceId, string randomRewardAnimationTaskName)
        {
            if (result.IsStageChallenge() || result.IsReplayStageChallenge())
            {
                ExecuteStagePostChallengeAnimations(result.Won, result.IsReplayStageChallenge(), result.ChallengeDefinition, onFinishPostChallengeAnimations);
            }
            else if (result.IsRandomChallenge())
            {
                ExecuteHypercubePostChallengeAnimations(result.Effects, result.ChallengeDefinition, modelToPlaceId, onFinishPostChallengeAnimations, randomRewardAnimationTaskName);
            }
            else
            {
                // There is no task for other result types, so the callback is not invoked.
                PostChallengeActionsStarted = true;
                PostChallengeActionsFinished = true;
            }
        }

        private void ExecuteStagePostChallengeAnimations(bool won, bool isReplay, GameData.ChallengeDefinition challenge,
            Action animationsFinishCallback)
        {
            var stage = ((GameData.StageChallengeDefinition) challenge).StageData;
            // Only a completed stage gets the post-challenge task.
            if (stage.State != StageState.Completed)
            {
                return;
            }

            if (isReplay && stage.Island.Number == 1 && stage.Number == 1)
            {
                //Do not trigger Victory Mission after replaying the first level
                return;
            }

            // Asks the main state whether the next island opened; this reads GameStateMain's
            // current parameters, so they must already be set.
            var hasUnlockedNextIsland = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().HasUnlockedIsland();
            if (hasUnlockedNextIsland)
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_ISLAND_COMPLETED,
                    MetricsDataGenerator.DataForIslandCompleted(stage.Island.Number,
                        Facades.WalletFacade.Instance.GetSoftCurrency()));
            }

            // Task data example: island 2, stage 3 gives levelNumber 4; firstCompletedStage is
            // true while the tutorial is unfinished, and missions show only for non-replays.
            var taskStatus = TaskConfiguredManager.Instance.Execute("MapPostChallenge", 
                new
                {
                    Title = DialoguesIdHelper.GetFormattedTextId(challenge, "{0}_ended"),
                    islandNumber = stage.Island.Number,
                    levelNumber = stage.Number + 1,
                    firstCompletedStage = !PlayerFacade.Instance.HasCompletedTutorial(),
                    showMissions = !isReplay,
                    unlockNextIsland = hasUnlockedNextIsland
                });

            // StartCoroutine runs the coroutine up to its first yield at once, so if the task is
            // already complete the callback fires before Started is set.
            MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(WaitPostChallengeTaskEnd(taskStatus, animationsFinishCallback));
            PostChallengeActionsStarted = true;
        }

        private void ExecuteHypercubePostChallengeAnimations(System.Collections.Generic.List<Api.Effects.IEffect> effects, GameData.ChallengeDefinition challenge, string modelToPlaceId, Action animationsFinishCallback, string randomRewardAnimationTaskName)
        {
            // If the first hypercube was played or there are no effects, there is nothing to
            // animate, so only Finished is set and the callback is not invoked.
            if (IsFirstHypercubePlayed() || effects == null)
            {
                PostChallengeActionsFinished = true;
            }
            else
            {
                // goToBaseWhenFinished is true only when no item was placed this session and no
                // model is waiting to be placed.
                var taskStatus = TaskConfiguredManager.Instance.Execute(randomRewardAnimationTaskName, new
                {
                    hypercubeBlueprintId = challenge.BlueprintId,
                    hypercubeBlueprintVersion = challenge.BlueprintVersion,
                    goToBaseWhenFinished = !SessionFlags.GetFlag(SessionFlagNames.ITEM_PLACED.ToString()) && modelToPlaceId == null
                });
                MonoBehaviourSingleton<CoroutineRunner>.Instance.StartCoroutine(
                    WaitPostChallengeTaskEnd(taskStatus, animationsFinishCallback));
                // Clearing the flag makes it apply to one challenge only.
                SessionFlags.RemoveFlag(SessionFlagNames.ITEM_PLACED.ToString());
            }

            PostChallengeActionsStarted = true;
        }
        
        private IEnumerator WaitPostChallengeTaskEnd(TaskStatus status, Action animationsFinishCallback)
        {
            while (!status.Completed)
            {
                yield return null;
            }

            PostChallengeActionsFinished = true;
            animationsFinishCallback.Invoke();
        }
        
        private bool IsFirstHypercubePlayed()
        {
            return PlayerFacade.Instance.IsFirstHypercubePlayed();
        }

        public void ExecuteFreeModeRewardAnimation(Data.FreeMode.FreeModeResult freeModeResult, string freeModeRewardAnimation)
        {
            // The task status is dropped and neither flag changes.
            TaskConfiguredManager.Instance.Execute(freeModeRewardAnimation, new
            {
                freeModeBlueprintId = freeModeResult.BlueprintId,
                freeModeBlueprintVersion = freeModeResult.BlueprintVersion
            });
        }
    }
}
