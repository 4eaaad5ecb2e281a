/*
 * Shows a tooltip whose level label is filled with the literal 4, and destroys it after three
 * seconds or on the first primary mouse press, whichever comes first.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Flow;
using Garvotor.Localization;
using UnityEngine;
using Game.Facades;
using Game.PlayerData;

namespace Game.UI
{
    public class LockedFreeModeTooltip : MonoBehaviour
    {
        void Awake()
        {
            StartCoroutine(CloseInAWhile());
            var parameters = new Dictionary<string, object>() { { "level", 4.ToString() }};
            LocalizationHelper.RefreshDynamicLabels(gameObject, parameters);
        }

        private IEnumerator CloseInAWhile()
        {
            yield return new WaitForSeconds(3f);
            CloseTooltip();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                CloseTooltip();
            }
        }

        private void CloseTooltip()
        {
            // Stops the timer so that a tap-close and the timed close cannot both run.
            StopAllCoroutines();
            Destroy(gameObject);
        }
    }

}
