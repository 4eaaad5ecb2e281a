/*
 * Splits a production duration into 100 equal steps and calls an action each time enough frame
 * time has built up for one step.
 */
using System;

namespace Game.Base
{
    public class BaseSpotProgress
    {
        private const int UPDATE_DELTA_TIME = 100;

        private readonly double _percentUpdateThreshold;
        private double _timer;

        public BaseSpotProgress(double durationSeconds)
        {
            // For example, a 300 s duration gives a 3 s step.
            _percentUpdateThreshold = durationSeconds / UPDATE_DELTA_TIME;
        }

        public void OnUpdate(float deltaTime, Action action)
        {
            _timer += deltaTime;
            if (_timer >= _percentUpdateThreshold)
            {
                // Leftover time beyond the step is discarded rather than carried over, and at most
                // one action runs per call.
                _timer = 0;
                action.Invoke();
            }
        }
    }
}
