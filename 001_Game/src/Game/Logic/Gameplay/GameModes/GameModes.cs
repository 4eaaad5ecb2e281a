/*
 * The game modes a random challenge can be played in, and what the server defines for each: how
 * likely it is to be picked and how much extra time it gives.
 */
namespace Game.Logic.Gameplay.GameModes
{
    public enum GameModes
    {
        NONE,
        Normal,
        Tornado,
        Lump,
        Storm,
        Leak
    }
}

namespace Game.Logic.Gameplay.GameModes.Definitions
{
    public interface IGameModeDefinition
    {
        GameModes Name { get; }

        int Probability { get; }

        int ExtraTimePercent { get; }
    }
}
