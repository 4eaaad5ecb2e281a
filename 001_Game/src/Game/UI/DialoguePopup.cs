/*
 * Plays a sequence of character dialogue pages. DialoguePopupParameters carries DialogueData
 * entries (speaker, animation trigger, localized message). DialoguePopup slides a character and a
 * speech box in, hands every message to two text console simulators and swaps character prefabs as
 * pages change. The right simulator drives the flow through its ShowNextPage and AllPagesShown
 * events. DialogueReadingBehaviour times the pages, and its result goes to analytics before the
 * exit tween closes the popup.
 */
using Garvotor.UI;
using System.Collections.Generic;
using UnityEngine;
using Garvotor.Utils;
using Garvotor.Utils.Assets;
using System.Collections;
using Garvotor.Tweening;
using Game.Localization;
using Garvotor.Localization;
using System;
using Game.UI.AndroidBackKeyHandler;
using Game.Metrics;
using Game.Utils.Infrastructure;


namespace Game.UI
{
    /// <summary>
    /// Resolves one line at construction: speaker and animation come from the localization
    /// manager's dialogue info for tid, and the parameterized getText overload is used only when
    /// param is non-null; default_tid is passed to both lookups.
    /// </summary>
    public class DialogueData
    {
        public DialogueData(string tid, string default_tid = "", string[] param = null)
        {
            DialogueCharacterInfo info = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getDialogueInfo(tid, default_tid);
            this.Character = info.Character;
            this.Animation = info.Animation;
            this.Message = param != null ? MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(tid, param, default_tid) : MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(tid, default_tid);
        }

        public string Character { get; private set; }
        public string Animation { get; private set; }
        public string Message { get; private set; }
    }

    public class DialoguePopup : UIPopup
    {
        private const float TWEENTIME = 200 / 1000f;
        public const string POPUP_NAME = "DialoguePopup";

        public TextConsoleSimulator TextLeft;
        public TextConsoleSimulator TextRight;
        public Transform DialogueBoxLeft;
        public Transform DialogueBoxRight;
        public GameObject Character;

        private readonly Color _transparentColor = new Color(0, 0, 0, 0);
        /// <summary>
        /// A 0.3 second wait before the enter tweens and before the box's exit tween; each slide
        /// itself lasts TWEENTIME, 0.2 seconds.
        /// </summary>
        private float _dialogDelay = 300 / 1000f;

        private const Tweener.Method _playMethod = Tweener.Method.FORWARD;
        private float _helpingHandDelay;
        private bool _showHelpingHand;
        private Transform _currentDialogueBox;
        private Vector3 _charInitialPosition;
        private Vector3 _charFinalPosition;
        private Vector3 _dialogueBoxInitialPosition;
        private Vector3 _dialogueBoxFinalPosition;
        private string _dialogueId;
        private string _dialogueType;
        private bool _showEnterTween;
        private bool _showExitTween;
        private List<string> _textsToShow;
        private List<DialogueData> _charsToShow;
        private HelpingHand _helpingHand;
        private GameObject _currentCharacter;
        private string _currentCharacterName;
        private Animator _currentCharacterAnimator;
        /// <summary>
        /// Colour TextRight had when the popup was configured; the visible simulator gets it back
        /// while the unused one is set to _transparentColor.
        /// </summary>
        private Color _textColor;
        private DialogueReadingBehaviour _readingBehaviour;

        /// <summary>
        /// Both boxes and the character holder stay hidden until OnOpeningComplete reveals them
        /// after the opening animation.
        /// </summary>
        protected override void OnPopupAwake()
        {
            this.DialogueBoxLeft.gameObject.SetActive(false);
            this.DialogueBoxRight.gameObject.SetActive(false);
            this.Character.gameObject.SetActive(false);
            _readingBehaviour = new DialogueReadingBehaviour(new SystemClock());
        }

