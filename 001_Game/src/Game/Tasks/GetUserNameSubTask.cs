/*
 * Writes the player profile's name into the "output" parameter, reading it from the player facade
 * in a single frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using Game.PlayerData;

namespace Game.Tasks
{
	public class GetUserNameSubTask : AbstractSubTask
	{
		public GetUserNameSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
		{
		}

		public override bool AtOnce()
		{
			return true;
		}

		public override IEnumerator Update()
		{
			PlayerProfile profile = PlayerFacade.Instance.GetProfile();
			string profileName = profile.Name;
			// A null name becomes the literal marker "[NULL]", so later consumers never get a null
			// output.
			SetParameterValue("output", (profileName != null) ? profileName : "[NULL]");
			yield return null;
			yield break;
		}
	}
}
