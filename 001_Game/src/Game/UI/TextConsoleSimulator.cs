/*
 * Shows a list of pages one at a time in the TMP_Text on the same GameObject, revealing each page
 * one character per frame while a looping UI sound plays, then blinking a cursor until the next
 * advance. ShowTexts resets the page index and calls ShowNextText, which stops every running
 * coroutine, writes the next page and starts RevealCharacters; after the last page it clears the
 * text and raises AllPagesShown. ForceAdvance depends on _status: while PLAYING it sets a flag
 * that makes the reveal jump to the end, and while IDLE it moves to the next page. A TextMeshPro
 * text-changed hook sets _hasTextChanged so the reveal can re-read the character count.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Sound;
using TMPro;
using UnityEngine;
using Garvotor.Utils;

namespace Game.UI
{
    public class TextConsoleSimulator : MonoBehaviour
    {
        public delegate void AllWordsShownEventHandler();

        public delegate void ShowNextWordEventHandler(int index);

        private enum Status
        {
            IDLE,
            PLAYING
        }

        public float FxVolume = 1f;

        private bool cursorEnabled;
        /// <summary>
        /// The cursor blinks by adding this string's length (2) to maxVisibleCharacters and then
        /// removing it, so the space and the underscore appear and vanish together.
        /// </summary>
        private const string CURSOR_CHAR = " _";
        private const float CURSOR_DELAY = 0.2f;
        private TMP_Text _textComponent;
        private bool _hasTextChanged;
        private List<string> _textsToShow;
        private int _currentText;
        private Status _status;
        private bool _forceFinishPlaying;
        private SoundChannel soundChannel;

        public event ShowNextWordEventHandler ShowNextPage;
        public event AllWordsShownEventHandler AllPagesShown;

        public TMP_Text TextComponent
        {
            get { return _textComponent; }
        }

        private void Awake()
        {
            cursorEnabled = true;
            _textComponent = gameObject.GetComponent<TMP_Text>();
            _textComponent.text = string.Empty;
            _status = Status.IDLE;
        }

        public void ShowTexts(List<string> textsToShow)
        {
            _textsToShow = textsToShow;
            // Starting at -1 lets the increment in ShowNextText land on index 0 for the first
            // page.
            _currentText = -1;
            ShowNextText();
        }

        private void ShowNextText()
        {
            // Stopping all coroutines ends both a running reveal and the cursor blink before the
            // page changes.
            StopAllCoroutines();
            if (soundChannel != null)
            {
                soundChannel.Stop();
                soundChannel = null;
            }
            _currentText++;
            if (!gameObject.activeSelf) return;
            if (_currentText >= _textsToShow.Count)
            {
                _textComponent.text = string.Empty;
                if (AllPagesShown != null) AllPagesShown();
                return;
            }
            _textComponent.text = _textsToShow[_currentText];
            StartCoroutine(RevealCharacters(_textComponent));
            // ShowNextPage is raised after the reveal has started and receives the zero-based page
            // index.
            if (ShowNextPage != null) ShowNextPage(_currentText);
        }

        public void ClearAll()
        {
            StopAllCoroutines();
            if (soundChannel != null)
            {
                soundChannel.Stop();
                soundChannel = null;
            }
            _status = Status.IDLE;
            _textComponent.text = string.Empty;
        }

        public void ForceAdvance()
        {
            // Does nothing until ShowTexts has supplied a list.
            if (_textsToShow == null) return;
            if (_status == Status.IDLE)
                ShowNextText();
            else if (_status == Status.PLAYING) _forceFinishPlaying = true;
        }

        private void OnEnable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Add(ON_TEXT_CHANGED);
        }

        private void OnDisable()
        {
            TMPro_EventManager.TEXT_CHANGED_EVENT.Remove(ON_TEXT_CHANGED);
        }

        private void ON_TEXT_CHANGED(Object obj)
        {
            _hasTextChanged = true;
        }

        private IEnumerator RevealCharacters(TMP_Text textComponent)
        {
            _status = Status.PLAYING;
            // The channel is kept so the loop can be stopped when the reveal ends or the object is
            // destroyed.
            soundChannel =
                MonoBehaviourSingleton<SoundManager>.Instance.PlayLoopeableUISound(
                    Resources.Load<AudioClip>(string.Format("{0}{1}", "AudioClips/Fx/", "Screeny_text")), FxVolume);
            // ForceMeshUpdate makes textInfo.characterCount reflect the new text in this frame
            // instead of after the next layout pass.
            textComponent.ForceMeshUpdate();

            var textInfo = textComponent.textInfo;
            var totalVisibleCharacters = textInfo.characterCount;

            var visibleCount = 0;

            // The loop runs characterCount + 1 times, so its final pass shows every character; for
            // example, with 5 characters visibleCount goes from 0 to 5 over six frames.
            while (visibleCount <= totalVisibleCharacters)
            {
                if (_forceFinishPlaying)
                {
                    _forceFinishPlaying = false;
                    // Jumping to the total makes this pass show the whole page and ends the loop
                    // at the next check.
                    visibleCount = totalVisibleCharacters;
                }

                if (_hasTextChanged)
                {
                    // Re-reads the count after TextMeshPro reports a change, because the cached
                    // total would otherwise be stale.
                    totalVisibleCharacters = textInfo.characterCount;
                    _hasTextChanged = false;
                }

                textComponent.maxVisibleCharacters = visibleCount;
                visibleCount += 1;
                yield return new WaitForEndOfFrame();
            }

            if (soundChannel != null)
            {
                soundChannel.Stop();
                soundChannel = null;
            }

            _status = Status.IDLE;

            if (cursorEnabled)
            {
                StartCoroutine(IdleCursor());
            }
        }

        private IEnumerator IdleCursor()
        {
            // After the reveal, maxVisibleCharacters equals the page length, so the appended
            // cursor stays hidden until the first blink adds it.
            _textComponent.text = _textComponent.text + CURSOR_CHAR;
            while (_status == Status.IDLE)
            {
                yield return new WaitForSeconds(CURSOR_DELAY);
                _textComponent.maxVisibleCharacters += CURSOR_CHAR.Length;
                yield return new WaitForSeconds(CURSOR_DELAY);
                _textComponent.maxVisibleCharacters -= CURSOR_CHAR.Length;
            }
        }

        private void OnDestroy()
        {
            if (soundChannel != null)
            {
                soundChannel.Stop();
                soundChannel = null;
            }
        }
    }
}
