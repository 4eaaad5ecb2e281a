/*
 * Starts the free-mode editor on one of the player's saved models: the personal blueprint of the
 * given id and version, from the blueprints manager's disk cache or else from the server.
 */
using Game.Blueprints;
using Game.GameData;
using Game.Utils;
using Garvotor.Utils;

namespace Game.Logic.FreeMode
{
    public class FreeModeExistingModelLoader : IFreeModeModelLoader
    {
        private readonly string _blueprintId;
        private readonly int _blueprintVersion;

        public FreeModeExistingModelLoader(string blueprintId, int blueprintVersion)
        {
            _blueprintId = blueprintId;
            _blueprintVersion = blueprintVersion;
        }

        public AsyncResult<BlueprintDefinition> Execute()
        {
            if (string.IsNullOrEmpty(_blueprintId))
            {
                return new AsyncResult<BlueprintDefinition>("NOT_FOUND", "No blueprint id to load");
            }
            return MonoBehaviourSingleton<BlueprintsManager>.Instance.GetPersonalBlueprintDefinition(_blueprintId, _blueprintVersion);
        }
    }
}