        /// <summary>
        /// Initialization, executed before animation and sounds start
        /// </summary>
        /// <param name="parameters">Parameters</param>
        protected override void OnPopupInit(UIPopupParameters parameters)
        {           
            // The cast throws unless the parameters are DialoguePopupParameters. Turning a tween
            // off also zeroes the matching intro or outro duration of the popup animation.
            DialoguePopupParameters popupParams = (DialoguePopupParameters)parameters;
            _dialogueId = popupParams.DialogueId;
            _dialogueType = popupParams.DialogueType;
            _showEnterTween = popupParams.ShowEnterTween;
            _showExitTween = popupParams.ShowExitTween;
            if (!_showEnterTween)
            {
                this.Animation.IntroDuration = 0;
            }
            if (!_showExitTween)
            {
                this.Animation.OutroDuration = 0;
            }
            // The side layout is chosen from the first entry's speaker; an empty CharsToShow gets
            // the layout of a right-side speaker.
            FillTextsData(popupParams.CharsToShow);
            ConfigureDialoguePositions(popupParams.CharsToShow.Length > 0 && IsLeftCharacter(popupParams.CharsToShow[0].Character));
            // An empty current name makes the first LoadCurrentPageCharacter call always build a
            // character.
            _currentCharacter = null;
            _currentCharacterName = string.Empty;
            _currentCharacterAnimator = null;
            _showHelpingHand = popupParams.ShowHelpingHand;
            _helpingHandDelay = popupParams.HelingHandDelay;
        }

        /// <summary>
        /// Only the exact name "screeny" counts as a left-side speaker; every other name is treated
        /// as right-side.
        /// </summary>
        private bool IsLeftCharacter(string charName)
        {
            return charName == "screeny";
        }

        /// <summary>
        /// Must run before any colour or position is changed, because it records TextRight's colour
        /// and the holder's current local position as the values the tweens and colour swaps return
        /// to.
        /// </summary>
        private void ConfigureDialoguePositions(bool isLeftCharacter)
        {
            _textColor = TextRight.TextComponent.color;
            _charFinalPosition = Character.transform.localPosition;
            SetupDialoguePartsInitialAndFInalPositions(isLeftCharacter);
        }

        /// <summary>
        /// A left-side speaker talks through the right box and a right-side one through the left
        /// box: that box is enabled, the other hidden, and the unused simulator's text made
        /// transparent, then the off-screen start points are recomputed.
        /// </summary>
        private void SetupDialoguePartsInitialAndFInalPositions(bool isLeftCharacter)
        {
            this.DialogueBoxLeft.gameObject.SetActive(!isLeftCharacter);
            this.DialogueBoxRight.gameObject.SetActive(isLeftCharacter);
            TextRight.TextComponent.color = isLeftCharacter ? _textColor : _transparentColor;
            TextLeft.TextComponent.color = isLeftCharacter ? _transparentColor : _textColor;
            SetCorrectDialogueBoxPosition(isLeftCharacter ? DialogueBoxRight : DialogueBoxLeft, isLeftCharacter);
        }

        /// <summary>
        /// Offsets use the reference resolution of the CanvasScaler found from the object named
        /// Canvas. The character starts half a width off its final x, leftwards for a left-side
        /// speaker; the box starts a full width off the other way. Example: width 1080, character
        /// final x 0, box final x 100, left-side speaker: starts at -540 and 1180.
        /// </summary>
        private void SetCorrectDialogueBoxPosition(Transform dialogueBox, bool isLeftCharacter)
        {
            UnityEngine.UI.CanvasScaler scaler = GameObject.Find("Canvas").transform.GetComponentInParent<UnityEngine.UI.CanvasScaler>();            
            _currentDialogueBox = dialogueBox;
            _charInitialPosition = new Vector3(_charFinalPosition.x + (isLeftCharacter ? -1 : 1) * scaler.referenceResolution.x/2, _charFinalPosition.y, _charFinalPosition.z);
            _dialogueBoxFinalPosition = dialogueBox.localPosition;
            _dialogueBoxInitialPosition = new Vector3(_dialogueBoxFinalPosition.x + (isLeftCharacter ? 1 : -1) * scaler.referenceResolution.x, _dialogueBoxFinalPosition.y, _dialogueBoxFinalPosition.z);
        }

