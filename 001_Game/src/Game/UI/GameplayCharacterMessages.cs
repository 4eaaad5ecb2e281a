/*
 * Shows the mascot's text in the right or wrong color and slides a mask tween in, then out after a
 * timer. IsMessageActive stays true from the show until the hide tween has finished.
 * GameplayCharacter and GameplayCharacterPoke read it to avoid overlapping messages.
 */
using System.Collections;
using Garvotor.Tweening;
using Game.Logic.Gameplay.Constructor;
using TMPro;
using UnityEngine;

namespace Game.UI
{
    public class GameplayCharacterMessages : MonoBehaviour
    {
        private const float TIME_HIDE_MESSAGE_AUTOMATIC = 3f;
        
        public TextMeshProUGUI Dialogues;
        public TweenRectPosition MaskAnimationTween;
        public TextColorGameplayState TextColorsState;

        [HideInInspector]
        public bool IsMessageActive = false;

        public void ShowAndAnimateMessage(string msg, bool isRight, float timerToHide = TIME_HIDE_MESSAGE_AUTOMATIC)
        {
            Dialogues.color = isRight ? TextColorsState.RightColor : TextColorsState.WrongColor;
            Dialogues.text = msg;
            AnimateMessage(true, timerToHide);
        }

        public void HideMessage()
        {
            AnimateMessage(false, 0f);
        }

        private void AnimateMessage(bool active, float timeToHide)
        {
            // Stopping the previous coroutine keeps an earlier pending auto-hide from cutting off
            // the new message.
            StopAllCoroutines();
            StartCoroutine(ShowAndHideAutomatic(active, timeToHide));
        }

        private IEnumerator ShowAndHideAutomatic(bool active, float timeToHideAutomatic)
        {
            if (active)
            {
                MaskAnimationTween.Play(true);
                IsMessageActive = true;
                // With the default, the text stays for 3 s, then takes the mask tween's Duration
                // to hide. The flag clears only after both.
                yield return new WaitForSeconds(timeToHideAutomatic);
            }
            // HideMessage comes straight here because active is false. IsMessageActive stays true
            // until the hide tween's duration has passed.
            MaskAnimationTween.Play(false);
            yield return new WaitForSeconds(MaskAnimationTween.Duration);
            IsMessageActive = false;
        }
    }
}
