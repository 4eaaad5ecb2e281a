/*
 * The camera of the world map and of the base: the player drags it with one finger (it glides on a
 * little after letting go) and zooms it with two; the game scrolls and zooms it smoothly (stage,
 * patch or spot to show, tutorial moves). It stays inside its limits: horizontal ones that widen as
 * it zooms in, a bottom one and a top one that grows as the map does. Its owner (MapController,
 * BaseBuildingMapController) runs it from its FixedUpdate through CameraUpdate.
 */
using System;
using Game.Inputs;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Game.Logic.Map
{
    public class MapCameraController : Draggable
    {
        /// <summary>
        /// The closest zoom the player can pinch to, as a ratio of the normal view (1).
        /// </summary>
        public float MinZoom = 0.6f;

        /// <summary>
        /// The farthest zoom the game may set (ZoomTo), as a ratio of the normal view.
        /// </summary>
        public float MaxZoom = 1.5f;

        /// <summary>
        /// Share of the drag speed kept each step once the finger is lifted.
        /// </summary>
        public float Inertia = 0.9f;

        /// <summary>
        /// Seconds the zoom takes to come back to normal when autoResetZoom is on.
        /// </summary>
        public float ZoomResetDuration = 0.3f;

        private Camera _camera;
        private float _baseOrthographicSize;
        private float _baseFieldOfView;
        private bool _initialized;
        private bool _enabled;
        private bool _autoResetZoom;

        private Vector2 _horizontalLimits;
        private Vector2 _zoomedInHorizontalLimits;
        private float _bottomLimit;
        private float _topLimit;

        private float _zoom = 1f;
        private Vector2 _velocity;
        private int _dragFingerId = -1;
        private Vector2 _touchStart;
        private float _pinchDistance;
        private bool _pinching;

        private bool _scrolling;
        private Vector3 _scrollFrom;
        private Vector3 _scrollTo;
        private float _scrollTime;
        private float _scrollDuration;
        private Action _onScrollFinished;

        private bool _zooming;
        private float _zoomFrom;
        private float _zoomTo;
        private float _zoomTime;
        private float _zoomDuration;

        public Vector3 Position
        {
            get { return transform.position; }
        }

        public float TopLimit
        {
            get { return _topLimit; }
        }

        public float Zoom
        {
            get { return _zoom; }
        }

        public bool IsMovingAutomatically
        {
            get { return _scrolling || _zooming; }
        }

        public bool IsDragging
        {
            get { return isDragging; }
        }

        private void Awake()
        {
            InitializeScrollParameters();
            FindCamera();
        }

        /// <summary>
        /// horizontalLimits: the x range of the camera at the normal zoom; zoomedInHorizontalLimits:
        /// its x range at the closest zoom (in between they are interpolated); verticalLimits: the
        /// bottom (x) and the first top (y) of its y range, until UpdateLimits sets the top.
        /// </summary>
        public void Init(bool autoResetZoom, Vector2 horizontalLimits, Vector2 zoomedInHorizontalLimits, Vector2 verticalLimits)
        {
            FindCamera();
            _autoResetZoom = autoResetZoom;
            _horizontalLimits = horizontalLimits;
            _zoomedInHorizontalLimits = zoomedInHorizontalLimits;
            _bottomLimit = Mathf.Min(verticalLimits.x, verticalLimits.y);
            _topLimit = Mathf.Max(verticalLimits.x, verticalLimits.y);
            _velocity = Vector2.zero;
            _scrolling = false;
            _zooming = false;
            _onScrollFinished = null;
            ReleaseDrag();
            SetZoom(1f);
            _initialized = true;
        }

        public void UpdateLimits(float top)
        {
            _topLimit = Mathf.Max(top, _bottomLimit);
            transform.position = Clamp(transform.position);
        }

        public void SetEnabled(bool enable)
        {
            _enabled = enable;
            if (!enable)
            {
                ReleaseDrag();
                _velocity = Vector2.zero;
            }
        }

        public void SetCameraPosition(Vector3 position)
        {
            _scrolling = false;
            _velocity = Vector2.zero;
            transform.position = Clamp(position);
        }

        /// <summary>
        /// Scrolls to height y (and to x, or to 0 with forceXToZero) in duration seconds, then calls
        /// onScrollFinished.
        /// </summary>
        public void ScrollTo(float y, Action onScrollFinished, float duration, bool forceXToZero, float x)
        {
            StartScroll(new Vector2(forceXToZero ? 0f : x, y), duration, onScrollFinished);
        }

        public void ScrollTo(Vector2 target, float duration, Action onScrollFinished)
        {
            StartScroll(target, duration, onScrollFinished);
        }

        /// <summary>
        /// Zooms to the ratio of the normal view (below 1 is closer) in duration seconds.
        /// </summary>
        public void ZoomTo(float targetZoomRatio, float duration)
        {
            _zoomFrom = _zoom;
            _zoomTo = Mathf.Clamp(targetZoomRatio, MinZoom, MaxZoom);
            _zoomTime = 0f;
            _zoomDuration = Mathf.Max(0f, duration);
            _zooming = true;
            if (_zoomDuration <= 0f)
            {
                FinishZoom();
            }
        }

        /// <summary>
        /// One step of the camera: automatic moves, else the player's fingers and the glide.
        /// </summary>
        public void CameraUpdate()
        {
            if (!_initialized)
            {
                return;
            }

            var deltaTime = Time.deltaTime;
            if (_zooming)
            {
                _zoomTime += deltaTime;
                if (_zoomTime >= _zoomDuration)
                {
                    FinishZoom();
                }
                else
                {
                    SetZoom(Mathf.Lerp(_zoomFrom, _zoomTo, Smooth(_zoomTime / _zoomDuration)));
                }
            }

            if (_scrolling)
            {
                _scrollTime += deltaTime;
                if (_scrollTime >= _scrollDuration)
                {
                    FinishScroll();
                }
                else
                {
                    transform.position = Clamp(Vector3.Lerp(_scrollFrom, _scrollTo, Smooth(_scrollTime / _scrollDuration)));
                }

                return;
            }

            if (!_enabled)
            {
                return;
            }

            UpdateTouches();

            if (!isTouching && _velocity.sqrMagnitude > 0f)
            {
                Move(_velocity);
                _velocity *= Inertia;
                if (_velocity.sqrMagnitude < 0.00001f)
                {
                    _velocity = Vector2.zero;
                }
            }
        }

        private void UpdateTouches()
        {
            if (Input.touchCount >= 2)
            {
                UpdatePinch(Input.GetTouch(0), Input.GetTouch(1));
                return;
            }

            if (_pinching)
            {
                _pinching = false;
                ReleaseDrag();
                if (_autoResetZoom)
                {
                    ZoomTo(1f, ZoomResetDuration);
                }
            }

            if (Input.touchCount == 0)
            {
                ReleaseDrag();
                return;
            }

            var touch = Input.GetTouch(0);
            if (touch.phase == TouchPhase.Began)
            {
                ReleaseDrag();
                if (IsOverUI(touch))
                {
                    return;
                }

                _dragFingerId = touch.fingerId;
                _touchStart = touch.position;
                isTouching = true;
                _velocity = Vector2.zero;
                return;
            }

            if (_dragFingerId != touch.fingerId)
            {
                return;
            }

            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
            {
                ReleaseDrag();
                return;
            }

            if (!isDragging && (touch.position - _touchStart).magnitude > InitialDragThreshold)
            {
                isDragging = true;
                // A drag is no tap: what the finger pressed on the map is let go.
                var inputManager = MonoBehaviourSingleton<InputManager>.Instance;
                if (inputManager != null)
                {
                    inputManager.ReleaseAllTouches();
                }
            }

            if (isDragging)
            {
                var delta = -NormalizePosition(touch) * WorldUnitsPerPixel();
                Move(delta);
                _velocity = delta;
            }
        }

        private void UpdatePinch(Touch first, Touch second)
        {
            var distance = (first.position - second.position).magnitude;
            if (!_pinching)
            {
                _pinching = true;
                _pinchDistance = distance;
                isTouching = true;
                isDragging = true;
                _velocity = Vector2.zero;
                return;
            }

            if (distance > 0f && _pinchDistance > 0f)
            {
                SetZoom(Mathf.Clamp(_zoom * _pinchDistance / distance, MinZoom, 1f));
            }

            _pinchDistance = distance;
        }

        private void ReleaseDrag()
        {
            _dragFingerId = -1;
            isTouching = false;
            isDragging = false;
        }

        private static bool IsOverUI(Touch touch)
        {
            return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject(touch.fingerId);
        }

        private void StartScroll(Vector2 target, float duration, Action onScrollFinished)
        {
            _scrollFrom = transform.position;
            _scrollTo = new Vector3(target.x, target.y, transform.position.z);
            _scrollTime = 0f;
            _scrollDuration = Mathf.Max(0f, duration);
            _onScrollFinished = onScrollFinished;
            _velocity = Vector2.zero;
            ReleaseDrag();
            _scrolling = true;
            if (_scrollDuration <= 0f)
            {
                FinishScroll();
            }
        }

        private void FinishScroll()
        {
            _scrolling = false;
            transform.position = Clamp(_scrollTo);
            var onFinished = _onScrollFinished;
            _onScrollFinished = null;
            if (onFinished != null)
            {
                onFinished();
            }
        }

        private void FinishZoom()
        {
            _zooming = false;
            SetZoom(_zoomTo);
        }

        private void Move(Vector2 delta)
        {
            transform.position = Clamp(transform.position + new Vector3(delta.x, delta.y, 0f));
        }

        private void SetZoom(float zoom)
        {
            _zoom = zoom;
            if (_camera != null)
            {
                if (_camera.orthographic)
                {
                    _camera.orthographicSize = _baseOrthographicSize * zoom;
                }
                else
                {
                    _camera.fieldOfView = _baseFieldOfView * zoom;
                }
            }

            transform.position = Clamp(transform.position);
        }

        private Vector3 Clamp(Vector3 position)
        {
            // Closer than normal, the horizontal range widens towards the zoomed-in one.
            var closeness = MinZoom < 1f ? Mathf.Clamp01((1f - _zoom) / (1f - MinZoom)) : 0f;
            var minX = Mathf.Lerp(_horizontalLimits.x, _zoomedInHorizontalLimits.x, closeness);
            var maxX = Mathf.Lerp(_horizontalLimits.y, _zoomedInHorizontalLimits.y, closeness);
            return new Vector3(
                Mathf.Clamp(position.x, Mathf.Min(minX, maxX), Mathf.Max(minX, maxX)),
                Mathf.Clamp(position.y, _bottomLimit, Mathf.Max(_bottomLimit, _topLimit)),
                position.z);
        }

        private float WorldUnitsPerPixel()
        {
            if (_camera == null || Screen.height <= 0)
            {
                return 0.01f;
            }

            if (_camera.orthographic)
            {
                return 2f * _camera.orthographicSize / Screen.height;
            }

            var distance = Mathf.Abs(transform.position.z);
            return 2f * distance * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad) / Screen.height;
        }

        private void FindCamera()
        {
            if (_camera != null)
            {
                return;
            }

            _camera = GetComponent<Camera>();
            if (_camera == null)
            {
                _camera = GetComponentInChildren<Camera>();
            }

            if (_camera != null)
            {
                _baseOrthographicSize = _camera.orthographicSize;
                _baseFieldOfView = _camera.fieldOfView;
            }
        }

        private static float Smooth(float t)
        {
            t = Mathf.Clamp01(t);
            return t * t * (3f - 2f * t);
        }
    }
}
