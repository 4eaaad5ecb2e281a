/*
 * Adds a rush mode to the voxel constructor. When the "exploitMode" feature is on, random
 * challenges and stage challenges past island 1 get an extra ChainedStreakRule. When that rule
 * completes with a RUSH_MODE result, it is swapped for a GameRushModeRule, and the music, camera
 * and HUD change while all voxels are tinted a fixed color. When the rush rule completes with a
 * result other than WIN or RUSH_MODE, the level's music returns, the streak resets and a new
 * ChainedStreakRule is added, so the two rules take turns. UpdateHud refreshes both HUD modules
 * and starts the end sequence in the last second of rush mode.
 */
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using Game.UI;
using Game.Utils;
using System;
using System.Collections;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
public class RushGameVoxelConstructor : GameVoxelConstructor
{
    private bool _isInRushMode;

    private bool _rushModeEndStarted;

    public bool IsInRushMode
    {
        get
        {
            return this._isInRushMode;
        }
    }

    /// <summary>
    /// Voxels created during rush mode get the same color as the voxels tinted when it started.
    /// </summary>
    protected override void SetupCreatedVoxelColor(VoxelController controller)
    {
        if (this._isInRushMode)
        {
            controller.TintColor(this.GetRushModeColor());
        }
        else
        {
            base.SetupCreatedVoxelColor(controller);
        }
    }

    protected override Game.Logic.Gameplay.GameRules.IGameRule[] GetChallengeRules()
    {
        Game.Logic.Gameplay.GameRules.IGameRule[] challengeRules = base.GetChallengeRules();
        if (Game.Facades.AbstractFacade<FeatureService>.Instance.IsFeatureEnable("exploitMode"))
        {
            bool isRandomChallenge = this.LvlDefinition is RandomChallengeDefinition;
            StageChallengeDefinition stageChallengeDefinition = this.LvlDefinition as StageChallengeDefinition;
            // Stage challenges on island 1 never get the streak rule.
            if (isRandomChallenge || (stageChallengeDefinition != null && stageChallengeDefinition.StageData.Island.Number > 1))
            {
                // Grows the array by one slot and fills the new last slot, so 3 rules become 4.
                Array.Resize<Game.Logic.Gameplay.GameRules.IGameRule>(ref challengeRules, challengeRules.Length + 1);
                challengeRules[challengeRules.Length - 1] = new Game.Logic.Gameplay.GameRules.ChainedStreakRule();
            }
        }
        return challengeRules;
    }

    protected override void UpdateHud()
    {
        base.UpdateHud();
        Game.Logic.Gameplay.GameRules.ChainedStreakRule chainedStreakRule = this.RulesManager.GetRuleByType<Game.Logic.Gameplay.GameRules.ChainedStreakRule>();
        if (chainedStreakRule != null)
        {
            ChainedStreakModule chainedStreakModule = this.GameplayScreen.GetScreenModule(chainedStreakRule.GetScreenModuleName()) as ChainedStreakModule;
            chainedStreakModule.UpdateView(chainedStreakRule.GetCurrentStreak(), false, chainedStreakRule.GetRemainingTimeRatio(this.GameStateData), chainedStreakRule.GetStreakProgressRatio());
        }
        Game.Logic.Gameplay.GameRules.GameRushModeRule rushModeRule = this.RulesManager.GetRuleByType<Game.Logic.Gameplay.GameRules.GameRushModeRule>();
        if (rushModeRule != null)
        {
            float remainingTimeRatio = rushModeRule.GetRemainingTimeRatio(this.GameStateData);
            ChainedStreakModule rushModeModule = this.GameplayScreen.GetScreenModule(rushModeRule.GetScreenModuleName()) as ChainedStreakModule;
            // The rush display fills as time runs out: 0.75 remaining shows 0.25.
            rushModeModule.UpdateView(0, true, 1f - remainingTimeRatio, 1f);
            // Above a ratio of 0.3 the platform alpha is the ratio minus 0.2, so 0.9 gives 0.7;
            // below that the last alpha is kept.
            if (rushModeRule.GetRemainingTimeRatio(this.GameStateData) > 0.3f)
            {
                this.UsherStrategy.GetPlatformController().SetAlpha(remainingTimeRatio - 0.2f);
            }
            // _rushModeEndStarted makes the end sequence run once per rush mode, and StartRushMode
            // clears it again.
            if (!this._rushModeEndStarted && rushModeRule.GetRemainingTime(this.GameStateData) < 1f)
            {
                this._rushModeEndStarted = true;
                this.GameplayFacade.GetCamera().SetSecondaryCameraVisible(false, true);
                Garvotor.Tasks.TaskConfiguredManager.Instance.Execute("FinishExploitMode", new
                {
                    platform = this.LevelContainer
                });
            }
        }
    }

