/*
 * Drives the mascot's feedback while a model is built. Initialize stores the game mode and
 * gameplay data. The first UpdateMessage or OnIncorrectVoxelPlaced call loads the localized
 * positive and negative message IDs for the challenge and picks percent thresholds. Each
 * UpdateMessage shows the next positive message once the correct-voxel percent reaches its
 * threshold. Each incorrect voxel shows the next negative message. Both are skipped while a
 * message is on screen. Text goes to GameplayCharacterMessages and faces to
 * GameplayCharacterEmotions. ShowCharacterAndDialogue shows a single line and hides everything
 * after five seconds.
 */
using UnityEngine;
using System.Collections;
using System;
using Garvotor.Utils;
using Game.Localization;
using Game.Facades;
using Game.Logic.Gameplay;
using Game.GameData;
using System.Collections.Generic;

namespace Game.UI
{
    public class GameplayCharacter : MonoBehaviour
    {
        public GameplayCharacterEmotions CharacterEmotions;
        public GameplayCharacterMessages CharacterMessages;
        protected PlayerFacade PlayerFacade { get { return AbstractFacade<PlayerFacade>.Instance; } }

        private GameplayData _gameplayData;
        private ChallengeDefinition.GameMode _modelType;

        private int _positiveMessagesIndex;
        private List<string> _positiveMessages;

        private int _negativeMessagesIndex;
        private List<string> _negativeMessages;

        private float[] _positivePercents;

        /// <summary>
        /// False until SetupMessage runs. Reset does not clear it, so the loaded lists stay and
        /// only the indices rewind.
        /// </summary>
        private bool _initialized;

        public void Initialize(ChallengeDefinition.GameMode modelType, GameplayData gameplayData)
        {
            _modelType = modelType;
            _gameplayData = gameplayData;
        }

        /// <summary>
        /// Rewinds both sequences so messages start again from the first. The lists and thresholds
        /// are kept.
        /// </summary>
        public void Reset()
        {
            CharacterMessages.IsMessageActive = false;
            _positiveMessagesIndex = 0;
            _negativeMessagesIndex = 0;
        }

        private void SetupMessage(string challengeTextId)
        {
            _positiveMessagesIndex = 0;
            _negativeMessagesIndex = 0;

            _positiveMessages = new List<string>();
            _negativeMessages = new List<string>();

            // The id "random" uses the random feedback lookup; any other id uses the challenge's
            // own texts. Both fill the lists through ref.
            if (challengeTextId.Equals("random"))
            {
                MonoBehaviourSingleton<GameLocalizationManager>.Instance.GetRandomFeedbackTexts(challengeTextId, ref _positiveMessages, ref _negativeMessages);
            }
            else
            {
                MonoBehaviourSingleton<GameLocalizationManager>.Instance.GetGameplayFeedbackTexts(challengeTextId, ref _positiveMessages, ref _negativeMessages);
            }

            InitializePositiveMessagesPercents(challengeTextId);

            _initialized = true;
            CharacterMessages.IsMessageActive = false;
        }

        private void InitializePositiveMessagesPercents(string challengeTextId)
        {
            // The tutorial blueprint gets thresholds close to 100%.
            if (_modelType == ChallengeDefinition.GameMode.TUTORIAL && challengeTextId == Logic.Gameplay.Constructor.GameplayTutorial.SCREENY_BLUEPRINT_ID)
            {
                _positivePercents = new float[] { 98.85f, 99.23f, 99.61f };
            }
            else if (_positiveMessages.Count <= 3)
            {
                _positivePercents = new float[] { 30, 60, 90 };
            }
            else if (_positiveMessages.Count == 4)
            {
                _positivePercents = new float[] { 20, 45, 70, 95 };
            }
            else
            {
                // With more than five messages, only the first five can ever show, because only
                // five thresholds exist.
                _positivePercents = new float[] { 15, 35, 55, 75, 95 };
            }
        }

        public void UpdateMessage()
        {
            if (!_initialized)
            {
                SetupMessage(_gameplayData.ChallengeTextId);
            }
            SetDialogueState();
        }

        private void SetDialogueState()
        {
            if (IsMessageActive())
                return;

            // The sequence stops when either the thresholds or the messages run out, whichever
            // comes first.
            if (_positiveMessagesIndex >= _positivePercents.Length)
                return;

            if (_positiveMessagesIndex >= _positiveMessages.Count)
                return;

            // Only one message shows per call. With thresholds 30/60/90 and 65% correct, the first
            // call shows message 0. A later call, made after that message hides, shows message 1.
            if (_gameplayData.GetCurrentCorrectVoxelsPercent() >= _positivePercents[_positiveMessagesIndex])
            {
                LoadMessageAndShow(_positiveMessages[_positiveMessagesIndex], true);
                _positiveMessagesIndex++;
            }
        }

        public void OnIncorrectVoxelPlaced()
        {
            if (!_initialized)
            {
                SetupMessage(_gameplayData.ChallengeTextId);
            }

            // Negative messages play in order, once each, until they run out or Reset rewinds
            // them.
            if (IsMessageActive() || _negativeMessagesIndex >= _negativeMessages.Count)
            {
                return;
            }

            LoadMessageAndShow(_negativeMessages[_negativeMessagesIndex], false);
            _negativeMessagesIndex++;
        }

        public void LoadMessageAndShow(string msg, bool isRight)
        {
            // The same id picks both the text and, through AnimateEmotion, the face animation. The
            // player's profile name is passed to getText.
            string message = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(msg, PlayerFacade.GetProfile().Name);
            CharacterMessages.ShowAndAnimateMessage(message, isRight);
            CharacterEmotions.AnimateEmotion(msg);
        }

        public void ShowInfo()
        {
            CharacterEmotions.ShowFaceGameobject();
        }

        public void HideInfo()
        {
            CharacterEmotions.HideFaceGameobject();
        }

        public void Hide()
        {
            CharacterMessages.HideMessage();
            CharacterEmotions.HideFaceGameobject();
        }

        public void ShowCharacterAndDialogue(string tid)
        {
            // Cancels any pending auto-hide from an earlier call, so only the new five-second
            // timer runs.
            StopAllCoroutines();

            string message = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(tid);
            // These five seconds match the wait in HideCharacterAutomatic. Hide then also slides
            // the face out.
            CharacterMessages.ShowAndAnimateMessage(message, true, 5f);
            CharacterEmotions.AnimateEmotion(tid);
            CharacterEmotions.ShowFaceGameobject();

            StartCoroutine(HideCharacterAutomatic());
        }

        private IEnumerator HideCharacterAutomatic()
        {
            yield return new WaitForSeconds(5f);
            Hide();
        }

        public bool IsMessageActive()
        {
            return CharacterMessages.IsMessageActive;
        }
    }
}
