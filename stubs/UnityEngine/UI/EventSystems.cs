// Stand-in for Unity's EventSystem (engine stand-in, stubs/UnityEngine): it reads the first touch each
// frame, finds what lies under it (the topmost raycast-target UI graphic, drawn last, on an enabled
// canvas not cut off by a CanvasGroup) and sends pointer down, up and click to the nearest object, from
// the one hit up through its parents, that handles them; a click needs the release over the same handler.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public class BaseEventData
    {
        public GameObject selectedObject { get; set; }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerCurrentRaycast { get; set; }
        public int clickCount { get; set; } = 1;
    }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; private set; }

        public int pixelDragThreshold = 10;

        GameObject downHandler;
        IPointerClickHandler clickHandler;
        PointerEventData data;

        /// <summary>The object whose click handler took the last click (the player reports it).</summary>
        public static GameObject LastClicked { get; private set; }

        internal static void ResetLastClicked() => LastClicked = null;

        void OnEnable() => current = this;

        void OnDisable()
        {
            if (current == this) current = null;
        }

        static GameObject Handler<T>(GameObject hit) where T : class
        {
            for (var t = hit == null ? null : hit.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(c => !(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        void Update()
        {
            if (Input.touchCount == 0) return;
            var touch = Input.GetTouch(0);
            var hit = RaycastTop(touch.position);
            if (touch.phase == TouchPhase.Began)
            {
                data = new PointerEventData { position = touch.position, pressPosition = touch.position, pointerCurrentRaycast = hit };
                downHandler = Handler<IPointerDownHandler>(hit);
                var clickGo = Handler<IPointerClickHandler>(hit);
                clickHandler = clickGo == null ? null : clickGo.GetComponents<IPointerClickHandler>().First();
                data.pointerPress = downHandler ?? clickGo;
                if (downHandler != null) foreach (var h in downHandler.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            }
            else if ((touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) && data != null)
            {
                data.position = touch.position;
                data.pointerCurrentRaycast = hit;
                if (downHandler != null) foreach (var h in downHandler.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                var releaseGo = Handler<IPointerClickHandler>(hit);
                if (touch.phase == TouchPhase.Ended && clickHandler != null && releaseGo != null && releaseGo.GetComponents<IPointerClickHandler>().Contains(clickHandler))
                {
                    LastClicked = releaseGo;
                    clickHandler.OnPointerClick(data);
                }
                data = null;
                downHandler = null;
                clickHandler = null;
            }
        }

        /// <summary>The topmost UI graphic under a screen point that takes raycasts, or null.</summary>
        public static GameObject RaycastTop(Vector2 screenPoint)
        {
            var canvases = Object.FindObjectsOfType<Canvas>().Where(c => c.isRootCanvas).OrderBy(c => c.sortingOrder).ToArray();
            GameObject top = null;
            var corners = new Vector3[4];
            foreach (var canvas in canvases)
            {
                canvas.FitScreen();
                foreach (var g in DrawOrder(canvas.transform))
                {
                    ((RectTransform)g.transform).GetWorldCorners(corners);
                    if (screenPoint.x >= corners[0].x && screenPoint.x <= corners[2].x && screenPoint.y >= corners[0].y && screenPoint.y <= corners[2].y)
                        top = g.gameObject;
                }
            }
            return top;
        }

        static IEnumerable<Graphic> DrawOrder(Transform t)
        {
            if (!t.gameObject.activeInHierarchy) yield break;
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && !group.blocksRaycasts) yield break;
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) yield break;
            foreach (var g in t.GetComponents<Graphic>())
                if (g.isActiveAndEnabled && g.raycastTarget && g.transform is RectTransform) yield return g;
            foreach (Transform child in t)
                foreach (var g in DrawOrder(child)) yield return g;
        }
    }
}

namespace UnityEngine.StandIn
{
    public static class Pointer
    {
        /// <summary>Where an object shows on the screen: a UI object at its rectangle's centre, a 3D one through the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject target)
        {
            if (target.transform is RectTransform rt)
            {
                var corners = new Vector3[4];
                rt.GetWorldCorners(corners);
                return (corners[0] + corners[2]) / 2f;
            }
            if (Camera.main == null) return target.transform.position;
            return Camera.main.WorldToScreenPoint(target.transform.position);
        }

        static Touch Finger(Vector2 at, Vector2 delta, TouchPhase phase)
            => new Touch { position = at, rawPosition = at, deltaPosition = delta, deltaTime = Engine.FrameTime, phase = phase, tapCount = 1 };

        /// <summary>Touches the screen at a point, holds it for the given seconds, lifts it, and lets two frames run.</summary>
        public static void Press(Vector2 at, float seconds = 0f)
        {
            Device.Next(new[] { Finger(at, Vector2.zero, TouchPhase.Began) });
            Engine.Frame();
            for (int i = Mathf.CeilToInt(seconds / Engine.FrameTime); i > 0; i--)
            {
                Device.Next(new[] { Finger(at, Vector2.zero, TouchPhase.Stationary) });
                Engine.Frame();
            }
            Device.Next(new[] { Finger(at, Vector2.zero, TouchPhase.Ended) });
            Engine.RunFrames(2);
        }

        /// <summary>Drags one finger from a point to another over ten frames.</summary>
        public static void Drag(Vector2 from, Vector2 to)
        {
            const int steps = 10;
            Device.Next(new[] { Finger(from, Vector2.zero, TouchPhase.Began) });
            Engine.Frame();
            var step = (to - from) / steps;
            for (int i = 1; i <= steps; i++)
            {
                Device.Next(new[] { Finger(from + step * i, step, TouchPhase.Moved) });
                Engine.Frame();
            }
            Device.Next(new[] { Finger(to, Vector2.zero, TouchPhase.Ended) });
            Engine.RunFrames(2);
        }

        /// <summary>Clicks a UI object as a finger would; gives the object whose click handler took it.</summary>
        public static GameObject Click(GameObject target)
        {
            EventSystems.EventSystem.ResetLastClicked();
            Press(ScreenPoint(target));
            return EventSystems.EventSystem.LastClicked;
        }
    }
}