    protected override void OnRuleCompleted(Game.Logic.Gameplay.GameRules.IGameRule completedRule)
    {
        base.OnRuleCompleted(completedRule);
        Game.Logic.Gameplay.GameRules.RuleType.Result ruleType = completedRule.GetRuleType();
        // A win resets colors and turns the rush camera off whether or not rush mode is active.
        if (ruleType == Game.Logic.Gameplay.GameRules.RuleType.Result.WIN)
        {
            this.ResetVoxelColors();
            this.GameplayFacade.GetCamera().RushModeActive(false, this);
        }
        else if (ruleType == Game.Logic.Gameplay.GameRules.RuleType.Result.RUSH_MODE)
        {
            if (completedRule is Game.Logic.Gameplay.GameRules.ChainedStreakRule)
            {
                // The streak rule is disabled and removed so it cannot complete again while rush
                // mode runs; FinishRushMode adds a fresh one.
                completedRule.SetEnabled(false);
                this.RulesManager.RemoveRule(completedRule);
                this.StartRushMode();
                this.ResumeGame();
            }
        }
        else if (completedRule is Game.Logic.Gameplay.GameRules.GameRushModeRule)
        {
            completedRule.SetEnabled(false);
            this.RulesManager.RemoveRule(completedRule);
            this.FinishRushMode();
            this.ResumeGame();
        }
    }

    private void StartRushMode()
    {
        this._isInRushMode = true;
        this._rushModeEndStarted = false;
        Debug.Log("!!!!!!!Chained STREAK!!!!!!!!!");
        this.GameplayFacade.GetCamera().ResetCameraPositionAnim();
        this.GameStateData.AddExploitMode();
        Garvotor.Utils.MonoBehaviourSingleton<Game.Sound.MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "exploit_mode")), true, 1f, false, 0.5f);
        this.GameplayScreen.ExploitModeGameInfoUi();
        // The platform starts fully transparent, and UpdateHud then raises its alpha from the
        // remaining time.
        this.UsherStrategy.GetPlatformController().SetAlpha(0f);
        this.GameplayFacade.GetCamera().RushModeActive(true, this);
        // Tinting waits 0.1 seconds, after the camera and HUD switches.
        base.StartCoroutine(this.WaitAndTintVoxels());
        // The rush rule receives the current elapsed time, which its remaining-time queries use.
        this.RulesManager.AddRule(new Game.Logic.Gameplay.GameRules.GameRushModeRule(this.GameStateData.TotalElapsedTime));
        Garvotor.Tasks.TaskConfiguredManager.Instance.Execute("BeginExploitMode", new
        {
            platform = this.LevelContainer
        });
    }

    private void FinishRushMode()
    {
        this._isInRushMode = false;
        this.GameplayFacade.GetCamera().RushModeActive(false, this);
        Debug.Log("!!!!!!!End Fever Mode !!!!!!!!!");
        // Random challenges play the "random" track and stage challenges play the track named by
        // the island id; any other type keeps the current music.
        if (this.LvlDefinition.ModelType == ChallengeDefinition.GameMode.RANDOM)
        {
            Garvotor.Utils.MonoBehaviourSingleton<Game.Sound.MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", "random")), true, 1f, false, 0.5f);
        }
        else
        {
            StageChallengeDefinition stageChallengeDefinition = this.LvlDefinition as StageChallengeDefinition;
            if (stageChallengeDefinition != null)
            {
                string id = stageChallengeDefinition.StageData.Island.Id;
                Garvotor.Utils.MonoBehaviourSingleton<Game.Sound.MusicManager>.Instance.PlayMusic(Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Music/", id)), true, 1f, false, 0.5f);
            }
        }
        this.GameplayScreen.EndRushModeGameInfoUi();
        this.GameStateData.ResetCorrectVoxelStreak();
        this.RulesManager.AddRule(new Game.Logic.Gameplay.GameRules.ChainedStreakRule());
        this.ResetVoxelColors();
    }

    private IEnumerator WaitAndTintVoxels()
    {
        yield return new WaitForSeconds(0.1f);
        this.VoxelModelService.TintAllVoxels(this.GetRushModeColor(), this.ControllersMatrix, this.FloorVoxelsControllers);
        yield break;
    }

    /// <summary>
    /// This one fixed color serves both the bulk tint and newly created voxels.
    /// </summary>
    private string GetRushModeColor()
    {
        return "#e5be01";
    }
}
}
