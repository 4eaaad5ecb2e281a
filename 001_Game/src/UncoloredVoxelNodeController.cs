/*
 * Node controller that tints its first child mesh with the uncolored default, prefixed by
 * TextureChanger.PREFIX_NODE, instead of the definition's color.
 */
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using UnityEngine;

public class UncoloredVoxelNodeController : VoxelNodeController
{
    protected override void SetupTexture(VoxelDefinition definition)
    {
        MeshRenderer meshRenderer = base.GetComponentInChildren<MeshRenderer>();
        string tintColor = TextureChanger.PREFIX_NODE + AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault();
        TextureChanger.Instance.TintTexture(meshRenderer, tintColor);
    }
}
