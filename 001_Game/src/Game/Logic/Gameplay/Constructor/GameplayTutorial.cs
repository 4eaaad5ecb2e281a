/*
 * The hints of the tutorial level (the bundled "screeny" model, played in tutorial mode), worked
 * out each frame from the gameplay data: a hand tapping a free node when the player has not
 * placed a voxel yet or has been idle a while, a hand holding on the last wrong voxel while wrong
 * voxels are left, and a swipe over the screen after a few voxels if the camera was never turned.
 * One hint shows at a time; none once the model is complete, play stops, or the tutorial is
 * removed. Any other challenge gets no hints.
 */
using Game.GameData;
using Game.UI;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class GameplayTutorial
    {
        public const string SCREENY_BLUEPRINT_ID = "screeny";

        private const string HandAsset = "HelpingHand";
        private const string TapAnim = "Tap";
        private const string HoldAnim = "Hold";
        private const string SwipeAnim = "Swipe";

        private const float FirstTapHintDelay = 1.5f;
        private const float IdleTapHintDelay = 6f;
        private const float WrongVoxelHintDelay = 1f;
        private const int RotateHintAfterVoxels = 5;

        private enum Hint
        {
            None,
            Tap,
            Hold,
            Swipe
        }

        private readonly GameCameraController _camera;
        private readonly Transform _voxelsContainer;
        private readonly bool _enabled;

        private bool _removed;
        private bool _started;
        private bool _rotationLearned;
        private int _startPlaced;
        private int _startCorrect;
        private int _lastPlaced;
        private float _lastProgressTime;

        private Hint _hint;
        private Transform _hintTarget;
        private HelpingHand _hand;

        public GameplayTutorial(GameCameraController camera, ChallengeDefinition challengeDefinition, Transform voxelsContainer)
        {
            _camera = camera;
            _voxelsContainer = voxelsContainer;
            _enabled = challengeDefinition != null
                       && challengeDefinition.ModelType == ChallengeDefinition.GameMode.TUTORIAL
                       && challengeDefinition.BlueprintId == SCREENY_BLUEPRINT_ID;
        }

        public void Update(GameplayData data)
        {
            if (!_enabled || _removed || data == null)
            {
                return;
            }

            if (data.State != GameplayState.Playing || data.GetCurrentCorrectObligatoryVoxelsPercent() >= 100f)
            {
                Show(Hint.None, null);
                return;
            }

            int placed = data.CurrentCorrectVoxels + data.CurrentIncorrectVoxels;
            if (!_started)
            {
                _started = true;
                _startPlaced = placed;
                _startCorrect = data.CurrentCorrectVoxels;
                _lastPlaced = placed;
                _lastProgressTime = data.TotalElapsedTime;
            }

            if (placed != _lastPlaced)
            {
                _lastPlaced = placed;
                _lastProgressTime = data.TotalElapsedTime;
            }

            if (_camera != null && _camera.UserUsedCameraRotation)
            {
                _rotationLearned = true;
            }

            float idleTime = data.TotalElapsedTime - _lastProgressTime;

            if (data.CurrentIncorrectVoxels > 0)
            {
                var wrongVoxel = data.LastIncorrectVoxel;
                bool canPoint = wrongVoxel != null && wrongVoxel.gameObject.activeInHierarchy;
                Show(canPoint && idleTime >= WrongVoxelHintDelay ? Hint.Hold : Hint.None, canPoint ? wrongVoxel : null);
            }
            else if ((placed == _startPlaced && idleTime >= FirstTapHintDelay) || idleTime >= IdleTapHintDelay)
            {
                Show(Hint.Tap, IsFreeNode(_hintTarget) ? _hintTarget : FindFreeNode());
            }
            else if (!_rotationLearned && data.CurrentCorrectVoxels - _startCorrect >= RotateHintAfterVoxels)
            {
                Show(Hint.Swipe, null);
            }
            else
            {
                Show(Hint.None, null);
            }
        }

        public void Remove()
        {
            Show(Hint.None, null);
            _removed = true;
        }

        private void Show(Hint hint, Transform target)
        {
            if ((hint == Hint.Tap || hint == Hint.Hold) && target == null)
            {
                hint = Hint.None;
            }

            if (hint == _hint && target == _hintTarget)
            {
                return;
            }

            if (_hand != null)
            {
                _hand.Remove();
                _hand = null;
            }

            _hint = hint;
            _hintTarget = target;

            switch (hint)
            {
                case Hint.Tap:
                    _hand = HelpingHand.Create(HandAsset, TapAnim, target, Vector3.zero);
                    break;
                case Hint.Hold:
                    _hand = HelpingHand.Create(HandAsset, HoldAnim, target, Vector3.zero);
                    break;
                case Hint.Swipe:
                    _hand = HelpingHand.Create(HandAsset, SwipeAnim, Vector3.zero);
                    break;
            }
        }

        /// <summary>
        /// A shown node where a voxel can be placed, lowest layer first (the model is built from
        /// the ground up).
        /// </summary>
        private Transform FindFreeNode()
        {
            if (_voxelsContainer == null)
            {
                return null;
            }

            VoxelNodeController best = null;
            foreach (var node in _voxelsContainer.GetComponentsInChildren<VoxelNodeController>())
            {
                if (!IsFreeNode(node.transform))
                {
                    continue;
                }

                if (best == null || node.NeighborDefinition.Position.y < best.NeighborDefinition.Position.y)
                {
                    best = node;
                }
            }
            return best == null ? null : best.transform;
        }

        private static bool IsFreeNode(Transform target)
        {
            if (target == null || !target.gameObject.activeInHierarchy)
            {
                return false;
            }

            var node = target.GetComponent<VoxelNodeController>();
            return node != null && node.Visible && node.NeighborDefinition != null;
        }
    }
}
