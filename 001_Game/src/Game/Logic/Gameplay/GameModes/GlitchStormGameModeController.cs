/*
 * Turns hidden outer voxels into glitch voxels at random intervals. Start shuffles a copy of the
 * constructor's obligatory voxels and draws the first delay. Each update counts the delay down;
 * once it runs out, the code draws a new delay and glitches the first suitable voxel in the
 * shuffled order. Indices already used are remembered, so no voxel is glitched twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class GlitchStormGameModeController : GameModeControllerBase
    {
        private List<VoxelController> _outterVoxelControllers;

        /// <summary>
        /// Holds indices into the shuffled list, not voxel positions, for voxels already turned
        /// into glitches.
        /// </summary>
        private List<int> _takenPositions;

        private float _minTime;

        private float _maxtime;

        private float _remainingTime;

        public override Color[] BackgroundColors
        {
            get
            {
                return new[] {ColorUtils.Create(32, 32, 32), ColorUtils.Create(127, 188, 201)};
            }
        }

        public GlitchStormGameModeController(GameVoxelConstructor constructor, GlitchStormDefinition definition) :
            base(constructor, definition)
        {
            _minTime = definition.MinTime;
            _maxtime = definition.MaxTime;
        }

        protected override void Start()
        {
            Debug.Log("Start glitch storm mode");
            _takenPositions = new List<int>();
            _outterVoxelControllers = Constructor.ObligatoryVoxels;
            var randomSortable = new System.Random();
            // ToList makes a new list, so the constructor's own list keeps its order. Ordering by
            // random keys gives a new order each time the mode starts.
            _outterVoxelControllers =
                _outterVoxelControllers.OrderBy(x => randomSortable.Next()).ToList();
            _remainingTime = GetTimeToNextGlitch();
        }

        protected override void CustomUpdate()
        {
            // The check runs before the subtraction, so a glitch fires on the first frame after
            // the timer reaches zero. The timer restarts at a full new delay and does not carry
            // the overshoot. When no voxel qualifies, the delay still restarts and nothing is
            // created.
            if (_remainingTime <= 0f)
            {
                _remainingTime = GetTimeToNextGlitch();
                CreateGlitchVoxel();
            }

            _remainingTime -= Time.deltaTime;
        }

        protected override void OnVoxelPlaced(VoxelController controller)
        {
        }

        private float GetTimeToNextGlitch()
        {
            // The float overload of Random.Range includes both bounds.
            return UnityEngine.Random.Range(_minTime, _maxtime);
        }

        protected override void Finish()
        {
            Debug.Log("Finish glitch storm mode");
        }

        private void CreateGlitchVoxel()
        {
            var outterVoxel = GetFreeOutterVoxel();
            if (outterVoxel != null)
            {
                var glitchVoxel = Constructor.CreateGlitchVoxel(outterVoxel.GetPosition());
                PlayFX(glitchVoxel.transform);
            }
        }

        private VoxelController GetFreeOutterVoxel()
        {
            VoxelController selectedOutterVoxel = null;
            for (int i = 0; i < _outterVoxelControllers.Count; i++)
            {
                // A voxel qualifies only if it is unused, not visible and next to a visible voxel.
                // The loop takes the first such index and marks it taken.
                if (!_takenPositions.Contains(i) && !_outterVoxelControllers[i].IsVisible &&
                    (_outterVoxelControllers[i].HasVisibleNeighbor()))
                {
                    selectedOutterVoxel = _outterVoxelControllers[i];
                    _takenPositions.Add(i);
                    break;
                }
            }

            return selectedOutterVoxel;
        }

        private void PlayFX(Transform voxelTransform)
        {
            TaskConfiguredManager.Instance.Execute("ForceVoxelWrong", new {VoxelTransform = voxelTransform});
        }
    }
}
