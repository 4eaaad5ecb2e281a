/*
 * After an optional delay, completes the current challenge through the gameplay state's
 * ConstructorCheats. It uses the same two checks as the auto-tap step: a debug build or the
 * allowCheats property, and the AutoTutorial flag.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Settings;
using Newtonsoft.Json;
using UnityEngine;

namespace Game.Tasks.Auto
{
	public class AutoWinChallengeSubTask : AutoAbtractSubTask
	{
		public AutoWinChallengeSubTask(Dictionary<string, ITaskParameter> parameters)
		: base(parameters)
		{
		}
		
		public override bool AtOnce()
		{
			return false;
		}
		
		protected override bool IsDebugBuild()
		{
			return Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false);
		}

		protected override bool AutoEnabled()
		{
			return CheatTool.Instance.AutoTutorial ?? false;
		}

		public override IEnumerator UpdateAuto()
		{
			float delay = TryGetParameterValue<float>("delay", 0f);
			float startTime = Time.time;

			Debug.Log("Waiting to win challenge");
			// The wait yields at least one frame even with no delay. For example, with delay 2, it
			// resumes on the first frame more than 2 seconds after start.
			while(Time.time - startTime <= delay)
			{
				yield return null;
			}

			Debug.Log("Winning challenge");
			// Nothing happens when there is no gameplay state, for example while the player is on
			// the base.
			var gamePlay = MonoBehaviourSingleton<Logic.GameLogic>.Instance.GetGameStateGamePlay();
			if (gamePlay != null)
			{
				gamePlay.ConstructorCheats.CompleteModel();
			}
		}
	}
}
