/*
 * A rule that is always enabled, reports result NONE and always passes its check, so the inherited
 * GameFinish always returns false.
 */
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.GameRules;
using SimpleJSON;

public class AutocolorRule : BaseRule
{
    public AutocolorRule()
    {
        this.enabled = true;

        this.ruleType = RuleType.Result.NONE;
    }

    public static AutocolorRule Create(JSONNode properties)
    {
        return new AutocolorRule();
    }

    public override bool OnCheckCondition(GameplayData data)
    {
        return true;
    }
}
