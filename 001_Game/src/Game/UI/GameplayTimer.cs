/*
 * Shows the gameplay clock: a countdown in random mode, a count-up in story mode, and nothing in
 * any other mode. The screen calls Initialize first, then ShowTimer or HideTimer to slide the
 * clock in or out, and UpdateTimer to redraw the text. PauseSetData and SetAlertVisible switch the
 * colours and the pulse tween. The alert flag they share keeps the warning look when play resumes.
 */
using System;
using Garvotor.Tweening;
using GameMode = Game.GameData.ChallengeDefinition.GameMode;
using Game.Logic.Gameplay;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class GameplayTimer : MonoBehaviour
    {
        private const float POS_Y_HIDE = 1200f;
        private const float POS_Y_SHOW = 837f;

        bool _ascendingTime;

        public TextMeshProUGUI TimeTxt;
        public TweenScale TimerScaleTween;
        public TweenPosition TimerPositionTween;
        public TextColorGameplayState TextColorsState;

        private GameplayData _gameplayData;

        private TimeSpan _timeRemaining;
        private TimeSpan _elapsedTime;

        private bool _isEnding;
        private bool _initialized;
        private bool _shouldShowTimer;

        public void Initialize(GameMode modelType, GameplayData gameplayData)
        {
            TimeTxt.text = String.Empty;
            _gameplayData = gameplayData;
            _shouldShowTimer = (modelType == GameMode.RANDOM) || (modelType == GameMode.STORY);
            _ascendingTime = (modelType == GameMode.STORY);
        }

        public void ShowTimer(bool anim)
        {
            if (_shouldShowTimer) 
                AnimateTimer(anim, true, POS_Y_SHOW);
        }

        public void HideTimer(bool anim)
        {
            if (_shouldShowTimer)
                AnimateTimer(anim, false, POS_Y_HIDE);
        }

        private void AnimateTimer(bool anim, bool forward, float positionY)
        {
            if (anim)
            {
                // An animated show plays the position tween forward, and an animated hide plays it
                // backward. Without animation, the timer snaps to y 837 or 1200.
                TimerPositionTween.Play(forward);
            }
            else
            {
                gameObject.transform.localPosition = new Vector3(0, positionY, 0);
            }
        }

        public void UpdateTimer()
        {
            if (_ascendingTime)
                UpdateAscendingTime();
            else
                UpdateDescendingTime();
        }
        
        private void UpdateDescendingTime()
        {
            // Shows only the minutes and seconds of the remaining time. A 90-second limit with
            // 15.4 seconds used leaves 74.6, shown as 01:14.
            _timeRemaining = TimeSpan.FromSeconds(_gameplayData.TimeLimit - _gameplayData.TotalElapsedTime);
            TimeTxt.text = $"{_timeRemaining.Minutes:D2}:{_timeRemaining.Seconds:D2}";
        }

        private void UpdateAscendingTime()
        {
            _elapsedTime = TimeSpan.FromSeconds(_gameplayData.CurrentElapsedTime);
            var checkIfUpdateIsAhead = "<alpha=#FF>";
            // Under one minute, the leading "00:" is drawn faint with TextMeshPro alpha tags and
            // the seconds at full alpha, so 42 seconds renders as a dim 00: followed by 42. From
            // 60 seconds on, the whole text is at full alpha, so 75 seconds shows as 01:15.
            var addZeroIfMinutes = (_elapsedTime.Minutes > 0) ? String.Empty : "<alpha=#22>";  
            TimeTxt.text = $"{addZeroIfMinutes}{_elapsedTime.Minutes:D2}:{checkIfUpdateIsAhead}{_elapsedTime.Seconds:D2}";
        }
        
        public void PauseSetData(bool isPaused)
        {       
            if (isPaused)
            {
                TimeTxt.color = TextColorsState.PausedColor;
                TimeTxt.transform.localScale = Vector3.one;
                TimerScaleTween.enabled = false;
            }
            else
            {
                // Resuming returns to the alert look if SetAlertVisible turned it on; otherwise it
                // returns to the normal colour at normal scale.
                TimeTxt.color = _isEnding ? TextColorsState.WrongColor : TextColorsState.RightColor;
                TimerScaleTween.enabled = _isEnding;
                if (!_isEnding)
                {
                    TimeTxt.transform.localScale = Vector3.one;
                }
            }
        }

        public void SetAlertVisible(bool visible)
        {
            _isEnding = visible;
            TimerScaleTween.enabled = _isEnding;
            TimeTxt.color = _isEnding ? TextColorsState.WrongColor : TextColorsState.RightColor;
        }
    }
}
