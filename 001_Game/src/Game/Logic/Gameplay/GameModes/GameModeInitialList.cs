/*
 * Gives a fixed sequence of modes for a player's first hypercubes, indexed by how many have been
 * played.
 */
using System.Collections.Generic;

namespace Game.Logic.Gameplay.GameModes
{
    public class GameModeInitialList
    {
        private static readonly List<GameModes> InitialList = new List<GameModes>
        {
            GameModes.Normal,
            GameModes.Normal,
            GameModes.Tornado,
            GameModes.Normal,
            GameModes.Lump,
            GameModes.Tornado,
            GameModes.Normal,
            GameModes.Storm,
            GameModes.Lump,
            GameModes.Leak,
            GameModes.Normal
        };

        public static GameModes? GetGameModeByHypercubesPlayed(int quantity)
        {
            GameModes? gameMode = null;
            // The list has 11 entries, so 0 gives Normal, 2 gives Tornado and 9 gives Leak; 11 or
            // more gives null.
            if (quantity < InitialList.Count)
            {
                gameMode = InitialList[quantity];
            }

            return gameMode;
        }
    }
}
