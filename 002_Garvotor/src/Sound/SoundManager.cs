/*
 * Plays the game's sounds, each on its own SoundChannel (an AudioSource on a child object): UI
 * sounds and effects at the UI volume, music looping at the music volume from a given point. A
 * channel that does not loop removes itself when its clip ends.
 */
using Garvotor.Utils;
using UnityEngine;

namespace Garvotor.Sound
{
    public class SoundManager : MonoBehaviourSingleton<SoundManager>
    {
        public float UIVolume = 1f;
        public float MusicVolume = 1f;

        public SoundChannel PlayUISound(AudioClip clip, float volume = 1f)
        {
            return Play(clip, volume * UIVolume, false, 0f, transform, true);
        }

        public SoundChannel PlayLoopeableUISound(AudioClip clip, float volume)
        {
            return Play(clip, volume * UIVolume, true, 0f, transform, true);
        }

        public SoundChannel PlayFxSound(AudioClip clip, Transform source)
        {
            return Play(clip, UIVolume, false, 0f, source, true);
        }

        public SoundChannel PlayMusicSound(AudioClip clip, float volume, float startTime)
        {
            return Play(clip, volume * MusicVolume, true, startTime, transform, false);
        }

        public void StopAllUISounds()
        {
            foreach (var channel in GetComponentsInChildren<SoundChannel>())
            {
                if (channel.IsUISound)
                {
                    channel.Stop();
                }
            }
        }

        private SoundChannel Play(AudioClip clip, float volume, bool loop, float startTime, Transform parent, bool uiSound)
        {
            if (clip == null)
            {
                return null;
            }

            var go = new GameObject("SoundChannel " + clip.name);
            go.transform.SetParent(parent, false);
            var channel = go.AddComponent<SoundChannel>();
            channel.Play(clip, volume, loop, startTime, uiSound);
            return channel;
        }
    }
}
