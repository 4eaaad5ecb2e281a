/*
 * Asks the music manager to dip the music volume and bring it back, using durations from task
 * parameters, then finishes after one frame. Each value defaults to 1 second, and the minimum
 * volume defaults to 0.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Sound;

namespace Game.Tasks
{
	public class PlayMusicFadeInOutTask : AbstractSubTask
	{
		public PlayMusicFadeInOutTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			float minVolume = TryGetParameterValue("minVolume", 0f);
			// The parameter names do not match the local names: "durationOut" is the time to fall
			// to the minimum, and "durationIn" is the time to return to the original volume.
			float durationToMin = TryGetParameterValue("durationOut", 1f);
			float durationToOriginal = TryGetParameterValue("durationIn", 1F);
			float silenceDuration = TryGetParameterValue("silenceDuration", 1f);
			// Argument order is minimum volume, fall time, silence time, then return time. This
			// differs from the order in which the values are read above.
			MonoBehaviourSingleton<MusicManager>.Instance.PlayMusicFadeInAndOut(minVolume, durationToMin, silenceDuration,
				durationToOriginal);
			yield return null;
		}
	}
}
