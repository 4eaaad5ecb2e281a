/*
 * The game's states (loading, world map, gameplay, free mode, base) and the parameters a state is
 * entered with; the phases of one play of a challenge.
 */
namespace Game.Logic
{
    public enum GameState
    {
        Loading,
        Main,
        GamePlay,
        FreeMode,
        BaseBuilding
    }

    public interface IGameStateParameter
    {
    }

    public interface IGameStateParametrizable
    {
        void SetGameStateParameters(IGameStateParameter parameters);
    }
}

namespace Game.Logic.Gameplay
{
    public enum GameplayState
    {
        None,
        Starting,
        Playing,
        Paused,
        Restarting,
        Finishing,
        Won,
        Lost
    }
}

namespace Game.Logic.Gameplay.Goals
{
}

namespace Garvotor.Logic.Challenges.Conditions
{
}

namespace Garvotor.Game.Popup
{
}

