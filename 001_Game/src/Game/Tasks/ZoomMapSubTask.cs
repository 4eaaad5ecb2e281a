/*
 * Zooms the map of the main state and the map of the base-building state, whichever exist, to the
 * same ratio over the same duration, then waits that many seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using Game.Base;
using Game.Logic;

namespace Game.Tasks
{
    public class ZoomMapSubTask : AbstractSubTask
    {
        public ZoomMapSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return false;
        }

        public override IEnumerator Update()
        {
            var startTime = UnityEngine.Time.time;
            var targetZoomRatio = GetParameterValue<float>("zoomRatio");
            var duration = GetParameterValue<float>("duration");

            GameStateMain gameStateMain = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain();

            // Each state is checked on its own, so both maps zoom when both states exist and none
            // does when neither exists, but the wait still runs.
            if (gameStateMain != null)
            {
                var mapZoom = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateMain().MapController;
                mapZoom.ZoomTo(targetZoomRatio, duration);
            }
            
            GameStateBaseBuilding gameStateBase = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding();
            
            if (gameStateBase != null)
            {
                var baseMapController = MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateBaseBuilding().MapController;
                baseMapController.ZoomTo(targetZoomRatio, duration);
            }
            
            // The wait is measured from startTime taken before the zoom calls, so with duration
            // 1.5 the subtask ends on the first frame after 1.5 seconds of Time.time have passed.
            while (UnityEngine.Time.time - startTime <= duration)
            {
                yield return null;
            }
        }
    }
}
