/*
 * Counts consecutive correct placements. Each Update compares the elapsed time and the
 * correct-cube count in the gameplay data, resets the streak after more than 0.7 s without
 * progress, and otherwise increments it and writes the best streak back.
 */
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class VoxelStreak
    {
        const float STREAK_TIME = 0.7f;
        private int _currentStreak = 0;
        private int _maxStreak = 0;

        private float _lastStreakTime = 0f;

        private int _correctVoxels = 0;

        public int GetCurrentStreak()
        {
            return _currentStreak;
        }

        public void Update(GameplayData data)
        {
            // Example: last step at 3.0 s, now 3.8 s, gap 0.8 > 0.7, so the streak resets even if
            // the count rose. That gain is counted on a later call within 0.7 s.
            if (data.CurrentElapsedTime - _lastStreakTime > STREAK_TIME)
            {
                _lastStreakTime = data.CurrentElapsedTime;
                _currentStreak = 0;
            }
            else if (data.CurrentCorrectVoxels > _correctVoxels)
            {
                _correctVoxels = data.CurrentCorrectVoxels;
                _currentStreak++;
                _maxStreak = _maxStreak < _currentStreak ? _currentStreak : _maxStreak;
                _lastStreakTime = data.CurrentElapsedTime;
                data.MaxStreak = _maxStreak;
                Debug.Log("Streak  " + _currentStreak);
            }
        }



        public void Reset()
        {
            _currentStreak = 0;
            _maxStreak = 0;
            _correctVoxels = 0;
        }
    }
}
