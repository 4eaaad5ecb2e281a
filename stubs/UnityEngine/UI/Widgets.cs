// Stand-in for Unity UI's toggles, sliders, input fields, scroll bars, scroll views, masks and mesh effects
// (engine stand-in, stubs/UnityEngine). Nothing is drawn, but the values behave as in Unity: a toggle flips
// on click and keeps its group to one toggle on, a slider clamps its value, an input field filters typed
// characters through onValidateInput and its limit, and a scroll view moves its content when dragged,
// glides on with inertia, springs back inside its viewport and reports normalized positions.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class Selectable
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        public Transition transition = Transition.ColorTint;
        public Image image => targetGraphic as Image;
        public Animator animator => GetComponent<Animator>();

        public virtual void Select()
        {
            if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ToggleTransition { None, Fade }

        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField, StandIn.NotWired] ToggleGroup m_Group;

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic graphic;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public ToggleGroup group
        {
            get => m_Group;
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && isActiveAndEnabled)
                {
                    m_Group.RegisterToggle(this);
                    if (m_IsOn) m_Group.NotifyToggleOn(this);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        void Set(bool value, bool notify)
        {
            if (m_IsOn == value) return;
            m_IsOn = value;
            // Unity also requires the group itself to be active and enabled before this step, but
            // this stub checks only the toggle.
            if (m_Group != null && isActiveAndEnabled)
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, notify);
                }
            }
            // The check mark is switched by enabling its graphic here. Unity keeps the graphic
            // enabled and cross-fades its alpha, instantly when toggleTransition is None.
            if (graphic != null) graphic.enabled = m_IsOn;
            if (notify) onValueChanged.Invoke(m_IsOn);
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (m_Group != null)
            {
                m_Group.RegisterToggle(this);
                if (m_IsOn) m_Group.NotifyToggleOn(this);
            }
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }

        void InternalToggle()
        {
            if (!IsInteractable()) return;
            isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => InternalToggle();

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        readonly List<Toggle> toggles = new List<Toggle>();

        public bool allowSwitchOff;

        internal void RegisterToggle(Toggle toggle)
        {
            if (!toggles.Contains(toggle)) toggles.Add(toggle);
        }

        public void UnregisterToggle(Toggle toggle) => toggles.Remove(toggle);

        public void NotifyToggleOn(Toggle toggle) => NotifyToggleOn(toggle, true);

        /// <summary>Turns every other toggle of the group off.</summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback)
        {
            // There is no membership check here, whereas Unity throws an ArgumentException when
            // the toggle is not registered with the group.
            foreach (var t in toggles.ToArray())
            {
                if (t == toggle) continue;
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
        }

        public bool AnyTogglesOn() => toggles.Any(t => t.isOn);

        public IEnumerable<Toggle> ActiveToggles() => toggles.Where(t => t.isOn).ToArray();

        public Toggle GetFirstActiveToggle() => toggles.FirstOrDefault(t => t.isOn);

        public void SetAllTogglesOff() => SetAllTogglesOff(true);

        public void SetAllTogglesOff(bool sendCallback)
        {
            bool old = allowSwitchOff;
            allowSwitchOff = true;
            foreach (var t in toggles.ToArray())
            {
                if (sendCallback) t.isOn = false;
                else t.SetIsOnWithoutNotify(false);
            }
            allowSwitchOff = old;
        }

        public void EnsureValidState()
        {
            // Unity also turns off all but the first active toggle when more than one is on, while
            // this stub only turns the first toggle on when none is.
            if (!allowSwitchOff && !AnyTogglesOn() && toggles.Count > 0) toggles[0].isOn = true;
        }
    }

    public class Slider : Selectable, IDragHandler, IInitializePotentialDragHandler, IPointerDownHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;

        public RectTransform fillRect;
        public RectTransform handleRect;
        public Direction direction;
        public SliderEvent onValueChanged = new SliderEvent();

        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value, true); } }

        public virtual float value
        {
            get => wholeNumbers ? Mathf.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        public float normalizedValue
        {
            get => Mathf.Approximately(minValue, maxValue) ? 0f : Mathf.InverseLerp(minValue, maxValue, value);
            set => this.value = Mathf.Lerp(minValue, maxValue, value);
        }

        public virtual void SetValueWithoutNotify(float input) => Set(input, false);

        float Clamp(float input)
        {
            float v = Mathf.Clamp(input, Mathf.Min(minValue, maxValue), Mathf.Max(minValue, maxValue));
            return wholeNumbers ? Mathf.Round(v) : v;
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            float v = Clamp(input);
            if (m_Value == v) return;
            m_Value = v;
            UpdateVisuals();
            if (sendCallback) onValueChanged.Invoke(v);
        }

        /// <summary>Stretches the fill rectangle's anchors to the normalized value, as Unity does.</summary>
        void UpdateVisuals()
        {
            // The handleRect is never moved in this stub, whereas Unity also sets the handle's
            // anchors to the normalized value.
            if (fillRect == null) return;
            bool vertical = direction == Direction.BottomToTop || direction == Direction.TopToBottom;
            bool reverse = direction == Direction.RightToLeft || direction == Direction.TopToBottom;
            var min = Vector2.zero;
            var max = Vector2.one;
            int axis = vertical ? 1 : 0;
            if (reverse) min[axis] = 1f - normalizedValue;
            else max[axis] = normalizedValue;
            fillRect.anchorMin = min;
            fillRect.anchorMax = max;
        }

        void SetFromPointer(PointerEventData eventData)
        {
            var area = (fillRect != null && fillRect.parent is RectTransform p) ? p : transform as RectTransform;
            if (area == null) return;
            // The screen position is treated as a world point, with no camera. Unity converts it
            // through the event's camera and keeps the press offset when the handle itself is
            // pressed.
            var local = (Vector2)area.InverseTransformPoint(eventData.position);
            var r = area.rect;
            bool vertical = direction == Direction.BottomToTop || direction == Direction.TopToBottom;
            float t = vertical ? Mathf.InverseLerp(r.yMin, r.yMax, local.y) : Mathf.InverseLerp(r.xMin, r.xMax, local.x);
            if (direction == Direction.RightToLeft || direction == Direction.TopToBottom) t = 1f - t;
            normalizedValue = t;
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsInteractable()) SetFromPointer(eventData);
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (IsInteractable()) SetFromPointer(eventData);
        }

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => eventData.useDragThreshold = false;
    }

    public class Scrollbar : Selectable, IDragHandler
    {
        public enum Direction { LeftToRight, RightToLeft, BottomToTop, TopToBottom }

        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        [SerializeField] float m_Value;

        public RectTransform handleRect;
        public Direction direction;
        public float size = 0.2f;
        public int numberOfSteps;
        public ScrollEvent onValueChanged = new ScrollEvent();

        public float value
        {
            get => m_Value;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(float input) => m_Value = Mathf.Clamp01(input);

        /// <summary>
        /// Dragging does nothing here, and size, numberOfSteps and handleRect are ignored. Unity
        /// moves the value by drag, rounds it to the steps and lays out the handle.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData) { }
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }

        public enum InputType { Standard, AutoCorrect, Password }

        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }

        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [Serializable]
        public class EndEditEvent : UnityEvent<string> { }

        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] int m_CharacterLimit;

        public Text textComponent;
        public Graphic placeholder;
        public ContentType contentType;
        public InputType inputType;
        public CharacterValidation characterValidation;
        public LineType lineType;
        public TouchScreenKeyboardType keyboardType;
        public bool readOnly;
        public bool shouldHideMobileInput;
        public char asteriskChar = '*';
        public float caretBlinkRate = 0.85f;
        public Color selectionColor = new Color(0.66f, 0.8f, 1f, 0.75f);
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public SubmitEvent onSubmit = new SubmitEvent();
        public OnValidateInput onValidateInput;

        bool focused;

        public int characterLimit
        {
            get => m_CharacterLimit;
            set
            {
                m_CharacterLimit = Math.Max(0, value);
                if (m_CharacterLimit > 0 && m_Text.Length > m_CharacterLimit) text = m_Text.Substring(0, m_CharacterLimit);
            }
        }

        /// <summary>Setting the text (cut to the limit) shows it and sends onValueChanged when it changed.</summary>
        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        void SetText(string value, bool sendCallback)
        {
            value = value ?? string.Empty;
            if (m_CharacterLimit > 0 && value.Length > m_CharacterLimit) value = value.Substring(0, m_CharacterLimit);
            if (m_Text == value) return;
            m_Text = value;
            if (textComponent != null) textComponent.text = value;
            if (placeholder != null) placeholder.enabled = value.Length == 0;
            if (sendCallback) onValueChanged.Invoke(value);
        }

        public bool isFocused => focused;

        public bool multiLine => lineType != LineType.SingleLine;

        public int caretPosition { get; set; }

        public int selectionAnchorPosition { get; set; }

        public int selectionFocusPosition { get; set; }

        public bool wasCanceled { get; private set; }

        public void ActivateInputField() => focused = IsInteractable() && !readOnly;

        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(m_Text);
        }

        public override void Select()
        {
            base.Select();
            ActivateInputField();
        }

        public void ForceLabelUpdate()
        {
            if (textComponent != null) textComponent.text = m_Text;
        }

        public void MoveTextEnd(bool shift) => caretPosition = m_Text.Length;

        public void MoveTextStart(bool shift) => caretPosition = 0;

        /// <summary>Types characters as the on-screen keyboard would: each goes through the content rules, onValidateInput and the limit.</summary>
        public void TypeText(string typed)
        {
            if (readOnly || typed == null) return;
            var current = m_Text;
            foreach (char raw in typed)
            {
                if (m_CharacterLimit > 0 && current.Length >= m_CharacterLimit) break;
                char c = onValidateInput != null ? onValidateInput(current, current.Length, raw) : Validate(current, raw);
                if (c == '\0') continue;
                current += c;
            }
            text = current;
            caretPosition = current.Length;
        }

        /// <summary>Ends editing as the keyboard's done key does: onEndEdit, then onSubmit.</summary>
        public void Submit()
        {
            focused = false;
            onEndEdit.Invoke(m_Text);
            onSubmit.Invoke(m_Text);
        }

        char Validate(string current, char c)
        {
            switch (contentType)
            {
                case ContentType.IntegerNumber:
                case ContentType.Pin:
                    return char.IsDigit(c) || (c == '-' && current.Length == 0 && contentType == ContentType.IntegerNumber) ? c : '\0';
                case ContentType.DecimalNumber:
                    return char.IsDigit(c) || (c == '.' && !current.Contains('.')) || (c == '-' && current.Length == 0) ? c : '\0';
                case ContentType.Alphanumeric:
                    // char.IsLetterOrDigit also accepts letters and digits of other scripts, while
                    // Unity's alphanumeric check admits only ASCII letters and digits.
                    return char.IsLetterOrDigit(c) ? c : '\0';
                // The Name and EmailAddress content types and characterValidation get no filtering
                // here, unlike Unity, which validates those characters.
                default:
                    return lineType == LineType.SingleLine && (c == '\n' || c == '\r') ? '\0' : c;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) ActivateInputField();
        }

        public virtual void OnSubmit(BaseEventData eventData) => ActivateInputField();

        protected override void OnDisable()
        {
            focused = false;
            base.OnDisable();
        }
    }

    /// <summary>
    /// A scroll view: dragging moves the content inside the viewport; after a drag it glides on (inertia) and an
    /// elastic or clamped view brings it back within bounds. Normalized positions run from 0 (left, bottom) to 1.
    /// </summary>
    public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
    {
        public enum MovementType { Unrestricted, Elastic, Clamped }

        public enum ScrollbarVisibility { Permanent, AutoHide, AutoHideAndExpandViewport }

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        public RectTransform content;
        [StandIn.NotWired] public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public MovementType movementType = MovementType.Elastic;
        public float elasticity = 0.1f;
        public bool inertia = true;
        public float decelerationRate = 0.135f;
        public float scrollSensitivity = 1f;
        [StandIn.NotWired] public Scrollbar horizontalScrollbar;
        [StandIn.NotWired] public Scrollbar verticalScrollbar;
        public ScrollbarVisibility horizontalScrollbarVisibility;
        public ScrollbarVisibility verticalScrollbarVisibility;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();

        Vector2 m_Velocity;
        bool m_Dragging;
        Vector2 pointerStartLocal;
        Vector2 contentStartPosition;
        Vector2 prevPosition;
        bool hasPrev;

        public Vector2 velocity { get => m_Velocity; set => m_Velocity = value; }

        protected bool dragging => m_Dragging;

        public RectTransform viewRect => viewport != null ? viewport : transform as RectTransform;

        public void StopMovement() => m_Velocity = Vector2.zero;

        // Content and view rectangles, in the view's local space; content smaller than the view is treated as the
        // view's size around the content's pivot, as Unity does.
        void Bounds(out Rect view, out Rect contentRect)
        {
            view = viewRect != null ? viewRect.rect : new Rect(0, 0, 0, 0);
            contentRect = view;
            if (content == null || viewRect == null) return;
            var corners = new Vector3[4];
            content.GetWorldCorners(corners);
            var a = (Vector2)viewRect.InverseTransformPoint(corners[0]);
            var b = (Vector2)viewRect.InverseTransformPoint(corners[2]);
            var min = Vector2.Min(a, b);
            var max = Vector2.Max(a, b);
            var size = max - min;
            var center = (min + max) / 2f;
            for (int axis = 0; axis < 2; axis++)
            {
                float excess = view.size[axis] - size[axis];
                if (excess > 0f)
                {
                    center[axis] -= excess * (content.pivot[axis] - 0.5f);
                    size[axis] = view.size[axis];
                }
            }
            contentRect = new Rect(center - size / 2f, size);
        }

        Vector2 ViewToContentParent(Vector2 v)
        {
            var parent = content.parent;
            if (parent == null || parent == viewRect) return v;
            return parent.InverseTransformVector(viewRect.TransformVector(v));
        }

        // How far the content must move (in the view's space) to lie back within bounds after moving it by delta.
        Vector2 CalculateOffset(Vector2 delta)
        {
            var offset = Vector2.zero;
            if (movementType == MovementType.Unrestricted) return offset;
            Bounds(out var view, out var c);
            if (horizontal)
            {
                float min = c.xMin + delta.x, max = c.xMax + delta.x;
                if (min > view.xMin + 0.001f) offset.x = view.xMin - min;
                else if (max < view.xMax - 0.001f) offset.x = view.xMax - max;
            }
            if (vertical)
            {
                float min = c.yMin + delta.y, max = c.yMax + delta.y;
                if (max < view.yMax - 0.001f) offset.y = view.yMax - max;
                else if (min > view.yMin + 0.001f) offset.y = view.yMin - min;
            }
            return offset;
        }

        float GetNormalized(int axis)
        {
            Bounds(out var view, out var c);
            float hidden = c.size[axis] - view.size[axis];
            if (hidden <= 0.001f) return view.min[axis] > c.min[axis] + 0.001f ? 1f : 0f;
            return (view.min[axis] - c.min[axis]) / hidden;
        }

        protected virtual void SetNormalizedPosition(float value, int axis)
        {
            if (content == null || viewRect == null) return;
            Bounds(out var view, out var c);
            float hidden = c.size[axis] - view.size[axis];
            float newMin = view.min[axis] - value * hidden;
            float delta = newMin - c.min[axis];
            if (Mathf.Abs(delta) < 0.0001f) return;
            var move = Vector2.zero;
            move[axis] = delta;
            content.anchoredPosition += ViewToContentParent(move);
            m_Velocity[axis] = 0f;
            NotifyIfMoved();
        }

        public float horizontalNormalizedPosition
        {
            get => GetNormalized(0);
            set => SetNormalizedPosition(value, 0);
        }

        public float verticalNormalizedPosition
        {
            get => GetNormalized(1);
            set => SetNormalizedPosition(value, 1);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set
            {
                SetNormalizedPosition(value.x, 0);
                SetNormalizedPosition(value.y, 1);
            }
        }

        protected virtual void SetContentAnchoredPosition(Vector2 position)
        {
            if (!horizontal) position.x = content.anchoredPosition.x;
            if (!vertical) position.y = content.anchoredPosition.y;
            if (position != content.anchoredPosition) content.anchoredPosition = position;
        }

        Vector2 LocalPoint(Vector2 screen) => viewRect != null ? (Vector2)viewRect.InverseTransformPoint(screen) : screen;

        public virtual void OnInitializePotentialDrag(PointerEventData eventData) => m_Velocity = Vector2.zero;

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            // There is no button check here, whereas Unity starts a drag only for the left mouse
            // button.
            if (!IsActive() || content == null) return;
            pointerStartLocal = LocalPoint(eventData.position);
            contentStartPosition = content.anchoredPosition;
            m_Dragging = true;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !IsActive() || content == null) return;
            var pointerDelta = ViewToContentParent(LocalPoint(eventData.position) - pointerStartLocal);
            var position = contentStartPosition + pointerDelta;
            var offset = ViewToContentParent(CalculateOffset(position - content.anchoredPosition));
            position += offset;
            if (movementType == MovementType.Elastic)
            {
                var view = viewRect.rect;
                if (offset.x != 0) position.x -= RubberDelta(offset.x, view.width);
                if (offset.y != 0) position.y -= RubberDelta(offset.y, view.height);
            }
            SetContentAnchoredPosition(position);
        }

        static float RubberDelta(float overStretching, float viewSize)
            => viewSize <= 0 ? 0 : (1 - 1 / (Mathf.Abs(overStretching) * 0.55f / viewSize + 1)) * viewSize * Mathf.Sign(overStretching);

        public virtual void OnEndDrag(PointerEventData eventData) => m_Dragging = false;

        public virtual void OnScroll(PointerEventData data)
        {
            if (!IsActive() || content == null) return;
            var delta = data.scrollDelta;
            delta.y *= -1;
            if (vertical && !horizontal && Mathf.Abs(delta.x) > Mathf.Abs(delta.y)) delta.y = delta.x;
            if (horizontal && !vertical && Mathf.Abs(delta.y) > Mathf.Abs(delta.x)) delta.x = delta.y;
            var position = content.anchoredPosition + delta * scrollSensitivity;
            if (movementType == MovementType.Clamped) position += CalculateOffset(position - content.anchoredPosition);
            SetContentAnchoredPosition(position);
        }

        protected virtual void LateUpdate()
        {
            if (content == null) return;
            float dt = Time.unscaledDeltaTime;
            var offset = ViewToContentParent(CalculateOffset(Vector2.zero));
            if (!m_Dragging && (offset != Vector2.zero || m_Velocity != Vector2.zero))
            {
                var position = content.anchoredPosition;
                for (int axis = 0; axis < 2; axis++)
                {
                    if (movementType == MovementType.Elastic && offset[axis] != 0)
                    {
                        float speed = m_Velocity[axis];
                        position[axis] = Mathf.SmoothDamp(content.anchoredPosition[axis], content.anchoredPosition[axis] + offset[axis], ref speed, elasticity, Mathf.Infinity, dt);
                        if (Mathf.Abs(speed) < 1) speed = 0;
                        m_Velocity[axis] = speed;
                    }
                    else if (inertia)
                    {
                        m_Velocity[axis] *= Mathf.Pow(decelerationRate, dt);
                        if (Mathf.Abs(m_Velocity[axis]) < 1) m_Velocity[axis] = 0;
                        position[axis] += m_Velocity[axis] * dt;
                    }
                    else
                    {
                        m_Velocity[axis] = 0;
                    }
                }
                if (movementType == MovementType.Clamped)
                {
                    offset = ViewToContentParent(CalculateOffset(position - content.anchoredPosition));
                    position += offset;
                }
                SetContentAnchoredPosition(position);
            }
            if (m_Dragging && inertia && dt > 0 && hasPrev)
            {
                var newVelocity = (content.anchoredPosition - prevPosition) / dt;
                m_Velocity = Vector2.Lerp(m_Velocity, newVelocity, dt * 10);
            }
            NotifyIfMoved();
        }

        void NotifyIfMoved()
        {
            if (content == null) return;
            var now = content.anchoredPosition;
            if (hasPrev && now == prevPosition) return;
            bool first = !hasPrev;
            prevPosition = now;
            hasPrev = true;
            // Scrollbars only follow the content in this stub. Unity also listens to them, so
            // moving one moves the content, and it sizes their handles.
            if (horizontalScrollbar != null) horizontalScrollbar.SetValueWithoutNotify(horizontalNormalizedPosition);
            if (verticalScrollbar != null) verticalScrollbar.SetValueWithoutNotify(verticalNormalizedPosition);
            if (!first) onValueChanged.Invoke(normalizedPosition);
        }

        protected override void OnDisable()
        {
            m_Dragging = false;
            m_Velocity = Vector2.zero;
            base.OnDisable();
        }

        /// <summary>
        /// These layout callbacks are empty here, while in Unity they place and hide the scrollbars
        /// and refresh the bounds.
        /// </summary>
        public virtual void Rebuild(CanvasUpdate executing) { }

        public virtual void CalculateLayoutInputHorizontal() { }

        public virtual void CalculateLayoutInputVertical() { }

        public virtual void SetLayoutHorizontal() { }

        public virtual void SetLayoutVertical() { }
    }

    public enum CanvasUpdate { Prelayout = 0, Layout = 1, PostLayout = 2, PreRender = 3, LatePreRender = 4, MaxUpdateValue = 5 }

    /// <summary>Clips what lies below it to its graphic's rectangle: the event system ignores children outside it.</summary>
    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;

        public RectTransform rectTransform => transform as RectTransform;

        public Graphic graphic => GetComponent<Graphic>();

        public virtual bool MaskEnabled() => IsActive() && graphic != null;
    }

    /// <summary>Clips what lies below it to its rectangle: the event system ignores children outside it.</summary>
    public class RectMask2D : UIBehaviour
    {
        public Vector4 padding;
        public Vector2Int softness;

        public RectTransform rectTransform => transform as RectTransform;

        public Rect canvasRect
        {
            get
            {
                var corners = new Vector3[4];
                rectTransform.GetWorldCorners(corners);
                // The rectangle is returned in world space here, taken from the world corners,
                // rather than in the canvas's local space as in Unity.
                return Rect.MinMaxRect(corners[0].x, corners[0].y, corners[2].x, corners[2].y);
            }
        }
    }

    public interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    /// <summary>A component that changes its graphic's mesh when the graphic builds it.</summary>
    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic => GetComponent<Graphic>();

        public abstract void ModifyMesh(VertexHelper vh);

        public virtual void ModifyMesh(Mesh mesh) { }
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance = new Vector2(1f, -1f);
        public bool useGraphicAlpha = true;

        /// <summary>Adds a copy of each vertex, moved by the distance and tinted, as Unity's shadow does.</summary>
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive()) return;
            int count = vh.currentVertCount;
            for (int i = 0; i < count; i++)
            {
                var v = new UIVertex();
                vh.PopulateUIVertex(ref v, i);
                v.position += new Vector3(effectDistance.x, effectDistance.y, 0f);
                var c = (Color)effectColor;
                if (useGraphicAlpha) c.a *= ((Color)v.color).a;
                v.color = c;
                // Only vertices are added, with no triangles joining them, so the shadow forms no
                // drawn geometry. Unity's shadow copies whole triangles and places them before the
                // originals so they draw underneath.
                vh.AddVert(v);
            }
        }
    }

    /// <summary>
    /// This behaves as a single Shadow here, whereas Unity's outline draws four copies, one at each
    /// corner offset of effectDistance.
    /// </summary>
    public class Outline : Shadow { }

    public class PositionAsUV1 : BaseMeshEffect
    {
        /// <summary>
        /// This does nothing in this stub, whereas Unity writes each vertex's position into its
        /// second UV channel.
        /// </summary>
        public override void ModifyMesh(VertexHelper vh) { }
    }

}

namespace UnityEngine
{
    public enum TouchScreenKeyboardType { Default = 0, ASCIICapable = 1, NumbersAndPunctuation = 2, URL = 3, NumberPad = 4, PhonePad = 5, NamePhonePad = 6, EmailAddress = 7, Social = 9, Search = 10 }
}
