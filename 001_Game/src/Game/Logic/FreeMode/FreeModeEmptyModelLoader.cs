/*
 * Starts the free-mode editor on an empty grid: the load finishes at once with a blueprint that
 * has no voxels.
 */
using Game.GameData;
using Game.Utils;

namespace Game.Logic.FreeMode
{
    public class FreeModeEmptyModelLoader : IFreeModeModelLoader
    {
        public AsyncResult<BlueprintDefinition> Execute()
        {
            return new AsyncResult<BlueprintDefinition>(BlueprintDefinition.CreateEmpty());
        }
    }
}
