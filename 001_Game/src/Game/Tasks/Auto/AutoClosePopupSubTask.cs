/*
 * Automated task step that can first wait for any popup to open, waits delay seconds, and then
 * closes all popups. It logs an error instead when none is active by then.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Settings;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;
using Garvotor.UI;

namespace Game.Tasks.Auto
{
    public class AutoClosePopupSubTask : AutoAbtractSubTask
    {
        public AutoClosePopupSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        protected override bool IsDebugBuild()
        {
            // Cheats are allowed in debug builds or when the allowCheats property is true; a
            // missing property reads as false.
            return Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false);
        }

        protected override bool AutoEnabled()
        {
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            bool waitPopupOpen = TryGetParameterValue<bool>("waitPopupOpen", false);
            float delay = TryGetParameterValue("delay", 0f);

            UIManager uiManager = UIManager.Instance;

            if (waitPopupOpen)
            {
                Debug.Log("Waiting a popup to Open");

                // There is no timeout: the step keeps waiting for as long as no popup is active.
                while (!uiManager.AnyPopupActive)
                {
                    yield return null;
                }
            }

            float startTime = Time.time;
            Debug.Log("Waiting to close popup");

            while (Time.time - startTime <= delay)
            {
                yield return null;
            }

            // Popup activity is checked again after the delay, because popups may have closed
            // while the step was waiting.
            if (uiManager.AnyPopupActive)
            {
                Debug.Log("Closing popups");
                uiManager.CloseAllPopups();
            }
            else
            {
                Debug.LogError("No popup to close");
            }
        }
    }
}
