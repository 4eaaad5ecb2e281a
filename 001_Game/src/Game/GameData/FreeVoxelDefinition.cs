/*
 * A voxel made in free mode rather than read from a blueprint: a grid cell and the colour the
 * player gave it. The free-mode editor keeps one per placed voxel, and the blueprint generator
 * builds the saved blueprint from them.
 */
using UnityEngine;

namespace Game.GameData
{
    public class FreeVoxelDefinition : VoxelDefinition
    {
        public FreeVoxelDefinition(int x, int y, int z, string color)
            : base(new Vector3(x, y, z), color)
        {
        }
    }
}
