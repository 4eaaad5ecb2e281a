/*
 * Cheats for the model being built (cheat menu group "Gameplay", also run by the automatic
 * tutorial tasks): AddTime raises the running challenge's time limit by one time extension, and
 * CompleteModel builds every missing voxel in its right colour (clearing the wrong ones first),
 * waiting for play to start if it has not yet.
 */
using System.Collections;
using Game.Logic.Gameplay.GameRules;
using Game.Utils;
using UnityEngine;

namespace Game.Logic.Gameplay.Constructor
{
    public class ConstructorHelper : CheatHelper
    {
        private const string CHEAT_GROUP = "Gameplay";

        /// <summary>
        /// Seconds added when the time rule has no extension of its own.
        /// </summary>
        private const float DefaultExtraSeconds = 30f;

        private readonly GameVoxelConstructor _constructor;

        private readonly MatrixHelper _matrixHelper = new MatrixHelper();

        protected override string Group
        {
            get { return CHEAT_GROUP; }
        }

        public ConstructorHelper(GameVoxelConstructor constructor)
        {
            _constructor = constructor;
        }

        protected override void AddCheatButtons()
        {
            if (cheatUI == null)
            {
                return;
            }

            cheatUI.RemoveGroup(CHEAT_GROUP);
            AddButton("AddTime", AddTime, CHEAT_GROUP);
            AddButton("CompleteModel", CompleteModel, CHEAT_GROUP);
        }

        public void AddTime()
        {
            if (_constructor == null || _constructor.RulesManager == null || _constructor.GameStateData == null)
            {
                return;
            }

            TimeLimitRule timeRule = _constructor.RulesManager.GetRuleByType<TimeLimitRule>();
            if (timeRule == null)
            {
                timeRule = _constructor.RulesManager.GetRuleByType<TimeLimitResetRule>();
            }
            if (timeRule == null)
            {
                Debug.Log("Cheat AddTime: the challenge has no time limit");
                return;
            }

            float extraSeconds = timeRule.Extension != null ? (float)timeRule.Extension.Time.TotalSeconds : DefaultExtraSeconds;
            timeRule.TimeLimit += extraSeconds;
            _constructor.GameStateData.SetTimeLimit(timeRule.TimeLimit);
            Debug.LogFormat("Cheat AddTime: time limit now {0} s", timeRule.TimeLimit);
        }

        public void CompleteModel()
        {
            if (_constructor == null)
            {
                return;
            }

            if (_constructor.IsPlaying)
            {
                BuildMissingVoxels();
            }
            else
            {
                _constructor.StartCoroutine(CompleteWhenPlaying());
            }
        }

        private IEnumerator CompleteWhenPlaying()
        {
            while (_constructor != null && !_constructor.IsPlaying)
            {
                yield return null;
            }

            if (_constructor != null)
            {
                BuildMissingVoxels();
            }
        }

        private void BuildMissingVoxels()
        {
            Debug.Log("Cheat CompleteModel");
            _constructor.RemoveFakeIncorrectVoxels();

            foreach (var controller in _matrixHelper.GetElements(_constructor.ControllersMatrix))
            {
                if (controller.IsVisible && controller.IsCorrect)
                {
                    continue;
                }

                var position = controller.Definition.Position;
                if (controller.IsVisible)
                {
                    _constructor.ForceRemoveVoxel(position);
                    if (controller.IsVisible)
                    {
                        // Deleting is not allowed in this challenge: take the wrong voxel away here.
                        controller.SetVisibility(false);
                        _constructor.GameStateData.CurrentIncorrectVoxels--;
                    }
                }

                controller.SetSelectedColor(controller.Definition.Color);
                _constructor.CreateVoxel(position);
            }
        }
    }
}
