/*
 * Switches the pixel drag threshold on the scene's EventSystem between two settings and stores the
 * component in the "eventSystem" parameter.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.UI;
using UnityEngine;

namespace Game.Tasks
{
    public class SetPixelDragThresholdSubTask : AbstractSubTask
    {
        
        private PixelDragThreshold eventSystem;
        
        public SetPixelDragThresholdSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            var resetThreshold = TryGetParameterValue("reset", false);
            
            // With reset false, only a component already stored under "eventSystem" is acted on;
            // if none is stored, nothing happens.
            eventSystem = TryGetParameterValue("eventSystem", (PixelDragThreshold)null);

            if (resetThreshold)
            {
                // The component is found by the object name "EventSystem"; storing it under the
                // key read above lets a run with reset false call ResetPixelDragThreshold on that
                // same component.
                eventSystem = GameObject.Find("EventSystem").GetComponent<PixelDragThreshold>();
                eventSystem.SetPrevPixelDragThreshold();
                SetParameterValue("eventSystem", eventSystem);
            }
            else if(eventSystem != null)
            {
                eventSystem.ResetPixelDragThreshold();
            }

            yield return null;
        }
    }
}
