/*
 * Plays the mascot's face animation for a dialogue ID and slides the face panel in or out.
 * AnimateEmotion looks up the animation trigger for the ID, sets it after 0.4 s, and sets
 * "default" 2.6 s later. A new call cancels any sequence still pending.
 */
using System.Collections;
using Garvotor.Tweening;
using Garvotor.Utils;
using Game.Localization;
using Game.Logic.Gameplay.Constructor;
using UnityEngine;

namespace Game.UI
{
    public class GameplayCharacterEmotions : MonoBehaviour
    {
        private const float TIME_SHOW_EMOTION = 0.4f;
        private const float TIME_DISABLE_EMOTION_AUTOMATIC = 2.6f;
        public Animator CharacterFaceAnimator;
        public TweenRectPosition CharacterFaceAnim;

        public void AnimateEmotion(string tid)
        {
            // The looked-up dialogue info's Animation field is used as the Animator trigger name.
            var characterInfo = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getDialogueInfo(tid, string.Empty);
            
            StopAllCoroutines();
            StartCoroutine(Animate(characterInfo.Animation));
        }

        IEnumerator Animate(string emotion)
        {
            yield return new WaitForSeconds(TIME_SHOW_EMOTION);
            CharacterFaceAnimator.SetTrigger(emotion);

            yield return new WaitForSeconds(TIME_DISABLE_EMOTION_AUTOMATIC);
            CharacterFaceAnimator.SetTrigger("default");
        }

        public void ShowFaceGameobject()
        {
            AnimateFaceGameobject(true);
        }

        public void HideFaceGameobject()
        {
            AnimateFaceGameobject(false);
        }

        private void AnimateFaceGameobject(bool forward)
        {
            // true plays the tween forward to show the face; false plays it backward to hide it.
            CharacterFaceAnim.Play(forward);
        }
    }
}
