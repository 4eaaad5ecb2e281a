/*
 * Holds what the gameplay HUD receives at init: the rules manager, callbacks for back, bomb,
 * camera reset, pause and resume, the game mode and the gameplay data. The fields are public and
 * can be changed after construction.
 */
using System;
using Garvotor.UI;
using UnityEngine;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameRules;

namespace Game.UI
{
    public class GamePlayScreenParameters : UIBaseParameters
    {
        public Action OnBack;
        public Action OnBomb;
        public Action OnCamReset;
        public Action OnPauseGame;
        public Action OnResumeGame;
        public RulesManager RulesManager;
        public GameplayData GameplayData;
        public ChallengeDefinition.GameMode ModelType;

        /// <summary>
        /// gameStateData is stored in GameplayData. Every argument is assigned unchanged, nulls
        /// included.
        /// </summary>
        public GamePlayScreenParameters(RulesManager rulesManager, Action onBack, Action onBomb, Action onCamReset, Action onPauseGame, Action onResumeGame, ChallengeDefinition.GameMode modelType, GameplayData gameStateData)
        {
            RulesManager = rulesManager;
            OnBack = onBack;
            OnBomb = onBomb;
            OnCamReset = onCamReset;
            OnPauseGame = onPauseGame;
            OnResumeGame = onResumeGame;
            this.ModelType = modelType;
            this.GameplayData = gameStateData;
        }
    }
}
