/*
 * Gives one voxel a timed chance to be removed and reports success through a callback that the
 * owner uses to remove it.
 */
using System;
using System.Collections;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class LeakController
    {
        private readonly float _leakTime;

        private readonly float _probability;

        private readonly Action<LeakController> _onRemoveVoxel;

        private Coroutine _leakCoroutine;

        public VoxelController VoxelController { get; private set; }

        public LeakController(VoxelController voxelController, float leakTime, float leakProbability,
            Action<LeakController> onRemoveVoxel)
        {
            _leakTime = leakTime;
            VoxelController = voxelController;
            _probability = leakProbability;
            _onRemoveVoxel = onRemoveVoxel;
            // The coroutine runs on the voxel's own MonoBehaviour and starts at construction;
            // Dispose stops it early.
            _leakCoroutine = VoxelController.StartCoroutine(TryLeak(_leakTime));
        }

        private IEnumerator TryLeak(float time)
        {
            // Visibility is checked only before each wait, so a roll still happens after a wait
            // during which the voxel became hidden.
            while (VoxelController.IsVisible)
            {
                yield return new WaitForSeconds(time);
                TryRemoveVoxel();
            }
        }

        private void TryRemoveVoxel()
        {
            // The roll is an integer from 0 to 99, so a probability of 25 succeeds on 0..24, which
            // is a 25 percent chance.
            if (UnityEngine.Random.Range(0, 100) < _probability)
            {
                _onRemoveVoxel(this);
            }
        }

        public void Dispose()
        {
            VoxelController.StopCoroutine(_leakCoroutine);
        }
    }
}
