using Game.Base;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The base map from the player's start, against the server stand-in.</summary>
    public class BaseTests : ServedGameTest
    {
        const string Lot1 = "BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/";
        const string InventoryCell = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabInventory(Clone)/Tabs/Slide/InventoryTabHypercube(Clone)/Scroll/Content/InventoryItemcommon(Clone)";

        public BaseTests()
        {
            StartGame();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)") != null);
        }

        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        /// <summary>Taps the idle spot, chooses the first inventory model and taps the spot again; waits until the model shows on it.</summary>
        static void PlaceFirstModelOn(GameObject spot)
        {
            Pointer.Press(Pointer.ScreenPoint(spot));
            RunUntil(() => GameObject.Find(InventoryCell) != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(InventoryCell));
            Engine.RunSeconds(0.5f);
            Pointer.Press(Pointer.ScreenPoint(spot));
            RunUntil(() => spot.transform.Find("modelParent/model").GetComponent<SpriteRenderer>().sprite != null);
        }

        [Fact]
        public void EachLotOfTheBaseShowsTheUnlockedOneOpensWithItsFreePatchAndALockedOneShowsItsLevel()
        {
            Assert.True(BaseFacade.Instance.GetLot("lot1").IsActive);
            Assert.NotNull(GameObject.Find(Lot1 + "Patch_a/Spot_2/SpotView(Clone)"));
            Assert.Null(GameObject.Find(Lot1 + "Patch_b/Spot_1/SpotView(Clone)"));
            Assert.NotNull(GameObject.Find(Lot1 + "Patch_b/UnlockSignHolder/PatchSign(Clone)"));
            Assert.Equal("Level 3", Text("BaseBuildingMap/Lot_2(Clone)/LockedSignHolder/LockedLotSign(Clone)/Level"));
            Assert.Null(GameObject.Find("BaseBuildingMap/Lot_2(Clone)/Lot_2View(Clone)/Patch_a/Spot_1/SpotView(Clone)"));
        }

        [Fact]
        public void TappingAnInactivePatchOffersItAndBuyingSpendsGemsAndOpensItsSpots()
        {
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find(Lot1 + "Patch_b")));
            Engine.RunSeconds(0.5f);
            Assert.Equal("Unlock 2 spots for 15 gems", Text("UI/Canvas/Popups/PopupToolTipUnlock/Text"));

            Pointer.Click(GameObject.Find("UI/Canvas/Popups/PopupToolTipUnlock/BuyButton"));
            RunUntil(() => GameObject.Find(Lot1 + "Patch_b/Spot_1/SpotView(Clone)") != null);
            Assert.Equal(5, WalletFacade.Instance.GetHardCurrency());
        }

        [Fact]
        public void TappingAnIdleSpotOpensTheInventoryAndTheChosenModelIsPlacedThereAndProduces()
        {
            int models = InventoryFacade.Instance.GetInventoryItemsQuantity();
            PlaceFirstModelOn(GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)"));
            Assert.True(BaseFacade.Instance.GetSpot("spot-1a-1").IsProducing);
            Assert.Equal(models - 1, InventoryFacade.Instance.GetInventoryItemsQuantity());
        }

        [Fact]
        public void TheProductionIndicatorFillsByTheClockAndTappingTheReadySpotCollectsItsCoins()
        {
            var spot = GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)");
            PlaceFirstModelOn(spot);
            var status = GameObject.Find("UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/ProductionStatusContainer/ProductionStatus(Clone)").GetComponent<BaseSpotProductionStatusController>();
            int coins = WalletFacade.Instance.GetSoftCurrency();

            Engine.RunSeconds(15f); // the first collect of this spot takes its tutorial time, 30 s
            Assert.InRange(status.Spinner.fillAmount, 0.4f, 0.6f);
            Engine.RunSeconds(15f);
            Assert.True(BaseFacade.Instance.GetSpot("spot-1a-1").IsReady);
            Assert.Equal("Completed", status.ProductionStatusAnimator.CurrentState);

            Pointer.Press(Pointer.ScreenPoint(spot));
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == coins + 10);
            Assert.True(BaseFacade.Instance.GetSpot("spot-1a-1").IsProducing);
        }
    }
}
