/*
 * What the game asks of the UI manager through GameInstances.uiManager.
 */
using System.Collections.Generic;

namespace Garvotor.UI
{
    public interface IUIManager
    {
        /// <summary>
        /// The default mode is HIDE_PREVIOUS; the overload below takes a mode without parameters.
        /// </summary>
        UIScreen ShowScreen(string name, UIBaseParameters parameters = null, UIScreenShowMode mode = UIScreenShowMode.HIDE_PREVIOUS);

        UIScreen ShowScreen(string name, UIScreenShowMode mode);

        T GetActiveScreen<T>(string name) where T : UIScreen;

        /// <summary>
        /// Parameters and callback may be left null; the overload below gives a mode but no
        /// callback.
        /// </summary>
        UIPopup ShowPopup(string name, UIPopupParameters parameters = null, UIPopup.OnPopupClosedDelegate callback = null, UIPopupShowMode mode = UIPopupShowMode.ForceOverlay);

        UIPopup ShowPopup(string name, UIPopupParameters parameters, UIPopupShowMode mode);

        bool AnyPopupActive { get; }

        List<UIPopup> GetActivePopups();

        void CloseAllPopups();

        void ShowWaitBlocker();

        void HideWaitBlocker();
    }
}
