/*
 * Swings the gameplay camera horizontally back and forth, reversing direction and speeding up at
 * evenly spaced moments. Start splits the level time into equal segments and divides one segment
 * into ChangeRotationSteps intervals. Each frame, CustomUpdate rotates the camera by the current
 * speed. When elapsed time passes the next threshold, the speed's sign flips and the acceleration
 * is added to its magnitude. Start has to run before any update, because the interval and the
 * acceleration are only computed there.
 */
using Game.Facades;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.GameModes.Definitions;
using Game.Logic.Gameplay.GameRules;
using UnityEngine;

namespace Game.Logic.Gameplay.GameModes
{
    public class TwisterFlowGameModeController : GameModeControllerBase
    {
        private readonly float _maxSpeed;
        private readonly float _minSpeed;
        private readonly int _changeRotationSteps;

        private float _currentSpeed;
        private float _timeChangeAction;
        /// <summary>
        /// Elapsed-time threshold for the next reversal. It starts at one interval and moves up by
        /// one interval per reversal.
        /// </summary>
        private float _currentTimerRemanent;
        private float _speedAcceleration;
        private float _elapsedTime;

        private readonly CameraController _cameraController;
        private readonly GameplayData _gameplayData;

        public TwisterFlowGameModeController(GameVoxelConstructor gameVoxelConstructor ,TwisterFlowDefinition definition) : base(gameVoxelConstructor, definition)
        {
            _cameraController = AbstractFacade<GameplayFacade>.Instance.GetCamera();
            _gameplayData = Constructor.GameStateData;

            _maxSpeed = definition.MaxSpeedRotation;
            _minSpeed = definition.MinSpeedRotation;
            _changeRotationSteps = definition.ChangeRotationSteps;
            _currentSpeed = _minSpeed;
            _elapsedTime = 0;
        }

        private void TimerUpdate()
        {
            _cameraController.RotateHorizontalTwister(_currentSpeed);

            // The check uses the elapsed time from before this frame's deltaTime is added, so a
            // reversal fires on the frame after the threshold is crossed.
            if (_elapsedTime > _currentTimerRemanent)
            {
                _currentTimerRemanent += _timeChangeAction;
                InvertRotation();
                UpdateSpeed();
            }

            _elapsedTime += Time.deltaTime;
        }

        private void CalculateTimeForChange(float timerActualforModel)
        {
            _timeChangeAction = timerActualforModel / _changeRotationSteps;
            _currentTimerRemanent = _timeChangeAction;
        }

        private void CalculateAcceleration()
        {
            _speedAcceleration = (_maxSpeed - _minSpeed) / _changeRotationSteps;
        }

        private void InvertRotation()
        {
            _currentSpeed = _currentSpeed * -1;
        }

        /// <summary>
        /// Pushes the speed further from zero in whichever direction it now points. Example: min
        /// 10, max 30 and 4 steps give an acceleration of 5, so the speed goes 10, -15, 20, -25,
        /// 30, reaching the max at the fourth change.
        /// </summary>
        private void UpdateSpeed()
        {
            if (_currentSpeed > 0)
            {
                _currentSpeed += _speedAcceleration;
            }
            else
            {
                _currentSpeed -= _speedAcceleration;
            }
        }

        override public Color[] BackgroundColors
        {
            get { return new Color[] { ColorUtils.Create(88, 0, 126), ColorUtils.Create(255, 0, 0) }; }
        }

        /// <summary>
        /// Example: TimeLimit 60 with 2 extensions gives segments of 20, and with 4 steps the
        /// camera reverses every 5.
        /// </summary>
        protected override void Start()
        {
            CalculateTimeForChange(_gameplayData.TimeLimit/(_gameplayData.TimeExtensionsCount+1)); 
            CalculateAcceleration();
        }

        protected override void CustomUpdate()
        {
            TimerUpdate();
        }

        protected override void OnVoxelPlaced(VoxelController controller)
        {
        }

        protected override void Finish()
        {
            _elapsedTime = 0;
            _currentSpeed = _minSpeed;
        }
    }
}
