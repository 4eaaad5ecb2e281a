/*
 * Drives a touch-controlled orbit camera. This object yaws around world up, a child subSphere
 * tilts on its z axis between -30 and 90 degrees, and the camera's field of view acts as zoom.
 * Each FixedUpdate, while input is enabled, one touch rotates once it passes a drag threshold. Two
 * touches go to the pan controller first and fall back to pinch zoom, and no touches reset the
 * gesture flags. Awake sets the starting pose and stores it for CameraPositionReset, and
 * subclasses hook in through OnAwake, the rotation and zoom overrides and the
 * LookingFromAbove/LookingFrombeneath callbacks.
 */
using System;
using Garvotor.Utils;
using UnityEngine;
using Game.Utils;

namespace Game.Logic.Gameplay
{
    public class CameraController : Draggable
    {
        protected float zoomFactor = 0.3f;

        public Camera cam;

        public Transform subSphere;

        private GameplayPanController _panController;

        protected bool _cameraEnabled;

        public Quaternion sphereInitialRotation;
        public Quaternion subSphereInitialRotation;

        protected float initialFieldOfView;

        protected Quaternion initialCameraRotation;
        private const int MAX_FOV = 65;
        private const int MIN_FOV = 25;

        /// <summary>
        /// These are the active FOV bounds that Zoom clamps to. SetMinMaxZoom replaces them and
        /// SetNormalMinMaxZoom restores 25 and 65.
        /// </summary>
        public float currentMaxFOV = MAX_FOV;
        public float currentMinFOV = MIN_FOV;

        protected float rotationFactorX;
        protected float rotationFactorY;

        /// <summary>
        /// Reference FOV for PanMovePositionRelativZoom: at this FOV the pan step equals
        /// CURRENT_MAX_MOVE.
        /// </summary>
        public float panFOVTreshold = MAX_FOV;

        private const float STARTING_POSY = 1;
        private const float STARTING_FOV = 30;
        private const float CURRENT_MAX_MOVE = 0.02f;
        
        /// <summary>
        /// _panning stays true from the first frame the pan controller reports movement until all
        /// fingers lift, so a two-finger gesture that began as a pan never switches to zoom.
        /// </summary>
        private bool _zooming, _panning;

        /// <summary>
        /// Tilt limits in degrees for subSphere's z rotation. eulerAngles reports -30 as 330, which
        /// RotateVertical accounts for.
        /// </summary>
        private int _maxVerticalRotation = 90;
        private int _minVerticalRotation = -30;
        public ResetCameraPosition ResetConstructor;

        public GameplayPanController PanController
        {
            get
            {
                return _panController;
            }
            set
            {
                _panController = value;
                _panController.cameraController = this;
            }
        }

        public bool UserUsedCameraZoom
        {
            get;
            protected set;
        }

        public bool UserUsedCameraRotation
        {
            get;
            protected set;
        }
        public bool UserUsedCameraPan
        {
            get { return PanController.UsedPan; }
        }

        void Awake()
        {
            InitializeScrollParameters();

            OnAwake();

            // Starting pose: yaw 60°, tilt 30° (reusing STARTING_FOV), FOV 30 and one unit up. The
            // rotations are then recorded below as the pose CameraPositionReset returns to.
            transform.localRotation = Quaternion.Euler(0f, 60f, 0f);
            subSphere.localRotation = Quaternion.Euler(0f, 0f, STARTING_FOV);
            cam.fieldOfView = STARTING_FOV;
            transform.localPosition = Vector3.up * STARTING_POSY;

            RepositionCameraCenter();

            initialFieldOfView = cam.fieldOfView;
            initialCameraRotation = cam.transform.localRotation;
            sphereInitialRotation = transform.localRotation;
            subSphereInitialRotation = subSphere.localRotation;
            
            isTouching = false;
            ResetConstructor = new ResetCameraPosition(subSphere, cam, gameObject);
            
            SetNormalMinMaxZoom();

            _cameraEnabled = true;
        }

        protected virtual void OnAwake()
        {
            UserUsedCameraZoom = false;
            UserUsedCameraRotation = false;
        }

        public void SetCameraEnabled(bool enabled)
        {
            _cameraEnabled = enabled;
        }

        protected override void InitializeScrollParameters()
        {
            base.InitializeScrollParameters();

            rotationFactorX = 0.15f;
            rotationFactorY = rotationFactorX;
        }

        public void CameraPositionReset()
        {
            // zoom is fixed at 0, so fov reduces to currentMaxFOV (65 by default). The tween
            // therefore heads to the widest view and the rotations stored in Awake.
            var zoom = 0f;

            var fov = currentMaxFOV + currentMinFOV*0.2f*zoom;

            ResetConstructor.TweenPositionAction(0.7f, fov, sphereInitialRotation, subSphereInitialRotation);
            LookingFromAbove();
        }

        private void FixedUpdate()
        {
            OnFixedUpdate();
        }

