// Stand-in for Unity's event system pointer handlers (engine stand-in, stubs/UnityEngine): a click goes to
// the nearest object, from the clicked one up through its parents, that handles pointer clicks.
using System.Linq;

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
        public GameObject pointerPress { get; set; }
        public int clickCount { get; set; } = 1;
    }
}

namespace UnityEngine.StandIn
{
    using UnityEngine.EventSystems;

    public static class Pointer
    {
        static T Handler<T>(GameObject target) where T : class
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var h = t.gameObject.GetComponents<T>().FirstOrDefault(c => !(c is Behaviour b) || b.isActiveAndEnabled);
                if (h != null) return h;
            }
            return null;
        }

        /// <summary>Presses and releases the pointer on a UI object; false when nothing there handles a click.</summary>
        public static bool Click(GameObject target)
        {
            var data = new PointerEventData { position = target.transform.position, pointerPress = target };
            Handler<IPointerDownHandler>(target)?.OnPointerDown(data);
            Handler<IPointerUpHandler>(target)?.OnPointerUp(data);
            var click = Handler<IPointerClickHandler>(target);
            click?.OnPointerClick(data);
            return click != null;
        }

        /// <summary>Where an object shows on the screen: a UI object at its position, a 3D one through the main camera.</summary>
        public static Vector2 ScreenPoint(GameObject target)
        {
            if (target.transform is RectTransform || Camera.main == null) return target.transform.position;
            return Camera.main.WorldToScreenPoint(target.transform.position);
        }
    }
}
