/*
 * Loading step: asks the server which game features are on for this player (free mode, helping
 * hand, limited hypercube, ...) and hands them to the feature service.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class LoadAvailableFeaturesTask : LoadingTask
    {
        public LoadAvailableFeaturesTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            yield return CallUntilSuccess<List<string>>(
                (onSuccess, onError) => GameInstances.commandsManager.GetAvailableFeatures(onSuccess, onError),
                features =>
                {
                    FeatureService.Instance.SetFeatures(features);
                    Debug.LogFormat("Features on: {0}", string.Join(", ", features.ToArray()));
                });
        }
    }
}
