/*
 * Starts each case from the base with the tutorial done. Server-side state is set through the
 * commands manager, and where needed Restart follows so the map is rebuilt from it. GoToMap then
 * opens the map. Stages are found by island and stage number and read through their animator's
 * current state. Pinch and Pointer drags move the map camera, whose orthographic size and y
 * position are checked. Tests cover stage states, buying and locked messages, a completed stage's
 * preview, and the post-win animations when the Main state is entered with game-won parameters.
 */
using Game.Api;
using Game.Data.Challenge;
using Game.Facades;
using Game.GameData;
using Game.Logic;
using Game.PlayerData;
using Game.UI;
using Game.Utils;
using Garvotor.UI;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The world map from the player's start, against the server stand-in.</summary>
    public class MapTests : ServedGameTest
    {
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";

        static ICommandsManager Commands => GameInstances.commandsManager;

        public MapTests()
        {
            StartGameTutorialDone();
            RunUntilBase();
        }

        static void RunUntilBase() =>
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);

        static void GoToMap()
        {
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find(MapTab + "Dock/MapButton"));
            // The map counts as open only once stage 1 exists and the base-building map has gone.
            RunUntil(() => GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)") != null && GameObject.Find("BaseBuildingMap") == null);
            Engine.RunSeconds(0.5f);
        }

        /// <summary>
        /// Islands are numbered from 1 but their maps one higher, so Stage(1, 2) finds
        /// "Map/map_2(Clone)/Stage_2/Stage(Clone)".
        /// </summary>
        static GameObject Stage(int island, int stage) => GameObject.Find($"Map/map_{island + 1}(Clone)/Stage_{stage}/Stage(Clone)");

        static string Look(int island, int stage) => Stage(island, stage).GetComponent<Animator>().CurrentState;

        const string Preview = "UI/Canvas/Popups/StageModelPreviewPopup/";

        static string Text(string path) => GameObject.Find(path).GetComponent<TMPro.TMP_Text>().text;

        static Transform Camera => GameObject.Find("Map/MapCamera").transform;

        /// <summary>Two fingers on the screen's vertical centre line, from one distance apart to another.</summary>
        static void Pinch(float from, float to)
        {
            // Eleven steps from Began to Moved. The spread is interpolated, so Pinch(200, 1600) at
            // step 5 puts the fingers 450 pixels each side of y 960.
            for (int i = 0; i <= 10; i++)
            {
                float half = Mathf.Lerp(from, to, i / 10f) / 2f;
                var phase = i == 0 ? TouchPhase.Began : TouchPhase.Moved;
                Device.Next(new[] { new Touch { fingerId = 0, position = new Vector2(540, 960 - half), phase = phase }, new Touch { fingerId = 1, position = new Vector2(540, 960 + half), phase = phase } });
                Engine.Frame();
            }
            // An empty touch list lifts both fingers.
            Device.Next(new Touch[0]);
            Engine.RunFrames(2);
        }

        [Fact]
        public void TheMapShowsEachStageByItsStateItsCameraDragsAndZoomsWithinItsLimitsPlaysEachIslandsMusicAndComesBackWhereItWas()
        {
            Commands.CompleteStage(new StageCompletedData("island1-stage1", 2));
            RunUntil(() => MapFacade.Instance.GetStage("island1-stage1").State == StageState.Completed);
            Restart();
            RunUntilBase();
            GoToMap();

            Assert.Equal("StagesCompletedIdle", Look(1, 1));
            var grade = Stage(1, 1).transform.Find("Grade");
            Assert.True(grade.gameObject.activeSelf);
            // Grade 2 shows the second star at full scale and the third at zero.
            Assert.Equal(Vector3.one, grade.Find("Star_2").localScale);
            Assert.Equal(Vector3.zero, grade.Find("Star_3").localScale);
            Assert.Equal("StagesBuy", Look(1, 2));
            Assert.Equal("StagesLocked", Look(1, 3));
            Assert.Equal("StagesLocked", Look(2, 1));
            Assert.NotNull(GameObject.Find("Sound/SoundChannel volcano"));
            // Spreading the fingers stops at size 6 and pinching them together stops at 10, the
            // map's zoom limits.
            Pinch(200, 1600);
            Assert.Equal(6f, Camera.GetComponent<UnityEngine.Camera>().orthographicSize, 3);
            Pinch(1600, 200);
            Assert.Equal(10f, Camera.GetComponent<UnityEngine.Camera>().orthographicSize, 3);

            for (int i = 0; i < 4; i++)
            {
                // Four upward drags scroll up to the top limit of 42. The island there switches
                // the music to its own channel.
                Pointer.Drag(new Vector2(540, 1700), new Vector2(540, 200));
                Engine.RunSeconds(1f);
            }
            Assert.Equal(42f, Camera.position.y, 3);
            RunUntil(() => GameObject.Find("Sound/SoundChannel underwater") != null);
            for (int i = 0; i < 6; i++)
            {
                Pointer.Drag(new Vector2(540, 200), new Vector2(540, 1700));
                Engine.RunSeconds(1f);
            }
            // Six downward drags stop at the bottom limit of -4.
            Assert.Equal(-4f, Camera.position.y, 3);

            Pointer.Click(GameObject.Find(MapTab + "Dock/BaseButton"));
            RunUntilBase();
            GoToMap();
            // Returning from the base keeps the camera where it was left.
            Assert.Equal(-4f, Camera.position.y, 3);
        }

        [Fact]
        public void TappingAStageToBuyAsksForCoinsWhenShortBuysItWithCoinsAndALockedStageShowsItsMessage()
        {
            GoToMap();
            // With 200 coins the stage cannot be bought: the later buy takes 400 down to 100, so
            // it costs 300.
            Pointer.Press(Pointer.ScreenPoint(Stage(1, 2)));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/NoMoreCurrencyPopup") != null);
            Assert.Equal("You don't have enough coins.", Text("UI/Canvas/Popups/NoMoreCurrencyPopup/Info"));
            Assert.Equal(StageState.Deactivated, MapFacade.Instance.GetStage("island1-stage2").State);
            Engine.RunSeconds(0.5f);
            Pointer.Click(GameObject.Find("UI/Canvas/Popups/NoMoreCurrencyPopup/CloseButton"));
            Engine.RunSeconds(0.5f);

            Pointer.Press(Pointer.ScreenPoint(Stage(1, 3)));
            RunUntil(() => UIManager.Instance.GetActivePopups().Exists(p => p.Name == "MessagePopup"));
            Engine.RunSeconds(0.5f);
            // The message popup is read as the first active popup.
            var message = UIManager.Instance.GetActivePopups()[0];
            Assert.Equal("Finish the stages before this one to unlock it.", message.transform.Find("Message").GetComponent<TMPro.TMP_Text>().text);
            Pointer.Click(message.transform.Find("OkButton").gameObject);
            Engine.RunSeconds(0.5f);

            Commands.AddFunds("sc", 200);
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == 400);
            Pointer.Press(Pointer.ScreenPoint(Stage(1, 2)));
            RunUntil(() => MapFacade.Instance.GetStage("island1-stage2").State == StageState.Activated);
            Assert.Equal(100, WalletFacade.Instance.GetSoftCurrency());
            Assert.Equal("StagesBought", Look(1, 2));
        }

        [Fact]
        public void TappingACompletedStageOpensItsPreviewWithItsStatsAndRebuildStartsTheReplay()
        {
            Commands.SetPreference("taskTrigger-" + PlayerFacade.TutorialEndTrigger, "1");
            Commands.CompleteStage(new StageCompletedData("island1-stage1", 3) { Seconds = 75, TotalVoxels = 27, MaxStreak = 12, Glitches = 1, BuiltCount = 1 });
            RunUntil(() => MapFacade.Instance.GetStage("island1-stage1").State == StageState.Completed);
            Restart();
            RunUntilBase();
            GoToMap();

            Pointer.Press(Pointer.ScreenPoint(Stage(1, 1)));
            RunUntil(() => GameObject.Find(Preview) != null);
            Engine.RunSeconds(0.5f);
            Assert.Equal("Cube", Text(Preview + "Name"));
            // The 75 seconds show as 1:15, and no missed count was sent, so it shows 0.
            Assert.Equal("Voxels 27 - Combo 12 - Errors 1 - Missed 0 - Time 1:15", Text(Preview + "Stats/Data/Text"));
            Assert.Equal(Vector3.one, GameObject.Find(Preview + "Stats/Grade/Star_3").transform.localScale);

            Pointer.Click(GameObject.Find(Preview + "RebuildButton"));
            RunUntil(() => GameLogic.Instance.State == GameState.GamePlay);
        }

        [Fact]
        public void BackFromAWonStageTheMapAnimatesItsCompletionAndTheOpenedStageRaisesTheXpAndScrollsToTheNextStage()
        {
            Commands.AddFunds("sc", 200);
            Commands.ActivateStage("island1-stage2");
            // 200 coins plus 200 added, minus the 300 for stage 2, leaves 100.
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == 100);
            var stage = MapFacade.Instance.GetStage("island1-stage2");
            int prevXp = PlayerFacade.Instance.GetUserXp();
            Commands.CompleteStage(new StageCompletedData(stage.Id, 2));
            // Completing stage 2 adds 40 XP.
            RunUntil(() => PlayerFacade.Instance.GetUserXp() == prevXp + 40);

            // Entering Main with the won parameters plays the post-challenge animations from the
            // XP before the win.
            GameLogic.Instance.SwitchToState(GameState.Main, new StageChallengeDefinition(stage).GetGameWonParameters(prevXp));
            RunUntil(() => GameLogic.Instance.GetGameStateMain()?.MapController != null && GameLogic.Instance.GetGameStateMain().PostChallengeActionsStarted);
            Assert.False(GameLogic.Instance.GetGameStateMain().PostChallengeActionsFinished);
            // While those run, the camera is centred on the won stage and stage 3 is still locked.
            Assert.Equal(Stage(1, 2).transform.position.y, Camera.position.y, 3);
            Assert.Equal("StagesCompleted", Look(1, 2));
            Assert.Equal("StagesLocked", Look(1, 3));
            RunUntil(() => GameLogic.Instance.GetGameStateMain().PostChallengeActionsFinished);

            Assert.Equal(Vector3.one, Stage(1, 2).transform.Find("Grade/Star_2").localScale);
            Assert.Equal("StagesUnlocked", Look(1, 3));
            // The XP bar ends at 0.4, and the camera has scrolled to stage 3.
            Assert.Equal(0.4f, GameObject.Find("UI/Canvas/Screens/MainScreen/UserUI/XpBar").GetComponent<UnityEngine.UI.Slider>().value, 3);
            Assert.Equal(Stage(1, 3).transform.position.y, Camera.position.y, 3);
        }
    }
}
