/*
 * Gameplay camera that adds horizontal auto-rotation, a win animation and secondary-camera
 * animator states for rush mode to the shared controller. OnAwake registers it with the gameplay
 * state. Input is disabled exactly while isAnimatingWin is true. In that time each fixed update
 * only recenters the camera after any auto-rotation step. AnimateGameWon disables input and tweens
 * back to the starting view over 2 s. When that tween finishes, it waits 3 s and calls the
 * supplied callback.
 */
using UnityEngine;
using System.Collections;
using Game.Facades;
using Garvotor.Utils;
using Game.Logic.Gameplay.Constructor;
using System;
using Game.Tasks;

namespace Game.Logic.Gameplay
{

    public class GameCameraController : CameraController
    {
        public GameObject alertBackground;
        /// <summary>
        /// Always the opposite of the last SetInputEnable argument.
        /// </summary>
        bool isAnimatingWin = false;
        /// <summary>
        /// Passed to RotateHorizontalTwister on every fixed update while auto-rotation is on; it is
        /// not scaled by time here.
        /// </summary>
        public float autoRotateHorizontalSpeed = -20f;
        public TapeableBlockerController FrontTapController;
        public Camera SecondaryCamera;
        bool autoRotateHorizontal = false;

        System.Action callbackAnimationFinish;

        public void SetAlertVisible(bool visible)
        {
            alertBackground.gameObject.SetActive(visible);
        }

        override protected void OnAwake()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Camera = this;
            SetInputEnable(true);
            // The rotate overrides later set the rotation flag when the user actually rotates.
            UserUsedCameraZoom = false;
            UserUsedCameraRotation = false;
        }

        override protected void OnFixedUpdate()
        {
            if (autoRotateHorizontal)
            {
                RotateHorizontalTwister(autoRotateHorizontalSpeed);
            }

            // Returning here skips base.OnFixedUpdate, so user camera input has no effect during
            // the win sequence.
            if (isAnimatingWin)
            {
                RepositionCameraCenter();
                return;
            }
            base.OnFixedUpdate();

        }

        protected override void RotateHorizontal(float delta)
        {
            UserUsedCameraRotation = true;
            base.RotateHorizontal(delta);
        }

        protected override void RotateVertical(float delta)
        {
            UserUsedCameraRotation = true;
            base.RotateVertical(delta);
        }

        override protected void LookingFromAbove()
        {
            base.LookingFromAbove();
            AbstractFacade<GameplayFacade>.Instance.GetPlatformController().SetTransparent(false);
        }

        override protected void LookingFrombeneath()
        {
            base.LookingFrombeneath();
            AbstractFacade<GameplayFacade>.Instance.GetPlatformController().SetTransparent(true);
        }

        /* Fire Exploit */

        /// <summary>
        /// Starts the camera auto rotation on the horizontal axis.
        /// </summary>
        public void StartAutoRotateHorizontal()
        {
            autoRotateHorizontal = true;
        }

        /// <summary>
        /// Stops the camera auto rotation on the horizontal axis.
        /// </summary>
        public void StopAutoRotateHorizontal()
        {
            autoRotateHorizontal = false;
        }

        /// <summary>
        /// Tweens back to the start over 0.5 s with the gameplay camera's current maximum field of
        /// view and this instance's starting rotations, and pans back to the origin in the same
        /// time.
        /// </summary>
        public void ResetCameraPositionAnim()
        {
            float time = 0.5f;
            GameCameraController camera = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Camera;
            var currentFieldOfView = camera.currentMaxFOV;

            this.ResetConstructor.TweenPositionAction(time, currentFieldOfView, sphereInitialRotation, subSphereInitialRotation);

            this.PanController.AnimateBackToOrigin(time);
        }

        public void AnimateGameWon(System.Action callback, int platformsCountHorizontal, int platformsCountVertical)
        {
            SetInputEnable(false);
            callbackAnimationFinish = callback;
            var time = 2.0f;

            AbstractFacade<GameplayFacade>.Instance.GetPlatformController().SetTransparent(false);

            // Removed again in OnTweenPositionActionFinished, so each win runs the finish handler
            // once.
            this.ResetConstructor.TweenCameraPos += this.OnTweenPositionActionFinished;

            GameCameraController camera = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateGamePlay().Camera;
            var currentFieldOfView = camera.currentMaxFOV;
            // Field of view and starting rotations come from the camera registered with the
            // gameplay state.
            this.ResetConstructor.TweenPositionAction(time, currentFieldOfView, camera.sphereInitialRotation, camera.subSphereInitialRotation);

            this.PanController.AnimateBackToOrigin(time);
        }

        private void OnTweenPositionActionFinished()
        {
            this.ResetConstructor.TweenCameraPos -= this.OnTweenPositionActionFinished;
            StartCoroutine(this.OnAnimateGameWonEnd(this.callbackAnimationFinish));
        }

        IEnumerator OnAnimateGameWonEnd(System.Action callback)
        {
            yield return new WaitForSeconds(3f);
            Debug.Log("Finish camera animate won");
            callback();
        }

        /// <summary>
        /// Only sets isAnimatingWin; the base implementation is not called.
        /// </summary>
        public override void SetInputEnable(bool enable)
        {
            isAnimatingWin = !enable;
        }

        public void SetFrontTapObjectEnabled(bool enabled, GameVoxelConstructor constructor)
        {
            this.FrontTapController.SetEnabled(enabled, constructor);
        }

        /// <summary>
        /// Showing always plays the show state. Hiding plays the animated hide state, or jumps to
        /// the hidden state when anim is false.
        /// </summary>
        public void SetSecondaryCameraVisible(bool visible, bool anim = false)
        {
            Animator animator = this.SecondaryCamera.GetComponent<Animator>();

            if (!visible)
            {
                if (anim)
                {
                    animator.Play("HideExploitModeBack");
                }
                else
                {
                    animator.Play("HiddenExploitModeBack");
                }
            }
            else
            {
                animator.Play("ShowExploitModeBack");
            }
        }

        public void PlaySecondaryCameraExploitMode()
        {
            Animator animator = this.SecondaryCamera.GetComponent<Animator>();
            animator.Play("GameplayFX_04");
        }

        public void PlaySecondayCameraAlert()
        {
            this.SecondaryCamera.GetComponent<Animator>().Play("AlertFinishExploitModeBack");
        }

        /// <summary>
        /// Turning on starts auto-rotation and the exploit animation. Turning off stops rotation.
        /// Both cases then set the front tap blocker and set the secondary camera's visibility
        /// without animation.
        /// </summary>
        public void RushModeActive(bool active, GameVoxelConstructor gameVoxelConstructor)
        {
            if (!active)
            {
                this.StopAutoRotateHorizontal();
            }
            else
            {
                this.StartAutoRotateHorizontal();
                this.PlaySecondaryCameraExploitMode();
            }

            this.SetFrontTapObjectEnabled(active, gameVoxelConstructor);
            this.SetSecondaryCameraVisible(active, false);
        }
    }
}
