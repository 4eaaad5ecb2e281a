/*
 * Shows the combo streak as a timer fill, a localized combo label and shake effects, refreshed on
 * each UpdateView call. In rush mode the fill follows timeRatio. The Exploit animation plays once
 * on entry, and the container shakes while less than 20% of the time remains. Outside rush mode
 * the fill is progressRatio times timeRatio. A streak of 2 or more shows the combo label, which
 * pops to full size when the streak changes and then shrinks with the remaining time. LastValue
 * and showingRushMode carry state between calls, and Start must run first so the label template
 * exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Garvotor.Tweening;
using Garvotor.Localization;
using System.Collections.Generic;
using Garvotor.Tasks;

namespace Game.UI
{
    public class ChainedStreakModule : MonoBehaviour, IScreenModule
    {
        /// <summary>
        /// Streak from the last non-rush call, compared with the new one to detect a change.
        /// </summary>
        private int LastValue;

        public Transform progressContainer;

        public Image TimerSlider;

        public GameObject comboText;

        public TextMeshProUGUI exploitText;

        private const float TEXT_MAX_SIZE = 2.5f;

        private LabelLocalization[] comboLabels;

        private Dictionary<string, object> comboReplace;

        private bool showingRushMode = false;

        void Start()
        {
            LastValue = 0;
            TimerSlider.fillAmount = 0f;
            comboText.SetActive(false);
            GetComponent<Animator>().Play("Idle");

            // Value filled into the "combo" placeholder of the label templates. RefreshTexts
            // overwrites it with the current streak.
            comboReplace = new Dictionary<string, object> 
            {
                { "combo", 0 }
            };

            // The returned labels are kept so later refreshes reuse them instead of searching
            // comboText again.
            comboLabels = LocalizationHelper.RefreshTemplateLabels(comboText, comboReplace);
        }

        private void RefreshTexts(int streak)
        {
            comboReplace["combo"] = streak;
            LocalizationHelper.RefreshTemplateLabels(comboLabels, comboReplace);
        }

        public void UpdateView(int streak, bool isInRushMode, float timeRatio, float progressRatio)
        {
            if (isInRushMode)
            {
                TimerSlider.fillAmount = timeRatio;
                if (!showingRushMode)
                {
                    showingRushMode = true;
                    comboText.SetActive(false);
                    GetComponent<Animator>().Play("Exploit");
                }
                else if (timeRatio < 0.2f)
                {
                    // Once in rush mode, this shake is requested again on every call while
                    // timeRatio stays below 0.2.
                    TaskConfiguredManager.Instance.Execute("ShakeObject", new TaskParameters<GameObject, float, Vector3>(progressContainer.gameObject, 0.6f, new Vector3(1, 1, 1)));
                }
            }
            else
            {
                // For example, progress 0.5 and time 0.8 give a fill of 0.4.
                TimerSlider.fillAmount = progressRatio * timeRatio;
                if (streak < 2)
                    comboText.SetActive(false);
                else
                {
                    UpdateTextSize(streak, timeRatio);

                    comboText.SetActive(true);
                    RefreshTexts(streak);
                }

                // Shakes lightly on any change to a non-zero streak, including a drop such as 5 to
                // 1. A reset to 0 does not shake.
                if (LastValue != streak && streak != 0)
                    TaskConfiguredManager.Instance.Execute("ShakeObject", new TaskParameters<GameObject, float, Vector3>(progressContainer.gameObject, 0.2f, new Vector3(2, 2, 2)));

                LastValue = streak;
                // Clearing the flag here makes the next rush entry play Exploit again.
                showingRushMode = false;
            }
        }

        private void UpdateTextSize(int streak, float timeRatio)
        {
            // A new streak value tweens the label to 2.5 over 0.2 s. An unchanged streak scales it
            // directly: with timeRatio 0.6 the scale is 2.5 × 0.6 = 1.5.
            if (LastValue != streak)
                ShowTextMaxSize();
            else
                comboText.transform.localScale = Vector3.one * TEXT_MAX_SIZE * timeRatio;
        }

        private void ShowTextMaxSize()
        {
            TweenScale.Begin(comboText, 0.2f, Vector3.one * TEXT_MAX_SIZE);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Show()
        {
        }
    }
}
