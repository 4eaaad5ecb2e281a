/*
 * Moves one value of its GameObject from "from" to "to" over Duration seconds of game time. The
 * method shapes the curve (an easing, or a there-and-back curve), the style says what happens at
 * the end of a pass (stop, repeat, play back and forth, or repeat backwards), and onFinished runs
 * when a tween that stops has reached its end. Begin reuses the tween already on the object, so a
 * new Begin replaces the running one.
 */
using System;
using Game.Utils;
using UnityEngine;

namespace Garvotor.Tweening
{
    public abstract class Tweener : MonoBehaviour
    {
        /// <summary>
        /// BackAndForth, ForwardBackward, PingPong and ONCE_PING_PONG_FOREVER share one curve that
        /// goes 0 to 1 and back within a pass; BackwardForwardLoop goes 1 to 0 and back.
        /// </summary>
        public enum Method
        {
            FORWARD,
            EaseOut,
            BackInOut,
            Overshoot,
            Circular,
            BackAndForth,
            ForwardBackward,
            PingPong,
            ONCE_PING_PONG_FOREVER,
            BackwardForwardLoop
        }

        /// <summary>
        /// PingPong and PLAY_YOYO are handled alike, reversing direction each pass; Repeat restarts
        /// forward and LoopReverse restarts backward.
        /// </summary>
        public enum Style
        {
            Once,
            Repeat,
            PingPong,
            PLAY_YOYO,
            LoopReverse
        }

        public Method method = Method.FORWARD;
        public Style style = Style.Once;
        /// <summary>
        /// Seconds waited once after each Play or Begin; later passes of a looping tween start
        /// without delay.
        /// </summary>
        public float delay;
        public float duration = 1f;
        public Action onFinished;

        /// <summary>
        /// Linear progress of the pass, from 0 to 1, before Curve shapes it.
        /// </summary>
        private float factor;
        private float waited;
        private bool forward = true;

        public float Duration
        {
            get { return duration; }
        }

        public static T Begin<T>(GameObject go, float duration) where T : Tweener
        {
            var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
            tween.duration = duration;
            // Method, style, delay and callback return to their defaults, so setters must be
            // chained after Begin, not before.
            tween.method = Method.FORWARD;
            tween.style = Style.Once;
            tween.delay = 0f;
            tween.onFinished = null;
            tween.Restart(true);
            return tween;
        }

        protected static T Begin<T>(GameObject go, float duration, Action<T> setTarget) where T : Tweener
        {
            var tween = Begin<T>(go, duration);
            setTarget(tween);
            // A zero or negative duration applies the end value now and disables the component, so
            // Update never runs for it; Sample(1) bypasses Curve.
            if (duration <= 0f)
            {
                tween.Sample(1f);
                tween.enabled = false;
            }

            return tween;
        }

        public Tweener SetPlayMethod(Method playMethod)
        {
            method = playMethod;
            return this;
        }

        public Tweener SetPlayStyle(Style playStyle)
        {
            style = playStyle;
            return this;
        }

        public Tweener SetDelay(float seconds)
        {
            delay = seconds;
            return this;
        }

        public Tweener SetOnFinished(Action finished)
        {
            onFinished = finished;
            return this;
        }

        public void Play(bool playForward)
        {
            Restart(playForward);
        }

        public void PlayForward()
        {
            Play(true);
        }

        public void PlayReverse()
        {
            Play(false);
        }

        private void Restart(bool playForward)
        {
            forward = playForward;
            // Playing backward starts at the end and runs the factor down to 0.
            factor = playForward ? 0f : 1f;
            waited = 0f;
            enabled = true;
        }

        internal bool Loops
        {
            // The two forever methods loop even with Style.Once; such a tween restarts forward
            // from 0 each pass.
            get { return style != Style.Once || method == Method.ONCE_PING_PONG_FOREVER || method == Method.BackwardForwardLoop; }
        }

        private void Update()
        {
            // The frame whose deltaTime carries waited past delay still does not advance the
            // tween.
            if (waited < delay)
            {
                waited += Time.deltaTime;
                return;
            }

            // With duration 2 and frames of 0.5 s the factor gains 0.25 a frame and ends on the
            // fourth; a zero duration jumps a whole pass per frame.
            factor += (forward ? 1f : -1f) * (duration > 0f ? Time.deltaTime / duration : 1f);
            bool ended = forward ? factor >= 1f : factor <= 0f;
            if (!ended)
            {
                Sample(Curve(factor));
                return;
            }

            if (!Loops)
            {
                // A non-looping pass lands exactly on its end point through Curve, so BackAndForth
                // with Once ends where it started, Curve(1) being 0.
                Sample(Curve(forward ? 1f : 0f));
                enabled = false;
                if (onFinished != null)
                {
                    onFinished();
                }

                return;
            }

            if (style == Style.PingPong || style == Style.PLAY_YOYO)
            {
                forward = !forward;
                // Clamping drops any overshoot, e.g. 1.1 becomes 1, so the reverse pass starts
                // exactly at the end.
                factor = Mathf.Clamp01(factor);
            }
            else
            {
                forward = style != Style.LoopReverse;
                factor = forward ? 0f : 1f;
            }

            Sample(Curve(factor));
        }

        private float Curve(float t)
        {
            t = Mathf.Clamp01(t);
            switch (method)
            {
                case Method.EaseOut: return EasingUtils.Float.EaseOutQuad(t, 0f, 1f);
                case Method.BackInOut: return EasingUtils.Float.EaseInOutBack(t, 0f, 1f);
                case Method.Overshoot: return EasingUtils.Float.EaseOutBack(t, 0f, 1f);
                case Method.Circular: return EasingUtils.Float.EaseInOutCirc(t, 0f, 1f);
                case Method.BackAndForth:
                case Method.ForwardBackward:
                case Method.PingPong:
                // Triangle curve: t 0.25 gives 0.5, t 0.5 gives 1, t 1 gives 0.
                case Method.ONCE_PING_PONG_FOREVER: return 1f - Mathf.Abs(2f * t - 1f);
                case Method.BackwardForwardLoop: return Mathf.Abs(2f * t - 1f);
                default: return t;
            }
        }

        /// <summary>
        /// Sets the value at the given point of the way from "from" (0) to "to" (1).
        /// </summary>
        protected abstract void Sample(float value);
    }
}
