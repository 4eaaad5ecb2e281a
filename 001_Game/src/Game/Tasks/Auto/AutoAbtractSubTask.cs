/*
 * A step that plays the tutorial by itself (a cheat): it does its work only when cheats are allowed
 * and the automatic tutorial is on, and otherwise ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks.Auto
{
    public abstract class AutoAbtractSubTask : AbstractSubTask
    {
        protected AutoAbtractSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        protected abstract bool IsDebugBuild();

        protected abstract bool AutoEnabled();

        public abstract IEnumerator UpdateAuto();

        public override IEnumerator Update()
        {
            if (IsDebugBuild() && AutoEnabled())
            {
                yield return UpdateAuto();
            }
        }
    }
}
