/*
 * Swaps an idle panel for an info panel when the pointer enters, and swaps back two seconds later
 * or on the next enter. showingInfo records which of the two panels is currently visible.
 */
using UnityEngine;
using System.Collections;

namespace Game.UI
{
    public class LevelInfo : MonoBehaviour
    {
        public GameObject idleInfo;
        public GameObject overInfo;

        private bool showingInfo;

        void Awake()
        {
            idleInfo.SetActive(true);
            overInfo.SetActive(false);
        }

        public void OnPointerEnter()
        {
            // Cancels any pending hide timer so that an older coroutine cannot hide info that was
            // just shown again.
            this.StopAllCoroutines();

            if (!showingInfo)
            {
                idleInfo.SetActive(false);
                overInfo.SetActive(true);
                showingInfo = true;
                // Starts the two-second hide at once, so the info hides itself even if the pointer
                // never leaves.
                OnPointerExit();
            }
            else
            {
                // A second enter while the info is showing closes it immediately.
                showingInfo = false;
                idleInfo.SetActive(true);
                overInfo.SetActive(false);
            }
        }

        public void OnPointerExit()
        {
            if (showingInfo)
            {
                StartCoroutine(HideInfoInAWhile());
            }
        }

        private IEnumerator HideInfoInAWhile()
        {
            yield return new WaitForSeconds(2);

            showingInfo = false;
            idleInfo.SetActive(true);
            overInfo.SetActive(false);
        }
    }
}
