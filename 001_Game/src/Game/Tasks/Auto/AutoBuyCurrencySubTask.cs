/*
 * Automated task step that grants hard currency from the hc parameter and then soft currency from
 * sc through the commands manager, waiting wait seconds after each grant. It supplies the
 * debug-build and auto-tutorial checks to its base.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Settings;
using Game.Utils;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoBuyCurrencySubTask : AutoAbtractSubTask
    {
        public AutoBuyCurrencySubTask(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return false;
        }

        protected override bool IsDebugBuild()
        {
            // Cheats are allowed in debug builds or when the allowCheats property is true; a
            // missing property reads as false.
            return Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false);
        }

        protected override bool AutoEnabled()
        {
            return CheatTool.Instance.AutoTutorial ?? false;
        }

        public override IEnumerator UpdateAuto()
        {
            int softCurrencyToBuy = TryGetParameterValue<int>("sc", 0);
            int hardCurrencyToBuy = TryGetParameterValue<int>("hc", 0);
            float wait = TryGetParameterValue("wait", 0f);
            float startTime = Time.time;

            // A zero or negative amount skips both the grant and its wait.
            if (hardCurrencyToBuy > 0)
            {
                GameInstances.commandsManager.AddFunds("hc", hardCurrencyToBuy, null, null, null);

                // Because the test is <=, the loop yields at least one frame even when wait is 0.
                while (Time.time - startTime <= wait)
                {
                    yield return null;
                }
            }
                
            if (softCurrencyToBuy > 0)
            {
                GameInstances.commandsManager.AddFunds("sc", softCurrencyToBuy, null, null, null);

                // Restarted so the soft-currency wait is measured from its own grant, not from the
                // start of the step.
                startTime = Time.time;

                while (Time.time - startTime <= wait)
                {
                    yield return null;
                }
            }

            yield return null;
        }
    }
}
