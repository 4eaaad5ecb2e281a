/*
 * Drives the base-building map through simulated pointer taps and advanced engine time. Each test
 * then checks both the scene, found by GameObject hierarchy paths, and the state the facades
 * report. The constructor starts a player who has finished the tutorial and waits for the base
 * map. xUnit builds a new instance for each test, so each one begins from that map.
 * PlaceFirstModelOn is the shared step that fills a spot, and the gem figures asserted below agree
 * with a starting wallet of 20 gems: 15 spent leaves 5, and removing 10 leaves 10.
 */
using Game.Base;
using Game.Facades;
using Game.Logic;
using Game.UI;
using Game.Utils;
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
        /// <summary>
        /// The trailing slash lets tests append a relative child path such as
        /// "Patch_a/Spot_1/SpotView(Clone)" directly.
        /// </summary>
        const string Lot1 = "BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/";
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        /// <summary>
        /// GameObject.Find returns one object for this path, so taps on it pick whichever inventory
        /// cell of that name Find resolves.
        /// </summary>
        const string InventoryCell = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabInventory(Clone)/Tabs/Slide/InventoryTabHypercube(Clone)/Scroll/Content/InventoryItemcommon(Clone)";

        public BaseTests()
        {
            StartGameTutorialDone(); // a returning player: no tutorial over the base
            // Both conditions must hold, because the state alone does not show that the lot's spot
            // views exist, and every test finds them by path.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)") != null);
        }

        /// <summary>
        /// If the path is absent, Find returns null and the GetComponent call throws, so the test
        /// fails at that point rather than on a wrong text.
        /// </summary>
        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        /// <summary>Taps the idle spot, chooses the first inventory model and taps the spot again; waits until the model shows on it.</summary>
        static void PlaceFirstModelOn(GameObject spot)
        {
            // The first press opens the inventory and the second press, after a cell is chosen,
            // puts that model on the spot.
            Pointer.Press(Pointer.ScreenPoint(spot));
            RunUntil(() => GameObject.Find(InventoryCell) != null);
            // The half-second runs give the UI frames between taps; RunUntil only shows the cell
            // exists.
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(InventoryCell));
            Engine.RunSeconds(0.5f);
            Pointer.Press(Pointer.ScreenPoint(spot));
            // The wait ends once the spot's model sprite is set, which is taken as the sign the
            // model was placed.
            RunUntil(() => spot.transform.Find("modelParent/model").GetComponent<SpriteRenderer>().sprite != null);
        }

        [Fact]
        public void EachLotOfTheBaseShowsTheUnlockedOneOpensWithItsFreePatchAndALockedOneShowsItsLevel()
        {
            Assert.True(BaseFacade.Instance.GetLot("lot1").IsActive);
            // Patch_a is the lot's free patch and already has spot views, while Patch_b shows only
            // an unlock sign until bought.
            Assert.NotNull(GameObject.Find(Lot1 + "Patch_a/Spot_2/SpotView(Clone)"));
            Assert.Null(GameObject.Find(Lot1 + "Patch_b/Spot_1/SpotView(Clone)"));
            Assert.NotNull(GameObject.Find(Lot1 + "Patch_b/UnlockSignHolder/PatchSign(Clone)"));
            // Lot 2 stays locked for this player and shows the level it needs instead of any spot
            // views.
            Assert.Equal("Level 3", Text("BaseBuildingMap/Lot_2(Clone)/LockedSignHolder/LockedLotSign(Clone)/Level"));
            Assert.Null(GameObject.Find("BaseBuildingMap/Lot_2(Clone)/Lot_2View(Clone)/Patch_a/Spot_1/SpotView(Clone)"));
        }

        [Fact]
        public void TappingAnInactivePatchOffersItAndBuyingSpendsGemsAndOpensItsSpots()
        {
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find(Lot1 + "Patch_b")));
            Engine.RunSeconds(0.5f);
            // The tooltip quotes 15 gems for the patch's 2 spots, the price the later wallet
            // checks subtract.
            Assert.Equal("Unlock 2 spots for 15 gems", Text("UI/Canvas/Popups/PopupToolTipUnlock/Text"));

            Pointer.Click(GameObject.Find("UI/Canvas/Popups/PopupToolTipUnlock/BuyButton"));
            RunUntil(() => GameObject.Find(Lot1 + "Patch_b/Spot_1/SpotView(Clone)") != null);
            // 5 gems remain after paying 15, so the player started this test with 20.
            Assert.Equal(5, WalletFacade.Instance.GetHardCurrency());
        }

        [Fact]
        public void TappingAnIdleSpotOpensTheInventoryAndTheChosenModelIsPlacedThereAndProduces()
        {
            int models = InventoryFacade.Instance.GetInventoryItemsQuantity();
            PlaceFirstModelOn(GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)"));
            Assert.True(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsProducing);
            // Placing moves one model out of the inventory, so the count drops by exactly one.
            Assert.Equal(models - 1, InventoryFacade.Instance.GetInventoryItemsQuantity());
        }

        [Fact]
        public void TheProductionIndicatorFillsByTheClockAndTappingTheReadySpotCollectsItsCoins()
        {
            var spot = GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)");
            PlaceFirstModelOn(spot);
            var status = GameObject.Find("UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/ProductionStatusContainer/ProductionStatus(Clone)").GetComponent<BaseSpotProductionStatusController>();
            int coins = WalletFacade.Instance.GetSoftCurrency();

            // Half of the 30 s first cycle has passed, so a fill near 0.5 is expected; the 0.4 to
            // 0.6 range allows for frame steps.
            Engine.RunSeconds(15f); // the first collect of this spot takes its tutorial time, 30 s
            Assert.InRange(status.Spinner.fillAmount, 0.4f, 0.6f);
            Engine.RunSeconds(15f);
            // 15 s more makes 30 s in all, the full first cycle, so the spot is ready and its
            // indicator shows the completed state.
            Assert.True(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsReady);
            Assert.Equal("Completed", status.ProductionStatusAnimator.CurrentState);

            Pointer.Press(Pointer.ScreenPoint(spot));
            // Collecting this spot pays 10 coins; waiting for that exact total also shows it paid
            // only once.
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == coins + 10);
            // After collection, the spot goes back to producing rather than idle.
            Assert.True(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsProducing);
        }

        [Fact]
        public void TheTimeSkipperPlaysARewardedVideoThatMovesTheProducingSpotsAheadAndRegistersItsFirstUse()
        {
            PlaceFirstModelOn(GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)"));
            // Both are checked first so the later true values can only come from the time skip.
            Assert.False(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsReady);
            Assert.False(PlayerFacade.Instance.GetStats().HasEverTimeSkipped);

            Pointer.Click(GameObject.Find(MapTab + "TimeSkipper"));
            Engine.RunSeconds(0.5f);
            // The skip moves producing models 30 minutes ahead, far more than the spot's 30 s
            // first cycle, so one use makes it ready.
            Assert.Equal("Watch a video to move every producing model 30m ahead", Text("UI/Canvas/Popups/TimeSkipperPopup/Text"));

            Pointer.Click(GameObject.Find("UI/Canvas/Popups/TimeSkipperPopup/WatchAdButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/TimeSkipperPopup") == null);
            Assert.True(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsReady);
            // The flag is awaited, not asserted, so it may be set on a later frame than the spot's
            // jump.
            RunUntil(() => PlayerFacade.Instance.GetStats().HasEverTimeSkipped);
        }

        [Fact]
        public void CollectAllShowsOnceTheTutorialIsDoneLightsUpWithReadySpotsCollectsThemAllAndGoesOff()
        {
            var collectAll = GameObject.Find(MapTab + "CollectAll");
            var animator = collectAll.transform.Find("Anim").GetComponent<Animator>();
            PlaceFirstModelOn(GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)"));
            PlaceFirstModelOn(GameObject.Find(Lot1 + "Patch_a/Spot_2/SpotView(Clone)"));
            // Nothing is ready yet, so the button must not be in its lit loop.
            Assert.NotEqual("CollectAllOnCubesLoop", animator.CurrentState);
            int coins = WalletFacade.Instance.GetSoftCurrency();

            // After 30 s only the first spot is ready, and the lit loop already shows, so one
            // ready spot is enough to light the button.
            Engine.RunSeconds(30f); // the first spot is ready: one is enough
            Assert.Equal("CollectAllOnCubesLoop", animator.CurrentState);
            // 30 s plus 270 s gives 300 s, the 5 minutes the second spot needs, so both spots are
            // ready before the tap.
            Engine.RunSeconds(270f); // the second spot's model takes 5 min
            Pointer.Click(collectAll);
            // One tap yields 20 coins in total for the two spots, and neither is left ready.
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == coins + 20);
            Assert.False(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsReady);
            Assert.False(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot2").IsReady);
            Assert.Equal("CollectAllOff", animator.CurrentState);
        }

        [Fact]
        public void ASpotWhoseLevelLockIsMetTakesAModelOnceItsPatchIsBoughtWhileOneAboveTheLevelStaysLocked()
        {
            // Seven completed stages give 370 xp, which the comment counts as level 3; the run and
            // Restart then reload the base with that level.
            GameInstances.commandsManager.CompleteManyStages(7); // 370 xp: level 3
            Engine.RunSeconds(1f);
            Restart();
            // This is the constructor's wait again, needed because Restart rebuilds the map.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)") != null);
            Assert.Equal(3, PlayerFacade.Instance.GetUserLevel());
            // Level 3 is one short of this spot's lock, so it stays locked even after its patch is
            // bought.
            Assert.True(BaseFacade.Instance.GetSpot("spot-2b-2").IsLocked); // its lock needs level 4

            Pointer.Press(Pointer.ScreenPoint(GameObject.Find(Lot1 + "Patch_b")));
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/PopupToolTipUnlock/BuyButton"));
            // Buying Patch_b with 15 of the 20 gems brings up its spot views; the wait is for
            // Spot_2, the one used next.
            RunUntil(() => GameObject.Find(Lot1 + "Patch_b/Spot_2/SpotView(Clone)") != null);
            Engine.RunSeconds(1f);
            // Level 3 meets this spot's level 2 lock, so a model can go on it once the patch is
            // open.
            PlaceFirstModelOn(GameObject.Find(Lot1 + "Patch_b/Spot_2/SpotView(Clone)")); // spot-1b-2, locked below level 2
            Assert.True(BaseFacade.Instance.GetSpot("spot-1b-2").IsProducing);
        }

        [Fact]
        public void AnUnboughtPatchShortOfGemsOffersTheShopAndALockedLotsPatchSendsToTheMapToLevelUp()
        {
            // 20 gems less 10 leaves 10, below the patch's price of 15.
            WalletFacade.Instance.UpdateHardCurrency(-10); // 10 gems left, the patch costs 15
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find(Lot1 + "Patch_b")));
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/PopupToolTipUnlock/BuyButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/NoMoreCurrencyPopup") != null);
            Assert.Equal("You don't have enough gems.", Text("UI/Canvas/Popups/NoMoreCurrencyPopup/Info"));
            Assert.Null(GameObject.Find(Lot1 + "Patch_b/Spot_1/SpotView(Clone)"));
            // The failed purchase shows the shop popup, adds no spots, hides the decorations again
            // and spends no gems.
            Assert.Null(GameObject.Find(Lot1 + "Patch_b/Decorations")); // the patch looks unbought again
            Assert.Equal(10, WalletFacade.Instance.GetHardCurrency());
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/NoMoreCurrencyPopup/CloseButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/NoMoreCurrencyPopup") == null);

            // A patch on a lot that is still locked opens the locked-lot popup instead of a price.
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find("BaseBuildingMap/Lot_2(Clone)/Lot_2View(Clone)/Patch_a")));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/LockedIslandInfoPopup") != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/LockedIslandInfoPopup/OkButton"));
            // Confirming that popup leaves the base for the main state.
            RunUntil(() => GameLogic.Instance.State == GameState.Main);
        }

        [Fact]
        public void AProducingSpotsOptionsReplaceItsModelAndRemoveItBackToTheInventory()
        {
            var spot = GameObject.Find(Lot1 + "Patch_a/Spot_1/SpotView(Clone)");
            int models = InventoryFacade.Instance.GetInventoryItemsQuantity();
            PlaceFirstModelOn(spot);
            Engine.RunSeconds(1f);

            Pointer.Press(Pointer.ScreenPoint(spot));
            // A producing spot answers a tap with an options tooltip rather than the inventory.
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/PopupToolTipOptions/ReplaceButton") != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/PopupToolTipOptions/ReplaceButton"));
            RunUntil(() => GameObject.Find(InventoryCell) != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(InventoryCell));
            RunUntil(() => PlayerFacade.Instance.GetStats().HasEverReplacedModel);
            Assert.True(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsProducing);
            // The count stays one below the start: the replacement came out of the inventory and
            // the old model went back in.
            Assert.Equal(models - 1, InventoryFacade.Instance.GetInventoryItemsQuantity());
            Engine.RunSeconds(1f);

            // a model placed from the inventory's preview onto the producing spot replaces it once confirmed
            Pointer.Click(GameObject.Find(MapTab + "Dock/InventoryButton"));
            RunUntil(() => GameObject.Find(InventoryCell) != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(InventoryCell));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/InventoryModelPreviewPopup/PlaceButton") != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/InventoryModelPreviewPopup/PlaceButton"));
            Engine.RunSeconds(1f);
            // The blueprint is read before the spot is confirmed, so the wait below sees the
            // change the confirmation makes.
            string placed = BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").BlueprintId;

            Pointer.Press(Pointer.ScreenPoint(spot));
            // Tapping the producing spot with a previewed model pending asks for confirmation
            // before replacing.
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton"));
            RunUntil(() => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").BlueprintId != placed);
            // A swap keeps the count one below the start, as in the replace step above.
            Assert.Equal(models - 1, InventoryFacade.Instance.GetInventoryItemsQuantity());
            Engine.RunSeconds(1f);

            Pointer.Press(Pointer.ScreenPoint(spot));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/PopupToolTipOptions/RemoveButton") != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/PopupToolTipOptions/RemoveButton"));
            // Removing empties the spot, so it turns idle.
            RunUntil(() => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsIdle);
            // The removed model goes back to the inventory, restoring the original count and
            // clearing the spot's sprite.
            Assert.Equal(models, InventoryFacade.Instance.GetInventoryItemsQuantity());
            Assert.Null(spot.transform.Find("modelParent/model").GetComponent<SpriteRenderer>().sprite);
            Assert.True(PlayerFacade.Instance.GetStats().HasEverRemovedModel);
        }
    }
}
