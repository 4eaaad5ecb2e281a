/*
 * Shows the screen after a challenge is lost. LosePopupParameters carries the challenge, the rule
 * that ended it and the game mode. OnPopupInit caches these, plays the lose audio, and shows the
 * time-extension buttons only when the losing rule is a TimeLimitRule with an extension. The
 * player can pay gems, which goes through the commands manager with the reply handled in
 * OnExtendTimeValidation, or accept a video after a confirmation; both close with Yes. Going back
 * to the main menu closes with No. Analytics events are sent at init and on each accepted
 * extension.
 */
using System.Collections.Generic;
using Assets.Scripts.Game.VideoAds.Controller;
using Garvotor.ConfigLoader;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.GameInventory.Models;
using Game.Logic.Gameplay.GameModes;
using Game.Logic.Gameplay.GameRules;
using Game.Logic.Gameplay.GameServer;
using Game.Localization;
using Game.Metrics;
using Game.Sound;
using Game.Trades;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
	/// <summary>
	/// The close callback goes into the inherited popupClosedCallback field rather than a field of
	/// its own.
	/// </summary>
	public class LosePopupParameters : UIPopupParameters
	{
		public ChallengeDefinition ChallengeDefinition;
		public IGameRule LoseRule;
		public GameModes GamemMode {get; private set; }

		public LosePopupParameters(ChallengeDefinition definition, IGameRule rule, UIPopup.OnPopupClosedDelegate popupClosedDelegate, GameModes gameMode)
		{
			ChallengeDefinition = definition;
			LoseRule = rule;
			popupClosedCallback = popupClosedDelegate;
			GamemMode = gameMode;
		}
	}

	public class LosePopup : UIPopup
	{
		public const string POPUP_NAME = "LosePopup";

		public Button BtnBackToMain;
		public Button BtnAddTimeGems;
		public Button BtnAddTimeVideo;
		public GameObject LoaderBlockGO;

		private ChallengeDefinition challenge;
		private IGameRule loseRule;
		/// <summary>
		/// Assigned only when the extension allows ads.
		/// </summary>
		private IAdController adController;
		/// <summary>
		/// Stays null unless the lose rule is a TimeLimitRule with an extension; it is still passed
		/// to CostHelper.GetHcAmount for the label and the analytics.
		/// </summary>
		private Cost cost;
		private GameModes _gamemMode;

		protected PlayerFacade PlayerFacade
		{
			get { return AbstractFacade<PlayerFacade>.Instance; }
		}

		private InventoryFacade InventoryFacade
		{
			get { return AbstractFacade<InventoryFacade>.Instance; }
		}

		protected override void OnPopupAwake()
		{
			BtnBackToMain.onClick.AddListener(OnBackToMainMenu);
			BtnAddTimeGems.onClick.AddListener(OnAddTimeWithGems);
			BtnAddTimeVideo.onClick.AddListener(OnAddTimeWithVideo);
			// The loader block starts hidden and is shown only just before the popup closes to
			// leave the screen.
			LoaderBlockGO.SetActive(false);
		}

		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.PlayUISound(
				Resources.Load<AudioClip>($"{"AudioClips/Fx/"}{"Fanfare_loose"}"), 1f);
			MonoBehaviourSingleton<MusicManager>.Instance.PlayMusic(
				Resources.Load<AudioClip>($"{"AudioClips/Music/"}{"random_lose"}"), true);

			// A direct cast, so any other parameter type throws InvalidCastException here.
			var castedParameters = (LosePopupParameters) parameters;

			challenge = castedParameters.ChallengeDefinition;
			loseRule = castedParameters.LoseRule;
			_gamemMode = castedParameters.GamemMode;
			// `as` yields null for other rule types, so cost is set only for a time limit that has
			// an extension.
			var timeLimitRule = loseRule as TimeLimitRule;
			if (timeLimitRule != null && timeLimitRule.Extension != null)
				cost = timeLimitRule.Extension.Cost;

			LocalizationHelper.RefreshTemplateLabels(gameObject, new Dictionary<string, object>
			{
				{"cost", CostHelper.GetHcAmount(cost)}
			});

			// The gems button is hidden by default and re-enabled below only when an extension
			// exists; the video button's state is changed only on the ads path.
			BtnAddTimeGems.gameObject.SetActive(false);

			if (loseRule is TimeLimitRule)
			{
				var timeRule = loseRule as TimeLimitRule;
				var extensionRule = timeRule.Extension;
				if (extensionRule != null)
				{
					if (extensionRule.Ads)
					{
						adController = GameInstances.adController;
						// Ad availability is checked once here, so an ad that becomes ready later
						// does not reveal the button.
						var isAdAvailable = adController.Available();
						BtnAddTimeVideo.gameObject.SetActive(isAdAvailable);
						if (isAdAvailable)
						{
						MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_OFFERED_VIDEO_REWARD,
							MetricsDataGenerator.DataForVideoAddOffer(challenge, "fail_building"));
						}
					}				
					BtnAddTimeGems.gameObject.SetActive(true);
				}
			}
			
			// The video-offer flag is read from the video button's active state, so this must run
			// after the buttons are toggled above.
			MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_FAILED_BUILD, 
				MetricsDataGenerator.DataForFailedBuilding(challenge, BtnAddTimeVideo.gameObject.activeSelf, AbstractFacade<GameplayFacade>.Instance.GetGameplayData()));
			MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_EXTEND_TIME,
				MetricsDataGenerator.DataForVideoAddOffer(challenge, "fail_building"));
		}

		/// <summary>
		/// Lets other code trigger the gem extension exactly as if the button had been pressed.
		/// </summary>
		public void ForceAddTimeWithGems()
		{
			OnAddTimeWithGems();
		}

		private void OnAddTimeWithGems()
		{
			// This direct cast relies on the gems button being shown only for a TimeLimitRule;
			// with any other rule it would throw.
			var extension = ((TimeLimitRule) loseRule).Extension;
			// The outcome arrives through OnExtendTimeValidation, which decides whether the popup
			// closes.
			GameInstances.commandsManager.ExtendChallengeTime(extension, OnExtendTimeValidation);
		}

		private void OnExtendTimeValidation(Game.Api.Validation validation)
		{
			// Success logs the extension and closes with Yes, and a CantAfford rejection shows a
			// message. Any other rejection cause does nothing, so the popup stays open.
			if (validation.Success)
			{
				MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_EXTEND_TIME,
					MetricsDataGenerator.DataForExtendTime(challenge, "hc", BtnAddTimeVideo.gameObject.activeSelf, 
						CostHelper.GetHcAmount(cost), InventoryFacade.IsModelAlreadyOnInventory(challenge.BlueprintId), _gamemMode));
				LoaderBlockGO.SetActive(true);
				ClosePopup(UIPopupResult.Yes);
			}
			else if (validation.Cause == Game.Api.RejectCause.CantAfford)
			{
				MessagePopup.Show("NO_GEMS", "NO_GEMS", (OnPopupClosedDelegate) null);
			}
		}

		private void OnAddTimeWithVideo()
		{
			// Nothing is granted until the player confirms; any result other than Yes leaves this
			// popup open.
			ConfirmationPopup.Show("RANDOM_LOSE_VIDEO", "RANDOM_LOSE_VIDEO", (popup, res) =>
			{
				if (res == UIPopupResult.Yes)
				{
					// The ad is recorded as pending and the player's cumulative pending-ads stat
					// is raised before the popup closes with Yes.
					GameInstances.commandsManager.AddPendentAd(null, null);
					PlayerFacade.GetStats().IncrementCumulativePendingAds();
					ClosePopup(UIPopupResult.Yes);
					MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_ACCEPTED_VIDEO_REWARD, 
						MetricsDataGenerator.DataForVideoAddOffer(challenge, "fail_building"));
					MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_PENDING_VIDEO_REWARD,
						MetricsDataGenerator.DataForVideoAddOffer(challenge, "fail_building"));											
                    MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_EXTEND_TIME,
						MetricsDataGenerator.DataForExtendTime(challenge, "ads", true, CostHelper.GetHcAmount(cost),
							InventoryFacade.IsModelAlreadyOnInventory(challenge.BlueprintId), _gamemMode));

				}
			});
		}

		private void OnBackToMainMenu()
		{
			// Showing the loader before closing covers the screen while the caller handles the No
			// result.
			LoaderBlockGO.SetActive(true);
			ClosePopup(UIPopupResult.No);
		}

		/// <summary>
		/// The back key behaves exactly like the back-to-main-menu button.
		/// </summary>
		public override void OnAndroidBackKey()
		{
			OnBackToMainMenu();
		}
	}
}
