/*
 * Eases the gameplay camera rig back to a given pose: the outer sphere's and the inner sphere's
 * local rotations and the camera's field of view move together over the given time, and
 * TweenCameraPos is raised when the pose is reached. A new move replaces one still running.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game.Logic.Gameplay
{
    /// <summary>
    /// Moves the camera rig to a new pose, either over time or at once. Each call first stops any
    /// move still running, then starts a coroutine on the sphere's CameraController component. If
    /// there is no active runner, or time is zero or less, it jumps straight to the target instead.
    /// Either way, TweenCameraPos is raised once the pose is reached, but a move that gets stopped
    /// never raises it.
    /// </summary>
    public class ResetCameraPosition
    {
        public event Action TweenCameraPos;

        private readonly Transform _subSphere;
        private readonly Camera _camera;
        private readonly GameObject _sphere;
        private Coroutine _running;
        private MonoBehaviour _runner;

        public ResetCameraPosition(Transform subSphere, Camera camera, GameObject sphere)
        {
            _subSphere = subSphere;
            _camera = camera;
            _sphere = sphere;
        }

        public void TweenPositionAction(float time, float fieldOfView, Quaternion sphereRotation, Quaternion subSphereRotation)
        {
            // The runner is looked up once and then reused. If the sphere has no CameraController,
            // it stays null and the lookup is repeated on every call.
            if (_runner == null)
            {
                _runner = _sphere.GetComponent<CameraController>();
            }

            // Stopping the old coroutine keeps two moves from writing the same rotations and field
            // of view in one frame.
            if (_running != null && _runner != null)
            {
                _runner.StopCoroutine(_running);
                _running = null;
            }

            // The pose is applied at t = 1, so every part lands exactly on its target, and the
            // event fires before this method returns.
            if (_runner == null || !_runner.isActiveAndEnabled || time <= 0f)
            {
                ApplyPose(1f, _sphere.transform.localRotation, _subSphere.localRotation, _camera.fieldOfView, sphereRotation, subSphereRotation, fieldOfView);
                OnTweenFinished();
                return;
            }

            _running = _runner.StartCoroutine(Tween(time, fieldOfView, sphereRotation, subSphereRotation));
        }

        private IEnumerator Tween(float time, float fieldOfView, Quaternion sphereRotation, Quaternion subSphereRotation)
        {
            Quaternion fromSphere = _sphere.transform.localRotation;
            Quaternion fromSubSphere = _subSphere.localRotation;
            float fromFieldOfView = _camera.fieldOfView;

            float elapsed = 0f;
            while (elapsed < time)
            {
                elapsed += Time.deltaTime;
                // With time 0.5 and elapsed 0.25, the ratio is 0.5 and SmoothStep gives 0.5. On
                // the last frame the ratio can pass 1, and Clamp01 holds it at 1, so the tween
                // ends exactly on the target.
                float t = Mathf.SmoothStep(0f, 1f, Mathf.Clamp01(elapsed / time));
                ApplyPose(t, fromSphere, fromSubSphere, fromFieldOfView, sphereRotation, subSphereRotation, fieldOfView);
                yield return null;
            }

            // _running is cleared before the event, so a handler that starts a new move does not
            // try to stop this finished coroutine.
            _running = null;
            OnTweenFinished();
        }

        private void ApplyPose(float t, Quaternion fromSphere, Quaternion fromSubSphere, float fromFieldOfView,
            Quaternion toSphere, Quaternion toSubSphere, float toFieldOfView)
        {
            _sphere.transform.localRotation = Quaternion.Slerp(fromSphere, toSphere, t);
            _subSphere.localRotation = Quaternion.Slerp(fromSubSphere, toSubSphere, t);
            _camera.fieldOfView = Mathf.Lerp(fromFieldOfView, toFieldOfView, t);
        }

        private void OnTweenFinished()
        {
            if (TweenCameraPos != null)
            {
                TweenCameraPos();
            }
        }
    }
}
