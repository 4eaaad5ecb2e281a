/*
 * A popup with no logic beyond its name constant; the Android back key closes it with the CANCEL
 * result.
 */
using Game.Localization;
using Game.Logic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;


using Garvotor.UI;
using Garvotor.Utils;


namespace Garvotor.Game.UI.Popups.NoMoreHypercubesPopup
{
    public class NoMoreHypercubesPopup : UIPopup
    {
        public const string POPUP_NAME = "NoMoreHypercubesPopup";

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
