/*
 * Drives gameplay through the UI as a player would, with each test waiting on scene objects before
 * it taps them. Helpers start a level in one of three ways: from the map's first stage, through a
 * task, or as a custom level. Each then waits until the constructor reports IsPlaying. Place and
 * PlaceAll then tap voxel nodes in chosen colours, and the tests assert on the constructor's
 * GameStateData, the colour menu, the camera and the popups. Every helper reads the live
 * constructor through the static Constructor property, so each call sees the level that is
 * currently loaded. Order comes from waiting: RunUntil holds each step until the object or state
 * it needs exists, and fixed RunSeconds pauses let popups and menus open before a click lands.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Logic.Gameplay.Constructor;
using Game.Logic.Gameplay.Menu;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>Building a model in a level, from the map's first stage, by tapping nodes as the player does.</summary>
    public class GameplayTests : ServedGameTest
    {
        /// <summary>
        /// The path ends in a slash so a child's path can be appended directly, as in MapTab +
        /// "Dock/MapButton".
        /// </summary>
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        const string Screen = "UI/Canvas/Screens/GameplayScreen/";

        /// <summary>
        /// Read from the facade on every access, so after a level change it returns the new
        /// constructor. Waits test it for null before reading IsPlaying, because it can be null
        /// until a level is loaded.
        /// </summary>
        internal static GameVoxelConstructor Constructor => GameplayFacade.Instance.GetConstructor();

        static void PlayFirstStage()
        {
            // Each RunUntil comes before the click it guards, because GameObject.Find returns null
            // until that object exists.
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(MapTab + "Dock/MapButton") != null);
            Pointer.Click(GameObject.Find(MapTab + "Dock/MapButton"));
            RunUntil(() => GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)") != null);
            // The stage is pressed at its projected screen point rather than clicked as a UI
            // object.
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)")));
            // The null check must come first, because Constructor is only set once the level
            // loads.
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            Engine.RunSeconds(1); // the colour menu comes in
        }

        /// <summary>Selects the colour in the menu and taps a node in sight that builds the voxel at the position.</summary>
        internal static bool Place(Vector3 position, string color)
        {
            // A node qualifies only if it is active, sits at the position, and is itself the first
            // hit of a UI raycast at its own screen point. Nodes covered by other voxels are
            // therefore skipped, and the tap is sure to reach this node.
            var node = Object.FindObjectsOfType<VoxelNodeController>().FirstOrDefault(n => n.gameObject.activeInHierarchy
                && n.NeighborDefinition.Position == position
                && UnityEngine.EventSystems.EventSystem.RaycastUnder(Pointer.ScreenPoint(n.view))?.GetComponentInParent<VoxelNodeController>() == n);
            // When no node is in sight the method returns false without selecting a colour, so
            // callers can retry after moving the camera.
            if (node == null) return false;
            // The colour is selected before the node is tapped so the new voxel takes it. First
            // throws if the menu holds no item of that colour.
            Pointer.Click(Object.FindObjectsOfType<VoxelColorItemView>().First(i => i.Color == color).ColorSelectedButton.gameObject);
            Pointer.Press(Pointer.ScreenPoint(node.view));
            return true;
        }

        /// <summary>Plays these starter models (a new player owns them) in sequence, as the tutorial's task does, until the first level is on.</summary>
        internal static void PlayStarterModels(params string[] ids)
        {
            // Runs the same subtask the tutorial uses, passing the ids as an object under the
            // "blueprintsIds" parameter.
            MonoBehaviourSingleton<Garvotor.Tasks.TaskManager>.Instance.Run(new System.Func<Garvotor.Tasks.AbstractSubTask>[] { () => new Game.Tasks.OpenInitialModelsSubTask(
                new Dictionary<string, Garvotor.Tasks.Parameter.ITaskParameter> { { "blueprintsIds", new Garvotor.Tasks.TaskParameter<object>(ids) } }) });
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
        }

        /// <summary>Builds the blueprint's missing voxels with their colours (an autocolour level's one colour), each once a node of it is in sight.</summary>
        internal static void Build() => PlaceAll(Constructor.BluePrintDefinition.VoxelsDef.Where(v => !Constructor.ControllersMatrix[(int)v.Position.x][(int)v.Position.y][(int)v.Position.z].IsVisible),
            v => Constructor.AutoColor ? GameplayFacade.Instance.GetUncoloredDefault() : v.Color);

        /// <summary>Places each voxel in its given colour once a node of it is in sight.</summary>
        static void PlaceAll(IEnumerable<VoxelDefinition> voxels, System.Func<VoxelDefinition, string> color)
        {
            // Evaluated once into a list, because the caller's query reads IsVisible and the list
            // is then shrunk as voxels are placed.
            var left = voxels.ToList();
            // Allows at most four rounds, each followed by a camera orbit while voxels remain. A
            // voxel that is still hidden after four rounds is left in the list and fails
            // Assert.Empty.
            for (int turns = 0; left.Count > 0 && turns < 4; turns++)
            {
                // RemoveAll calls Place on every remaining voxel and drops those placed. The loop
                // repeats while any were placed, because a new voxel can expose nodes for others,
                // such as the node above a bottom voxel.
                while (left.RemoveAll(v => Place(v.Position, color(v))) > 0) { }
                // A 600-pixel horizontal drag at y 1300 turns the model so other nodes come into
                // view.
                if (left.Count > 0) Pointer.Drag(new Vector2(100, 1300), new Vector2(700, 1300)); // orbits the camera
            }
            Assert.Empty(left);
        }

        [Fact]
        public void TappingNodesBuildsRightOrWrongHoldingRemovesTheBombResetsAndTheCameraMovesUntilTheLevelIsWon()
        {
            PlayFirstStage();
            // Later asserts read the counters through this same reference after each action.
            var data = Constructor.GameStateData;
            // A bottom-layer voxel (y == 0) is used, so its node can be tapped without building
            // anything beneath it.
            var first = Constructor.BluePrintDefinition.VoxelsDef.First(v => v.Position.y == 0);
            // Any palette colour other than the voxel's own makes the placement wrong.
            var wrong = Constructor.BluePrintDefinition.Palette.First(c => c != first.Color);
            var wrongStock = Object.FindObjectsOfType<VoxelColorItemView>().First(i => i.Color == wrong);
            // The stock is taken before placing so that both the decrement and the later refund
            // can be checked.
            int stock = wrongStock.CurrentStock;

            Assert.True(Place(first.Position, wrong));
            // ControllersMatrix is indexed [x][y][z]; y is 0 for this voxel.
            var voxel = Constructor.ControllersMatrix[(int)first.Position.x][0][(int)first.Position.z];
            Assert.True(voxel.IsVisible);
            Assert.False(voxel.IsCorrect);
            // A wrong voxel counts as incorrect, resets the streak to 0 and takes one from that
            // colour's stock.
            Assert.Equal(1, data.CurrentIncorrectVoxels);
            Assert.Equal(0, data.CorrectVoxelsStreak);
            Assert.Equal(stock - 1, wrongStock.CurrentStock);
            Assert.StartsWith("Oops", GameObject.Find(Screen + "Character/Messages/Text").GetComponent<TMPro.TextMeshProUGUI>().text); // the mascot

            // Holding the voxel for one second removes it. The incorrect count returns to 0 and
            // the stock is refunded.
            Pointer.Press(Pointer.ScreenPoint(voxel.gameObject), 1f);
            RunUntil(() => !voxel.IsVisible);
            Assert.Equal(0, data.CurrentIncorrectVoxels);
            Assert.Equal(stock, wrongStock.CurrentStock);

            // The right colour at the same spot starts the streak at 1.
            Assert.True(Place(first.Position, first.Color));
            Assert.Equal(1, data.CorrectVoxelsStreak);
            // The bomb asks for confirmation first. The extra second lets the popup finish opening
            // before OK is clicked.
            Pointer.Click(GameObject.Find(Screen + "BombButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") != null);
            Engine.RunSeconds(1);
            Pointer.Click(GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton"));
            RunUntil(() => Constructor.IsPlaying);
            Assert.False(voxel.IsVisible);
            // After the bomb the placed voxel is gone: no correct voxels remain and one bomb is
            // counted as used.
            Assert.Equal(new[] { 0, 1 }, new[] { data.CurrentCorrectVoxels, data.CurrentBombsUsed });

            var camera = GameplayFacade.Instance.GetCamera();
            float fov = camera.cam.fieldOfView;
            // The two fingers move apart, so the spread grows from 180 to 580 pixels, and the
            // field of view must shrink.
            Pointer.Drag2(new Vector2(450, 1000), new Vector2(250, 1000), new Vector2(630, 1000), new Vector2(830, 1000));
            Assert.True(camera.cam.fieldOfView < fov);
            // Both fingers move the same way, from y 900 to 1200, so the gesture pans instead of
            // zooming.
            Pointer.Drag2(new Vector2(500, 900), new Vector2(500, 1200), new Vector2(600, 900), new Vector2(600, 1200));
            Assert.True(camera.PanController.UsedPan);
            // After the reset button and its 2.5 seconds, the pan controller is back at the
            // origin.
            Pointer.Click(GameObject.Find(Screen + "CamResetButton"));
            Engine.RunSeconds(2.5f);
            Assert.Equal(Vector3.zero, camera.PanController.transform.position);

            // Building every missing voxel must complete all obligatory voxels, which then leads
            // to the Won state.
            Build();
            Assert.Equal(data.ModelTotalObligatoryVoxels, data.CurrentCorrectObligatoryVoxels);
            RunUntil(() => data.State == GameplayState.Won);
        }

        [Fact]
        public void AColoursStockTextFollowsAVoxelTakenAVoxelGivenBackByHoldingAndTheBomb()
        {
            PlayFirstStage();
            var first = Constructor.BluePrintDefinition.VoxelsDef.First(v => v.Position.y == 0);
            // Any colour that differs from the first voxel's own colour will do; the count is the
            // point of the test.
            var item = Object.FindObjectsOfType<VoxelColorItemView>().First(i => i.Color != first.Color);
            var text = item.GetComponent<VoxelColorItemAnimator>().CubesLeftText;
            int stock = item.CurrentStock; // five or fewer: the text shows it

            Assert.True(Place(first.Position, item.Color));
            // Two frames let the menu text catch up with the stock.
            Engine.RunFrames(2);
            Assert.Equal((stock - 1).ToString(), text.text);

            var voxel = Constructor.ControllersMatrix[(int)first.Position.x][0][(int)first.Position.z];
            Pointer.Press(Pointer.ScreenPoint(voxel.gameObject), 1f);
            RunUntil(() => !voxel.IsVisible);
            Engine.RunFrames(2);
            Assert.Equal(stock.ToString(), text.text);

            // The bomb clears the wrong voxel again and gives its stock back, so the text returns
            // to the starting count.
            Assert.True(Place(first.Position, item.Color));
            Pointer.Click(GameObject.Find(Screen + "BombButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") != null);
            Engine.RunSeconds(1);
            Pointer.Click(GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton"));
            RunUntil(() => Constructor.IsPlaying);
            Assert.Equal(stock.ToString(), text.text);

            // The colour's last voxel takes it out of the menu; one given back brings it back, with its button and count.
            PlaceAll(Constructor.BluePrintDefinition.VoxelsDef.Where(v => v.Position.y == 0).Take(stock), v => item.Color);
            // Take(stock) placed as many bottom voxels as the colour had, so its stock is now 0
            // and its menu item is hidden.
            Engine.RunFrames(2);
            Assert.False(item.gameObject.activeInHierarchy);
            // The camera is reset from any orbit PlaceAll made, so the voxel is pressed where it
            // is drawn.
            Pointer.Click(GameObject.Find(Screen + "CamResetButton"));
            Engine.RunSeconds(2.5f);
            Pointer.Press(Pointer.ScreenPoint(voxel.gameObject), 1f);
            RunUntil(() => !voxel.IsVisible);
            Engine.RunFrames(2);
            Assert.True(item.ColorSelectedButton.gameObject.activeInHierarchy);
            // Removing one voxel returns a single unit, so the count reads "1".
            Assert.Equal("1", text.text);
        }

        [Fact]
        public void WinningAStoryStageCompletesItOnTheServerShowsTheWinPopupAndReturnsToTheMap()
        {
            PlayFirstStage();
            Build();
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/WinStagePopup/ContinueButton") != null);
            // The stage's completion arrives through the map facade, so it is awaited separately
            // from the popup.
            RunUntil(() => MapFacade.Instance.GetStage("island1-stage1").State == Game.PlayerData.StageState.Completed);
            // Winning through Build places only right voxels, and the stage records a grade of 3.
            Assert.Equal(3, MapFacade.Instance.GetStage("island1-stage1").Grade);
            Assert.Equal("Voxels 8", GameObject.Find("UI/Canvas/Popups/WinStagePopup/Stats/Data/Voxels").GetComponent<TMPro.TextMeshProUGUI>().text);

            Engine.RunSeconds(1); // the popup opens
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/WinStagePopup/ContinueButton"));
            Device.Next(new Touch[0], KeyCode.Escape); // a back press after Continue ranks nothing more
            Engine.RunFrames(2);
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/WinStagePopup/Ranking/Ranking(Clone)") != null); // the first win of a model ranks it
            // Only one ranking entry is created even though Escape was pressed after Continue.
            Assert.Equal(1, GameObject.Find("UI/Canvas/Popups/WinStagePopup/Ranking").transform.childCount);
            // The game ends up back in the Main state with the map, and leaves no empty level or
            // wait blocker behind.
            RunUntil(() => GameLogic.Instance.State == GameState.Main && GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)") != null);
            Assert.Null(GameObject.Find("EmptyLevel(Clone)"));
            Assert.Null(GameObject.Find("UI/Canvas/Front/WaitBlocker"));
        }
    
        [Fact]
        public void TheTutorialLevelBuildsScreenyBackToTheBaseThenTheStarterSequenceChainsItsLevelsWithTheirRules()
        {
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(MapTab + "Dock/MapButton") != null);
            // ShowGameplaySubTask with null opens the tutorial blueprint, as the next assert
            // checks.
            MonoBehaviourSingleton<Garvotor.Tasks.TaskManager>.Instance.Run(new System.Func<Garvotor.Tasks.AbstractSubTask>[] { () => new Game.Tasks.ShowGameplaySubTask(null) });
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            Engine.RunSeconds(1);
            Assert.Equal(GameplayTutorial.SCREENY_BLUEPRINT_ID, Constructor.BluePrintDefinition.Id);
            Build();
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/WinStagePopup/ContinueButton") != null);
            Engine.RunSeconds(1);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/WinStagePopup/ContinueButton"));
            // Continue on the tutorial win returns to BaseBuilding, not to the map.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);

            PlayStarterModels(TutorialTests.StarterModels);
            Engine.RunSeconds(1);
            // The first starter level blocks the bomb, leaving, the camera reset and removing voxels.
            Assert.All(new[] { "BombButton", "BackButton", "CamResetButton" }, b => Assert.Null(GameObject.Find("UI/Canvas/Screens/GameplayScreen/" + b)));
            var first = Constructor.BluePrintDefinition.VoxelsDef.First(v => v.Position.y == 0);
            Assert.True(Place(first.Position, first.Color));
            // Removing voxels is blocked in this level, so the hold leaves the correct count at 1.
            Pointer.Press(Pointer.ScreenPoint(Constructor.ControllersMatrix[(int)first.Position.x][0][(int)first.Position.z].gameObject), 1f);
            Assert.Equal(1, Constructor.GameStateData.CurrentCorrectVoxels);

            Build();
            // Winning this starter level opens the tutorial challenge popup. Its PlaceModel button
            // chains to the next model, "ducky".
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/WinTutorialChallengePopup/PlaceModelButton") != null);
            Engine.RunSeconds(1);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/WinTutorialChallengePopup/PlaceModelButton"));
            RunUntil(() => Constructor != null && Constructor.BluePrintDefinition.Id == "ducky" && Constructor.IsPlaying);
            Engine.RunSeconds(1);
            // Autocolour: one uncoloured colour, as many as the model's voxels, and every voxel of it is right.
            var colors = Object.FindObjectsOfType<VoxelColorItemView>();
            Assert.Equal(new[] { GameplayFacade.Instance.GetUncoloredDefault() }, colors.Select(c => c.Color));
            // The single uncoloured item holds one unit per voxel of the model.
            Assert.Equal(Constructor.BluePrintDefinition.VoxelsDef.Length, colors[0].CurrentStock);
            var voxel = Constructor.BluePrintDefinition.VoxelsDef.First(v => v.Position.y == 0);
            // The uncoloured colour is right for any voxel in an autocolour level.
            Assert.True(Place(voxel.Position, colors[0].Color));
            Assert.Equal(1, Constructor.GameStateData.CurrentCorrectVoxels);
        }
    
        [Fact]
        public void AModelWiderThanElevenIsBuiltPlatformByPlatformAndTheMiniMapSwitchesThem()
        {
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(MapTab + "Dock/MapButton") != null);
            // Opens the custom level directly from the base-building state, without going through
            // the map.
            GameLogic.Instance.GetGameStateBaseBuilding().OnPlayCustomLevel("bp_bridge");
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            Engine.RunSeconds(1);
            var usher = Constructor.UsherStrategy;
            // The model is split into 2 platforms along its width and 1 along its depth.
            Assert.Equal(new[] { 2, 1 }, new[] { usher.NumWidthPlatforms, usher.NumDepthPlatforms });
            Assert.Equal("00", usher.CurrentPlatformId());

            // The minimap's plat2 selects platform "10", and plat0 returns to "00".
            Pointer.Click(GameObject.Find(Screen + "MiniMap/plat2"));
            Assert.Equal("10", usher.CurrentPlatformId());
            Pointer.Click(GameObject.Find(Screen + "MiniMap/plat0"));
            Assert.Equal("00", usher.CurrentPlatformId());

            var color = Constructor.BluePrintDefinition.Palette[0];
            // Any stops at the first node that Place accepts, so each pass places one voxel and
            // waits. The loop ends when no active node takes the palette's first colour.
            while (Object.FindObjectsOfType<VoxelNodeController>().Any(n => n.gameObject.activeInHierarchy && Place(n.NeighborDefinition.Position, color)))
                Engine.RunSeconds(0.6f); // slower than a chained streak, which would start the rush mode of a custom level
            RunUntil(() => usher.CurrentPlatformId() == "10"); // a finished platform gives way to the next
        }
    }
}
