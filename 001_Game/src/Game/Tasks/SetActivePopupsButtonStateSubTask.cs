/*
 * Changes visibility and interactability of buttons on every popup the UIManager reports as
 * active, in one frame. The "visible" and "interactable" parameters are optional, and a missing
 * one leaves that property untouched. With "buttons" set only the named buttons change; without it
 * every button of each popup changes.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Tasks
{
    public class SetActivePopupsButtonStateSubTask : AbstractSubTask
    {
        public SetActivePopupsButtonStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool? visible = TryGetParameterValue<bool?>("visible");
            bool? interactable = TryGetParameterValue<bool?>("interactable");
            string buttonsStr = TryGetParameterValue<string>("buttons");
            List<UIPopup> popups = MonoBehaviourSingleton<UIManager>.Instance.GetActivePopups();
            if (buttonsStr != null)
            {
                // Names are split on commas with no trimming, so "ok,close" targets ok and close,
                // while "ok, close" targets " close" with its leading space.
                var buttons = buttonsStr.Split(',');
                foreach (var button in buttons)
                {
                    // For each name, visibility is set before interactability.
                    if (visible.HasValue)
                        SetButtonVisible(popups, button, visible.Value);
                    if (interactable.HasValue)
                        SetButtonInteractable(popups, button, interactable.Value);
                }
            }
            else
            {
                if (visible.HasValue)
                    SetAllButtonsVisible(popups, visible.Value);
                if (interactable.HasValue)
                    SetAllButtonsInteractable(popups, interactable.Value);
            }
            yield return null;
        }
        
        private void SetButtonInteractable(List<UIPopup> popups, string button, bool interactableValue)
        {
            foreach (var popup in popups)
            {
                // Popups without the named button are skipped, so a name present on only one popup
                // changes just that one.
                if(popup.HasButton(button))
                    popup.SetButtonInteractable(button, interactableValue);
            }
        }

        private void SetButtonVisible(List<UIPopup> popups, string button, bool visibleValue)
        {
            foreach (var popup in popups)
            {
                if(popup.HasButton(button))
                    popup.SetButtonVisible(button, visibleValue);
            }
        }
        
        private void SetAllButtonsInteractable(List<UIPopup> popups, bool value)
        {
            foreach (var popup in popups)
                popup.SetAllButtonsInteractable(value);
        }

        private void SetAllButtonsVisible(List<UIPopup> popups, bool value)
        {
            foreach (var popup in popups)
                popup.SetAllButtonsVisible(value);
        }
    }
}
