/*
 * Initializes the patch controllers placed in a lot's view prefab, pairing each with the lot's
 * patch data by list position and passing the shared callbacks, materials and the locked and
 * inactive tints set on this component.
 */
using System;
using System.Collections.Generic;
using Game.Data.Player.Base;
using UnityEngine;

namespace Game.Base
{
    public class PatchesViewController : MonoBehaviour
    {
        public List<PatchController> PatchesControllers;
        public Color LockedColor = new Color(0.678431373f, 0.678431373f, 0.678431373f, 1);
        public Color InactiveColor = new Color(0.956862745f, 0.956862745f, 0.956862745f, 1);

        public void InitPatches(List<Patch> lotPatches, System.Action<BaseSpotController> onSpotTap, System.Action<BaseSpotController> onTryCollectSpot, bool isActiveLot,
            Material lockedMaterial, Material normalMaterial)
        {
            int i = 0;
            foreach (PatchController patch in PatchesControllers)
            {
                // lotPatches must have at least as many entries as PatchesControllers, or indexing
                // throws ArgumentOutOfRangeException; extra data entries are ignored.
                patch.Init(lotPatches[i++], onSpotTap, onTryCollectSpot, isActiveLot, lockedMaterial, normalMaterial, LockedColor, InactiveColor);
            }
        }
    }
}
