/*
 * Voxel controller for uncolored play: each voxel is tinted with the gameplay facade's uncolored
 * default and marked as the right color, whatever color is selected.
 */
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using UnityEngine;

public class UncoloredVoxelController : VoxelController
{
    public override void SetSelectedColor(string color)
    {
        // The selected color is ignored, and the current color becomes the definition's own color.
        this.CurrentColor = this.definition.Color;
        TextureChanger.Instance.TintTexture(this.cubeOK, AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault());
        this.SetIsRightColor(true);
    }

    protected override void SetupTexture(VoxelDefinition definition)
    {
        TextureChanger.Instance.TintTexture(this.cubeOK, AbstractFacade<GameplayFacade>.Instance.GetUncoloredDefault());
        this.SetIsRightColor(true);
    }
}
