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

        public BaseTests()
        {
            StartGame();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)") != null);
        }

        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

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
    }
}
