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

        public FreeModeTests()
        {
            StartGame();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/FreeModeButton") != null);
        }

        static FreeVoxelConstructor Constructor => FreeModeFacade.Instance.Constructor();

        static void Click(string path)
        {
            Pointer.Click(GameObject.Find(path));
            Engine.RunSeconds(0.5f);
        }

        static void EnterFreeMode()
        {
            Click(MapTab + "Dock/FreeModeButton");
            RunUntil(() => Constructor != null && Constructor.IsPlaying && GameObject.Find(Editor) != null);
        }

        /// <summary>Taps the face node of a floor cell (a voxel goes on the floor there with the Add brush).</summary>
        static void TapFloor(int x, int z)
        {
            var floor = GameObject.Find("EmptyLevel(Clone)/PlataforAnim/VoxelsRotationContainer/FloorVoxelsContainer").transform.GetChild(x * Constructor.SizeZ + z);
            Pointer.Press(Pointer.ScreenPoint(floor.Find("Spheres/VoxelNode(Clone)/View").gameObject));
            Engine.RunSeconds(0.5f); // a new voxel shows its face nodes once it has popped in
        }

        static VoxelController Voxel(int x, int y, int z) => Constructor.ControllersMatrix[x][y][z];

        static bool Shown(int x, int y, int z) => Voxel(x, y, z) != null && Voxel(x, y, z).IsVisible;

        /// <summary>Taps a voxel on its top face.</summary>
        static void TapTop(int x, int y, int z)
        {
            var node = Voxel(x, y, z).GetComponentsInChildren<VoxelNodeController>().First(n => n.side == GameData.Voxel.Side.Top);
            Pointer.Press(Pointer.ScreenPoint(node.view));
            Engine.RunSeconds(0.5f);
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
            TapFloor(6, 4);

            Click(Editor + "Colors/Items/Color#1E88E5");
            Click(Editor + "Brushes/Paint");
            TapTop(5, 1, 5);
            Assert.Equal("#1E88E5", Voxel(5, 1, 5).Definition.Color);
            Click(Editor + "Brushes/Remove");
            TapTop(6, 0, 4);
            Assert.False(Shown(6, 0, 4));

            Click(Editor + "SaveButton"); // validates, then the player turns the model to its front
            Click(Editor + "SaveButton");
            var name = GameObject.Find(SavePopup + "ModelName/Input").GetComponent<UnityEngine.UI.InputField>();
            name.TypeText("ab");
            Click(SavePopup + "SaveButton");
            Assert.NotNull(GameObject.Find("UI/Canvas/Front/MessagePopup")); // a name needs three characters
            Click("UI/Canvas/Front/MessagePopup/OkButton");
            name.TypeText("c tower");
            Click(SavePopup + "SaveButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab) != null);

            var saved = InventoryFacade.Instance.GetOrderedPersonalInventoryItemList().Single();
            Assert.Equal("abc tower", saved.DisplayName);
            var model = MonoBehaviourSingleton<Game.Blueprints.BlueprintsManager>.Instance.GetPersonalBlueprintDefinition(saved.BlueprintId, saved.BlueprintVersion);
            RunUntil(() => model.IsDone);
            Assert.Equal(new[] { "#E53935", "#1E88E5" }, model.Data.VoxelsDef.Select(v => v.Color).OrderBy(c => c == "#1E88E5"));
        }
    }
}
