/*
 * Abstract base for game-state logic, closing the generic StateLogic over GameState and over this
 * type itself.
 */
using Garvotor.Utils;

namespace Game.Logic
{
    public abstract class GameStateLogic : StateLogic<GameState, GameStateLogic>
    {
        protected GameStateLogic()
        {
        }
    }
}
