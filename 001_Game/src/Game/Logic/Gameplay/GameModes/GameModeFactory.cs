/*
 * Turns JSON mode entries into definition objects, chooses a definition by name or by weighted
 * random draw, and builds the controller that matches a definition. Both choices switch on the
 * GameModes value, and Normal covers every value without its own case. A failed name lookup falls
 * back to a fresh Normal definition, while a failed random draw returns null.
 */
using System.Collections.Generic;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Utils.Collections;
using SimpleJSON;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class GameModeFactory
    {
        public IGameModeDefinition CreateGameModeDefinition(JSONNode gamemModeData)
        {
            string name = gamemModeData["name"].Value;
            JSONNode data = gamemModeData["properties"];
            // Only Lump, Storm, Tornado and Leak have their own definition types. Normal and any
            // other parsed value read the properties as a NormalGameDefinition.
            var gameMode = EnumUtils.Parse<GameModes>(name, true);
            switch (gameMode)
            {
                case GameModes.Lump:
                    return LumpSlumpDefinition.Create(data);
                case GameModes.Storm:
                    return GlitchStormDefinition.Create(data);
                case GameModes.Tornado:
                    return TwisterFlowDefinition.Create(data);
                case GameModes.Leak:
                    return CubeLeakDefinition.Create(data);
                default:
                    return NormalGameDefinition.Create(data);
            }
        }

        public IGameModeDefinition GetDefaultGameModeDefinition()
        {
            // The fallback definition has no extra time and a weight of 100.
            return new NormalGameDefinition(0
                , 100);
        }

        public IGameModeDefinition GetGameModeDefinitionByName(List<IGameModeDefinition> gameModeDefinitions,
            GameModes gameMode)
        {
            // Returns the first definition whose Name matches, so any later duplicates are
            // ignored.
            foreach (var gameModeDefinition in gameModeDefinitions)
            {
                if (gameModeDefinition.Name == gameMode)
                {
                    return gameModeDefinition;
                }
            }

            return GetDefaultGameModeDefinition();
        }

        public IGameModeDefinition GetRandomGameModeDefinition(List<IGameModeDefinition> gameModeDefinitions)
        {
            var totalProbability = 0;
            foreach (var gameModeDefinition in gameModeDefinitions)
            {
                totalProbability += gameModeDefinition.Probability;
            }

            IGameModeDefinition randomGameModeDefinition = null;
            // The int overload of Random.Range excludes its upper bound, so random lies in
            // 0..total-1. Example with weights 50, 30, 20: the total is 100; a draw of 65 fails
            // the first entry (50 > 65 is false), drops to 15, and then picks the second entry
            // because 30 > 15.
            var random = Random.Range(0, totalProbability);
            foreach (var gameModeDefinition in gameModeDefinitions)
            {
                if (gameModeDefinition.Probability > random)
                {
                    randomGameModeDefinition = gameModeDefinition;
                    break;
                }

                random -= gameModeDefinition.Probability;
            }

            // This is reached when the list is empty or every weight is zero, because no entry's
            // weight can then exceed the drawn value.
            if (randomGameModeDefinition == null)
            {
                Debug.LogError("Null game mode selected ");
            }

            return randomGameModeDefinition;
        }

        public GameModeControllerBase CreateGameModeController(IGameModeDefinition gameModeDefinition,
            GameVoxelConstructor constructor)
        {
            // The Name selects the controller and the as cast selects the definition type, so a
            // definition's Name must match its own class for the controller to receive it.
            switch (gameModeDefinition.Name)
            {
                case GameModes.Lump:
                    return new LumpSlumpGameModeController(constructor,
                        gameModeDefinition as LumpSlumpDefinition);
                case GameModes.Storm:
                    return new GlitchStormGameModeController(constructor,
                        gameModeDefinition as GlitchStormDefinition);
                case GameModes.Tornado:
                    return new TwisterFlowGameModeController(constructor,
                        gameModeDefinition as TwisterFlowDefinition);
                case GameModes.Leak:
                    return new CubeLeakGameModeController(constructor,
                        gameModeDefinition as CubeLeakDefinition);
                default:
                    return new NormalGameModeController(constructor, gameModeDefinition);
            }
        }
    }
}
