// Stand-in for Unity's EventSystem (engine stand-in, stubs/UnityEngine): it reads the first touch each
// frame, finds what lies under it (the topmost raycast-target UI graphic, drawn last, on an enabled
// canvas not cut off by a CanvasGroup or outside a Mask/RectMask2D; when no UI graphic is there, the
// nearest 3D or 2D collider on a ray through Camera.main) and sends pointer down, up and click to the
// nearest object, from the one hit up through its parents, that handles them; a click needs the release
// over the same handler. A touch that moves past pixelDragThreshold starts a drag: begin-drag, drag and
// end-drag go to the nearest drag handler, and the pressed object gets its pointer up without a click.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }

    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }

    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }

    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public interface IInitializePotentialDragHandler : IEventSystemHandler { void OnInitializePotentialDrag(PointerEventData eventData); }

    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }

    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public interface IDropHandler : IEventSystemHandler { void OnDrop(PointerEventData eventData); }

    public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }

    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }

    public interface IUpdateSelectedHandler : IEventSystemHandler { void OnUpdateSelected(BaseEventData eventData); }

    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public interface ICancelHandler : IEventSystemHandler { void OnCancel(BaseEventData eventData); }

    public class AbstractEventData
    {
        public bool used { get; private set; }

        public virtual void Use() => used = true;

        public virtual void Reset() => used = false;
    }

    public class BaseEventData : AbstractEventData
    {
        public BaseEventData() { }

        /// <summary>
        /// The event system passed in is dropped, so currentInputModule reads EventSystem.current
        /// instead. Unity keeps the given event system and returns its current input module.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }

        public GameObject selectedObject { get; set; }

        public BaseInputModule currentInputModule => EventSystem.current != null ? EventSystem.current.GetComponent<BaseInputModule>() : null;
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
        public BaseRaycaster module { get; set; }
        public float distance { get; set; }
        public int index { get; set; }
        public int depth { get; set; }
        public int sortingLayer { get; set; }
        public int sortingOrder { get; set; }
        public Vector3 worldPosition { get; set; }
        public Vector3 worldNormal { get; set; }
        public Vector2 screenPosition { get; set; }
        public bool isValid => gameObject != null;

        public void Clear() => this = default;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }

        public enum FramePressState { Pressed, Released, PressedAndReleased, NotChanged }

        public PointerEventData() { }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 scrollDelta { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject rawPointerPress { get; set; }
        public GameObject lastPress { get; set; }
        public GameObject pointerDrag { get; set; }
        public GameObject pointerEnter { get; set; }
        /// <summary>
        /// These two hold a GameObject in this stub, where Unity's are RaycastResult structs.
        /// </summary>
        public GameObject pointerCurrentRaycast { get; set; }
        public GameObject pointerPressRaycast { get; set; }
        public List<GameObject> hovered { get; set; } = new List<GameObject>();
        public int clickCount { get; set; } = 1;
        public float clickTime { get; set; }
        public int pointerId { get; set; }
        public InputButton button { get; set; }
        public bool dragging { get; set; }
        public bool eligibleForClick { get; set; }
        public bool useDragThreshold { get; set; } = true;
        /// <summary>
        /// Both always give Camera.main here, while Unity takes the camera of the raycaster that
        /// made the enter or press raycast.
        /// </summary>
        public Camera enterEventCamera => Camera.main;
        public Camera pressEventCamera => Camera.main;

        public bool IsPointerMoving() => delta.sqrMagnitude > 0f;

        public bool IsScrolling() => scrollDelta.sqrMagnitude > 0f;

        public override string ToString() => $"<b>Position</b>: {position}\n<b>delta</b>: {delta}\n<b>pointerPress</b>: {pointerPress}\n<b>pointerDrag</b>: {pointerDrag}\n<b>dragging</b>: {dragging}";
    }

    public abstract class BaseInputModule : UIBehaviour { }

    public class StandaloneInputModule : BaseInputModule
    {
        public string horizontalAxis = "Horizontal";
        public string verticalAxis = "Vertical";
        public string submitButton = "Submit";
        public string cancelButton = "Cancel";
        public float inputActionsPerSecond = 10f;
        public float repeatDelay = 0.5f;
        public bool forceModuleActive;
    }

    public class TouchInputModule : BaseInputModule { }

    public abstract class BaseRaycaster : UIBehaviour
    {
        /// <summary>
        /// Every raycaster reports Camera.main here, unlike Unity, where a PhysicsRaycaster reports
        /// the camera it sits on or was given.
        /// </summary>
        public virtual Camera eventCamera => Camera.main;
    }

    public class PhysicsRaycaster : BaseRaycaster
    {
        public LayerMask eventMask = -1;
    }

    public class Physics2DRaycaster : PhysicsRaycaster { }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        public int pixelDragThreshold = 10;
        public bool sendNavigationEvents = true;
        /// <summary>
        /// Nothing in this stub reads it, so it is never selected; in Unity the input module
        /// selects it when it activates.
        /// </summary>
        [StandIn.NotWired] public GameObject firstSelectedGameObject;

        GameObject downHandler;
        IPointerClickHandler clickHandler;
        PointerEventData data;
        GameObject selected;

        /// <summary>The object whose click handler took the last click (the player reports it).</summary>
        public static GameObject LastClicked { get; private set; }

        internal static void ResetLastClicked() => LastClicked = null;

        public GameObject currentSelectedGameObject => selected;

        /// <summary>
        /// Fixed at false, unlike Unity, where it is true while SetSelectedGameObject runs and a
        /// nested call is refused.
        /// </summary>
        public bool alreadySelecting => false;

        /// <summary>
        /// Fixed at true, unlike Unity, which follows application focus.
        /// </summary>
        public bool isFocused => true;

        protected override void OnEnable() => current = this;

        protected override void OnDisable()
        {
            if (current == this) current = null;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            if (this.selected == selected) return;
            // The new object is stored before deselect runs, and handlers are called even on
            // disabled components. Unity sends deselect first and skips components that are not
            // active and enabled.
            var old = this.selected;
            this.selected = selected;
            if (old != null) foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
            if (selected != null) foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
        }

        /// <summary>True while the first touch lies over a UI graphic that takes raycasts.</summary>
        public bool IsPointerOverGameObject() => Input.touchCount > 0 && RaycastTop(Input.GetTouch(0).position) != null;

        /// <summary>
        /// The pointer id is ignored and only UI graphics under the first touch count, while Unity
        /// checks the given pointer and counts any raycaster's hit.
        /// </summary>
        public bool IsPointerOverGameObject(int pointerId) => IsPointerOverGameObject();

        /// <summary>What lies under the pointer, nearest first: the UI graphic on top, then colliders through Camera.main.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            // Gives at most one UI result and one world result, with no module set and no
            // raycaster components consulted, where Unity gathers and sorts hits from every active
            // raycaster.
            raycastResults.Clear();
            var ui = RaycastTop(eventData.position);
            if (ui != null) raycastResults.Add(new RaycastResult { gameObject = ui, screenPosition = eventData.position, worldPosition = ui.transform.position });
            var world = RaycastWorld(eventData.position, out var hit);
            if (world != null)
                raycastResults.Add(new RaycastResult { gameObject = world, distance = hit.distance, worldPosition = hit.point, worldNormal = hit.normal, screenPosition = eventData.position, index = raycastResults.Count });
        }

        static GameObject Handler<T>(GameObject hit) where T : class
        {
            for (var t = hit == null ? null : hit.transform; t != null; t = t.parent)
                if (t.gameObject.GetComponents<T>().Any(c => !(c is Behaviour b) || b.isActiveAndEnabled)) return t.gameObject;
            return null;
        }

        static IEnumerable<T> Live<T>(GameObject go) where T : class
            => go == null ? Enumerable.Empty<T>() : go.GetComponents<T>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).ToArray();

        /// <summary>What a touch at a screen point lands on: the top UI graphic, else the nearest collider seen by Camera.main.</summary>
        public static GameObject RaycastUnder(Vector2 screenPoint) => RaycastTop(screenPoint) ?? RaycastWorld(screenPoint, out _);

        /// <summary>
        /// Touch alone drives events here, whatever input module is present. No enter, exit,
        /// scroll, selection, submit, cancel or navigation events are sent, unlike Unity's input
        /// modules.
        /// </summary>
        void Update()
        {
            if (Input.touchCount == 0)
            {
                if (data != null) Release(data.position, null, false);
                return;
            }
            var touch = Input.GetTouch(0);
            var hit = RaycastUnder(touch.position);
            if (touch.phase == TouchPhase.Began)
            {
                if (data != null) Release(data.position, null, false);
                Press(touch.position, hit);
            }
            else if (data == null)
            {
                return;
            }
            else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                data.delta = touch.position - data.position;
                // A cancelled touch gives pointer up and end-drag but no click or drop, unlike
                // Unity's standalone module, which treats a cancel as a release.
                Release(touch.position, hit, touch.phase == TouchPhase.Ended);
            }
            else
            {
                Move(touch.position, hit);
            }
        }

        void Press(Vector2 at, GameObject hit)
        {
            // clickCount stays 1 here, while Unity counts presses that come quickly one after
            // another.
            data = new PointerEventData(this)
            {
                position = at,
                pressPosition = at,
                pointerCurrentRaycast = hit,
                pointerPressRaycast = hit,
                rawPointerPress = hit,
                eligibleForClick = true,
                clickTime = Time.unscaledTime,
                delta = Vector2.zero,
                useDragThreshold = true,
            };
            downHandler = Handler<IPointerDownHandler>(hit);
            var clickGo = Handler<IPointerClickHandler>(hit);
            // Only the first live click handler on that object is kept and called, where Unity
            // calls every handler on it.
            clickHandler = clickGo == null ? null : Live<IPointerClickHandler>(clickGo).FirstOrDefault();
            data.pointerPress = downHandler ?? clickGo;
            if (downHandler != null) foreach (var h in Live<IPointerDownHandler>(downHandler)) h.OnPointerDown(data);
            data.pointerDrag = Handler<IDragHandler>(hit);
            if (data.pointerDrag != null)
                foreach (var h in Live<IInitializePotentialDragHandler>(data.pointerDrag)) h.OnInitializePotentialDrag(data);
        }

        void Move(Vector2 at, GameObject hit)
        {
            data.delta = at - data.position;
            data.position = at;
            data.pointerCurrentRaycast = hit;
            // Like Unity's input module, drags begin and go on only on frames where the finger moves.
            if (data.pointerDrag == null || data.delta.sqrMagnitude <= 0f) return;
            if (!data.dragging)
            {
                bool far = !data.useDragThreshold || (at - data.pressPosition).sqrMagnitude >= (float)pixelDragThreshold * pixelDragThreshold;
                if (!far) return;
                foreach (var h in Live<IBeginDragHandler>(data.pointerDrag)) h.OnBeginDrag(data);
                data.dragging = true;
                if (data.pointerPress != data.pointerDrag)
                {
                    if (downHandler != null) foreach (var h in Live<IPointerUpHandler>(downHandler)) h.OnPointerUp(data);
                    data.eligibleForClick = false;
                    data.pointerPress = null;
                    data.rawPointerPress = null;
                    downHandler = null;
                    clickHandler = null;
                }
            }
            foreach (var h in Live<IDragHandler>(data.pointerDrag)) h.OnDrag(data);
        }

        void Release(Vector2 at, GameObject hit, bool ended)
        {
            var d = data;
            d.position = at;
            d.pointerCurrentRaycast = hit;
            if (downHandler != null) foreach (var h in Live<IPointerUpHandler>(downHandler)) h.OnPointerUp(d);
            var releaseGo = Handler<IPointerClickHandler>(hit);
            if (ended && d.eligibleForClick && clickHandler != null && releaseGo != null && releaseGo.GetComponents<IPointerClickHandler>().Contains(clickHandler))
            {
                LastClicked = releaseGo;
                clickHandler.OnPointerClick(d);
            }
            if (d.dragging && d.pointerDrag != null)
            {
                var dropGo = Handler<IDropHandler>(hit);
                if (ended && dropGo != null) foreach (var h in Live<IDropHandler>(dropGo)) h.OnDrop(d);
                foreach (var h in Live<IEndDragHandler>(d.pointerDrag)) h.OnEndDrag(d);
            }
            d.dragging = false;
            d.pointerDrag = null;
            d.pointerPress = null;
            d.lastPress = releaseGo;
            data = null;
            downHandler = null;
            clickHandler = null;
        }

        /// <summary>The topmost UI graphic under a screen point that takes raycasts, or null.</summary>
        public static GameObject RaycastTop(Vector2 screenPoint)
        {
            // Every enabled root canvas is searched, with or without a GraphicRaycaster, ordered
            // by sortingOrder alone. Unity raycasts only canvases that carry a GraphicRaycaster.
            var canvases = Object.FindObjectsOfType<Canvas>().Where(c => c.isRootCanvas).OrderBy(c => c.sortingOrder).ToArray();
            GameObject top = null;
            var corners = new Vector3[4];
            foreach (var canvas in canvases)
            {
                canvas.FitScreen();
                foreach (var g in DrawOrder(canvas.transform, screenPoint, corners))
                {
                    if (Inside(g.transform, screenPoint, corners)) top = g.gameObject;
                }
            }
            return top;
        }

        static bool Inside(Transform t, Vector2 screenPoint, Vector3[] corners)
        {
            ((RectTransform)t).GetWorldCorners(corners);
            float xMin = Mathf.Min(corners[0].x, corners[2].x), xMax = Mathf.Max(corners[0].x, corners[2].x);
            float yMin = Mathf.Min(corners[0].y, corners[2].y), yMax = Mathf.Max(corners[0].y, corners[2].y);
            return xMax > xMin && yMax > yMin && screenPoint.x >= xMin && screenPoint.x <= xMax && screenPoint.y >= yMin && screenPoint.y <= yMax;
        }

        static IEnumerable<Graphic> DrawOrder(Transform t, Vector2 screenPoint, Vector3[] corners)
        {
            if (!t.gameObject.activeInHierarchy) yield break;
            var group = t.GetComponent<CanvasGroup>();
            if (group != null && group.enabled && !group.blocksRaycasts) yield break;
            var canvas = t.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled) yield break;
            foreach (var g in t.GetComponents<Graphic>())
                if (g.isActiveAndEnabled && g.raycastTarget && g.transform is RectTransform) yield return g;
            // A Mask or RectMask2D clips what lies below it: a point outside its rectangle reaches none of its children.
            bool clips = t.GetComponents<Behaviour>().Any(b => (b is Mask || b is RectMask2D) && b.isActiveAndEnabled);
            if (clips && t is RectTransform && !Inside(t, screenPoint, corners)) yield break;
            foreach (Transform child in t)
                foreach (var g in DrawOrder(child, screenPoint, corners)) yield return g;
        }

        /// <summary>The nearest 3D or 2D collider on the ray through Camera.main at a screen point, or null.</summary>
        public static GameObject RaycastWorld(Vector2 screenPoint, out RaycastHit hitInfo)
        {
            // Physics is always cast here, while in Unity colliders take pointer events only
            // through a PhysicsRaycaster or Physics2DRaycaster on the camera.
            hitInfo = default;
            var cam = Camera.main;
            if (cam == null) return null;
            var ray = cam.ScreenPointToRay(screenPoint);
            GameObject best = null;
            float bestDistance = float.PositiveInfinity;
            if (Physics.Raycast(ray, out var hit, cam.farClipPlane, cam.cullingMask))
            {
                best = hit.collider.gameObject;
                bestDistance = hit.distance;
                hitInfo = hit;
            }
            var hit2D = Physics2D.GetRayIntersection(ray, cam.farClipPlane, cam.cullingMask);
            if (hit2D.collider != null && hit2D.distance < bestDistance)
            {
                best = hit2D.collider.gameObject;
                hitInfo = new RaycastHit { point = hit2D.point, normal = hit2D.normal, distance = hit2D.distance };
            }
            return best;
        }
    }

    public enum EventTriggerType
    {
        PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, Drop = 6, Scroll = 7,
        UpdateSelected = 8, Select = 9, Deselect = 10, Move = 11, InitializePotentialDrag = 12, BeginDrag = 13, EndDrag = 14,
        Submit = 15, Cancel = 16
    }

    /// <summary>Hands each pointer event it receives to the callbacks of its entries for that event type.</summary>
    public class EventTrigger : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler,
        IPointerClickHandler, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,
        IScrollHandler, IUpdateSelectedHandler, ISelectHandler, IDeselectHandler, ISubmitHandler, ICancelHandler
    {
        [System.Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [System.Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        [SerializeField] List<Entry> m_Delegates;

        public List<Entry> triggers
        {
            get => m_Delegates ??= new List<Entry>();
            set => m_Delegates = value;
        }

        [System.Obsolete("Please use triggers instead")]
        public List<Entry> delegates { get => triggers; set => triggers = value; }

        void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (var entry in triggers.ToArray())
                if (entry.eventID == id) entry.callback?.Invoke(eventData);
        }

        public virtual void OnPointerEnter(PointerEventData eventData) => Execute(EventTriggerType.PointerEnter, eventData);
        public virtual void OnPointerExit(PointerEventData eventData) => Execute(EventTriggerType.PointerExit, eventData);
        public virtual void OnPointerDown(PointerEventData eventData) => Execute(EventTriggerType.PointerDown, eventData);
        public virtual void OnPointerUp(PointerEventData eventData) => Execute(EventTriggerType.PointerUp, eventData);
        public virtual void OnPointerClick(PointerEventData eventData) => Execute(EventTriggerType.PointerClick, eventData);
        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => Execute(EventTriggerType.InitializePotentialDrag, eventData);
        public virtual void OnBeginDrag(PointerEventData eventData) => Execute(EventTriggerType.BeginDrag, eventData);
        public virtual void OnDrag(PointerEventData eventData) => Execute(EventTriggerType.Drag, eventData);
        public virtual void OnEndDrag(PointerEventData eventData) => Execute(EventTriggerType.EndDrag, eventData);
        public virtual void OnDrop(PointerEventData eventData) => Execute(EventTriggerType.Drop, eventData);
        public virtual void OnScroll(PointerEventData eventData) => Execute(EventTriggerType.Scroll, eventData);
        public virtual void OnUpdateSelected(BaseEventData eventData) => Execute(EventTriggerType.UpdateSelected, eventData);
        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
        public virtual void OnDeselect(BaseEventData eventData) => Execute(EventTriggerType.Deselect, eventData);
        public virtual void OnSubmit(BaseEventData eventData) => Execute(EventTriggerType.Submit, eventData);
        public virtual void OnCancel(BaseEventData eventData) => Execute(EventTriggerType.Cancel, eventData);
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

        /// <summary>Drags two fingers at once over ten frames, each between its own two points (a pinch or a two-finger pan).</summary>
        public static void Drag2(Vector2 from1, Vector2 to1, Vector2 from2, Vector2 to2)
        {
            const int steps = 10;
            Touch Second(Touch t) { t.fingerId = 1; return t; }
            Device.Next(new[] { Finger(from1, Vector2.zero, TouchPhase.Began), Second(Finger(from2, Vector2.zero, TouchPhase.Began)) });
            Engine.Frame();
            Vector2 step1 = (to1 - from1) / steps, step2 = (to2 - from2) / steps;
            for (int i = 1; i <= steps; i++)
            {
                Device.Next(new[] { Finger(from1 + step1 * i, step1, TouchPhase.Moved), Second(Finger(from2 + step2 * i, step2, TouchPhase.Moved)) });
                Engine.Frame();
            }
            Device.Next(new[] { Finger(to1, Vector2.zero, TouchPhase.Ended), Second(Finger(to2, Vector2.zero, TouchPhase.Ended)) });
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