        /// <summary>
        /// Keeps _textsToShow and _charsToShow index-aligned, so a page index reported by a
        /// simulator maps to its speaker.
        /// </summary>
        private void FillTextsData(DialogueData[] _paramsCharsToShow)
        {            
            this._textsToShow = new List<string>();
            this._charsToShow = new List<DialogueData>();
            for (int i = 0; i < _paramsCharsToShow.Length; i++)
            {
                var text_message = _paramsCharsToShow[i].Message;                                
                this._textsToShow.Add(text_message);
                _charsToShow.Add(_paramsCharsToShow[i]);
            }
        }

        /// <summary>
        /// The first page's character is loaded before the parts are shown. With the enter tween
        /// both jump off-screen and slide in; only the box tween's finish starts the texts, so
        /// paging begins after the slide.
        /// </summary>
        public override void OnOpeningComplete()
        {
            base.OnOpeningComplete();
            LoadCurrentPageCharacter(0);
            _currentDialogueBox.gameObject.SetActive(true);
            Character.gameObject.SetActive(true);
            if (_showEnterTween)
            {
                _currentDialogueBox.localPosition = _dialogueBoxInitialPosition;
                Character.transform.localPosition = _charInitialPosition;
                TweenPosition.Begin(Character, TWEENTIME, _charFinalPosition).SetPlayMethod(_playMethod).SetDelay(_dialogDelay);
                TweenPosition.Begin(_currentDialogueBox.gameObject, TWEENTIME, _dialogueBoxFinalPosition).SetPlayMethod(_playMethod).SetOnFinished(OnEnterTweenCompleted).SetDelay(_dialogDelay);
            } else
            {
                OnEnterTweenCompleted();
            }
        }

        /// <summary>
        /// Both simulators get the same texts, but only TextRight's events are handled, so page
        /// changes and the end are each handled once.
        /// </summary>
        private void OnEnterTweenCompleted()
        {
            TextRight.AllPagesShown += OnAllPagesShown;
            TextRight.ShowNextPage += OnShowNextPage;
            TextRight.ShowTexts(_textsToShow);
            TextLeft.ShowTexts(_textsToShow);
        }

        private IEnumerator WaitForHelpingHand()
        {
            if (_showHelpingHand)
                yield return new WaitForSeconds(_helpingHandDelay);
            else
                yield return null;
        }

        /// <summary>
        /// Stops every coroutine on this popup, including a pending WaitForHelpingHand, and removes
        /// the hand if one exists; clearing the reference means a repeated call only stops
        /// coroutines.
        /// </summary>
        private void RemoveHelpingHand()
        {
            this.StopAllCoroutines();
            if (_helpingHand != null)
            {
                _helpingHand.Remove();
                _helpingHand = null;
            }
        }

        /// <summary>
        /// The reading behaviour is taken after every page start has been counted and is sent with
        /// the dialogue id and type. Unsubscribing keeps a later TextRight event from running this
        /// exit path again. The box tween's finish, or the direct call, closes the popup.
        /// </summary>
        private void OnAllPagesShown()
        {
            RemoveHelpingHand();
            MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_GP_SHOW_DIALOG, MetricsDataGenerator.DataForShowDialogue(_dialogueId, _dialogueType, _readingBehaviour.Get().ToString()));

            TextRight.AllPagesShown -= OnAllPagesShown;
            TextRight.ShowNextPage -= OnShowNextPage;
            if (_showExitTween)
            {
                TweenPosition.Begin(Character, TWEENTIME, _charInitialPosition).SetPlayMethod(_playMethod);
                TweenPosition.Begin(_currentDialogueBox.gameObject, TWEENTIME, _dialogueBoxInitialPosition).SetPlayMethod(_playMethod).SetOnFinished(OnExitTweenCompleted).SetDelay(_dialogDelay);
            } else
            {
                OnExitTweenCompleted();
            }
        }

