/*
 * Watches single-finger taps, turns each finished touch into a screen quadrant, and feeds it to
 * the strategy matching the Pattern field. When that strategy reports the pattern complete, input
 * is paused and UserInfoCheatPopup is shown, and the popup's close callback turns input back on.
 * The quadrant buffer lives here and is passed to the strategy on each touch.
 */
using Game.UI.Popups.UserInfoCheatPopup;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Garvotor.UI;
using Garvotor.Utils;

namespace Garvotor.Game.UI.Popups.UserInfoCheatPopup
{
    public class PatternInputListener : MonoBehaviour
    {
        public PatternType Pattern;

        private int _halfScreenWidth;
        private int _halfScreenHeight;

        private List<Tuple<InputPosition, bool>> _inputPositionBuffer;
        private List<BasePatternStrategy> _patternStrategies;
        private bool _enableInput;

        private void Awake()
        {
            // The halves use integer division and are cached once; for example, 1081 px wide gives
            // 540. Later changes to the screen size are not picked up.
            _halfScreenWidth = Screen.width / 2;
            _halfScreenHeight = Screen.height / 2;
            _inputPositionBuffer = new List<Tuple<InputPosition, bool>>();

            _enableInput = true;

            InitStrategies();
        }

        private void Update()
        {
            if (ShouldRegisterTouchEvent())
            {
                ProcessTouch(CalculateTouchPosition());
            }
        }

        private void ProcessTouch(InputPosition touchPosition)
        {
            // First throws if no strategy's Find accepts Pattern, so Pattern must be Z or
            // ForwardAndBackZ.
            var shouldShowGiveMeMoneyButton = _patternStrategies.First(ps => ps.Find(Pattern)).Apply(_inputPositionBuffer, touchPosition);

            if (shouldShowGiveMeMoneyButton)
            {
                // Blocks further pattern input until OnClosed runs.
                _enableInput = false;

                MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(global::Game.UI.Popups.UserInfoCheatPopup.UserInfoCheatPopup.POPUP_NAME, null, OnClosed, UIPopupShowMode.RemoveAndReturnToPool);
            }
        }

        private void OnClosed(UIPopup popup, UIPopupResult result)
        {
            _enableInput = true;
        }

        private InputPosition CalculateTouchPosition()
        {
            return InputPositionExtensions.GetInputPosition(Input.GetTouch(0).position.x, _halfScreenWidth, Input.GetTouch(0).position.y, _halfScreenHeight);
        }

        private void InitStrategies()
        {
            _patternStrategies = new List<BasePatternStrategy>() { new ZetBasePatternStrategy(), new ForwardAndBackZetPatternStrategy() };
        }

        private bool ShouldRegisterTouchEvent()
        {
            // Counts only a touch that has just ended while exactly one touch is active, so each
            // tap is one step and multi-finger touches are ignored.
            return _enableInput && (Input.touchCount == 1) && (Input.GetTouch(0).phase == TouchPhase.Ended);
        }
    }
}
