/*
 * Tests the free-mode voxel editor by tapping floor cells and voxel faces through screen points,
 * switching brushes and colours, and saving through the save popup. Checks then read the
 * constructor's voxel matrix, the personal inventory and the blueprint data that comes back. The
 * constructor brings each test to the base with the free-mode button present, and the Constructor
 * property is read afresh on every access because it has no value before the editor opens.
 * SaveModel and OpenPersonalPreview chain into the rename, share, edit, removal and spot tests,
 * each of which expects exactly one personal model.
 */
using System.Linq;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.FreeMode;
using Game.Logic.Gameplay.Constructor;
using Game.PlayerData;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The free-mode editor from the main screen's button, against the server stand-in.</summary>
    public class FreeModeTests : ServedGameTest
    {
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        const string Editor = "UI/Canvas/Screens/FreeModeScreen/";
        const string SavePopup = "UI/Canvas/Popups/SaveModelPopup/";

        /// <summary>
        /// Each test starts at the base as a returning player, so free mode is reachable from the
        /// map tab's dock.
        /// </summary>
        public FreeModeTests()
        {
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/FreeModeButton") != null);
        }

        static FreeVoxelConstructor Constructor => FreeModeFacade.Instance.Constructor();

        /// <summary>
        /// Unlike the cheat tests' Click, this one does not assert; the half second gives popups
        /// and brushes time to appear before the next lookup.
        /// </summary>
        static void Click(string path)
        {
            Pointer.Click(GameObject.Find(path));
            Engine.RunSeconds(0.5f);
        }

        static void EnterFreeMode()
        {
            Click(MapTab + "Dock/FreeModeButton");
            // Constructor is checked for null first, because the facade has none until the editor
            // has opened.
            RunUntil(() => Constructor != null && Constructor.IsPlaying && GameObject.Find(Editor) != null);
        }

        /// <summary>Taps the face node of a floor cell (a voxel goes on the floor there with the Add brush).</summary>
        static void TapFloor(int x, int z)
        {
            // Floor cells are children in x-major order: cell (x=1, z=2) is child 1 * SizeZ + 2.
            var floor = GameObject.Find("EmptyLevel(Clone)/PlataforAnim/VoxelsRotationContainer/FloorVoxelsContainer").transform.GetChild(x * Constructor.SizeZ + z);
            Pointer.Press(Pointer.ScreenPoint(floor.Find("Spheres/VoxelNode(Clone)/View").gameObject));
            Engine.RunSeconds(0.5f); // a new voxel shows its face nodes once it has popped in
        }

        /// <summary>
        /// Indexed as [x][y][z] with y as height, so y = 0 is the layer resting on the floor.
        /// </summary>
        static VoxelController Voxel(int x, int y, int z) => Constructor.ControllersMatrix[x][y][z];

        /// <summary>
        /// A removed voxel may leave a null or a hidden controller, and both count as not shown.
        /// </summary>
        static bool Shown(int x, int y, int z) => Voxel(x, y, z) != null && Voxel(x, y, z).IsVisible;

        /// <summary>Taps a voxel on its top face.</summary>
        static void TapTop(int x, int y, int z)
        {
            // LINQ First throws when the voxel has no Top node, which fails the test at this call.
            var node = Voxel(x, y, z).GetComponentsInChildren<VoxelNodeController>().First(n => n.side == GameData.Voxel.Side.Top);
            Pointer.Press(Pointer.ScreenPoint(node.view));
            Engine.RunSeconds(0.5f);
        }

        /// <summary>Builds a one-voxel model in the editor and saves it under the name; back in the base.</summary>
        static PersonalInventoryItem SaveModel(string modelName)
        {
            EnterFreeMode();
            TapFloor(5, 5);
            // Two presses get past validation and the turning step to the name popup.
            Click(Editor + "SaveButton");
            Click(Editor + "SaveButton");
            GameObject.Find(SavePopup + "ModelName/Input").GetComponent<UnityEngine.UI.InputField>().TypeText(modelName);
            Click(SavePopup + "SaveButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab) != null);
            // Single throws unless exactly one personal item exists, so callers must start without
            // personal models.
            return (PersonalInventoryItem)InventoryFacade.Instance.GetOrderedPersonalInventoryItemList().Single();
        }

        [Fact]
        public void TheEditorPlacesPaintsAndErasesByBrushAndSavesTheNamedModelAsAPersonalModel()
        {
            EnterFreeMode();
            TapFloor(5, 5);
            Assert.True(Shown(5, 0, 5));
            Assert.Equal("#E53935", Voxel(5, 0, 5).Definition.Color); // the palette's first colour is chosen
            TapTop(5, 0, 5);
            Assert.True(Shown(5, 1, 5));
            // This voxel sits at offset (+1, -1) from the centre cell (5, 5).
            TapFloor(6, 4);

            Click(Editor + "Colors/Items/Color#1E88E5");
            Click(Editor + "Brushes/Paint");
            TapTop(5, 1, 5);
            Assert.Equal("#1E88E5", Voxel(5, 1, 5).Definition.Color);
            Click(Editor + "RotateYAxisButton"); // a quarter turn about the floor's centre
            // The quarter turn carries offset (+1, -1) to (-1, -1), so (6, 0, 4) becomes (4, 0,
            // 4), while the centre column at (5, 5) stays put.
            Assert.True(Shown(4, 0, 4) && Shown(5, 1, 5));
            Assert.False(Shown(6, 0, 4));
            Click(Editor + "Brushes/Remove");
            // With the Remove brush, the same top-face tap that added a voxel now erases it,
            // leaving a red voxel with a blue one above it.
            TapTop(4, 0, 4);
            Assert.False(Shown(4, 0, 4));

            Click(Editor + "SaveButton"); // validates, then the player turns the model to its front
            Click(Editor + "SaveButton");
            var name = GameObject.Find(SavePopup + "ModelName/Input").GetComponent<UnityEngine.UI.InputField>();
            name.TypeText("a\U0001F600b"); // an emoji is not taken
            Assert.Equal("ab", name.text);
            Click(SavePopup + "SaveButton");
            Assert.NotNull(GameObject.Find("UI/Canvas/Front/MessagePopup")); // a name needs three accepted characters
            Click("UI/Canvas/Front/MessagePopup/OkButton");
            // TypeText appends to the field, so "ab" plus "c tower" gives the saved "abc tower".
            name.TypeText("c tower");
            Click(SavePopup + "SaveButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab) != null);

            var saved = InventoryFacade.Instance.GetOrderedPersonalInventoryItemList().Single();
            Assert.Equal("abc tower", saved.DisplayName);
            Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.temporaryCachePath, saved.BlueprintId + ".png"))); // its thumbnail
            Assert.NotNull(GameObject.Find("Sound/SoundChannel Place_model")); // the base's free-mode reward
            var model = MonoBehaviourSingleton<Game.Blueprints.BlueprintsManager>.Instance.GetPersonalBlueprintDefinition(saved.BlueprintId, saved.BlueprintVersion);
            RunUntil(() => model.IsDone);
            // OrderBy on a bool puts false before true, so red comes first whatever order the
            // blueprint stores the voxels in.
            Assert.Equal(new[] { "#E53935", "#1E88E5" }, model.Data.VoxelsDef.Select(v => v.Color).OrderBy(c => c == "#1E88E5"));
        }
    
        [Fact]
        public void APersonalModelIsRenamedSharedAsAnImageAndRemoved()
        {
            var model = SaveModel("My tower");
            OpenPersonalPreview();

            Click(Preview + "RenameButton");
            GameObject.Find("UI/Canvas/Popups/RenameModelPopup/Input").GetComponent<UnityEngine.UI.InputField>().TypeText("Big tower");
            Click("UI/Canvas/Popups/RenameModelPopup/RenameButton");
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/RenameModelPopup") == null);
            // The same item object returned by SaveModel carries the new name, with no need to
            // read the inventory again.
            Assert.Equal("Big tower", model.DisplayName);
            Assert.Equal("Big tower", GameObject.Find(Preview + "Name").GetComponent<TMPro.TMP_Text>().text);

            var log = new System.IO.StringWriter();
            var stdout = System.Console.Out;
            // The share call is checked through its console line, and finally restores the console
            // even when the click throws.
            System.Console.SetOut(log);
            try { Click(Preview + "ShareButton"); }
            finally { System.Console.SetOut(stdout); }
            var image = System.IO.Path.Combine(Application.temporaryCachePath, "personal_models_screenshots", "temporal_model_thumb.png");
            Assert.True(System.IO.File.Exists(image));
            // Backslashes are replaced, so the expected path matches the logged one on Windows
            // too.
            Assert.Contains("NativeShare: share " + image.Replace('\\', '/'), log.ToString());

            Click(Preview + "RemoveButton");
            Click("UI/Canvas/Front/ConfirmationPopup/OkButton");
            // Waiting on GetItemByBlueprintId returning null shows the removal reached the local
            // inventory before the restart checks the server.
            RunUntil(() => InventoryFacade.Instance.GetItemByBlueprintId(model.BlueprintId) == null);
            Restart(); // the server forgot it too
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab) != null);
            Assert.Empty(InventoryFacade.Instance.GetOrderedPersonalInventoryItemList());
        }
    
        /// <summary>
        /// GameObject.Find takes the first personal cell, so this opens the one model that the
        /// tests have saved.
        /// </summary>
        static void OpenPersonalPreview()
        {
            Click(MapTab + "Dock/InventoryButton");
            Click(PersonalCell);
            RunUntil(() => GameObject.Find(Preview) != null);
            Engine.RunSeconds(0.5f);
        }

        const string PersonalCell = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabInventory(Clone)/Tabs/Slide/InventoryTabPersonal(Clone)/Scroll/Content/InventoryItempersonal(Clone)";
        const string Preview = "UI/Canvas/Popups/InventoryPersonalModelPreviewPopup/";

        [Fact]
        public void AnEditedModelIsSavedUnderItsIdWithTheServersNewVersion()
        {
            var model = SaveModel("My tower");
            OpenPersonalPreview();
            Click(Preview + "EditButton");
            RunUntil(() => Constructor != null && Constructor.IsPlaying && Shown(5, 0, 5)); // the saved voxel, centred on the floor

            Click(Editor + "Colors/Items/Color#1E88E5");
            Click(Editor + "Brushes/Paint");
            TapTop(5, 0, 5);
            Click(Editor + "SaveButton"); // an edited model keeps its name: no rotation step, no name
            // The popup opens on the first press with no ModelName field, unlike a new model,
            // which needs a second press and a name.
            Assert.NotNull(GameObject.Find(SavePopup));
            Assert.Null(GameObject.Find(SavePopup + "ModelName"));
            Click(SavePopup + "SaveButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab) != null);

            var edited = InventoryFacade.Instance.GetOrderedPersonalInventoryItemList().Single();
            Assert.Equal(model.BlueprintId, edited.BlueprintId);
            Assert.Equal("My tower", edited.DisplayName);
            // The first save is version 1, and the edit is saved under the same blueprint id as
            // version 2.
            Assert.Equal(2, edited.BlueprintVersion);
            var blueprint = MonoBehaviourSingleton<Game.Blueprints.BlueprintsManager>.Instance.GetPersonalBlueprintDefinition(edited.BlueprintId, 2);
            RunUntil(() => blueprint.IsDone);
            // Reading version 2 of the blueprint shows the single voxel painted blue.
            Assert.Equal("#1E88E5", blueprint.Data.VoxelsDef.Single().Color);
        }

        [Fact]
        public void AnEmptyOrSplitModelIsRefusedWithTheReasonWhileUndoKeepsTenChangesAndHoldOrBombErase()
        {
            EnterFreeMode();
            Click(Editor + "SaveButton");
            Assert.Equal("Place at least one cube to save your model.", GameObject.Find("UI/Canvas/Front/MessagePopup/Message").GetComponent<TMPro.TMP_Text>().text);
            Click("UI/Canvas/Front/MessagePopup/OkButton");

            TapFloor(5, 5);
            // (8, 7) is not next to (5, 5), so the model has two separate parts.
            TapFloor(8, 7);
            Assert.True(Shown(8, 0, 7));
            Click(Editor + "SaveButton");
            Assert.Equal("Every cube of your model must touch another one.", GameObject.Find("UI/Canvas/Front/MessagePopup/Message").GetComponent<TMPro.TMP_Text>().text);
            Click("UI/Canvas/Front/MessagePopup/OkButton");
            // A refused save opens no save popup, so the editor stays as it was.
            Assert.Null(GameObject.Find(SavePopup));

            for (int y = 0; y < 10; y++) TapTop(8, y, 7); // twelve changes in all
            Assert.True(Shown(8, 10, 7));
            // Each Undo returns true while a change is left to take back.
            for (int i = 0; i < 10; i++) Assert.True(Constructor.Undo());
            Assert.False(Constructor.Undo()); // only the last ten are kept
            // After ten undos only the first two changes, the floor voxels, remain, and (8, 1, 7)
            // is gone.
            Assert.True(Shown(8, 0, 7) && Shown(5, 0, 5));
            Assert.False(Shown(8, 1, 7));
            var top = Voxel(8, 0, 7).GetComponentsInChildren<VoxelNodeController>().First(n => n.side == GameData.Voxel.Side.Top);
            Pointer.Press(Pointer.ScreenPoint(top.view), 1f); // holding a voxel erases it whatever the brush
            Assert.False(Shown(8, 0, 7));

            Click(Editor + "BombButton");
            Click("UI/Canvas/Front/ConfirmationPopup/OkButton");
            // Three seconds give the bomb's clearing time to finish before both voxels are
            // checked.
            Engine.RunSeconds(3f);
            Assert.False(Shown(8, 0, 7) || Shown(5, 0, 5));
        }
    
        [Fact]
        public void APersonalModelOnASpotIsTakenOffItBeforeItIsRemoved()
        {
            var model = SaveModel("My tower");
            var spot = GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_a/Spot_1/SpotView(Clone)");
            // The first tap on the empty spot opens the inventory, the cell picks the model, and
            // the second tap places it.
            Pointer.Press(Pointer.ScreenPoint(spot));
            Engine.RunSeconds(1f);
            Click(PersonalCell);
            Pointer.Press(Pointer.ScreenPoint(spot));
            RunUntil(() => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsProducing);
            // A model placed on a spot leaves its inventory quantity at 0.
            Assert.Equal(0, model.Quantity);

            OpenPersonalPreview();
            Click(Preview + "RemoveButton");
            Click("UI/Canvas/Front/ConfirmationPopup/OkButton");
            // Removal is waited for on two conditions: the item has left the inventory and the
            // spot has stopped producing.
            RunUntil(() => InventoryFacade.Instance.GetItemByBlueprintId(model.BlueprintId) == null && !BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsProducing);
            Engine.RunSeconds(1f);
            Restart();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab) != null);
            Assert.Empty(InventoryFacade.Instance.GetOrderedPersonalInventoryItemList());
            // After a restart the spot still does not produce, so taking the model off the spot
            // was saved as well as the removal.
            Assert.False(BaseFacade.Instance.GetSpot("lot1-mainPatch-spot1").IsProducing);
        }
    }
}
