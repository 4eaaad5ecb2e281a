/*
 * Where the game gets a model's blueprint definition by id and version (BlueprintsManager: from its
 * disk cache, else from the server).
 */
using Game.GameData;
using Game.Utils;

namespace Game.Blueprints
{
    public interface IBlueprintsManager
    {
        AsyncResult<BlueprintDefinition> GetBlueprintDefinition(string blueprintId, int blueprintVersion);
    }
}
