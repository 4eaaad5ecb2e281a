/*
 * The tweened values: local position, local scale, local euler angles (so -360 turns once), and the
 * anchored position of a UI object.
 */
using UnityEngine;

namespace Garvotor.Tweening
{
    /// <summary>
    /// The start value is the object's local position at Begin; LerpUnclamped lets overshooting
    /// curves such as Overshoot carry it past the target.
    /// </summary>
    public class TweenPosition : Tweener
    {
        public Vector3 from;
        public Vector3 to;

        public static TweenPosition Begin(GameObject go, float duration, Vector3 position)
        {
            return Begin<TweenPosition>(go, duration, t =>
            {
                t.from = go.transform.localPosition;
                t.to = position;
            });
        }

        protected override void Sample(float value)
        {
            transform.localPosition = Vector3.LerpUnclamped(from, to, value);
        }
    }

    public class TweenScale : Tweener
    {
        /// <summary>
        /// Defaults of one keep an unconfigured component at unit scale when sampled.
        /// </summary>
        public Vector3 from = Vector3.one;
        public Vector3 to = Vector3.one;

        public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
        {
            return Begin<TweenScale>(go, duration, t =>
            {
                t.from = go.transform.localScale;
                t.to = scale;
            });
        }

        protected override void Sample(float value)
        {
            transform.localScale = Vector3.LerpUnclamped(from, to, value);
        }
    }

    public class TweenRotationEuler : Tweener
    {
        public Vector3 from;
        public Vector3 to;

        public static TweenRotationEuler Begin(GameObject go, float duration, Vector3 eulerAngles)
        {
            return Begin<TweenRotationEuler>(go, duration, t =>
            {
                // Angles are read back in 0 to 360, so from 350 to 10 the lerp turns 340 degrees
                // back through 180 rather than 20 forward.
                t.from = go.transform.localEulerAngles;
                t.to = eulerAngles;
            });
        }

        protected override void Sample(float value)
        {
            transform.localRotation = Quaternion.Euler(Vector3.LerpUnclamped(from, to, value));
        }
    }

    public class TweenRectPosition : Tweener
    {
        public Vector3 from;
        public Vector3 to;

        public static TweenRectPosition Begin(GameObject go, float duration, Vector3 position)
        {
            return Begin<TweenRectPosition>(go, duration, t =>
            {
                // The object must have a RectTransform or this cast throws; z of the start is 0
                // since anchoredPosition is two-dimensional.
                t.from = ((RectTransform)go.transform).anchoredPosition;
                t.to = position;
            });
        }

        /// <summary>
        /// Hides the base method only to return the concrete type for chaining; both store the same
        /// callback.
        /// </summary>
        public new TweenRectPosition SetOnFinished(System.Action finished)
        {
            base.SetOnFinished(finished);
            return this;
        }

        /// <summary>
        /// The lerped z is dropped when assigned to the two-dimensional anchoredPosition.
        /// </summary>
        protected override void Sample(float value)
        {
            ((RectTransform)transform).anchoredPosition = Vector3.LerpUnclamped(from, to, value);
        }
    }
}
