/*
 * Loading step: reads the build's local properties (server URL, profile, cheats, proxy) so every
 * later step finds them loaded.
 */
using System.Collections;
using Game.Settings;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class LoadPropertiesLoadingTask : LoadingTask
    {
        public LoadPropertiesLoadingTask(float weight) : base(weight)
        {
        }

        protected override IEnumerator Execute()
        {
            var profile = LocalProperties.GetEnum<Profile>("profile", true);
            Debug.LogFormat("Local properties loaded: profile {0}, server {1}, cheats allowed {2}",
                profile, LocalProperties.GetString("server.url"), LocalProperties.GetString("allowCheats"));
            yield break;
        }
    }
}
