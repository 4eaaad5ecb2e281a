/*
 * Writes one boolean into SessionFlags under a string key, both taken from required parameters,
 * and finishes in one frame.
 */
using System.Collections;
using System.Collections.Generic;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;

namespace Game.Tasks
{
    public class SetSessionFlagSubTask : AbstractSubTask
    {
        public SetSessionFlagSubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters)
        {
        }

        public override bool AtOnce()
        {
            return true;
        }

        public override IEnumerator Update()
        {
            var key = GetParameterValue<string>("key");
            var value = GetParameterValue<bool>("value");
            SessionFlags.SetFlag(key, value);
            yield return null;
        }
    }
}