        protected virtual void OnFixedUpdate()
        {
            if (!IsInputEnabled())
            {
                return;
            }

            UpdateInput();
        }

        /**
         * Updates the sphere on the y axis when the user drags the screen, only if the user is not dragging from the button section at the bottom of the screen.
         */
        protected void UpdateInput()
        {
            if (Input.touchCount == 1)
            {
                UpdateRotation();
            }
            else if (Input.touchCount == 2)
            {
                // Pan gets the first claim on two fingers. Pinch zoom runs only if the pan
                // controller reports nothing and no pan has begun in this gesture, and isTouching
                // is cleared on every panning frame.
                if (!UpdatePanning() && !_panning)
                {
                    UpdateZoom();
                    _zooming = true;
                }
                else
                {
                    _panning = true;
                    isTouching = false;
                }
            }
            else if (Input.touchCount == 0)
            {
                _zooming = false;
                _panning = false;
                isTouching = false;
                isDragging = false;
            }
        }

        private bool UpdatePanning()
        {
            bool updated = false;
            if (_panController != null) {
                updated = _panController.UpdateInput();
            }
            return updated;
        }

        private void UpdateZoom()
        {
            if (!isTouching)
            {
                isTouching = true;
            }

            var touch1 = Input.GetTouch(0);
            var touch2 = Input.GetTouch(1);

            // Equal vertical directions are not zoomed: deltas +3 and +5 return early, while +3
            // and -2 go on to the pinch check.
            if ((touch1.deltaPosition.y > 0 && touch2.deltaPosition.y > 0) ||
                (touch1.deltaPosition.y < 0 && touch2.deltaPosition.y < 0))
            { // Both fingers moving in the same way are interpreted as a panning
                return;
            }

            if (touch1.position.y > Screen.height * 0.2f || touch2.position.y > Screen.height * 0.2f)
            {
                Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
                Vector2 touch2PrevPos = touch2.position - touch2.deltaPosition;

                float prevMag = (touch1PrevPos - touch2PrevPos).magnitude; 
                float currentMag = (touch1.position - touch2.position).magnitude; 

                // Positive delta means the fingers moved together. For example, 200 px apart last
                // frame and 180 now gives 20, which widens the FOV by 6 (zoom out); spreading the
                // fingers gives a negative delta and zooms in. Changes of 0.4 px or less are
                // ignored.
                float delta = prevMag - currentMag;

                if (Mathf.Abs(delta) > 0.4f) // Zoom out/In when fingers decrease/increase their distance
                {
                    Zoom(delta, true);
                }
            }
        }

        private void UpdateRotation()
        {
            var touch1 = Input.GetTouch(0);

            if (!isTouching)
            {
                isTouching = true;

                initialTapPosition = touch1.position;
            }

            if (touch1.position.y > Screen.height * 0.1f)
            {
                if (!isDragging)
                {
                    // Rotation starts only after the finger has moved more than
                    // InitialDragThreshold from its first position on either axis, and touches in
                    // the bottom 10% of the screen never rotate.
                    if (Math.Abs(initialTapPosition.x - touch1.position.x) > InitialDragThreshold||
                        Math.Abs(initialTapPosition.y - touch1.position.y) > InitialDragThreshold)
                    {
                        isDragging = true;
                    }
                }
                else
                {
                    // Components of NormalizePosition(touch1) no larger than DragThreshold count
                    // as zero, so small jitter does not rotate. The vertical component is negated
                    // before it reaches RotateVertical.
                    float moveHor = Math.Abs(NormalizePosition(touch1).x) > DragThreshold ? NormalizePosition(touch1).x : 0;

                    if (moveHor != 0)
                    {
                        RotateHorizontal(moveHor);
                    }

                    float verMove = Math.Abs(NormalizePosition(touch1).y) > DragThreshold ? NormalizePosition(touch1).y : 0;

                    if (verMove != 0)
                    {
                        RotateVertical(-verMove);
                    }
                }

            }
        }

        /// <summary>
        /// Keyboard rotation: A/D give ±20 and W/S give ∓20, which after the 0.15 factor is ±3° per
        /// frame; Z/X change the FOV by ∓0.6.
        /// </summary>
        private void UpdateEditorInput()
        {
            var moveHor = 0f;
            var moveVer = 0f;

            if (Input.GetKey(KeyCode.A))
            {
                moveHor = -20f;
            }
            else if (Input.GetKey(KeyCode.D))
            {
                moveHor = 20f;
            }

            if (Input.GetKey(KeyCode.W))
            {
                moveVer = -20f;
            }
            else if (Input.GetKey(KeyCode.S))
            {
                moveVer = 20f;
            }

            if (moveHor != 0)
            {
                RotateHorizontal(moveHor);
            }

            if (moveVer != 0)
            {
                RotateVertical(moveVer);
            }

            if (Input.GetKey(KeyCode.Z))
            {
                Zoom(-2, true);
            }
            else if (Input.GetKey(KeyCode.X))
            {
                Zoom(2, true);
            }
        }

