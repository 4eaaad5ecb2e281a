/*
 * Shows an informational popup under a fixed prefab name with empty parameters, forwarding the
 * optional close callback; the Android back key closes it with a No result.
 */
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.UI
{
    public class LockedIslandInfoPopup : UIPopup
    {
        private const string POPUP_NAME = "LockedIslandInfoPopup";
        
        public static void Show(int requiredLevel, OnPopupClosedDelegate  callback = null)
        {
            var parameters = new UIPopupParameters();
            UIManager.Instance.ShowPopup(POPUP_NAME, parameters, callback);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.No);
        }
    }
}
