/*
 * Plays the tutorial and related task steps by taps. Watch reads Unity's log, collecting dialogue
 * ids from analytics show-dialog lines and every exception message. The helpers build on each
 * other: ReadDialogue taps a dialogue until it closes, RunReadingUntil runs frames reading any
 * dialogue that opens, and PlayLevels waits for each level, builds it through GameplayTests and
 * leaves by the win popup. Counter reads the per-trigger run counts kept in player preferences, so
 * progress can be checked across restarts. Params and Run execute sub-tasks directly, with
 * parameter tables built from anonymous objects that the sub-tasks also write results into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay.Constructor;
using Game.Tasks;
using Game.Tasks.Auto;
using Game.Tasks.CheckState;
using Game.Tasks.Popups;
using Game.Utils;
using Garvotor.Sound;
using Garvotor.Tasks;
using Garvotor.Tasks.Parameter;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The tutorial flow (task triggers and their tasks from the task data) from a new player's start.</summary>
    public class TutorialTests : ServedGameTest
    {
        const string Dialogue = "UI/Canvas/Popups/DialoguePopup/";
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";

        /// <summary>
        /// A trigger's run count is kept in the preference taskTrigger- plus its name; a missing
        /// preference counts as 0.
        /// </summary>
        static int Counter(string trigger) => PlayerFacade.Instance.GetPreferences().GetInt("taskTrigger-" + trigger) ?? 0;

        /// <summary>
        /// Null when no dialogue box is open, so callers compare the result with true.
        /// </summary>
        static string DialogueText() => GameObject.Find(Dialogue + "DialogueBoxRight/Text")?.GetComponent<TMPro.TMP_Text>().text;

        /// <summary>Taps the dialogue on until it closes: a tap shows the whole page, the next one turns it.</summary>
        static void ReadDialogue()
        {
            // At most 20 taps, half a second apart, stopping once the next button is gone; the
            // assertion then fails if the popup is still open.
            for (int i = 0; i < 20 && GameObject.Find(Dialogue + "NextButton") != null; i++)
            {
                Pointer.Click(GameObject.Find(Dialogue + "NextButton"));
                Engine.RunSeconds(0.5f);
            }
            Assert.Null(GameObject.Find("UI/Canvas/Popups/DialoguePopup"));
        }

        const string Hypercube = MapTab + "HypercubeContainer/LimitedHypercube(Clone)";

        /// <summary>
        /// The gameplay tests' accessor for the constructor; null while no level is loaded.
        /// </summary>
        static Logic.Gameplay.Constructor.GameVoxelConstructor Constructor => GameplayTests.Constructor;

        readonly List<string> dialogues = new List<string>(), exceptions = new List<string>();

        /// <summary>Keeps the dialogues shown (their ids, as analytics tags them) and the exceptions logged.</summary>
        void Watch(string message, string stack, LogType type)
        {
            // Exceptions are kept apart so tests can assert that none were logged.
            if (type == LogType.Exception) exceptions.Add(message);
            else if (message.StartsWith("[Analytics] CustomEvent Gameplay - Show Dialog")) dialogues.Add(message.Split('=', ',')[1]);
        }

        public TutorialTests() => Application.logMessageReceived += Watch;

        public override void Dispose()
        {
            Application.logMessageReceived -= Watch;
            base.Dispose();
        }

        /// <summary>Runs frames, tapping any dialogue on, until the condition holds.</summary>
        static void RunReadingUntil(Func<bool> done)
        {
            // Up to 1200 frames, reading out any dialogue before each frame so a step waiting on
            // it moves on; the assertion fails the test if the condition never held.
            for (int i = 0; i < 1200 && !done(); i++)
            {
                if (GameObject.Find(Dialogue + "NextButton") != null) ReadDialogue();
                Engine.Frame();
            }
            Assert.True(done());
        }

        /// <summary>Plays these levels as they come, by taps: holds a wrong voxel the model starts with, builds the rest and goes on from the win popup.</summary>
        static void PlayLevels(params string[] blueprintIds)
        {
            foreach (var id in blueprintIds)
            {
                // A null id accepts any level, which the hypercube level uses since the test names
                // no blueprint for it.
                RunReadingUntil(() => Constructor != null && Constructor.IsPlaying && (id == null || Constructor.BluePrintDefinition.Id == id));
                Engine.RunSeconds(1);
                var model = Constructor.BluePrintDefinition;
                // Each preloaded wrong voxel is pressed for one second at its x, y, z cell of the
                // controller matrix; a model without any gives an empty array.
                foreach (var p in model.PreloadedFakeIncorrectVoxels ?? new Vector3[0])
                    Pointer.Press(Pointer.ScreenPoint(((Component)Constructor.ControllersMatrix[(int)p.x][(int)p.y][(int)p.z]).gameObject), 1f);
                GameplayTests.Build();
                // A level may end in any of three win popups, so each is looked for and the first
                // one found is clicked after a second.
                string[] wins = { "WinStagePopup/ContinueButton", "WinTutorialChallengePopup/PlaceModelButton", "WinRandomPopup/Rate/LikeButton" };
                RunUntil(() => wins.Any(w => GameObject.Find("UI/Canvas/Popups/" + w) != null));
                Engine.RunSeconds(1);
                var win = wins.Select(w => GameObject.Find("UI/Canvas/Popups/" + w)).First(w => w != null);
                Pointer.Click(win);
                // The rating popup's like button leads on to its own continue button.
                if (win.name == "LikeButton")
                {
                    Engine.RunSeconds(1);
                    Pointer.Click(GameObject.Find("UI/Canvas/Popups/WinRandomPopup/Actions/ContinueButton"));
                }
                // Waits until the level is gone or another model is loaded, so the next id's wait
                // cannot match the level just won.
                RunUntil(() => Constructor == null || Constructor.BluePrintDefinition != model);
            }
        }

        /// <summary>
        /// Levels played in order after the tutorial's own; the first four end on spots 1 to 4 of
        /// the main patch.
        /// </summary>
        internal static readonly string[] StarterModels = { "screeny", "ducky", "corgi", "model_faulty", "unicorn_1" };

        [Fact]
        public void ANewPlayerPlaysTheWholeTutorialByTapsToItsEndAndItEndsForGood()
        {
            StartGame();
            // The intro dialogue opens on the base with Screeny's character in it.
            RunUntil(() => DialogueText()?.StartsWith("Hi! I'm Screeny.") == true);
            Assert.NotNull(GameObject.Find(Dialogue + "Character/screeny(Clone)"));
            Assert.Equal(GameState.BaseBuilding, GameLogic.Instance.State);
            Assert.Null(GameObject.Find(MapTab + "CollectAll")); // still in the tutorial

            // Six levels: the tutorial's own blueprint, then the five starter models.
            PlayLevels(new[] { GameplayTutorial.SCREENY_BLUEPRINT_ID }.Concat(StarterModels).ToArray());
            RunReadingUntil(() => Counter("starterModels") == 1);
            Assert.Equal(new[] { "screeny", "ducky", "corgi", "model_faulty" }, Enumerable.Range(1, 4).Select(n => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot" + n).BlueprintId));

            // The next step waits until the hypercube dialogue was shown and has closed.
            RunReadingUntil(() => dialogues.Contains("TID_TUTORIAL_HYPERCUBE") && GameObject.Find("UI/Canvas/Popups/DialoguePopup") == null);
            Pointer.Click(GameObject.Find(MapTab + "Dock/MapButton"));
            RunUntil(() => GameLogic.Instance.State == GameState.Main && GameObject.Find(Hypercube) != null);
            Engine.RunSeconds(1);
            // Tapping the limited hypercube starts its level, played without naming its blueprint.
            Pointer.Click(GameObject.Find(Hypercube));
            PlayLevels((string)null);
            // The closing dialogue opens while the game is still on the map.
            RunUntil(() => DialogueText()?.StartsWith("You're ready.") == true);
            Assert.Equal(GameState.Main, GameLogic.Instance.State);
            RunReadingUntil(() => Counter("tutorialEnd") == 1);
            // Each of the four earlier triggers ran exactly once.
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { "intro", "tutorialLevel", "starterModels", "firstHypercube" }.Select(Counter));
            // The five dialogues were shown in this order, none twice.
            Assert.Equal(new[] { "TID_TUTORIAL_INTRO", "TID_TUTORIAL_LEVEL_WON", "TID_TUTORIAL_BASE", "TID_TUTORIAL_HYPERCUBE", "TID_TUTORIAL_END" }, dialogues);
            Assert.Empty(exceptions);

            // After a restart the collect-all button shows and no dialogue opens over two seconds,
            // so the finished tutorial does not begin again.
            Restart();
            RunUntil(() => GameObject.Find(MapTab + "CollectAll") != null);
            Engine.RunSeconds(2);
            Assert.Null(GameObject.Find("UI/Canvas/Popups/DialoguePopup"));
        }

        [Fact]
        public void ARestartMidTutorialGoesOnFromThePlayersProgressWithoutExceptions()
        {
            StartGame();
            RunUntil(() => DialogueText()?.StartsWith("Hi! I'm Screeny.") == true);
            GameLogic.Instance.RestartApp(); // the game restarting itself clears its tasks with the dialogue
            // The intro dialogue comes back after the self restart.
            RunUntil(() => DialogueText()?.StartsWith("Hi! I'm Screeny.") == true);

            ReadDialogue();
            RunUntil(() => Constructor != null && Constructor.IsPlaying); // the tutorial level
            Engine.RunSeconds(1);
            // Restarting while the tutorial level plays returns straight to it, with the intro
            // counted once and the level not yet.
            Restart();
            RunUntil(() => Constructor != null && Constructor.IsPlaying && Constructor.BluePrintDefinition.Id == GameplayTutorial.SCREENY_BLUEPRINT_ID);
            Assert.Equal(new[] { 1, 0 }, new[] { Counter("intro"), Counter("tutorialLevel") });

            PlayLevels(GameplayTutorial.SCREENY_BLUEPRINT_ID, "screeny", "ducky"); // the starter sequence has begun
            // Restarting at corgi, the third starter model, puts the sequence back to screeny.
            RunUntil(() => Constructor != null && Constructor.IsPlaying && Constructor.BluePrintDefinition.Id == "corgi");
            Restart();
            PlayLevels(StarterModels); // from its first level again
            RunReadingUntil(() => Counter("starterModels") == 1);
            // The replayed sequence leaves the spots as in the uninterrupted run.
            Assert.Equal(new[] { "screeny", "ducky", "corgi", "model_faulty" }, Enumerable.Range(1, 4).Select(n => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot" + n).BlueprintId));
            Assert.Empty(exceptions);
        }

        [Fact]
        public void AnIslandUnlockedOnTheMapShowsTheUnlockedFeaturePopupWithItsNameAndColoursUntilConfirmed()
        {
            // Reaches the map through the dock button and waits for its first stage.
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);
            Pointer.Click(GameObject.Find(MapTab + "Dock/MapButton"));
            RunUntil(() => GameLogic.Instance.State == GameState.Main && GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)") != null);

            // Activating island 2 directly, without winning a stage, brings up its unlock popup.
            MapFacade.Instance.GetIsland(2).Activate();
            const string Popup = "UI/Canvas/Popups/UnlockedGameFeaturePopup/Island/";
            RunUntil(() => GameObject.Find(Popup + "Message") != null);
            Engine.RunSeconds(0.5f);
            var message = GameObject.Find(Popup + "Message").GetComponent<TMPro.TMP_Text>();
            Assert.Equal("Underwater Island is open: new stages wait for you on the map.", message.text);
            // Text colour and the gradient's start are compared as Color after converting from
            // their byte values.
            Assert.Equal((Color)new Color32(0xB0, 0xEC, 0xFF, 0xFF), message.color);
            Assert.Equal((Color)new Color32(0x38, 0xC6, 0xF4, 0xFF), GameObject.Find(Popup + "Background").GetComponent<Game.UI.UIGradient>().EffectGradient.Evaluate(0));

            Pointer.Click(GameObject.Find(Popup + "ConfirmButton"));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/UnlockedGameFeaturePopup") == null);
            Engine.RunSeconds(1f);
            Assert.Null(GameObject.Find("UI/Canvas/Popups/UnlockedGameFeaturePopup")); // shown once per unlock
        }

        [Fact]
        public void BackOnTheMapFromAWonStageThatUnlocksTheNextIslandTheUnlockedFeaturePopupAnnouncesIt()
        {
            const string Presets = "UI/Canvas/Popups/PlayerPresetsPopup/";
            // With cheats allowed the start is awaited at the presets popup, used here to load a
            // player further on.
            System.IO.File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "allowCheats=true\n");
            StartGame();
            RunUntil(() => GameObject.Find(Presets) != null);
            Engine.RunSeconds(0.5f);
            GameObject.Find(Presets).GetComponent<PlayerPresetsPopup>().PresetId.value = 1; // island one completed, level 3
            Pointer.Click(GameObject.Find(Presets + "PresetsButton"));
            // Applying the preset ends in the base with island1-stage4 completed.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && MapFacade.Instance.GetStage("island1-stage4")?.State == Game.PlayerData.StageState.Completed);
            // Marking the tutorial end and restarting lets the next start reach the base without
            // the tutorial.
            GameInstances.commandsManager.SetPreference("taskTrigger-" + PlayerFacade.TutorialEndTrigger, "1");
            Engine.RunSeconds(1f);
            Restart();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);

            var stage = MapFacade.Instance.GetStage("island1-stage4");
            // Entering Main with the game-won parameters built from island1-stage4 and the
            // player's xp plays the return from winning that stage.
            GameLogic.Instance.SwitchToState(GameState.Main, new Game.GameData.StageChallengeDefinition(stage).GetGameWonParameters(PlayerFacade.Instance.GetUserXp()));
            const string Popup = "UI/Canvas/Popups/UnlockedGameFeaturePopup/Island/";
            RunUntil(() => GameObject.Find(Popup + "Message") != null);
            // By the time the popup shows, the post-challenge actions have finished.
            Assert.True(GameLogic.Instance.GetGameStateMain().PostChallengeActionsFinished);
            Engine.RunSeconds(0.5f);
            Assert.Equal("Underwater Island is open: new stages wait for you on the map.", GameObject.Find(Popup + "Message").GetComponent<TMPro.TMP_Text>().text);
        }

        /// <summary>
        /// Turns each public property of an object into a parameter named after it and holding its
        /// value as object, so new { sc = 50 } gives key sc; sub-tasks also write their results
        /// into the returned dictionary.
        /// </summary>
        static Dictionary<string, ITaskParameter> Params(object values) =>
            values.GetType().GetProperties().ToDictionary(p => p.Name, p => (ITaskParameter)new TaskParameter<object>(p.GetValue(values)));

        static TaskStatus Run(params Func<AbstractSubTask>[] steps)
        {
            // The steps run in order; three frames let short steps finish, and the returned status
            // keeps tracking longer ones.
            var status = MonoBehaviourSingleton<TaskManager>.Instance.Run(steps);
            Engine.RunFrames(3);
            return status;
        }

        [Fact]
        public void TheStarterModelsStepPlaysTheStarterModelsAndPlacesThemOnTheMainPatchsSpots()
        {
            StartGameTutorialDone();
            // Spot 4 existing shows the main patch's spots are built.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && BaseFacade.Instance.GetSpotController("lot1-mainPatch-spot4") != null);

            var values = Params(new { });
            // Both steps share values, so the items the first step finds are the ones the second
            // places.
            Run(() => new Game.Tasks.Base.GetInitialItemsToPlaceSubTask(values), () => new Game.Tasks.Base.PlaceInitialItemsSubTask(values));
            RunUntil(() => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot4").BlueprintId != null);
            Assert.Equal(new[] { "screeny", "ducky", "corgi", "model_faulty" }, Enumerable.Range(1, 4).Select(n => BaseFacade.Instance.GetSpot("lot1-mainPatch-spot" + n).BlueprintId));
            // screeny is taken out of the inventory for its spot while unicorn_1, not placed,
            // stays at 1.
            Assert.Equal(new[] { 0, 1 }, new[] { InventoryFacade.Instance.GetItemByBlueprintId("screeny").Quantity, InventoryFacade.Instance.GetItemByBlueprintId("unicorn_1").Quantity });

            GameplayTests.PlayStarterModels(StarterModels);
            // Playing the starter models leaves the first, screeny, loaded.
            Assert.Equal("screeny", Constructor.BluePrintDefinition.Id);
        }

        [Fact]
        public void TheCameraUiGameplayAndGatedDebugSubTasksDoTheirPart()
        {
            System.IO.File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "allowCheats=true\n");
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);
            int coins = WalletFacade.Instance.GetSoftCurrency();
            // The debug-gated steps run only while isDebugBuild is true, so it is set here and
            // cleared after them.
            Debug.isDebugBuild = true;
            // The check asks for one coin more than the player has, so it would fail if state
            // checks ran.
            Run(() => new CheckCurrencySubTask(Params(new { sc = coins + 1 })), () => new AutoBuyCurrencySubTask(Params(new { sc = 50 })));
            Engine.RunSeconds(0.5f);
            Assert.Null(GameObject.Find("UI/Canvas/Front/MessagePopup")); // state checks stay off (SkipCheckStates)
            Assert.Equal(coins, WalletFacade.Instance.GetSoftCurrency()); // auto steps only once the auto tutorial is on
            // Once auto tasks are on, the same purchase adds 50 coins.
            Run(() => new SetAutoTasksEnableSubTask(Params(new { enable = true })), () => new AutoBuyCurrencySubTask(Params(new { sc = 50 })));
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == coins + 50);
            // Turned off again before the debug flag is cleared.
            Run(() => new SetAutoTasksEnableSubTask(Params(new { enable = false })));
            Debug.isDebugBuild = false;
            // The camera transform is kept to read its position after the scroll.
            var baseCamera = Camera.main.transform;

            // slide is kept to read prevState, where the step stores the slide view's earlier
            // state.
            var slide = Params(new { enable = false });
            Run(() => new ScrollBaseSubTask(Params(new { lotNumber = "lot1", patchNumber = "patch-1b", duration = 0.5f })), () => new SetSlideViewEnabledSubTask(slide),
                () => new SetSkyboxSubTask(Params(new { path = "Materials/Skybox/Tutorial" })), () => new SetStateNotificationsCounterSubTask(Params(new { pause = true })));
            Engine.RunSeconds(1f);
            // Scrolling to patch-1b on lot1 brings the camera to Patch_b's height, to two decimal
            // places.
            Assert.Equal(GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_b").transform.position.y, baseCamera.position.y, 2);
            // The slide view was on before the step and is now off on the main screen.
            Assert.Equal(new object[] { true, false }, new object[] { slide["prevState"].Value, ((Game.UI.MainScreen)Garvotor.UI.UIManager.Instance.GetActiveScreen("MainScreen")).GetSlideViewEnabled() });
            Assert.EndsWith("Tutorial", RenderSettings.skybox.name);

            // The glitch shows its screen and turns the camera effect on, then completes after its
            // half second.
            var glitch = Run(() => new ShowGlitchSubTask(Params(new { duration = 0.5f })));
            RunUntil(() => Garvotor.UI.UIManager.Instance.GetVisibleScreen() is Game.UI.GlitchScreen2 && Camera.main.GetComponent<Game.Utils.CameraGlitchController>().GlitchEnabled);
            RunUntil(() => glitch.Completed);

            GameLogic.Instance.GetGameStateBaseBuilding().OnGoToMap(); // as the dock's map button, which the glitch took with the map tab
            RunUntil(() => GameLogic.Instance.State == GameState.Main && GameObject.Find("Map/map_2(Clone)/Stage_3/Stage(Clone)") != null);
            Engine.RunSeconds(1f);
            // The map camera's start is kept to put the map back at the end.
            var start = GameObject.Find("Map/MapCamera").transform.position;
            // Scrolls to island 1 stage 3 and zooms to 0.8, each over half a second; a second
            // later both are checked to two decimals.
            Run(() => new ScrollMapSubTask(Params(new { islandNumber = 1, stageNumber = 3, duration = 0.5f })), () => new ZoomMapSubTask(Params(new { zoomRatio = 0.8f, duration = 0.5f })));
            Engine.RunSeconds(1f);
            Assert.Equal(GameObject.Find("Map/map_2(Clone)/Stage_3/Stage(Clone)").transform.position.y, GameObject.Find("Map/MapCamera").transform.position.y, 2);
            Assert.Equal(0.8f, GameObject.Find("Map/MapCamera").GetComponent<Game.Logic.Map.MapCameraController>().Zoom, 2);

            GameLogic.Instance.GetGameStateMain().MapController.SetMapPosition(start.x, start.y); // the map keeps where it was left for the next start
            // Pressing stage 1 loads its level.
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)")));
            var constructor = GameplayFacade.Instance.GetConstructor();
            // The constructor is read again on each frame until one exists and plays.
            RunUntil(() => (constructor = GameplayFacade.Instance.GetConstructor()) != null && constructor.IsPlaying);
            // Pausing, turning the camera off and setting the fader colours take effect within
            // Run's three frames.
            Run(() => new SetGameplayStateSubTask(Params(new { state = "paused" })), () => new SetCameraEnabledSubTask(Params(new { enabled = false })),
                () => new SetBackgroundFaderColorsSubTask(Params(new { camera = Camera.main, color1 = Color.red, color2 = Color.blue })));
            Assert.False(constructor.IsPlaying);
            Assert.Equal(Color.blue, Camera.main.GetComponentInChildren<Game.Utils.BackgroundFader>().color2);
            // Playing and enabling the camera again bring the level back to playing.
            Run(() => new SetGameplayStateSubTask(Params(new { state = "playing" })), () => new SetCameraEnabledSubTask(Params(new { enabled = true })));
            RunUntil(() => constructor.IsPlaying);
        }

        [Fact]
        public void EachSubTaskFamilyDoesItsPartOnTheBase()
        {
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(MapTab + "Dock/MapButton") != null);

            // Both steps write into values: the user name under output, the coins under sc and the
            // gems under hc.
            var values = Params(new { });
            Run(() => new GetUserNameSubTask(values), () => new GetCurrencyStateSubTask(values));
            Assert.Equal(new object[] { "Guest", 200, 20 }, new[] { values["output"].Value, values["sc"].Value, values["hc"].Value });

            // The buttons are named in one comma-separated string; hidden ones can no longer be
            // found by GameObject.Find.
            Run(() => new SetHudButtonStateSubTask(Params(new { buttons = "MapButton,InventoryButton", visible = false })));
            Assert.Null(GameObject.Find(MapTab + "Dock/MapButton"));
            Run(() => new SetHudButtonStateSubTask(Params(new { buttons = "MapButton,InventoryButton", visible = true })));

            // The wait completes only once the inventory subscreen shows, opened here by its dock
            // button.
            var inventoryShown = Run(() => new WaitSubscreenSubTask(Params(new { subscreen = "Inventory" })));
            Assert.False(inventoryShown.Completed);
            Pointer.Click(GameObject.Find(MapTab + "Dock/InventoryButton"));
            RunUntil(() => inventoryShown.Completed);

            // The step writes the created hand into the prefab entry of the same table.
            var hand = Params(new { asset = "HelpingHand", anim = "Tap", position = new Vector3(0, 200, 0), delay = 0.5f, waitEnd = true });
            var handShown = Run(() => new ShowHelpingHandSubTask(hand));
            var handObject = (GameObject)hand["prefab"].Value;
            // The hand stays at zero scale during its half-second delay.
            Assert.Equal(Vector3.zero, handObject.transform.localScale);
            Engine.RunSeconds(0.5f);
            // After the delay it shows at full scale playing Tap, and with waitEnd its task stays
            // open until the hand is removed.
            Assert.Equal(new object[] { Vector3.one, "Tap", false }, new object[] { handObject.transform.localScale, handObject.GetComponent<Animator>().CurrentState, handShown.Completed });
            handObject.GetComponent<Game.UI.HelpingHand>().Remove();
            RunUntil(() => handShown.Completed);

            Run(() => new PlayMusicSubTask(Params(new { audioName = "Tutorial", fadeTime = 0f })));
            // A music channel, not a UI sound, plays the Tutorial clip at once with no fade.
            Assert.Contains(MonoBehaviourSingleton<SoundManager>.Instance.GetComponentsInChildren<SoundChannel>(), c => !c.IsUISound && c.AudioClip.name.EndsWith("Tutorial"));

            var spot = BaseFacade.Instance.GetSpotController("lot1-mainPatch-spot1").gameObject;
            Run(() => new AnimAnimableComponentSubTask(Params(new { componentId = "lot1-mainPatch-spot1", animation = "pulse" })));
            // The pulse animation adds a scale tween to the spot.
            Assert.NotNull(spot.GetComponent<Garvotor.Tweening.TweenScale>());
            Run(() => new TapAnimableObjSubTask(Params(new { id = "patch-1b" })));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/PopupToolTipUnlock") != null); // as a tap on the patch
            // Closing all popups takes the tooltip away.
            Run(() => new CloseAllPopupsSubTask(values));
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/PopupToolTipUnlock") == null);

            var blocker = Params(new { });
            Run(() => new CreateBlockerSubTask(blocker));
            var canvas = GameObject.Find("Canvas").transform.GetComponentInParent<UnityEngine.UI.CanvasScaler>();
            // The blocker's collider spans the canvas's reference height, so it covers the dock.
            Assert.Equal(canvas.referenceResolution.y, ((GameObject)blocker["prefab"].Value).GetComponentInChildren<BoxCollider>().size.y);
            Pointer.Click(GameObject.Find(MapTab + "Dock/MapButton")); // the blocker takes the tap
            Engine.RunSeconds(1f);
            Assert.Equal(GameState.BaseBuilding, GameLogic.Instance.State);

            var notifications = MonoBehaviourSingleton<Garvotor.LocalNotifications.NotificationsManager>.Instance;
            // A freemode deep link set on the notifications manager is what the step opens.
            notifications.DeepLink = "freemode"; // as a notification's payload leaves it
            Run(() => new OpenDeepLinkSubTask(values));
            // Opening it switches to free mode and clears the stored link.
            Assert.Equal(new object[] { GameState.FreeMode, null }, new object[] { GameLogic.Instance.State, notifications.DeepLink });
        }
    }
}
