/*
 * One playing sound: its clip, where it is in it, and its volume, which can fade in or out over
 * some seconds (a fade out ends by stopping the channel). A stopped channel removes itself.
 */
using UnityEngine;

namespace Garvotor.Sound
{
    /// <summary>
    /// Unity adds an AudioSource when this component is added, so the GetComponent call in Play
    /// always finds one.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class SoundChannel : MonoBehaviour
    {
        private AudioSource source;
        /// <summary>
        /// The channel's set volume, which FadeIn rises to; source.volume is the current level and
        /// differs from it during a fade.
        /// </summary>
        private float volume;
        private float fadeFrom;
        private float fadeTo;
        private float fadeTime;
        private float fadeElapsed;
        private bool fading;
        private bool stopAfterFade;

        public bool IsUISound { get; private set; }

        public AudioClip AudioClip
        {
            get { return source.clip; }
        }

        public float ProgressTime
        {
            get { return source.time; }
        }

        /// <summary>
        /// Must run before the members that use source, since it assigns it; SoundManager calls it
        /// right after adding the component.
        /// </summary>
        internal void Play(AudioClip clip, float channelVolume, bool loop, float startTime, bool uiSound)
        {
            source = GetComponent<AudioSource>();
            source.clip = clip;
            source.loop = loop;
            source.volume = volume = channelVolume;
            IsUISound = uiSound;
            source.Play();
            source.time = startTime;
        }

        public void FadeIn(float seconds)
        {
            Fade(0f, volume, seconds, false);
        }

        public void FadeOut(float seconds)
        {
            Fade(source.volume, 0f, seconds, true);
        }

        public void StopAllFades(float channelVolume)
        {
            fading = false;
            SetVolume(channelVolume);
        }

        /// <summary>
        /// During a fade the next Update overwrites source.volume from the fade's endpoints, so
        /// only the stored volume keeps this value.
        /// </summary>
        public void SetVolume(float channelVolume)
        {
            volume = channelVolume;
            source.volume = channelVolume;
        }

        public void Stop()
        {
            source.Stop();
            Destroy(gameObject);
        }

        private void Fade(float from, float to, float seconds, bool stop)
        {
            fadeFrom = from;
            fadeTo = to;
            fadeTime = seconds;
            fadeElapsed = 0f;
            stopAfterFade = stop;
            fading = true;
            source.volume = from;
        }

        private void Update()
        {
            if (fading)
            {
                // Unscaled time, so fades keep running when Time.timeScale is 0.
                fadeElapsed += Time.unscaledDeltaTime;
                // Example: fading from 0 to 0.8 over 2 s gives t 0.25 and volume 0.2 at 0.5 s in.
                // Lerp clamps t at 1, and zero or negative seconds jump straight to fadeTo.
                source.volume = fadeTime > 0f ? Mathf.Lerp(fadeFrom, fadeTo, fadeElapsed / fadeTime) : fadeTo;
                if (fadeElapsed >= fadeTime)
                {
                    fading = false;
                    if (stopAfterFade)
                    {
                        Stop();
                        // Skips the isPlaying check below, which would call Stop again on the
                        // already stopped source.
                        return;
                    }
                }
            }

            if (!source.isPlaying)
            {
                Stop();
            }
        }
    }
}
