/*
 * Registers itself with the free-mode state on awake, showing the platform when the view is from
 * above and hiding it from beneath.
 */
using UnityEngine;
using Game.Facades;
using Garvotor.Utils;

namespace Game.Logic.Gameplay
{
    public class FreeModeCameraController : CameraController
    {
        override protected void OnAwake()
        {
            MonoBehaviourSingleton<GameLogic>.Instance.GetGameStateFreeMode().Camera = this;
        }

        override protected void LookingFromAbove()
        {
            base.LookingFromAbove();
            AbstractFacade<FreeModeFacade>.Instance.GetPlatformController().Show();
        }

        override protected void LookingFrombeneath()
        {
            base.LookingFrombeneath();
            AbstractFacade<FreeModeFacade>.Instance.GetPlatformController().Hide();
        }
    }
}
