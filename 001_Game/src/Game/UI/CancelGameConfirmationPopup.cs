/*
 * Confirmation popup: Show opens it over the background with empty parameters, and the Android
 * back key closes it with a CANCEL result.
 */
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.UI
{
    public class CancelGameConfirmationPopup : UIPopup
    {
        public const string POPUP_NAME = "CancelGameConfirmationPopup";

        public static void Show(OnPopupClosedDelegate callback = null)
        {
            UIPopupParameters @params = new UIPopupParameters();
            MonoBehaviourSingleton<UIManager>.Instance.ShowPopup(POPUP_NAME, @params, callback, UIPopupShowMode.BACKGROUND_IMMEDIATE);
        }

        public override void OnAndroidBackKey()
        {
            ClosePopup(UIPopupResult.CANCEL);
        }
    }
}
