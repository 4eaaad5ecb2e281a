/*
 * Default game rule. It holds a result type and an enabled flag and routes checks through the
 * overridable OnCheckCondition.
 */
using Garvotor.Logic.Challenges.Conditions;
using Game.Logic.Gameplay;
using UnityEngine;

namespace Game.Logic.Gameplay.GameRules
{
    public class BaseRule : IGameRule
    {
        protected RuleType.Result ruleType;

        protected bool enabled = true;

        public BaseRule()
        {
        }

        public RuleType.Result GetRuleType()
        {
            return this.ruleType;
        }

        public bool CheckCondition(GameplayData data)
        {
            return OnCheckCondition(data);
        }

        public virtual bool OnCheckCondition(GameplayData data)
        {
            return true;
        }

        public virtual void GameStart(GameplayData data)
        {
        }

        /// <summary>
        /// The game is reported as finished when the condition fails. Since the default check
        /// always returns true, a plain BaseRule never finishes the game.
        /// </summary>
        public virtual bool GameFinish(GameplayData data)
        {
            return !CheckCondition(data);
        }

        /// <summary>
        /// The flag is only stored and reported; CheckCondition does not read it.
        /// </summary>
        public void SetEnabled(bool enabled)
        {
            this.enabled = enabled;
        }

        public bool IsEnabled
        {
            get { return enabled; }
        }

        public virtual string GetScreenModuleName()
        {
            return null;
        }
    }
}
