/*
 * What the constructors and the blueprint generator ask of any tappable voxel, be it a model voxel
 * or a floor voxel under the platform: where it is, whether it shows, whether its colour is right,
 * its place in the model (outer, inner, obligatory), its platform and its neighbours by face.
 */
using System.Collections.Generic;
using Game.GameData;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public interface IVoxelController
    {
        bool IsVisible { get; }

        bool IsCorrect { get; }

        bool IsOuterVoxel { get; }

        bool IsActiveAndEnabled { get; }

        VoxelDefinition Definition { get; }

        string CurrentColor { get; }

        string GetPlatformId { get; }

        Dictionary<Voxel.Side, VoxelDefinition> NeighborsDefinition { get; set; }

        Vector3 GetPosition();

        Vector3 GetWorldPosition();

        int GetSize();

        bool IsInnerVoxel();

        bool IsObligatoryVoxel();

        void SetVisibility(bool isVisible, bool animate = false);
    }
}
