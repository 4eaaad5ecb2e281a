/*
 * Loading step of cheat-enabled builds (debug build or allowCheats): on a first launch, before the
 * guest sign-up, offers the player presets popup, which can sign the device up as a prepared player
 * (tutorial done, islands completed, ...). Loading goes on once the popup is closed.
 */
using System.Collections;
using Game.Facades;
using Game.Settings;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;

namespace Game.Loading.Tasks
{
    public class ShowPlayerPresetsLoadingTask : LoadingTask
    {
        public ShowPlayerPresetsLoadingTask() : base(1.0f)
        {
        }

        private static bool CheatsAllowed
        {
            get { return Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false); }
        }

        protected override IEnumerator Execute()
        {
            if (!CheatsAllowed || PlayerFacade.Instance.IsSignedUp())
            {
                yield break;
            }

            var closed = false;
            var popup = MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(PlayerPresetsPopup.POPUP_NAME, null, (shown, result) => closed = true);
            if (popup == null)
            {
                yield break;
            }

            while (!closed)
            {
                yield return null;
            }
        }
    }
}
