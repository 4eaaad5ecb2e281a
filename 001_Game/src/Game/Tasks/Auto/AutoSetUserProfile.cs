/*
 * Automated task step that creates a profile named "AutoTest" with fixed gender, avatar and
 * numeric values through the commands manager, then yields once.
 */
using System.Collections;
using System.Collections.Generic;
using Game.PlayerData;
using Game.Settings;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using UnityEngine;

namespace Game.Tasks.Auto
{
    public class AutoSetUserProfile : AutoAbtractSubTask
    {
        public AutoSetUserProfile(Dictionary<string, ITaskParameter> parameters) : base(parameters) {}

        public override bool AtOnce()
        {
            return true;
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
            Game.Utils.GameInstances.commandsManager.CreateProfile("AutoTest", UserGender.MALE, 18, UserAvatar.AVATAR_C);
            yield return null;
        }
    }
}