        /// <summary>
        /// The null check also catches objects Unity has already destroyed; the popup closes either
        /// way.
        /// </summary>
        private void OnExitTweenCompleted()
        {
            if (_currentDialogueBox != null && Character != null)
            {
                _currentDialogueBox.gameObject.SetActive(false);
                Character.gameObject.SetActive(false);
            }
            Close();
        }

        /// <summary>
        /// Counts the page for reading time, clears any hand and pending wait, restarts the wait,
        /// then shows the speaker for this page index.
        /// </summary>
        private void OnShowNextPage(int index)
        {
            _readingBehaviour.StartReadingPage();
            RemoveHelpingHand();

            this.StopAllCoroutines();
            this.StartCoroutine(WaitForHelpingHand());
            LoadCurrentPageCharacter(index);
        }

        /// <summary>
        /// Rebuilds the character only when the speaker changes: the old instance is destroyed, the
        /// layout switched to the new speaker's side and a new instance made. Reparenting with
        /// worldPositionStays false keeps the prefab's local transform under the holder, and the
        /// page's animation name is fired as a trigger every page, even for the same speaker.
        /// </summary>
        private void LoadCurrentPageCharacter(int index)
        {
            DialogueData data = _charsToShow[index];
            if (_currentCharacterName != data.Character)
            {
                if (_currentCharacter != null)
                {
                    Destroy(_currentCharacter);
                }
                UnityEngine.UI.CanvasScaler scaler = GameObject.Find("Canvas").transform.GetComponentInParent<UnityEngine.UI.CanvasScaler>();
                _charInitialPosition = new Vector3(_charFinalPosition.x + (IsLeftCharacter(_currentCharacterName) ? -1 : 1) * scaler.referenceResolution.x/2, _charFinalPosition.y, _charFinalPosition.z);
                SetupDialoguePartsInitialAndFInalPositions(IsLeftCharacter(data.Character));
                CreateCurrentCharacter(data.Character);
            }
            _currentCharacter.transform.SetParent(Character.transform, false);
            _currentCharacterAnimator.SetTrigger(data.Animation);
        }

        /// <summary>
        /// Loads Characters/ plus the name, falling back to Characters/screeny with a log message.
        /// The requested name is stored, not the fallback, so later pages with the same missing
        /// name reuse this instance. The prefab needs an Animator on its root.
        /// </summary>
        private void CreateCurrentCharacter(string characterName)
        {
            string assetPath = string.Format("{0}{1}", "Characters/", characterName);
            GameObject res = AssetsManager.Load<GameObject>(assetPath);
            if (res == null)
            {
                Debug.LogFormat("Character {0} not found - using screeny_default by default", characterName);
                assetPath = string.Format("{0}{1}", "Characters/", "screeny");
                res = AssetsManager.Load<GameObject>(assetPath);
            }
            _currentCharacter = Instantiate(res);
            _currentCharacterName = characterName;
            _currentCharacterAnimator = _currentCharacter.GetComponent<Animator>();
        }

