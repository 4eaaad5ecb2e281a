/*
 * Bundles a freshly instantiated voxel with its VoxelController, platform id and grid position.
 * The two constructors differ only in parenting: the FreeStyleUsher overload uses the usher's
 * single voxels container, and the IGameplayModelsUsher overload asks for a container by position.
 * Both take the platform id from the usher.
 */
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelGameObject
    {
        public GameObject voxelGO;
        public VoxelController controller;
        public string platformId;
        public Vector3 position;

        public VoxelGameObject(GameObject prefab, FreeStyleUsher usherStrategy, Vector3 position)
        {
            voxelGO = Object.Instantiate(prefab, usherStrategy.GetVoxelsContainer());
            controller = voxelGO.GetComponent<VoxelController>();
            platformId = usherStrategy.GetPlatformId(position);
            this.position = position;
        }

        public VoxelGameObject(GameObject prefab, IGameplayModelsUsher usherStrategy, Vector3 position)
        {
            voxelGO = Object.Instantiate(prefab, usherStrategy.GetVoxelsContainer(position));
            controller = voxelGO.GetComponent<VoxelController>();
            platformId = usherStrategy.GetPlatformId(position);
            this.position = position;
        }
    }
}
