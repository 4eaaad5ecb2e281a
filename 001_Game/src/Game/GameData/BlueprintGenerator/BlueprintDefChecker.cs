/*
 * Validates a blueprint by running each rule in list order and returning the first non-null error,
 * or null when every rule passes.
 */
using System.Collections.Generic;
using Game.GameData;
using Game.Logic.FreeMode.FreeModeRules;

namespace Game.GameData.BlueprintGenerator
{
    public class BlueprintDefChecker
    {
        public static FreeModeRuleError CheckBlueprint(List<BaseFreeModeRule> rules, BlueprintDefinition bpDefinition)
        {
            // This rule is appended to the caller's own list, so it runs last, and each call with
            // the same list appends another copy.
            rules.Add(new ConnectionsFreeModeRule("TID_popup_freemode_error_connect"));
            
            foreach (var freeModeRule in rules)
            {
                FreeModeRuleError error = freeModeRule.ValidateBlueprint(bpDefinition);
                if (error != null)
                    return error;
            }
            return null;
        }
    }
}
