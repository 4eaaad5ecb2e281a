/*
 * The shop (MainScreen.GoToShopScreen): a button per product the loading readied
 * (GetProductsLoadingTask), with the price its store shows. A tap buys the product through the
 * shop's store strategy (ShopStrategyFactory) and hands the transaction to the server, which pays
 * and delivers it; once claimed, an app store's purchase sends its revenue to analytics. A failed
 * purchase says so, one the buyer cancelled does not. Where cheats are allowed, the cheat panel
 * shows ShopPopupHelper's add-funds buttons while the shop is open.
 */
using System.Collections;
using System.Collections.Generic;
using Game.Loading.Tasks;
using Game.Localization;
using Game.Metrics;
using Game.Settings;
using Game.Shop.Markets;
using Game.Shop.Products;
using Game.Utils;
using Garvotor.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class ShopPopup : UIPopup
    {
        public const string POPUP_NAME = "ShopPopup";

        public Transform ProductsContainer;
        public Button ProductTemplate;

        private ShopPopupHelper _cheatHelper;
        private bool _buying;

        protected override void OnPopupInit(UIPopupParameters parameters)
        {
            foreach (var product in GetProductsLoadingTask.Products ?? new List<ShopProduct>())
            {
                var button = Instantiate(ProductTemplate, ProductsContainer);
                button.name = product.PurchaseId;
                button.GetComponentInChildren<TMP_Text>(true).text = GameLocalizationManager.Instance.getText("TID_shop_product",
                    new[] { product.PurchaseId, product.LocalizedCost.Text });
                var toBuy = product;
                button.onClick.AddListener(() => StartCoroutine(Buy(toBuy)));
                button.gameObject.SetActive(true);
            }

            if (Debug.isDebugBuild || (LocalProperties.GetBool("allowCheats") ?? false))
            {
                _cheatHelper = new ShopPopupHelper();
                _cheatHelper.ShowButtons();
            }
        }

        private IEnumerator Buy(ShopProduct product)
        {
            if (_buying)
            {
                yield break;
            }

            _buying = true;
            var strategy = GetProductsLoadingTask.ShopStrategy;
            var purchase = strategy.Purchase(product);
            yield return purchase;

            string error = purchase.Success ? null : purchase.ErrorCode;
            if (purchase.Success && !purchase.Data.Claimed)
            {
                var transaction = purchase.Data;
                bool claimed = false;
                GameInstances.commandsManager.ClaimPurchase(transaction, () => claimed = true, (code, message) => error = code);
                yield return new WaitUntil(() => claimed || error != null);
                if (claimed)
                {
                    transaction.Claimed = true;
                    strategy.Confirm(transaction);
                    if (transaction.Market != Market.ValdelinStore)
                    {
                        AnalyticsManager.Instance.SendRevenue(product.PurchaseId, 1, product.LocalizedCost.Value, transaction.Receipt.Data,
                            product.LocalizedCost.Currency, transaction.Receipt.Signature);
                    }
                }
            }

            if (error != null && error != "cancel")
            {
                Debug.LogWarningFormat("Purchase of {0} failed: {1}", product, error);
                MessagePopup.Show("TID_shop", "TID_shop_purchase_failed");
            }
            _buying = false;
        }

        protected override void OnClosing()
        {
            if (_cheatHelper != null)
            {
                _cheatHelper.RemoveButtons();
            }
            base.OnClosing();
        }
    }
}
