/*
 * Holds the counters, timers and mode of one gameplay session, and rules receive it in their
 * checks. Reset clears values for a fresh attempt but keeps those that span attempts, such as
 * TotalElapsedTime, ResetCount, CurrentBombsUsed and TimeLimit. The percent helpers turn voxel
 * counts into values from 0 to 100.
 */
using System.Collections.Generic;
using Game.Logic.Gameplay.GameModes;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    public class GameplayData
    {
        /// <summary>
        /// Only Reset creates this, so it is null until Reset has run once.
        /// </summary>
        public Dictionary<string, int> CurrentCorrectVoxelsPerPlatofrm;

        public GameModes.GameModes GameMode { get; private set; }

        public GameplayState State { get; private set; }

        public string ChallengeTextId { get; private set; }

        public float TotalElapsedTime { get; private set; }

        public float CurrentElapsedTime { get; private set; }

        public float TimeLimit { get; private set; }

        public float ExtensionTime { get; set; }

        public int TotalErrorsCount { get; set; }

        public int CurrentCorrectVoxels { get; set; }

        public int CurrentCorrectObligatoryVoxels { get; set; }

        public int CorrectVoxelsStreak { get; set; }

        public int MissingVoxels
        {
            // Nothing clamps this, so it goes negative if CurrentCorrectVoxels exceeds the model
            // total.
            get { return ModelTotalVoxels - CurrentCorrectVoxels; }
        }

        public int ModelTotalVoxels { get; private set; }

        public int ModelTotalObligatoryVoxels { get; set; }

        public int ResetCount { get; private set; }

        public int CurrentIncorrectVoxels { get; set; }

        public Transform LastIncorrectVoxel { get; set; }

        public int TimeExtensionsCount { get; set; }

        public int CurrentBombsUsed { get; private set; }

        /// <summary>
        /// Counted up by AddExploitMode and cleared by Reset.
        /// </summary>
        public int ExploitQty { get; private set; }

        public int MaxStreak { get; set; }

        public void AddExploitMode()
        {
            ExploitQty++;
        }

        public void AddElapsedTime(float delta)
        {
            // Both timers advance together; TotalElapsedTime survives Reset, while
            // CurrentElapsedTime restarts at zero.
            TotalElapsedTime += delta;
            CurrentElapsedTime += delta;
        }

        public void SetElapsedTime(float time)
        {
            TotalElapsedTime = time;
            CurrentElapsedTime = time;
        }

        public void SetCorrectVoxels(int quantity)
        {
            CurrentCorrectVoxels = quantity;
        }

        public void SetIncorrectVoxels(int quantity)
        {
            CurrentIncorrectVoxels = quantity;
        }

        public void ResetCorrectVoxelStreak()
        {
            CorrectVoxelsStreak = 0;
        }

        public float GetCurrentCorrectVoxelsPercent()
        {
            // Example: 30 correct out of 120 gives 25f. A model with no voxels gives 0 instead of
            // dividing by zero.
            return ModelTotalVoxels != 0 ? ((float) CurrentCorrectVoxels / ModelTotalVoxels) * 100f : 0f;
        }

        public float GetCurrentCorrectObligatoryVoxelsPercent()
        {
            // The same calculation over obligatory voxels only, with the same zero guard.
            return ModelTotalObligatoryVoxels != 0
                ? ((float) CurrentCorrectObligatoryVoxels / ModelTotalObligatoryVoxels) * 100f
                : 0f;
        }

        public GameplayData(int totalVoxels, int totalObligatoryVoxels, string challengeTextId)
        {
            ModelTotalVoxels = totalVoxels;
            ModelTotalObligatoryVoxels = totalObligatoryVoxels;
            ChallengeTextId = challengeTextId;
        }

        public void SetTimeLimit(float time)
        {
            TimeLimit = time;
        }

        public void SetGameMode(GameModes.GameModes gameMode)
        {
            GameMode = gameMode;
        }

        public override string ToString()
        {
            // Only the total elapsed time and the correct voxel count are included.
            return "Time " + TotalElapsedTime +
                   " -  CurrentCorrects " + CurrentCorrectVoxels;
        }

        public bool HasAddedVoxels()
        {
            // True once any correct or incorrect voxel has been counted.
            return (CurrentCorrectVoxels + CurrentIncorrectVoxels) != 0;
        }

        public void ChangeState(GameplayState state)
        {
            State = state;
        }

        public void AddResetGame()
        {
            ResetCount++;
        }

        public void AddBomb()
        {
            CurrentBombsUsed++;
        }
        
        /// <summary>
        /// CorrectVoxelsStreak, LastIncorrectVoxel, TimeExtensionsCount, ExtensionTime and GameMode
        /// also keep their values.
        /// </summary>
        public void Reset()
        {
            State = GameplayState.None;
            CurrentCorrectVoxelsPerPlatofrm = new Dictionary<string, int>();
            TotalErrorsCount = 0;
            CurrentCorrectVoxels = 0;
            CurrentCorrectObligatoryVoxels = 0;
            CurrentIncorrectVoxels = 0;
            ExploitQty = 0;
            MaxStreak = 0;
            CurrentElapsedTime = 0f;
        }
    }
}
