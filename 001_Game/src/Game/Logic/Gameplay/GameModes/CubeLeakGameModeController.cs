/*
 * Lets recently placed outer voxels leak away at random. Each outer voxel placed gets a
 * LeakController that rolls on a timer. Only the newest Quantity of them are kept in a queue, and
 * the oldest is stopped when room is needed. A successful roll calls RemoveVoxel, which removes
 * the voxel from the constructor, drops its controller from the queue and plays an effect. Finish
 * stops every leak still queued.
 */
using System.Collections.Generic;
using System.Linq;
using Garvotor.Tasks;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class CubeLeakGameModeController : GameModeControllerBase
    {
        private readonly float _leakTime;

        private readonly float _probability;

        private readonly int _quantity;

        private List<VoxelController> _outterVoxelControllers;

        private Queue<LeakController> _lastVoxels;

        public override Color[] BackgroundColors
        {
            get { return new[] {ColorUtils.Create(0, 255, 160), ColorUtils.Create(22, 0, 92)}; }
        }

        public CubeLeakGameModeController(GameVoxelConstructor constructor, CubeLeakDefinition definition) :
            base(constructor, definition)
        {
            _leakTime = definition.LeakTime;
            _quantity = definition.Quantity;
            _probability = definition.LeakProbability;
        }

        protected override void Start()
        {
            Debug.Log("Start cube leak mode");
            _outterVoxelControllers = Constructor.ObligatoryVoxels;
            _lastVoxels = new Queue<LeakController>();
        }

        protected override void CustomUpdate()
        {
        }

        protected override void OnVoxelPlaced(VoxelController controller)
        {
            if (!controller.IsOuterVoxel)
            {
                return;
            }

            // When the queue is full, the oldest leak is stopped before the new one joins. With
            // Quantity 3, the fourth outer voxel placed ends the leak on the first.
            if (_lastVoxels.Count >= _quantity)
            {
                _lastVoxels.Dequeue().Dispose();
            }

            _lastVoxels.Enqueue(new LeakController(controller, _leakTime, _probability, RemoveVoxel));
        }

        protected override void Finish()
        {
            Debug.Log("Finish cube leak mode");
            foreach (var leakController in _lastVoxels)
            {
                leakController.Dispose();
            }
        }

        private void RemoveVoxel(LeakController leakController)
        {
            Constructor.ForceRemoveVoxel(leakController.VoxelController.GetPosition());
            // Rebuilding the queue without this controller keeps the remaining leaks in placement
            // order, so the next Dequeue still hits the oldest.
            _lastVoxels = new Queue<LeakController>(_lastVoxels.Where(l => l != leakController));
            leakController.Dispose();
            // The effect is placed at the removed voxel's parent and local position.
            PlayFX(leakController.VoxelController.transform);
        }

        private void PlayFX(Transform voxelTransform)
        {
            TaskConfiguredManager.Instance
                .Execute("LeakVoxel", new {Parent = voxelTransform.parent, Position = voxelTransform.localPosition});
        }
    }
}
