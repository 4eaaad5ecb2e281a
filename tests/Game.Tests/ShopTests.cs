/*
 * Drives the shop popup by taps from a started base against the served backend. Start waits for
 * the base and the HUD's gem button. Tap waits for an object, lets half a second pass and clicks
 * it, and Text reads a TMP label by its scene path. The constructor subscribes Keep to Unity's log
 * so assertions can scan every message logged during the test, and Dispose unsubscribes before the
 * base teardown. PaidStore swaps, by reflection, the controller inside the shop's native strategy
 * for one whose purchases come back at once with a receipt. The first test opens it only after the
 * unpaid path is checked, and pairs it with the server's AppStorePaid check on the transaction id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Facades;
using Game.Loading.Tasks;
using Game.Logic;
using Game.Shop.Strategies;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop from the player's start, against the server stand-in and the unpaid app store.</summary>
    public class ShopTests : ServedGameTest
    {
        /// <summary>
        /// Scene paths are built by appending child names to these prefixes, so each ends in a
        /// slash, and GameObject.Find gets the full path from the root.
        /// </summary>
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        const string Shop = "UI/Canvas/Popups/ShopPopup/";
        const string Message = "UI/Canvas/Front/MessagePopup/";

        /// <summary>
        /// Holds the text of each log message received while this instance is subscribed; xUnit
        /// builds a new instance per test, so each test starts with an empty list.
        /// </summary>
        readonly List<string> log = new List<string>();

        /// <summary>
        /// Keeps only the message text and drops the stack trace and log type, so assertions match
        /// on text alone.
        /// </summary>
        void Keep(string condition, string stack, LogType type) => log.Add(condition);

        public ShopTests() => Application.logMessageReceived += Keep;

        public override void Dispose()
        {
            // Unsubscribing from the static log event first keeps later tests' messages out of
            // this instance's list.
            Application.logMessageReceived -= Keep;
            base.Dispose();
        }

        /// <summary>The app store paid, for this test alone: each purchase comes back with a Google Play receipt.</summary>
        sealed class PaidStore : IStoreController, IExtensionProvider
        {
            /// <summary>
            /// Flags for the non-public instance fields and the constructor that Open and
            /// InitiatePurchase reach through reflection.
            /// </summary>
            const System.Reflection.BindingFlags Hidden = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            /// <summary>
            /// The native strategy, which gets each purchase result through ProcessPurchase.
            /// </summary>
            readonly IStoreListener listener;
            /// <summary>
            /// The controller the native strategy held before Open; products, fetching and
            /// confirmations are forwarded to it unchanged.
            /// </summary>
            readonly IStoreController store;

            PaidStore(IStoreListener listener, IStoreController store)
            {
                this.listener = listener;
                this.store = store;
            }

            /// <summary>Hands the shop's app store strategy this paid store, in place of the stand-in it was readied with.</summary>
            public static void Open()
            {
                // Reads the private strategies list of the compound strategy held by the products
                // loading task, so that task must have set ShopStrategy before this call.
                var strategies = (List<IShopStrategy>)typeof(CompoundShopStrategy).GetField("strategies", Hidden).GetValue(GetProductsLoadingTask.ShopStrategy);
                // Single throws unless the list holds exactly one native strategy.
                var native = strategies.OfType<NativeShopStrategy>().Single();
                var store = (IStoreController)typeof(NativeShopStrategy).GetField("controller", Hidden).GetValue(native);
                var paid = new PaidStore(native, store);
                // Calling OnInitialized again, with the wrapper as both controller and extension
                // provider, makes the strategy route later purchases through InitiatePurchase
                // below.
                native.OnInitialized(paid, paid);
            }

            public ProductCollection products => store.products;

            /// <summary>
            /// Forwards by id so both overloads share one receipt path.
            /// </summary>
            public void InitiatePurchase(Product product) => InitiatePurchase(product.definition.id);

            /// <summary>
            /// Looks the product up in the forwarded collection, builds a receipt naming the store,
            /// the transaction id GPA.0001 and a payload with order and product ids, writes it onto
            /// the product, and hands the product to the listener inside this same call.
            /// </summary>
            public void InitiatePurchase(string productId)
            {
                var product = products.WithID(productId);
                // The payload is serialized to a string and stored as a single field, so the
                // receipt carries JSON as text inside JSON.
                var payload = new JSONClass { { "json", new JSONData("{\"orderId\":\"GPA.0001\",\"productId\":\"" + productId + "\"}") }, { "signature", new JSONData("c2lnbmVk") } };
                var receipt = new JSONClass { { "Store", new JSONData("GooglePlay") }, { "TransactionID", new JSONData("GPA.0001") }, { "Payload", new JSONData(payload.ToString()) } };
                // Product's transactionID and receipt setters are not public, so reflection writes
                // them before the listener reads the product.
                typeof(Product).GetProperty("transactionID").SetValue(product, "GPA.0001");
                typeof(Product).GetProperty("receipt").SetValue(product, receipt.ToString());
                // PurchaseEventArgs has only a non-public constructor, so Activator builds it from
                // the product with the same binding flags.
                listener.ProcessPurchase((PurchaseEventArgs)Activator.CreateInstance(typeof(PurchaseEventArgs), Hidden, null, new object[] { product }, null));
            }

            public void FetchAdditionalProducts(HashSet<ProductDefinition> definitions, Action success, Action<InitializationFailureReason> failure) =>
                store.FetchAdditionalProducts(definitions, success, failure);

            public void ConfirmPendingPurchase(Product product) => store.ConfirmPendingPurchase(product);

            /// <summary>
            /// No store extensions are offered, so every GetExtension call returns null.
            /// </summary>
            public T GetExtension<T>() where T : class => null;
        }

        /// <summary>
        /// Throws when the path is missing or carries no TMP_Text, so callers wait for the object
        /// first.
        /// </summary>
        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        static void Start()
        {
            StartGameTutorialDone();
            // The gem button on the map tab is the one the first test taps to open the shop.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "HcButton") != null);
        }

        static void Tap(string path)
        {
            // The click looks the object up again rather than reusing the one found while waiting,
            // and the half second lets it finish showing first.
            RunUntil(() => GameObject.Find(path) != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(path));
        }

        [Fact]
        public void TheHudOpensTheShopWhereGemsBuyCoinsShortOfGemsSaysSoAndTheAppStoreLeavesItUnpaidButPaidItsGemsArriveAndItsRevenueIsTagged()
        {
            Start();
            Tap(MapTab + "HcButton");
            // Waiting for a product entry, not only the popup, makes sure the product list exists
            // before labels are read.
            RunUntil(() => GameObject.Find(Shop + "Products/gems_small") != null);
            // A label shows the product id and its gem price, here 10.
            Assert.Equal("coins_small: 10", Text(Shop + "Products/coins_small/Label"));
            Assert.False(CheatUI.Instance.IsGroupActive("Shop")); // no add-funds buttons without cheats

            Tap(Shop + "Products/coins_small");
            // A guest starts with 200 coins and 20 gems, so buying coins_small for 10 gems leaves
            // 10 gems, and the coins rise by 500 to 700.
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == 700);
            Assert.Equal(10, WalletFacade.Instance.GetHardCurrency());
            // The HUD texts are awaited apart from the wallet values read above.
            RunUntil(() => Text("UI/Canvas/Screens/MainScreen/UserUI/ScTxt") == "700" && Text("UI/Canvas/Screens/MainScreen/UserUI/HcTxt") == "10");

            // With 10 gems left, a 40-gem pack fails and shows the message popup titled with the
            // NO_GEMS key.
            Tap(Shop + "Products/coins_large"); // 40 gems
            RunUntil(() => GameObject.Find(Message) != null);
            Assert.Equal("NO_GEMS", Text(Message + "Title"));
            Tap(Message + "OkButton");
            // Waiting for the message to close keeps the next tap from landing on it.
            RunUntil(() => GameObject.Find(Message) == null);

            // Without PaidStore the store leaves the purchase unpaid: the error message shows,
            // both balances stay at 10 and 700, and none of the three analytics revenue lines is
            // logged.
            Tap(Shop + "Products/gems_small");
            RunUntil(() => GameObject.Find(Message) != null);
            Assert.Equal("The purchase could not be completed.", Text(Message + "Message"));
            Assert.Equal(10, WalletFacade.Instance.GetHardCurrency());
            Assert.Equal(700, WalletFacade.Instance.GetSoftCurrency());
            Assert.DoesNotContain(log, l => l.StartsWith("Amplitude: revenue") || l.StartsWith("Appboy: purchase") || l.Contains("af_purchase"));
            Tap(Message + "OkButton");

            // From here each purchase returns with a receipt, and the server accepts a claim only
            // when its transactionId matches the one PaidStore writes.
            PaidStore.Open();
            server.AppStorePaid = claim => (string)claim["transactionId"] == "GPA.0001";
            Tap(Shop + "Products/gems_small");
            // gems_small adds 50 gems, so 10 become 60.
            RunUntil(() => WalletFacade.Instance.GetHardCurrency() == 60);
            Assert.Contains("Amplitude: revenue gems_small x1 at 0.99 with receipt", log);
            // The purchase line carries the signature taken from the receipt's payload.
            Assert.Contains(log, l => l.StartsWith("Appboy: purchase gems_small x1 at 0.99 USD") && l.Contains("ReceiptSignature=c2lnbmVk"));
            Assert.Contains(log, l => l.StartsWith("AppsFlyer:") && l.Contains("af_purchase") && l.Contains("gems_small"));
            Assert.Null(GameObject.Find(Message));
        }

        [Fact]
        public void ShortOfGemsTheNoCurrencyPopupLeadsToTheShopWhoseAddFundsCheatsWorkWhereAllowed()
        {
            // Appending both flags before the start turns on the Shop cheat group for this run;
            // the first test, without them, finds the group off.
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "allowCheats=true\ncheat.enabled=true\n");
            Start();
            // From the starting 20 gems down to 10, short of the patch's price.
            WalletFacade.Instance.UpdateHardCurrency(-10); // the patch costs 15
            // Pressing the locked patch opens its unlock tooltip, and buying it with too few gems
            // opens the no-currency popup whose OK leads to the shop.
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_b")));
            Tap("UI/Canvas/Popups/PopupToolTipUnlock/BuyButton");
            Tap("UI/Canvas/Popups/NoMoreCurrencyPopup/OkButton");
            RunUntil(() => GameObject.Find(Shop + "Products/coins_small") != null);
            Assert.True(CheatUI.Instance.IsGroupActive("Shop"));
            Tap("UI/Canvas/Front/Cheats/Panel/CheatGroup Shop/Gems x10");
            // The cheat adds 10 gems to the 10 left, giving 20.
            RunUntil(() => WalletFacade.Instance.GetHardCurrency() == 20);

            Tap(Shop + "CloseButton");
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/ShopPopup") == null);
            // Closing the shop hides the Shop cheat group again.
            Assert.False(CheatUI.Instance.IsGroupActive("Shop"));
        }
    }
}
