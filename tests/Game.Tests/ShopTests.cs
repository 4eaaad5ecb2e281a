using System.IO;
using Game.Facades;
using Game.Logic;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The shop from the player's start, against the server stand-in and the unpaid app store.</summary>
    public class ShopTests : ServedGameTest
    {
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        const string Shop = "UI/Canvas/Popups/ShopPopup/";
        const string Message = "UI/Canvas/Front/MessagePopup/";

        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        static void Start()
        {
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "HcButton") != null);
        }

        static void Tap(string path)
        {
            RunUntil(() => GameObject.Find(path) != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(path));
        }

        [Fact]
        public void TheHudOpensTheShopWhereGemsBuyCoinsShortOfGemsSaysSoAndTheAppStoreLeavesItUnpaid()
        {
            Start();
            Tap(MapTab + "HcButton");
            RunUntil(() => GameObject.Find(Shop + "Products/gems_small") != null);
            Assert.Equal("coins_small: 10", Text(Shop + "Products/coins_small/Label"));
            Assert.False(CheatUI.Instance.IsGroupActive("Shop")); // no add-funds buttons without cheats

            Tap(Shop + "Products/coins_small");
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == 700);
            Assert.Equal(10, WalletFacade.Instance.GetHardCurrency());
            RunUntil(() => Text("UI/Canvas/Screens/MainScreen/UserUI/ScTxt") == "700" && Text("UI/Canvas/Screens/MainScreen/UserUI/HcTxt") == "10");

            Tap(Shop + "Products/coins_large"); // 40 gems
            RunUntil(() => GameObject.Find(Message) != null);
            Assert.Equal("NO_GEMS", Text(Message + "Title"));
            Tap(Message + "OkButton");
            RunUntil(() => GameObject.Find(Message) == null);

            Tap(Shop + "Products/gems_small");
            RunUntil(() => GameObject.Find(Message) != null);
            Assert.Equal("The purchase could not be completed.", Text(Message + "Message"));
            Assert.Equal(10, WalletFacade.Instance.GetHardCurrency());
            Assert.Equal(700, WalletFacade.Instance.GetSoftCurrency());
        }

        [Fact]
        public void ShortOfGemsTheNoCurrencyPopupLeadsToTheShopWhoseAddFundsCheatsWorkWhereAllowed()
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "allowCheats=true\ncheat.enabled=true\n");
            Start();
            WalletFacade.Instance.UpdateHardCurrency(-10); // the patch costs 15
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_b")));
            Tap("UI/Canvas/Popups/PopupToolTipUnlock/BuyButton");
            Tap("UI/Canvas/Popups/NoMoreCurrencyPopup/OkButton");
            RunUntil(() => GameObject.Find(Shop + "Products/coins_small") != null);
            Assert.True(CheatUI.Instance.IsGroupActive("Shop"));
            Tap("UI/Canvas/Front/Cheats/Panel/CheatGroup Shop/Gems x10");
            RunUntil(() => WalletFacade.Instance.GetHardCurrency() == 20);

            Tap(Shop + "CloseButton");
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/ShopPopup") == null);
            Assert.False(CheatUI.Instance.IsGroupActive("Shop"));
        }
    }
}
