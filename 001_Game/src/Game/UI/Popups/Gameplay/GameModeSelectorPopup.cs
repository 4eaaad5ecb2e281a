/*
 * Runs a slot-machine style spin over a shuffled list of game modes, then lands on the mode the
 * caller chose in advance. Update cycles the icons with steps that lengthen by 10% each time until
 * two seconds pass. It then shows the preset mode, plays the selection animation and closes after
 * a further wait. On close, the preset mode is passed to the OnClose callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Garvotor.Localization;
using Garvotor.UI;
using Garvotor.Utils;
using Game.Logic.Gameplay.GameModes.Definitions;
using UnityEngine;

namespace Game.UI.Popups.Gameplay
{
	public class GameModeSelectorPopupParameters: UIPopupParameters
	{
		public List<IGameModeDefinition> GameModeDefinitionList;
		public IGameModeDefinition SelectedGameMode;
		public Action<IGameModeDefinition> OnClose;
	}

	public class GameModeSelectorPopup : UIPopup
	{
		public const string POPUP_NAME = "GameModeRandomSelector";
		private IGameModeDefinition _selectedGameMode;
		private Action<IGameModeDefinition> _onCloseCallback;
		private readonly float _spintTime =  2f;
		private float _stepValue = 0.01f;
		private float _acceleration = 0.1f;
		public GameModeIconView GameModeView;
		private List<IGameModeDefinition> _gameModeDefinitionList;

		private bool _initialized;
		private bool _finished;
		private int _currentIndex;
		private float _elapsedTime;
		private float _nextStep;
		
		protected override void OnPopupInit(UIPopupParameters parameters)
		{
			var castedParams = (GameModeSelectorPopupParameters) parameters;
			_selectedGameMode = castedParams.SelectedGameMode;
			_gameModeDefinitionList = castedParams.GameModeDefinitionList;

			var random = new System.Random();
			// Shuffling by random keys only varies the spin order. The result is always
			// SelectedGameMode, whether or not it is in the list.
			_gameModeDefinitionList = _gameModeDefinitionList.OrderBy(x => random.Next()).ToList();
			LocalizationHelper.RefreshTemplateLabels(GameModeView.gameObject, new Dictionary<string, object>
			{
				{"mode", _selectedGameMode.Name.ToString()}
			});
			_onCloseCallback = castedParams.OnClose;
			_currentIndex = 0;
			GameModeView.PlayIn();
			ShowGameMode(_currentIndex);
			_initialized = true;
		}

		private void Update()
		{
			if (!_initialized || _finished)
			{
				return;
			}

			if (_elapsedTime >= _spintTime)
			{
				_finished = true;
				ShowSelectedGameMode();
				GameModeView.PlaySelected();
				StartCoroutine(WaitAndClose());
			}else if (_elapsedTime >= _nextStep)
			{
				// Each step is 10% longer than the last. The first frame passes 0 >= 0, which sets
				// the step to 0.011 s, then 0.0121 s, and so on until two seconds.
				_stepValue *= 1 + _acceleration;
				_nextStep = _elapsedTime + _stepValue;
				// Wraps to the start after the last entry: with three modes the indices run 0, 1,
				// 2, 0.
				_currentIndex = _currentIndex >= _gameModeDefinitionList.Count - 1 ? 0 : _currentIndex + 1;
				ShowGameMode(_currentIndex);
			}

			// Time is added after the checks, so the first frame sees an elapsed time of 0.
			_elapsedTime += Time.deltaTime;
		}

		private IEnumerator WaitAndClose()
		{
			var endAnimDuration = 0.8f;
			// Waits 2.8 s after the spin ends, so the selection animation has time to play before
			// closing.
			yield return new WaitForSeconds(_spintTime + endAnimDuration);
			Close();
		}

		private void ShowGameMode(int index)
		{
			GameModeView.ShowIcon(_gameModeDefinitionList[index].Name.ToString());
			MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.PlayUISound(
				Resources.Load<AudioClip>($"{"AudioClips/Fx/"}{"spinner"}"), 1f);
		} 
		
		private void ShowSelectedGameMode()
		{
			GameModeView.ShowIcon(_selectedGameMode.Name.ToString());
			MonoBehaviourSingleton<Garvotor.Sound.SoundManager>.Instance.PlayUISound(
				Resources.Load<AudioClip>($"{"AudioClips/Fx/"}{"spinner_selected"}"), 1f);
		}

		protected override void OnPopupClosed()
		{
			base.OnPopupClosed();
			// OnClose must be set, since invoking a null delegate here would throw.
			_onCloseCallback.Invoke(_selectedGameMode);
		}

		/// <summary>
		/// Left empty so the back key cannot skip the spin.
		/// </summary>
		public override void OnAndroidBackKey()
		{
		}
	}
}