        /// <summary>
        /// The back key does not close the dialogue; it removes the hand and asks both simulators
        /// to advance.
        /// </summary>
        public override void OnAndroidBackKey()
        {
            RemoveHelpingHand();
            TextRight.ForceAdvance();
            TextLeft.ForceAdvance();
        }
    }


    /// <summary>
    /// Built either from ready DialogueData entries or from text ids, where each id becomes a
    /// DialogueData with an empty default id and, when replaceObj is non-null, its values as
    /// message parameters.
    /// </summary>
    public class DialoguePopupParameters : UIPopupParameters
    {
        private Dictionary<string, object> ReplaceObj;

        public DialoguePopupParameters(
            string dialogueId, 
            string dialogueType, 
            DialogueData[] charsToShow, 
            Dictionary<string, object> replaceObj, 
            bool showHelpingHand, 
            float helpingHandDelay,
            bool showEnterTween,
            bool showExitTween)
        {
            this.DialogueId = dialogueId;
            this.DialogueType = dialogueType;
            this.CharsToShow = charsToShow;
            this.ReplaceObj = replaceObj;
            this.ShowHelpingHand = showHelpingHand;
            this.HelingHandDelay = helpingHandDelay;
            ShowEnterTween = showEnterTween;
            ShowExitTween = showExitTween;
        }

        public DialoguePopupParameters(
            string dialogueId, 
            string dialogueType, 
            string[] tids, 
            Dictionary<string, object> replaceObj, 
            bool showHelpingHand, 
            float helpingHandDelay,
            bool showEnterTween,
            bool showExitTween)
        {
            var data = new DialogueData[tids.Length];
            var parameters = GetParams(replaceObj);
            for (int i = 0; i < tids.Length; i++)
            {
                if (parameters != null)
                    data[i] = new DialogueData(tids[i], String.Empty, GetParams(replaceObj));
                else
                    data[i] = new DialogueData(tids[i], String.Empty);
            }

            DialogueId = dialogueId;
            DialogueType = dialogueType;
            CharsToShow = data;
            ReplaceObj = replaceObj;
            ShowHelpingHand = showHelpingHand;
            HelingHandDelay = helpingHandDelay;
            ShowEnterTween = showEnterTween;
            ShowExitTween = showExitTween;
        }

        /// <summary>
        /// Converts the values to strings in the dictionary's enumeration order, ignoring keys.
        /// Null gives null; an empty dictionary gives an empty array, which still selects the
        /// parameterized text lookup.
        /// </summary>
        private string[] GetParams(Dictionary<string, object> replaceObj)
        {
            string[] paramsArray = null;
            if (replaceObj != null)
            {
                paramsArray = new string[replaceObj.Count];
                int idx = 0;
                foreach (var value in replaceObj.Values)
                {
                    paramsArray[idx] = value.ToString();
                    idx++;
                }
            }

            return paramsArray;
        }

        public string DialogueId { get; private set;}
        public string DialogueType { get; private set; }
        public DialogueData[] CharsToShow { get; private set; }
        public bool ShowHelpingHand { get; private set; }
        public float HelingHandDelay { get; private set; }
        public bool ShowEnterTween { get; private set; }
        public bool ShowExitTween { get; private set; }
    }

    /// <summary>
    /// Classifies time per page: from the first page start to the Get call, divided by pages
    /// started. Under 1 second is Skip, under 2 Skim, under 30 Read, otherwise Halt. Example: first
    /// page at 10, three pages, Get at 16 gives 6 / 3 = 2, so Read.
    /// </summary>
    public class DialogueReadingBehaviour
    {
        private const float SKIP_MAX_TIMER = 1f;
        private const float SKIM_MAX_TIMER = 2f;
        private const float READ_MAX_TIMER = 30f;

        private readonly IClock _clock;
        private float _startReadingTime;
        private int _countPages;

        public DialogueReadingBehaviour(IClock clock)
        {
            _clock = clock;
            _countPages = 0;
        }

        /// <summary>
        /// Only the first call records a start time; later calls just raise the divisor.
        /// </summary>
        public void StartReadingPage()
        {
            _countPages++;
            if (IsFirstPage())
            {
                _startReadingTime = _clock.FixedTime();
            }
        }

        public ReadingBehaviour Get()
        {
            // Calling before any page has started logs an error and returns Halt.
            if (HasNotRead())
            {
                Debug.LogError("Getting behaviour without reading");
                return ReadingBehaviour.Halt;
            }

            var timeReading = (_clock.FixedTime() - _startReadingTime) / _countPages;
            if (timeReading < SKIP_MAX_TIMER)
            {
                return ReadingBehaviour.Skip;
            }
            else if (timeReading < SKIM_MAX_TIMER)
            {
                return ReadingBehaviour.Skim;
            }
            else if (timeReading < READ_MAX_TIMER)
            {
                return ReadingBehaviour.Read;
            }
            else
            {
                return ReadingBehaviour.Halt;
            }
        }

        private bool IsFirstPage()
        {
            return _countPages == 1;
        }

        private bool HasNotRead()
        {
            return _countPages == 0;
        }
    }
}
