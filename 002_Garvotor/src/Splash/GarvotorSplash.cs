/*
 * The company splash shown before the game's own splash: Show(true) shows it, hands its sound to
 * the caller to play, keeps it up for its duration, then hides it and reports that it has ended.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Garvotor.Splash
{
    public class GarvotorSplash : MonoBehaviour
    {
        private const string DEFAULT_SFX_PATH = "AudioClips/Fx/Splash";
        private const string SHOW_TRIGGER = "Show";

        /// <summary>
        /// The splash's sound; the one in Resources (AudioClips/Fx/Splash) when none is set.
        /// </summary>
        public AudioClip SplashSfx;

        /// <summary>
        /// Optional animation of the logo, started with the "Show" trigger.
        /// </summary>
        public Animator LogoAnimator;

        /// <summary>
        /// Seconds the splash stays on screen.
        /// </summary>
        public float Duration = 2.5f;

        private Action<AudioClip> _onPlaySfx;
        private Action _onEnded;
        private Coroutine _showing;

        public bool IsShowing
        {
            get { return _showing != null; }
        }

        public void Initialize(Action<AudioClip> onPlaySfx, Action onEnded)
        {
            _onPlaySfx = onPlaySfx;
            _onEnded = onEnded;
        }

        public void Show(bool show)
        {
            if (!show)
            {
                Hide();
                return;
            }

            if (_showing != null)
            {
                return;
            }

            gameObject.SetActive(true);
            _showing = StartCoroutine(Showing());
        }

        private IEnumerator Showing()
        {
            if (LogoAnimator != null)
            {
                LogoAnimator.SetTrigger(SHOW_TRIGGER);
            }

            var sfx = SplashSfx != null ? SplashSfx : Resources.Load<AudioClip>(DEFAULT_SFX_PATH);
            if (_onPlaySfx != null && sfx != null)
            {
                _onPlaySfx(sfx);
            }

            yield return new WaitForSeconds(Duration);

            _showing = null;
            gameObject.SetActive(false);
            if (_onEnded != null)
            {
                _onEnded();
            }
        }

        private void Hide()
        {
            if (_showing != null)
            {
                StopCoroutine(_showing);
                _showing = null;
            }

            gameObject.SetActive(false);
        }
    }
}
