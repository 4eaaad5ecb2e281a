/*
 * Enables or disables the gameplay camera exposed by GameplayFacade, following the required
 * boolean "enabled" parameter, and finishes in one frame.
 */
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Game.Facades;
using JetBrains.Annotations;
using System.Collections;
using System.Collections.Generic;

namespace Game.Tasks
{
    /// <summary>
    /// UsedImplicitly tells JetBrains analysers the type is created indirectly, so they do not
    /// report it as unused.
    /// </summary>
    [UsedImplicitly]
    public class SetCameraEnabledSubTask : AbstractSubTask
    {
        public SetCameraEnabledSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            bool enabled = GetParameterValue<bool>("enabled");
            AbstractFacade<GameplayFacade>.Instance.GetCamera().SetCameraEnabled(enabled);
            yield return null;
        }
    }
}
