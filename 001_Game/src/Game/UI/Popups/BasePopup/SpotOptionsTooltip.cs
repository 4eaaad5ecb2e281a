/*
 * Tooltip popup placed over a spot's world position, showing its reward amount, currency icon,
 * rarity and a countdown, with Replace and Remove buttons. OnPopupInit reads
 * SpotOptionsTooltipParamters, fills the view, plays the open animation and starts the countdown.
 * The Blocker and an expired countdown play the close animation, whose "CloseAnimEnd" event then
 * calls Close. The buttons close straight away and run their callbacks only if the spot is not
 * ready.
 */
using Garvotor.UI;
using Game.Data.Player.Base;
using Game.Trades;
using Game.UI.Popups.BasePopup;
using Game.Utils;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI.Popups.BasePopup
{
	public class SpotOptionsTooltipParamters : UIPopupParameters
	{
		public Transform Target { get; set; }
		public Vector3 TooltipHightOffset { get; set; }
		public Action OnReplace;
		public Action OnRemove;
		public Spot Spot;
	}

	public class SpotOptionsTooltip : UIPopup
	{
		#region Constants

		public const string POPUP_NAME = "PopupToolTipOptions";

		private const string OPEN_ANIMATION_TRIGGER = "Open";
		private const string CLOSE_ANIMATION_TRIGGER = "Close";
		private const string CLOSE_ANIMATION_STATE_NAME = "PopupToolTipOptionsClose";

		#endregion

		#region Fields

		// Public Fields
		public Button RemoveButton;
		public Button ReplaceButton;
		public Button Blocker;
		public Animator PopupAnimator;

		public TextMeshProUGUI RemainingTimeTxt;
		public TextMeshProUGUI ProductionAmount;
		
		public RarityHexUIGradient SpotIconRarity;
		public Image ProductionRewardIcon;
		public Sprite SoftCurrencyIcon;
		public Sprite HardCurrencyIcon;

		// Private Fields
		private Spot _spot;
		private Transform _target;
		private Camera cam;
		private Action _onReplace;
		private Action _onRemove;

		#endregion

		/// <summary>
		/// Returns false; taps outside the tooltip are handled by the popup's own Blocker button.
		/// </summary>
		public override bool UseBlocker
		{
			get
			{
				return false;
			}
		}


		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			base.OnPopupInit(parameters);
			cam = Camera.main;
			RemoveButton.onClick.AddListener(OnRemove);
			ReplaceButton.onClick.AddListener(OnReplace);
			Blocker.onClick.AddListener(OnBlockerClicked);

			// The cast throws InvalidCastException if a different parameter type is passed.
			SpotOptionsTooltipParamters p = (SpotOptionsTooltipParamters)parameters;
			_target = p.Target;
			_onReplace = p.OnReplace;
			_onRemove = p.OnRemove;
			_spot = p.Spot;
			
			SetPopupInformation();
			PopupAnimator.SetTrigger(OPEN_ANIMATION_TRIGGER);

			// The position is set once here and does not follow the target afterwards.
			UpdatePosition(p.TooltipHightOffset);

			GetComponent<AnimationEventListener>().AddAction("CloseAnimEnd", Close);
			StartCoroutine(UpdateRemainingTimeText());
		}

		private void SetPopupInformation()
		{
			ProductionAmount.text = string.Format("x {0}", RewardHelper.GetAmount(_spot.Performance.Reward));

			// The icon is soft when the reward has a positive soft amount and hard otherwise,
			// matching the amount GetAmount shows.
			bool isSoftCurrency = RewardHelper.GetScAmount(_spot.Performance.Reward) > 0;
			ProductionRewardIcon.sprite = isSoftCurrency ? SoftCurrencyIcon : HardCurrencyIcon;

			SpotIconRarity.SetImagesGradients(_spot.Rarity, true);

		}

		private void UpdatePosition(Vector3 offset)
		{
			Vector3 screenPos = cam.WorldToScreenPoint(_target.position + offset);
			// Keeps the popup's own z, so only x and y follow the target's screen point.
			screenPos.z = transform.position.z;
			transform.position = screenPos;
		}
		
		private void OnReplace()
		{
			Close();
			// The popup closes first; the callback runs only when the spot is not ready.
			if (!_spot.IsReady)
				_onReplace();
		}

		private void OnRemove()
		{
			Close();
			if (!_spot.IsReady)
				_onRemove();
		}

		private void OnBlockerClicked()
		{
			AnimateAndClose();
		}
		
		private void AnimateAndClose()
		{
			// Ignored while the close animation is already playing, so repeated blocker taps or an
			// expired countdown do not retrigger it.
			if (PopupAnimator.GetCurrentAnimatorStateInfo(0).IsName(CLOSE_ANIMATION_STATE_NAME))
				return;
			
			// Disables this component and both Button components so no further clicks reach them
			// while the close animation plays.
			enabled = false;
			RemoveButton.enabled = false;
			ReplaceButton.enabled = false;
			
			PopupAnimator.SetTrigger(CLOSE_ANIMATION_TRIGGER);
		}

		private IEnumerator UpdateRemainingTimeText()
		{
			TimeSpan _timeSpan;
			do
			{
				// A null remaining time counts as zero, so the text is shown once and the popup
				// starts closing after a second.
				_timeSpan = _spot.RemainingTime ?? TimeSpan.Zero;
				RemainingTimeTxt.text = TimeHelper.ToString(_timeSpan);
				yield return new WaitForSeconds(1);
			} while (_timeSpan.TotalSeconds >= 1);

			AnimateAndClose();
		}

		public override void OnAndroidBackKey()
		{
			// The back key closes the popup at once, without the close animation.
			ClosePopup(UIPopupResult.CLOSE);
		}
	}
}
