/*
 * Shows a helping-hand pointer, but only while the "helpingHand" feature is enabled. The hand is
 * placed at a fixed position or attached to a target object with an offset. The hand's GameObject
 * is published as the "prefab" parameter, and the task can optionally poll until the hand reports
 * it has been removed.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.UI;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks.Popups
{
	public class ShowHelpingHandSubTask : AbstractSubTask
	{
		public ShowHelpingHandSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return false;
		}

		public override IEnumerator Update()
		{
			if (FeatureService.Instance.IsFeatureEnable("helpingHand"))
			{
				var asset = TryGetParameterValue("asset", string.Empty);
				var anim = TryGetParameterValue("anim", string.Empty);
				var delay = TryGetParameterValue("delay", 0f);
				var waitEnd = TryGetParameterValue("waitEnd", false);
				// The position is only used when no target is given, and the offset only when one
				// is given.
				var position = TryGetParameterValue("position", Vector3.zero);
				var target = TryGetParameterValue<object>("target", null);
				var offset = TryGetParameterValue("offset", Vector3.zero);

				HelpingHand handingHand;
				if (target == null)
				{
					handingHand = HelpingHand.Create(asset, anim, position, delay);
				}
				else
				{
					var transformTarget = GetTransform(target);
					handingHand = HelpingHand.Create(asset, anim, transformTarget, offset, delay);
				}

				// This is exposed so a later task can reach the hand, for example to remove it.
				TrySetParameterValue("prefab", handingHand.gameObject);
				if (!waitEnd)
				{
					yield return null;
				}
				else
				{
					// With "waitEnd" set, the task stays alive each frame until the hand's Removed
					// flag turns true.
					while (!handingHand.Removed)
					{
						yield return null;
					}
				}
			}
			else
			{
				yield return null;
			}
		}

		/// <summary>
		/// Accepts a Transform, any other Component, or a GameObject. For any other type it returns
		/// null, which is then passed to HelpingHand.Create as the target.
		/// </summary>
		private Transform GetTransform(object target)
		{
			if (target is Transform)
			{
				return target as Transform;
			}
			else if (target is Component)
			{
				return (target as Component).transform;
			}
			else if (target is GameObject)
			{
				return (target as GameObject).transform;
			}

			return null;
		}
	}
}
