/*
 * Base for buyable map objects: when a purchase lacks currency, it shows a popup naming that
 * currency, and confirming with Ok opens the shop through the active main screen.
 */
using Game.Facades;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;

namespace Game.Utils
{
    public class MapPurcheseableGameObject : ClickeableGameObject
    {
        /// <summary>
        /// Does nothing here; subclasses may override it.
        /// </summary>
        public virtual void SetLayer(int layer)
        {
        }

        protected void ShowMessagePopupNoCoins()
        {
            ShowMessagePopupNoCurrency("cubes");
        }

        protected void ShowMessagePopupNoGems()
        {
            ShowMessagePopupNoCurrency("gems");
        }

        protected void ShowMessagePopupNoCurrency(string currency)
        {
            NoMoreCurrencyPopup.Show(currency, delegate(UIPopup popup, UIPopupResult res)
            {
                // Any other result does nothing.
                if (res == UIPopupResult.Ok)
                {
                    OpenShopScreen();
                }
            });
        }

        private void OpenShopScreen()
        {
            MainScreen activeScreen = MonoBehaviourSingleton<UIManager>.Instance.GetActiveScreen<MainScreen>("MainScreen");
            // When no MainScreen is returned, the shop is not opened.
            if (activeScreen != null)
            {
                activeScreen.OnShopButtonClick();
            }
        }
    }
}
