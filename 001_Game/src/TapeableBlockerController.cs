/*
 * Once enabled with a constructor, each tap on this blocker places the constructor's first
 * available voxel, and holds do nothing.
 */
using Game.Logic.Gameplay.Constructor;
using Game.Utils;
using UnityEngine;

public class TapeableBlockerController : ClickeableGameObject
{
    private GameVoxelConstructor constructor;

    private MatrixHelper matrixHelper;

    public void Start()
    {
        this.matrixHelper = new MatrixHelper();
    }

    public void SetEnabled(bool enabled, GameVoxelConstructor constructor)
    {
        base.gameObject.SetActive(enabled);
        this.constructor = constructor;
    }

    public override void OnTap()
    {
        // Until SetEnabled provides a constructor, taps are ignored.
        if (this.constructor == null)
        {
            return;
        }
        this.constructor.PlaceFirstAvailableVoxel();
    }

    public override void OnHold()
    {
    }
}
