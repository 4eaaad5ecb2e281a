/*
 * Plays a one-shot UI sound through the sound manager. It uses either a directly supplied
 * AudioClip or a clip loaded by name from Resources, at the volume in "audioVolume" (default 1).
 * It finishes after one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Tasks
{
	public class PlayFxSubTask : AbstractSubTask
	{
		public PlayFxSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			AudioClip clip = TryGetParameterValue("clip", (AudioClip) null);
			string audioName = TryGetParameterValue("audioName", string.Empty);
			float audioVolume = TryGetParameterValue("audioVolume", 1f);
			// A supplied clip always takes precedence. "audioName" is only looked at when "clip"
			// is null, and if both are absent nothing plays.
			if (clip == null)
			{
				if (audioName != string.Empty)
				{
					// The path is the Fx folder plus the raw name. For example, "click" loads
					// "AudioClips/Fx/click" from a Resources folder.
					MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(Resources.Load<AudioClip>(
						string.Format("{0}{1}", "AudioClips/Fx/", audioName)), audioVolume);
				}
			}
			else
			{
				MonoBehaviourSingleton<SoundManager>.Instance.PlayUISound(clip, audioVolume);
			}

			yield return null;
			yield break;
		}
	}
}
