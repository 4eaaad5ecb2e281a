/*
 * A condition a model built in free mode must meet before it can be saved. The free-mode state
 * carries its rules in GameStateFreeModeParameters; BlueprintDefChecker runs them on the generated
 * blueprint. (Also known as IFreeModeRule: the two names were one concept and are joined here.)
 */
using Game.GameData;

namespace Game.Logic.FreeMode.FreeModeRules
{
    public abstract class BaseFreeModeRule
    {
        /// <summary>
        /// Null when the blueprint meets the rule, otherwise the reason it does not.
        /// </summary>
        public abstract FreeModeRuleError ValidateBlueprint(BlueprintDefinition bpDefinition);
    }
}
