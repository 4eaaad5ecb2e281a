/*
 * Floor voxel controller that spawns its top node from the uncolored node prefab instead of the
 * default one.
 */
using Game.Logic.Gameplay.Constructor;
using System;
using UnityEngine;

public class UncoloredFloorVoxelController : FloorVoxelController
{
    protected override GameObject CreateNodeGameObject()
    {
        return UnityEngine.Object.Instantiate(Garvotor.Utils.Assets.AssetsManager.LoadPrefab("Prefabs/Screens/Gameplay/VoxelNodeUncolored"));
    }
}
