/*
 * Parameter bag for the win popups, carrying the challenge, blueprint, stage result and callbacks.
 */
using Garvotor.UI;
using Garvotor.Game.Popup;
using Game.Data.Challenge;
using System;
using System.Collections.Generic;
using Game.Api.Effects;
using Game.Api.Models;
using Game.GameData;
using Game.Logic.Gameplay.Goals;

namespace Game.UI
{
	public class WinPopupParameters : UIPopupParameters
	{
		public ChallengeDefinition ChallengeDef;
		public List<IEffect> Effects;
		public BlueprintDefinition BpDef;
		/// <summary>
		/// OnPlace and OnContinue default to empty delegates, so popups can invoke them without
		/// checks. OnRebuild has no default, and WinStagePopup invokes it on close after a rebuild.
		/// </summary>
		public Action OnPlace = delegate { };
		public Action OnContinue = delegate { };
		public Action OnRebuild;
		public StageCompletedData StageCompletedData;
		public Api.ApiResponse ApiResponse;
		public string Scene;
    }
}
