/*
 * Win popup for a stage challenge, driven by animation events. Init fires Enter, colors the title
 * by island, shows the stats and registers the event handlers. When Enter finishes, the grade
 * animates, the model portrait appears and the buttons become live. Continue either plays a
 * transition into a ranking that closes itself after a delay, or plays the Rebuild animation;
 * Rebuild plays that same animation after swapping the close callback. Whatever is in _onContinue
 * runs once the popup has closed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Garvotor.Game.Ranking;
using Garvotor.Sound;
using Garvotor.Utils;
using Game.Api.Models;
using Game.Data.Challenge;
using Game.Facades;
using Game.GameData;
using Game.Logic.Gameplay.Constructor;
using Game.Metrics;
using Game.Utils;
using UnityEngine;
using UnityEngine.UI;
using UserData;
using Object = UnityEngine.Object;
using Garvotor.UI;
using Game.Inputs;
using Game.PlayerData;
using TMPro;

namespace Game.UI
{
	public class WinStagePopup : UIPopup, ITakePhotoPopupInstantiator
	{
		public const string POPUP_NAME = "WinStagePopup";
		/// <summary>
		/// Storage key per blueprint; blueprint id "abc" gives "TimesRankingShown_abc".
		/// </summary>
		private const string PLAYERPREF_TIMESRANKINGSHOW = "TimesRankingShown_{0}";

		private WinPopupParameters _winPopupParameters;
		
		public ChallengeDataViewController ChallengeDataViewController;
		public Button BtnBackToMain;
		public Button BtnRebuild;
		public RawImage portrait;
		public Animator PopupAnimator;
		public RankingPopup RankingPopup;
		private ModelPortraitManager preview;
		public RenderTexture texture;
		public TextMeshProUGUI tittleTxt;
		public TextMeshProUGUI modelNameTxt;

		public IslandVisualProperties[] PropertiesPerIsland;

		private System.Action _onContinue;
		private System.Action _onRebuild;
		public float SecondsToCloseRanking = 5f;
		/// <summary>
		/// True only between the end of the Enter animation and the first button press; the Android
		/// back key is ignored at any other time.
		/// </summary>
		private bool _buttonsActive;
		
		public override bool UseBlocker => false;
		
		protected override void OnPopupAwake()
		{
			
		}

		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			PopupAnimator.SetTrigger("Enter");
			_winPopupParameters = (WinPopupParameters) parameters;
			_onContinue = _winPopupParameters.OnContinue;
			_onRebuild = _winPopupParameters.OnRebuild;
			
			IslandVisualProperties properties;
			// Challenges that are not stage challenges use the "tutorial" island colors.
			if (_winPopupParameters.ChallengeDef is StageChallengeDefinition stageChallengeDef)
			{
				properties = IslandVisualProperties.FindPropertyById(PropertiesPerIsland, stageChallengeDef.StageData.Island.Id);
			}
			else
			{
				properties = IslandVisualProperties.FindPropertyById(PropertiesPerIsland, "tutorial");
			}
			
			tittleTxt.color = properties.TittleTextColor;
			modelNameTxt.text = _winPopupParameters.ChallengeDef.DisplayName;
			RegisterAnimationEvents();
			InitializeTakePhoto();
			
			var stageCompletedData = _winPopupParameters.StageCompletedData;
			var stats = GetStageStats(stageCompletedData);
			// Stats appear immediately, while the grade waits for the Enter animation to finish.
			ChallengeDataViewController.ShowStats(stats);
		}

		private void RegisterAnimationEvents()
		{
			// Handler names must match the event names in the popup's animation clips.
			// OnExitFinished closes the popup after the ranking path, and CloseAfterAnimateRebuild
			// closes it after the Rebuild animation.
			gameObject.GetComponent<AnimationEventListener>().AddAction("CloseAfterAnimateRebuild", CloseAfterAnimateRebuild);
			gameObject.GetComponent<AnimationEventListener>().AddAction("OnEnterFinished", AnimateGradesAndModel);
			gameObject.GetComponent<AnimationEventListener>().AddAction("OnExitFinished", Close);
		}
		
		private void AnimateGradesAndModel()
		{
			var stageCompletedData = _winPopupParameters.StageCompletedData;
			ChallengeDataViewController.GradeViewController.SetGrade(stageCompletedData.Grade);

			preview = ModelPortraitManager.Create(_winPopupParameters.BpDef, texture);
			preview.Show();
			portrait.texture = texture;
			BtnBackToMain.onClick.AddListener(OnContinue);
			BtnRebuild.onClick.AddListener(OnRebuild);
			_buttonsActive = true;
		}

		private StageStats GetStageStats(StageCompletedData stageCompletedData)
		{
			return new StageStats(stageCompletedData.Seconds, stageCompletedData.Glitches,
				stageCompletedData.Missed, stageCompletedData.TotalVoxels, stageCompletedData.MaxStreak,
				stageCompletedData.BuiltCount);
		}

		private void OnContinue()
		{
			// Listeners are removed first, so a second press or the back key cannot restart the
			// sequence.
			RemoveButtonListeners();

			if (ShowRanking)
			{
				PopupAnimator.SetTrigger("Transition");
				StartCoroutine(animateRankingAndClose());
			}
			else
			{
				PopupAnimator.SetTrigger("Rebuild");
			}
		}

		private void OnRebuild()
		{
			RemoveButtonListeners();
			// Rebuild reuses the close path of Continue; replacing _onContinue makes OnPopupClosed
			// invoke the rebuild callback instead.
			_onContinue = _onRebuild;
			PopupAnimator.SetTrigger("Rebuild");
		}
		
		private void RemoveButtonListeners()
		{
			_buttonsActive = false;
			BtnBackToMain.onClick.RemoveAllListeners();
			BtnRebuild.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// The ranking is counted as shown, and its event sent, only after the wait and before the
		/// Exit animation whose end closes the popup.
		/// </summary>
		IEnumerator animateRankingAndClose()
		{
			RankingPopup.InstantiateRankingContainer(_winPopupParameters.StageCompletedData);
			yield return new WaitForSeconds(SecondsToCloseRanking);
			OnRankingShown();
			PopupAnimator.SetTrigger("Exit");
		}
		
		private void CloseAfterAnimateRebuild()
		{
			base.Close();
		}
		
		protected override void OnPopupClosed()
		{
			base.OnPopupClosed();
			_onContinue();
		}

		public void InitializeTakePhoto()
		{
			GetComponent<TakePhotoComponent>().Initialize();
		}
		
		public void TakePhotoPopupOpened()
		{
			SetDataEnabled(false);
		}

		public void TakePhotoPopupClosed()
		{
			SetDataEnabled(true);
		}

		/// <summary>
		/// Opening the photo popup (enable false) hides this popup and the portrait, shows the
		/// voxel container for the origin and enables the default input tag. Closing it reverses
		/// all four.
		/// </summary>
		private void SetDataEnabled(bool enable)
		{
			var usher = GameplayFacade.Instance.GetConstructor().UsherStrategy;
			usher.GetVoxelsContainer(Vector3.zero).gameObject.SetActive(!enable);
			preview.gameObject.SetActive(enable);
			gameObject.SetActive(enable);
			MonoBehaviourSingleton<InputManager>.Instance.SetDefaultTagEnabled(!enable);
		}

		public string GetBlueprintId()
		{
			return _winPopupParameters.ChallengeDef.BlueprintId;
		}
		
		public override void OnAndroidBackKey()
		{
			if (!_buttonsActive)
			{
				return;
			}
			OnContinue();
		}

		protected override void OnClosing()
		{
			preview.Remove();
			base.OnClosing();
		}

		/// <summary>
		/// With a profile set, the ranking shows only while this blueprint's stored counter is 0,
		/// so at most once per blueprint for that storage.
		/// </summary>
		private bool ShowRanking => AbstractFacade<PlayerFacade>.Instance.HasSetProfile() && 
		                         TimesRanKingShownForBp < 1;

		private int TimesRanKingShownForBp => GameInstances.storage.GetInt(TimesRankingShownForBpPlayerPrefId, 0);
		
		private string TimesRankingShownForBpPlayerPrefId => string.Format(PLAYERPREF_TIMESRANKINGSHOW,
			_winPopupParameters.ChallengeDef.BlueprintId);

		private void OnRankingShown()
		{
			GameInstances.storage.SetInt(TimesRankingShownForBpPlayerPrefId, TimesRanKingShownForBp + 1);
			SendEvent();

		}

		private void SendEvent() =>
			GameInstances.analyticsManager.SendEvent(MetricEvents.EVENT_GP_RANKING, RankingPopup.GetEventData());

	}
}