        protected virtual void RotateHorizontal(float delta)
        {
            // Yaws by delta*0.15 degrees around world up and records user rotation.
            // RotateHorizontalTwister performs the same turn but leaves that flag untouched.
            transform.Rotate(0, delta * rotationFactorX, 0, Space.World);
            UserUsedCameraRotation = true;
        }
        
        public void RotateHorizontalTwister(float delta){
            transform.Rotate(0, delta * rotationFactorX, 0, Space.World);
        }

        protected virtual void RotateVertical(float delta)
        {
            var currentRotation = subSphere.transform.localRotation.eulerAngles;

            // Exits early when the tilt already sits at a limit and delta pushes further out; the
            // lower limit is compared as 360 + min because of wrapped euler angles.
            if (currentRotation.z == 360 + _minVerticalRotation && delta < 0)
            {
                return;
            }
            else if (currentRotation.z == _maxVerticalRotation && delta > 0)
            {
                return;
            }

            subSphere.Rotate(0, 0, delta * rotationFactorY, Space.World);

            currentRotation = subSphere.transform.localRotation.eulerAngles;

            // Clamp after rotating: wrapped angles from 180 to 330 (below -30) snap to -30, and
            // angles from 90 to 180 snap to 90. For example, 2° minus 3° becomes 359°, which is
            // kept, while 328° becomes -30.
            if (currentRotation.z < _minVerticalRotation ||
                (currentRotation.z <= 360 + _minVerticalRotation && currentRotation.z > 180))
            {
                currentRotation.z = _minVerticalRotation;
            }

            if (currentRotation.z > _maxVerticalRotation && currentRotation.z < 180)
            {
                currentRotation.z = _maxVerticalRotation;
            }

            subSphere.transform.localRotation = Quaternion.Euler(currentRotation);

            RepositionCameraCenter();
            UserUsedCameraRotation = true;


            if (subSphere.localRotation.eulerAngles.z <= 180)
            {
                LookingFromAbove();
            }
            else
            {
                LookingFrombeneath();
            }
        }

        protected virtual void LookingFromAbove()
        {

        }

        protected virtual void LookingFrombeneath()
        {

        }


        protected void RepositionCameraCenter()
        {
            // Only for tilts from 0 to 180 is the camera pitch set to -10 + tilt/9, clamped to the
            // range -10..0: tilt 0 gives -10°, 45 gives -5° and 90 gives 0°. For negative tilts
            // the previous pitch is kept.
            if (subSphere.localRotation.eulerAngles.z <= 180)
            {
                cam.transform.localRotation =
                    Quaternion.Euler(
                        Mathf.Min(0,
                            Mathf.Max(-10, -10 + subSphere.localRotation.eulerAngles.z * 10 / 90)), -90, 0);
            }
        }

        protected virtual void Zoom(float delta, bool zoomFromInput = true)
        {
            cam.fieldOfView += delta * zoomFactor;

            if (cam.fieldOfView > currentMaxFOV)
            {
                cam.fieldOfView = currentMaxFOV;
            }
            else if (cam.fieldOfView < currentMinFOV)
            {
                cam.fieldOfView = currentMinFOV;
            }

            if (zoomFromInput)
            {
                UserUsedCameraZoom = true;
            }
        }

        public void SetZoom(float zoomRatio){
           
            // Maps the ratio linearly onto FOV without clamping: 0 gives 65, 1 gives 25 and 0.5
            // gives 45.
            float newFOV = MAX_FOV - 40*zoomRatio;
            cam.fieldOfView = newFOV;
        }

        public float PanMovePositionRelativZoom() {
            float fov = cam.fieldOfView;
            // The pan step scales with FOV: with the threshold at 65, an FOV of 65 gives 0.02 and
            // 32.5 gives 0.01, so panning moves less when zoomed in.
            return fov * CURRENT_MAX_MOVE / panFOVTreshold;
        }

        public void SetNormalMinMaxZoom()
        {
            currentMinFOV = MIN_FOV;
            currentMaxFOV = MAX_FOV;

            Zoom(0, false);
        }

        public void SetMinMaxZoom(int min, int max)
        {
            // Unlike SetNormalMinMaxZoom, this does not re-clamp the current FOV; the new bounds
            // apply on the next Zoom call.
            currentMinFOV = min;
            currentMaxFOV = max;
        }

        private bool IsInputEnabled()
        {
            return _cameraEnabled;
        }

        public virtual void SetInputEnable(bool enable)
        {
            // Also toggles the input manager's default tag, whereas SetCameraEnabled changes only
            // the local flag.
            _cameraEnabled = enable;
            MonoBehaviourSingleton<Inputs.InputManager>.Instance.SetDefaultTagEnabled(enable);
         }

    }
}
