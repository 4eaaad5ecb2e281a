/*
 * Sets visibility and interactability of HUD buttons on the UIManager's visible screen, in one
 * frame. Either property may be omitted to leave it unchanged; a comma-separated "buttons" list
 * limits the change to those names, otherwise every button on the screen is set.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Tasks
{
    public class SetHudButtonStateSubTask : AbstractSubTask
    {
        public SetHudButtonStateSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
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
            UIScreen screen = MonoBehaviourSingleton<UIManager>.Instance.GetVisibleScreen();
            if (buttonsStr != null)
            {
                // Split keeps surrounding spaces, so each entry must match a button name exactly;
                // unlike the popup version, the screen is not asked whether it has the button
                // first.
                var buttons = buttonsStr.Split(',');
                foreach (var button in buttons)
                {
                    if (visible.HasValue)
                        screen.SetButtonVisible(button, visible.Value);
                    if (interactable.HasValue)
                        screen.SetButtonInteractable(button, interactable.Value);
                }
            }
            else
            {
                if (visible.HasValue)
                    screen.SetAllButtonsVisible(visible.Value);
                if (interactable.HasValue)
                    screen.SetAllButtonsInteractable(interactable.Value);
            }

            yield return null;
        }
    }
}
