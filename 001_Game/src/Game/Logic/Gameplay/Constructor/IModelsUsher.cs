/*
 * How a model is laid out on its platform(s): the usher creates the platform and the voxel
 * containers, tells which container and platform a voxel position belongs to, and for big models
 * moves the view from one platform to the next. IGameplayModelsUsher marks the ushers used by the
 * gameplay constructor (one platform, or several for models wider than one platform).
 */
using Game.GameData;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public interface IModelsUsher
    {
        int NumWidthPlatforms { get; }

        int NumDepthPlatforms { get; }

        void Initialize(BlueprintDefinition bpDef, Transform parent, string platformTextureName);

        Transform GetVoxelsContainer(Vector3 position);

        Transform GetInnerVoxelContainer(Vector3 position);

        Transform GetEmptyLevelParent();

        bool IsBoundaryPosition(Vector3 position);

        string GetPlatformId(Vector3 position);

        string CurrentPlatformId();

        int CurrentPlatformTotalVoxels();

        bool HasNextPlatform();

        void ShowNextPlatform();

        void CenterAtPlatform(string platId, int x, int z);

        void ShowAllPlatforms();

        void SetPlatformEnable(bool enable);

        PlatformController GetPlatformController();
    }

    public interface IGameplayModelsUsher : IModelsUsher
    {
    }
}
