/*
 * Recolours the BackgroundFader under a given camera with two colours taken from the task
 * parameters, in one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Utils;
using UnityEngine;

namespace Game.Tasks
{
    public class SetBackgroundFaderColorsSubTask : AbstractSubTask
    {
        public SetBackgroundFaderColorsSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }
        
        public override bool AtOnce()
        {
            return true;
        }
        
        public override IEnumerator Update()
        {
            var camera  = GetParameterValue<Camera>("camera");
            var color1  = GetParameterValue<Color>("color1");
            var color2  = GetParameterValue<Color>("color2");

            // The fader is searched on the camera's object and its children; all three parameters
            // are required here.
            var fader = camera.gameObject.GetComponentInChildren<BackgroundFader>();
            fader.UpdateColor(color1, color2);

            yield return null;
        }
    }
}
