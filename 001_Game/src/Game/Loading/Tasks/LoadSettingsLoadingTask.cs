/*
 * Loading step (after the properties): checks the settings the game reads from the properties and
 * restores the sound volumes the player chose (kept in PlayerPrefs), before any sound plays.
 */
using System.Collections;
using Game.Settings;
using Garvotor.Sound;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class LoadSettingsLoadingTask : LoadingTask
    {
        public const string FX_VOLUME_KEY = "settings.fxVolume";
        public const string MUSIC_VOLUME_KEY = "settings.musicVolume";

        public LoadSettingsLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            if (string.IsNullOrEmpty(LocalProperties.GetString("server.url")))
            {
                Debug.LogError("No server.url in the local properties: the game cannot reach its server");
            }
            else
            {
                Debug.LogFormat("Game server: {0}", GameSettings.ServerUrl);
            }

            var soundManager = MonoBehaviourSingleton<SoundManager>.Instance;
            if (soundManager != null)
            {
                soundManager.UIVolume = PlayerPrefs.GetFloat(FX_VOLUME_KEY, soundManager.UIVolume);
                soundManager.MusicVolume = PlayerPrefs.GetFloat(MUSIC_VOLUME_KEY, soundManager.MusicVolume);
            }

            yield break;
        }
    }
}
