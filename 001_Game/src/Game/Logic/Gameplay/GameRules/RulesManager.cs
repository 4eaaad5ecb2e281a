/*
 * Keeps an ordered list of game rules and evaluates them in list order. GameUpdate reports whether
 * play continues, stopping at the first enabled rule whose check fails. GameFinish picks the first
 * enabled rule that reports a finish. Both skip disabled rules, but GameStart still reaches every
 * rule. Type lookups match exact runtime types only.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game.Logic.Gameplay.GameRules
{
    public class RulesManager
    {
        private enum ResultType
        {
            WIN,
            LOSE
        }
        private List<IGameRule> rules;

        public RulesManager()
        {
            rules = new List<IGameRule>();
        }

        public List<IGameRule> Rules
        {
            get { return rules; }
        }

        public void AddRule(IGameRule rule)
        {
            rules.Add(rule);
            Debug.Log("Add game rule " + rule.GetType());
        }

        /// <summary>
        /// With enableAll set, every rule in the list is enabled, including rules added earlier and
        /// not only newRules.
        /// </summary>
        public void AddRules(IGameRule[] newRules, bool enableAll = false)
        {
            rules.AddRange(newRules);
            if (enableAll)
            {
                for (int i = 0; i < rules.Count; i++)
                {
                    rules[i].SetEnabled(true);
                }
            }
        }

        public void RemoveRule(IGameRule rule)
        {
            rules.Remove(rule);
        }

        public void GameStart(GameplayData data)
        {
            for (int i = 0; i < this.rules.Count; i++)
            {
                rules[i].GameStart(data);
            }
        }

        public bool GameUpdate(GameplayData data)
        {

            // An empty list, or one with no enabled rules, yields true.
            bool result = true;
            for (int i = 0; i < this.rules.Count; i++)
            {
                if (rules[i].IsEnabled)
                {
                    result = rules[i].CheckCondition(data);
                    if (!result)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when no enabled rule reports a finish. When several rules do, list order
        /// decides which one is returned.
        /// </summary>
        public IGameRule GameFinish(GameplayData data)
        {

            for (int i = 0; i < this.rules.Count; i++)
            {
                if (rules[i].IsEnabled && rules[i].GameFinish(data))
                {
                    return rules[i];
                }
            }
            return null;
        }

        public T GetRuleByType<T>() where T : IGameRule
        {
            for (int i = 0; i < rules.Count; i++)
            {
                // Exact type comparison, so asking for TimeLimitRule does not return a
                // TimeLimitResetRule. The method returns default(T) when no rule matches.
                if (rules[i].GetType() == typeof(T))
                {
                    return (T)rules[i];
                }
            }
            return default(T);
        }

        public static bool RulesSetContainsType<T>(IGameRule[] rulesSet) where T : IGameRule
        {
            for (int i = 0; i < rulesSet.Length; i++)
            {
                if (rulesSet[i].GetType() == typeof(T))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
