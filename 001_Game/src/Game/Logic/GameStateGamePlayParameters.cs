/*
 * Carries what GameStateGamePlay reads, all set once by the constructor: the state to return to,
 * the challenge, its blueprint, the selected game mode and an optional list of offered modes. The
 * list defaults to null, and WaitIntro shows the mode selector only for more than one entry, so
 * callers that omit it skip selection.
 */
using Game.GameData;
using Game.Logic;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Utils;
using System.Collections.Generic;

namespace Game.Logic
{
    public class GameStateGamePlayParameters : IGameStateParameter
    {
        public GameState FromState { get; private set; }
        public ChallengeDefinition ChallengeDefinition { get; private set; }
        public BlueprintDefinition BlueprintDefinition { get; private set; }
        public IGameModeDefinition SelectedGameModeDefinition { get; private set; }
        public List<IGameModeDefinition> GameModeDefinitons { get; private set; }

        public GameStateGamePlayParameters(GameState fromState, ChallengeDefinition challenge, BlueprintDefinition blueprint, IGameModeDefinition selectedGameModeDefinition, List<IGameModeDefinition> gameModeDefinitions = null)
        {
            ChallengeDefinition = challenge;
            BlueprintDefinition = blueprint;
            SelectedGameModeDefinition = selectedGameModeDefinition;
            GameModeDefinitons = gameModeDefinitions;
            FromState = fromState;
        }
    }
}
