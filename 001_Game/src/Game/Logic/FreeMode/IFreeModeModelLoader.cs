/*
 * Where the free-mode editor gets the model it starts from: nothing (a new model) or one of the
 * player's saved models (edit or duplicate). Execute starts the load; the editor waits on it.
 */
using Game.GameData;
using Game.Utils;

namespace Game.Logic.FreeMode
{
    public interface IFreeModeModelLoader
    {
        AsyncResult<BlueprintDefinition> Execute();
    }
}
