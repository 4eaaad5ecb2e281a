/*
 * Tracks music channels started through SoundManager, keyed by clip name, so tracks can be
 * crossfaded, stopped, reused or dimmed. PlayMusic reuses a channel already playing the same clip
 * and can fade out every other one. It can also start the new clip at the position of a playing
 * one. Stop methods fade channels out and drop them from the dictionary, after which volume
 * changes no longer reach them. Initialize must run first, since it creates the dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Sound;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Sound
{
    public class MusicManager : MonoBehaviourSingleton<MusicManager>
    {
        private Dictionary<string, SoundChannel> playingSoundChannels;

        protected override void Initialize()
        {
            playingSoundChannels = new Dictionary<string, SoundChannel>();
        }

        public void StopAllMusic(float fadeTime = 2f)
        {
            foreach (var soundChannel in playingSoundChannels.Values)
            {
                soundChannel.FadeOut(fadeTime);
            }

            playingSoundChannels = new Dictionary<string, SoundChannel>();
        }

        public void StopMusic(string audioClipName, float fadeTime = 2f)
        {
            foreach (var audioName in playingSoundChannels.Keys)
            {
                if (audioName == audioClipName)
                {
                    var soundChannel = playingSoundChannels[audioName];
                    soundChannel.FadeOut(fadeTime);
                    playingSoundChannels.Remove(audioName);
                    // Returning right after Remove matters: continuing the foreach over a modified
                    // dictionary would throw.
                    return;
                }
            }
        }

        public void PlayMusic(AudioClip audioClip, bool shutAllOthers, float volume = 1f, bool keepProgress = true,
            float fadeTime = 2f)
        {
            // A missing clip is a no-op; Unity's implicit bool conversion also treats a destroyed
            // clip as missing.
            if (!audioClip)
            {
                return;
            }

            SoundChannel existingChannel = null;
            var progressTime = 0f;
            foreach (var audioName in playingSoundChannels.Keys)
            {
                var soundChannel = playingSoundChannels[audioName];

                if (soundChannel && soundChannel.AudioClip == audioClip)
                {
                    existingChannel = soundChannel;
                    // A repeat request for a playing clip cancels its fades at the requested
                    // volume instead of restarting it. Clearing audioClip marks that no new
                    // channel is needed.
                    existingChannel.StopAllFades(volume);
                    audioClip = null;
                }
                else if (soundChannel)
                {
                    if (keepProgress)
                    {
                        // With several other channels, the progress of the last one enumerated
                        // wins.
                        progressTime = soundChannel.ProgressTime;
                    }

                    if (shutAllOthers)
                    {
                        soundChannel.FadeOut(fadeTime);
                    }
                }
            }

            if (shutAllOthers)
            {
                // After a shut-all, only the reused channel, if any, stays tracked; the faded ones
                // are forgotten.
                playingSoundChannels = new Dictionary<string, SoundChannel>();
                if (existingChannel != null)
                {
                    playingSoundChannels.Add(existingChannel.AudioClip.name, existingChannel);
                }
            }

            if (existingChannel == null && audioClip)
            {
                // If progress time is larger than clip loop it.
                while (progressTime > audioClip.length)
                {
                    // Example: progress of 130 s on a 60 s clip wraps to 70 s, then 10 s.
                    progressTime -= audioClip.length;
                }

                existingChannel = SoundManager.Instance.PlayMusicSound(audioClip, volume, progressTime);

                // If SoundManager returns no channel, nothing is tracked and no fade starts.
                if (existingChannel)
                {
                    existingChannel.FadeIn(fadeTime);
                    playingSoundChannels.Add(audioClip.name, existingChannel);
                }
            }
        }

        public void SetMusicVolume(float volume)
        {
            foreach (var soundChannel in playingSoundChannels.Values)
            {
                soundChannel.SetVolume(volume);
            }
        }

        public void PlayMusicFadeInAndOut(float minVolume, float durationOut,
            float silenceDuration, float durationIn)
        {
            StartCoroutine(PlayMusicFadeInAndOutCorutine(minVolume, durationOut, silenceDuration, durationIn));
        }

        private IEnumerator PlayMusicFadeInAndOutCorutine(float minVolume, float durationOut, float silenceDuration,
            float durationIn)
        {
            var currentTime = 0f;
            var maxVolume = 1.0f;

            var currentVolume = maxVolume;

            // Volume eases from 1 down to minVolume over durationOut seconds of unscaled time, so
            // it still runs while Time.timeScale is 0. Lerp clamps at 1, so the loop ends once
            // currentTime reaches durationOut.
            while (currentVolume > minVolume)
            {
                currentTime += Time.unscaledDeltaTime;
                currentVolume = Mathf.Lerp(maxVolume, minVolume, currentTime / durationOut);
                SetMusicVolume(currentVolume);
                yield return new WaitForEndOfFrame();
            }

            // The silence wait uses WaitForSeconds, which, unlike the loops, follows
            // Time.timeScale.
            yield return new WaitForSeconds(silenceDuration);
            currentTime = 0f;

            // Rises back over durationIn until within 0.05 of full volume; the last step then sets
            // exactly 1.
            while (Mathf.Abs(currentVolume - maxVolume) > 0.05)
            {
                currentTime += Time.unscaledDeltaTime;
                currentVolume = Mathf.Lerp(minVolume, maxVolume, currentTime / durationIn);
                SetMusicVolume(currentVolume);
                yield return new WaitForEndOfFrame();
            }

            SetMusicVolume(maxVolume);
        }
    }
}
