/*
 * Reads how many times the spot named by spotId has been collected and stores the count in the
 * times parameter for later steps.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Facades;
using Game.Graphic;
using Newtonsoft.Json;
using Garvotor.Tasks;
using UnityEngine;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Base
{
    public class GetSpotTimesCollectedSubTask : AbstractSubTask
    {
        public GetSpotTimesCollectedSubTask(Dictionary<string, ITaskParameter> parameters)
            : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            string spotId = GetParameterValue<string>("spotId");

            var spot = AbstractFacade<BaseFacade>.Instance.GetSpot(spotId);

            // The spot is used without a null check, so spotId must name an existing spot.
            TrySetParameterValue("times", spot.Collects);

            yield return null;
        }
    }
}
