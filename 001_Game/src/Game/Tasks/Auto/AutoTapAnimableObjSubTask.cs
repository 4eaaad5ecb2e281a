/*
 * After an optional delay, taps a scene object chosen by its id parameter, as though the player
 * had tapped it. This step gives its base class two checks. The first is a debug build or the
 * allowCheats local property. The second is the AutoTutorial cheat flag. UpdateAuto is the
 * coroutine that does the waiting and the tap.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;
using Game.Logic.Gameplay;
using Game.Settings;
using Newtonsoft.Json;
using Game.TaskTriggers;

namespace Game.Tasks.Auto
{
	public class AutoTapAnimableObjSubTask : AutoAbtractSubTask
	{
		public AutoTapAnimableObjSubTask(Dictionary<string, ITaskParameter> parameters)
			: base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		protected override bool IsDebugBuild()
		{
			return UnityEngine.Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false);
		}

		protected override bool AutoEnabled()
		{
			return CheatTool.Instance.AutoTutorial ?? false;
		}

		public override IEnumerator UpdateAuto()
		{
			float startTime = Time.time;
			float delay = TryGetParameterValue<float>("delay", 0f);
			string id = GetParameterValue<string>("id");
			// Yields one frame at a time until more than delay seconds have passed since the
			// coroutine began. Because the test is <=, the default delay of 0 still waits one
			// frame.
			while (Time.time - startTime <= delay)
			{
				yield return null;
			}

			// An id with no registered component is skipped without a log, so a misspelt id fails
			// silently.
			IAnimableComponent animable = GameTaskTriggersManager.GetInstance().GetAnimableComponent(id);
			if (animable != null)
			{
				Debug.LogFormat("Tap object {0}", id);
				animable.OnTap();
			}
		}
	}
}
