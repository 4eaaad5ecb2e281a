/*
 * Inventory tests start each case from the base with the tutorial done; the constructor sets this
 * up. Personal models are saved through the commands manager, after which Player.Instance.Restart
 * and Restart reload the game so the start loads them. The helpers find UI by scene path: Tap
 * waits for an object and half a second before clicking it, Cells lists the visible cells of one
 * slide tab, and Text and Live read a label or a button's interactable flag. Tests open the
 * inventory tab, a cell's preview and the sell confirmation, and assert on the inventory, wallet
 * and player facades as well as on the labels shown.
 */
using System.Linq;
using Game.Blueprints;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The inventory tab, its model previews and selling, from the player's start against the server stand-in.</summary>
    public class InventoryTests : ServedGameTest
    {
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        const string Tabs = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabInventory(Clone)/Tabs/";
        const string Preview = "UI/Canvas/Popups/InventoryModelPreviewPopup/";

        /// <summary>
        /// xUnit builds a new instance for every test, so each test begins at the base.
        /// </summary>
        public InventoryTests()
        {
            StartGameTutorialDone();
            WaitForBase();
        }

        static void WaitForBase() => RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/InventoryButton") != null);

        static void Tap(string path)
        {
            // The half-second pause after the object appears lets its opening finish before the
            // click.
            RunUntil(() => GameObject.Find(path) != null);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(path));
        }

        /// <summary>The cells a tab of the slide shows (0 common, 1 rare, 2 exceptional, 3 personal), dummies left out.</summary>
        static InventoryItemViewBase[] Cells(int tab)
        {
            var slide = GameObject.Find(Tabs + "Slide");
            // An empty array is returned while the slide is missing or has too few tabs, so polls
            // such as Cells(0).Length == 2 stay false instead of throwing. Cells whose
            // ItemGameobjectsParent is inactive are dropped.
            return slide == null || slide.transform.childCount <= tab ? new InventoryItemViewBase[0] : slide.transform.GetChild(tab).GetComponentsInChildren<InventoryItemViewBase>()
                .Where(cell => cell.ItemGameobjectsParent.activeSelf).ToArray();
        }

        [Fact]
        public void TheInventoryShowsACellPerModelOnItsRarityTabClearsTheUnseenMarkOnceSeenAndPagesInThePersonalModels()
        {
            var cube = BlueprintsManager.Instance.GetBlueprintDefinition("bp_cube", 1);
            RunUntil(() => cube.IsDone);
            int saved = 0;
            // Twenty-one saves, one more than the first page of 20, so the second page has exactly
            // one model. The callback counts completed saves.
            for (int i = 0; i < 21; i++) GameInstances.commandsManager.SaveNewUserModel(cube.Data, id => saved++);
            RunUntil(() => saved == 21);
            Player.Instance.Restart(); // as a new process: the start loads the first page of 20
            Restart();
            WaitForBase();
            InventoryFacade.Instance.AddItem(new HypercubeInventoryItem("bp_tower", "Tower", "bp_tower", 1, ModelRarity.RARE, 1), true); // as a won model joins it
            Tap(MapTab + "Dock/MapButton"); // back from the map, the dock counts the unseen model
            RunUntil(() => GameLogic.Instance.State == GameState.Main);
            Tap(MapTab + "Dock/BaseButton");
            WaitForBase();
            RunUntil(() => GameObject.Find(MapTab + "Dock/InventoryButton/InventoryNotis") != null);
            // The dock's badge counts the one unseen model added above.
            Assert.Equal("1", Text(MapTab + "Dock/InventoryButton/InventoryNotis/Count"));

            Tap(MapTab + "Dock/InventoryButton");
            // The wait covers both the two common cells and their thumbnails, which fill in later.
            RunUntil(() => Cells(0).Length == 2 && Cells(0).All(cell => cell.Thumb.sprite != null));
            Assert.Equal("Duck x1", Cells(0)[0].GetComponentInChildren<TMPro.TMP_Text>().text);

            Tap(Tabs + "HypercubeMode/RareTab");
            // Single also asserts that the rare tab holds exactly one cell.
            var tower = Cells(1).Single();
            Assert.True(tower.UnseenImage.activeSelf);
            Assert.True(GameObject.Find(Tabs + "HypercubeMode/RareTab/Active").activeSelf);
            Tap(Tabs + "HypercubeMode/CommonTab");
            // Leaving the rare tab marks the tower as seen, both in its cell and in the facade.
            Assert.False(tower.UnseenImage.activeSelf);
            Assert.False(InventoryFacade.Instance.IsItemUnseen(InventoryFacade.Instance.GetItemByModelId("bp_tower")));

            Tap(Tabs + "PersonalModeBtn");
            // Only the first page of 20 is shown until the load button fetches the 21st model,
            // after which IsLastPage is true.
            Assert.Equal(20, Cells(3).Length);
            Tap(Tabs + "Slide/InventoryTabPersonal(Clone)/LoadModelsButton");
            RunUntil(() => Cells(3).Length == 21);
            Assert.True(InventoryFacade.Instance.IsLastPage());

            Tap("UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabInventory(Clone)/CloseButton");
            RunUntil(() => GameObject.Find(MapTab + "Dock/InventoryButton/InventoryNotis") == null); // all seen
        }

        /// <summary>Saves the cube as a personal model of the player's, and starts again to find it loaded; returns its id.</summary>
        static string SaveCubeAsPersonalModelAndRestart()
        {
            var cube = BlueprintsManager.Instance.GetBlueprintDefinition("bp_cube", 1);
            RunUntil(() => cube.IsDone);
            string saved = null;
            // The callback receives the new model's id, which the wait polls for.
            GameInstances.commandsManager.SaveNewUserModel(cube.Data, id => saved = id);
            RunUntil(() => saved != null);
            Player.Instance.Restart();
            Restart();
            WaitForBase();
            return saved;
        }

        /// <summary>
        /// Throws NullReferenceException if no object is at the path, so it is only called once the
        /// object exists.
        /// </summary>
        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        [Fact]
        public void ACellOpensItsPreviewWithThePortraitWhoseArrowsWalkTheTabAndAPersonalModelOpensItsOwnPreview()
        {
            var saved = SaveCubeAsPersonalModelAndRestart();

            Tap(MapTab + "Dock/InventoryButton");
            RunUntil(() => Cells(0).Length == 2);
            Engine.RunSeconds(0.5f);
            // The first common cell is the duck.
            Pointer.Click(Cells(0)[0].gameObject);
            RunUntil(() => GameObject.Find(Preview + "NextButton") != null);
            Assert.Equal("Duck x1", Text(Preview + "Name"));
            var portrait = GameObject.FindObjectOfType<ModelPortraitManager>();
            // The portrait manager's container holds the model's voxels, and the preview's
            // RawImage has a texture.
            Assert.True(portrait.previewContainer.childCount > 0); // the model's voxels
            Assert.NotNull(GameObject.Find(Preview + "Portrait").GetComponent<UnityEngine.UI.RawImage>().texture);

            // The arrows walk the same tab, so Next moves from the duck to the cube and Previous
            // comes back.
            Tap(Preview + "NextButton");
            RunUntil(() => Text(Preview + "Name") == "Cube x2");
            Tap(Preview + "PreviousButton");
            RunUntil(() => Text(Preview + "Name") == "Duck x1");
            Tap(Preview + "CloseButton");
            RunUntil(() => GameObject.Find(Preview) == null);

            Tap(Tabs + "PersonalModeBtn");
            Engine.RunSeconds(0.5f);
            Pointer.Click(Cells(3).Single().gameObject);
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/InventoryPersonalModelPreviewPopup/PlaceButton") != null);
            Assert.Equal("Cube", Text("UI/Canvas/Popups/InventoryPersonalModelPreviewPopup/Name"));
        }

        [Fact]
        public void SellingAsksFirstThenPaysTheRarityCoinsAndTheSoldOutModelLeavesTheInventoryWhereEmptyModelsHide()
        {
            FeatureService.Instance.SetFeatures(new[] { "sellModels", "freeSpots", "hideEmptyModels" }); // as the server would list them
            AskToSellTheDuck();
            // The duck's price is 15 coins, so the balance becomes 215 after the sale.
            Assert.Equal("Sell this model for 15 coins?", Text("UI/Canvas/Front/ConfirmationPopup/Message"));
            Tap("UI/Canvas/Front/ConfirmationPopup/OkButton");
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == 215);
            Assert.Equal(0, InventoryFacade.Instance.GetItemByModelId("bp_duck").Quantity);
            // The duck is sold out, and the player's stats record one sale.
            Assert.Equal(1, PlayerFacade.Instance.GetStats().SoldModelsCount);
            // The preview's own coin label and the main screen's label both show the new balance.
            RunUntil(() => Text(Preview + "Hud/ScTxt") == "215" && Text("UI/Canvas/Screens/MainScreen/UserUI/ScTxt") == "215");

            RunUntil(() => Text(Preview + "Name") == "Cube x2"); // the preview moves on from the sold-out model
            // With hideEmptyModels on, only the cube's cell is left on the common tab.
            Assert.Equal("Cube x2", Cells(0).Single().GetComponentInChildren<TMPro.TMP_Text>().text);
        }

        /// <summary>
        /// Reads the Button's interactable flag at the path.
        /// </summary>
        static bool Live(string path) => GameObject.Find(path).GetComponent<UnityEngine.UI.Button>().interactable;

        /// <summary>Opens the first common cell's (the duck's) preview and presses Sell, up to the confirmation.</summary>
        static void AskToSellTheDuck()
        {
            Tap(MapTab + "Dock/InventoryButton");
            RunUntil(() => Cells(0).Length == 2);
            Engine.RunSeconds(0.5f);
            Pointer.Click(Cells(0)[0].gameObject);
            Tap(Preview + "SellButton");
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") != null);
        }

        [Fact]
        public void ASaleTheRulesRejectGivesThePreviewItsButtonsAndItsCloseBack()
        {
            AskToSellTheDuck();
            InventoryFacade.Instance.TakeItem(InventoryFacade.Instance.GetItemByModelId("bp_duck")); // gone before the sale is confirmed
            Tap("UI/Canvas/Front/ConfirmationPopup/OkButton");
            // Once the confirmation closes, both buttons are interactable again.
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") == null);
            Assert.True(Live(Preview + "SellButton") && Live(Preview + "PlaceButton"));
            Tap(Preview + "CloseButton");
            RunUntil(() => GameObject.Find(Preview + "CloseButton") == null);
        }

        [Fact]
        public void APreviewOfAModelThePlayerHasNoneOfShowsPlaceAndSellDisabledAndAPlacedPersonalModelsShowsPlaceDisabled()
        {
            AskToSellTheDuck();
            Tap("UI/Canvas/Front/ConfirmationPopup/OkButton");
            RunUntil(() => Text(Preview + "Name") == "Duck x0"); // the server lists no hideEmptyModels: the sold-out model stays
            Assert.False(Live(Preview + "PlaceButton"));
            Assert.False(Live(Preview + "SellButton"));
            Tap(Preview + "NextButton");
            RunUntil(() => Text(Preview + "Name") == "Cube x2");
            // The cube is still owned, so both of its buttons are live.
            Assert.True(Live(Preview + "PlaceButton") && Live(Preview + "SellButton"));

            var saved = SaveCubeAsPersonalModelAndRestart();
            // The personal model is placed on a spot, so its preview must disable Place.
            GameInstances.commandsManager.StartSpot("lot1-mainPatch-spot1", saved, ModelType.PERSONAL);
            Tap(MapTab + "Dock/InventoryButton");
            Tap(Tabs + "PersonalModeBtn");
            Engine.RunSeconds(0.5f);
            Pointer.Click(Cells(3).Single().gameObject);
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/InventoryPersonalModelPreviewPopup/PlaceButton") != null);
            Assert.False(Live("UI/Canvas/Popups/InventoryPersonalModelPreviewPopup/PlaceButton"));
        }
    }
}
