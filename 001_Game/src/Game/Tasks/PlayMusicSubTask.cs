/*
 * Starts a music track loaded by name from Resources through the music manager, with the volume,
 * progress-keeping and fade-time parameters, then finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Sound;
using UnityEngine;

namespace Game.Tasks
{
	public class PlayMusicSubTask : AbstractSubTask
	{
		public PlayMusicSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			// An empty "audioName", which is also the default, skips playback entirely, so this
			// task is a no-op unless a name is given.
			string audioName = TryGetParameterValue("audioName", string.Empty);
			float audioVolume = TryGetParameterValue("audioVolume", 1f);
			bool keepProgress = TryGetParameterValue("keepProgress", true);
			float fadeTime = TryGetParameterValue("fadeTime", 2f);
			if (audioName != string.Empty)
			{
				// For example, "theme" loads "AudioClips/Music/theme". The result of Load is
				// passed on without a null check.
				AudioClip audioClip = Resources.Load<AudioClip>(
					string.Format("{0}{1}", "AudioClips/Music/", audioName));
				MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(
					audioClip,
					true,
					audioVolume,
					keepProgress, fadeTime);
			}

			yield return null;
			yield break;
		}
	}
}
