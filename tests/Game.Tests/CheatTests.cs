/*
 * Tests the cheat and debug tools end to end by driving the booted game with simulated shakes,
 * taps and clicks on scene paths, then checking the cheat tool's options, the wallet, stages,
 * inventory and HUD components. StartAtBase optionally appends allowCheats to the local properties
 * file, starts as a returning player and waits out the panel's delay. Only after that do Shake and
 * TapZ open the main panel or the user-info popup. Dispose clears the tool's and panel's static
 * state, which outlives a single test, before the base teardown resets the engine.
 */
using System.IO;
using Game.Facades;
using Game.Logic;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The debug and cheat tools from the player's start, with allowCheats in the local properties.</summary>
    public class CheatTests : ServedGameTest
    {
        /// <summary>
        /// Scene path prefix of the main cheat group; button names are appended to it, so a renamed
        /// button or group makes Click fail.
        /// </summary>
        const string Panel = "UI/Canvas/Front/Cheats/Panel/CheatGroup Main/";
        const string Presets = "UI/Canvas/Popups/PlayerPresetsPopup/";

        /// <summary>Starts the game with cheats allowed on this device, or in a debug build, as a player whose tutorial is done;
        /// runs past the two seconds the panel waits before a shake.</summary>
        static void StartAtBase(bool cheats = true)
        {
            // Appending keeps the server address and profile lines already written by the
            // ServedGameTest constructor, and it has to happen before the start so the first read
            // of the properties sees it.
            if (cheats) File.AppendAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "allowCheats=true\n");
            StartGameTutorialDone();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find("UI/Canvas/Screens/MainScreen") != null);
            // 2.5 seconds clears the two-second wait, so the next Shake is not ignored.
            Engine.RunSeconds(2.5f);
        }

        /// <summary>
        /// A spike to 3 on the y axis for 0.3 seconds, then back to -1 (a phone at rest), makes one
        /// shake; the two frames let the panel react before the caller looks for it.
        /// </summary>
        static void Shake()
        {
            Input.acceleration = new Vector3(0f, 3f, 0f);
            Engine.RunSeconds(0.3f);
            Input.acceleration = new Vector3(0f, -1f, 0f);
            Engine.RunFrames(2);
        }

        /// <summary>Ends touches in the four quarters of the screen, in a Z: up left, up right, down left, down right.</summary>
        static void TapZ()
        {
            // In screen coordinates y grows upward, so 1150 is the upper row and 750 the lower;
            // the order traces the Z and must not change.
            foreach (var at in new[] { new Vector2(100, 1150), new Vector2(980, 1150), new Vector2(100, 750), new Vector2(980, 750) })
                Pointer.Press(at);
            Engine.RunSeconds(0.5f);
        }

        /// <summary>
        /// The test fails right here when Pointer.Click gives null, rather than later at an
        /// assertion about the click's effect.
        /// </summary>
        static void Click(string path) => Assert.NotNull(Pointer.Click(GameObject.Find(path)));

        public override void Dispose()
        {
            // The tool's options and the panel's shown state are the session's statics.
            typeof(CheatTool).GetField("instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            // Without this reset, a panel left open in one test would start the next one already
            // shown.
            typeof(CheatUI).GetField("isEnabled", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            // Two tests set this flag, and it has to be cleared so a later test starts as a
            // release build.
            Debug.isDebugBuild = false;
            base.Dispose();
        }

        [Fact]
        public void WithoutAllowCheatsNoPresetsPanelOrUserInfoShowAndTheHudsStayOff()
        {
            // Two shakes 2.5 seconds apart, plus the tap pattern, check that neither gesture shows
            // a tool even after the panel's delay.
            StartAtBase(cheats: false);
            Shake();
            Engine.RunSeconds(2.5f);
            Shake();
            TapZ();
            Assert.Null(GameObject.Find("UI/Canvas/Front/Cheats"));
            Assert.Null(GameObject.Find("UI/Canvas/Front/UserInfoCheatPopup"));
            Assert.False(GameObject.Find("UI/Canvas/HUDVersion").GetComponent<HUDVersion>().enabled);
            Assert.False(GameObject.Find("UI/Canvas/HudFPS").GetComponent<HudFPS>().enabled);
            // No OnGUI label is drawn, unlike the debug-build test, where the FPS and version
            // labels appear.
            Assert.Empty(Engine.GuiLabels);
        }

        [Fact]
        public void ShakingShowsTheMainPanelWhoseTogglesSetTheToolOptions()
        {
            StartAtBase();
            Assert.Null(GameObject.Find(Panel));
            Shake();
            // A toggle's object name carries its state: after a click, "AutoComplete Off" is
            // expected to be found as "AutoComplete On" once frames have run.
            Click(Panel + "AutoComplete Off");
            Click(Panel + "PlayStages Off");
            Click(Panel + "NONE");
            Engine.RunFrames(2);
            Assert.NotNull(GameObject.Find(Panel + "AutoComplete On"));
            Assert.True(CheatTool.Instance.AutoComplete);
            Assert.True(CheatTool.Instance.PlayStages);
            Assert.Equal(Logic.Gameplay.GameModes.GameModes.Lump, CheatTool.Instance.GameMode);
            Click(Panel + "CloseUI");
            Assert.Null(GameObject.Find(Panel));
        }

        [Fact]
        public void ClearAllDataRestartsAsANewPlayer()
        {
            // On a device without a Google account: with one, the Play Games sign-in brings its account back.
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "playGames.supported=false\n");
            StartAtBase();
            var first = PlayerFacade.Instance.GetUserId();
            Shake();
            Click(Panel + "Clear all data");
            // Only a user id different from the first one shows that the data was cleared and a
            // new guest was signed up, not just that the base was reloaded.
            RunUntil(() => PlayerFacade.Instance.GetUserId() != first && GameLogic.Instance.State == GameState.BaseBuilding);
            Assert.NotEmpty(PlayerFacade.Instance.GetUserId());
            // A new player holds 200 soft coins, the same base the shop cheat adds to in the
            // auto-complete test.
            Assert.Equal(200, WalletFacade.Instance.GetSoftCurrency());
        }

        [Fact]
        public void AutoCompleteBuysAndCompletesTheTappedStageOnceTheShopCheatAddedTheCoins()
        {
            StartAtBase();
            new ShopPopupHelper();
            Shake();
            Click("UI/Canvas/Front/Cheats/Panel/CheatGroup Shop/Coins x1.000");
            // 200 starting coins plus the 1,000 from the shop cheat gives 1200.
            RunUntil(() => WalletFacade.Instance.GetSoftCurrency() == 1200);
            Click(Panel + "AutoComplete Off");
            Click(Panel + "CloseUI");

            Click("UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/Dock/MapButton");
            RunUntil(() => GameObject.Find("Map/map_2(Clone)/Stage_2/Stage(Clone)") != null);
            // One second lets the map settle before the stage's screen point is taken.
            Engine.RunSeconds(1f);
            Pointer.Press(Pointer.ScreenPoint(GameObject.Find("Map/map_2(Clone)/Stage_2/Stage(Clone)")));
            RunUntil(() => MapFacade.Instance.GetStage("island1-stage2").State == StageState.Completed);
            Assert.Equal(3, MapFacade.Instance.GetStage("island1-stage2").Grade);
            // 1200 - 950 = 250 is what buying and auto-completing island1-stage2 leaves off the
            // wallet, with the grade at its top value of 3.
            Assert.Equal(950, WalletFacade.Instance.GetSoftCurrency());
        }

        [Fact]
        public void OnePressOfCompleteModelWinsTheStarterLevelWithFaultyVoxels()
        {
            StartAtBase();
            GameplayTests.PlayStarterModels("model_faulty");
            Shake();
            Click("UI/Canvas/Front/Cheats/Panel/CheatGroup Gameplay/CompleteModel");
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/WinTutorialChallengePopup/PlaceModelButton") != null);
        }

        [Fact]
        public void AutoCompleteWinsTheTappedHypercubeWithoutPlaying()
        {
            StartAtBase();
            // The count taken before the tap is the base for the single model the won hypercube
            // adds.
            int models = InventoryFacade.Instance.GetInventoryItemsQuantity();
            Shake();
            Click(Panel + "AutoComplete Off");
            Click(Panel + "CloseUI");
            Click("UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/HypercubeContainer/LimitedHypercube(Clone)");
            RunUntil(() => InventoryFacade.Instance.GetInventoryItemsQuantity() == models + 1);
            Assert.Equal(1, PlayerFacade.Instance.GetStats().WonRandomCount);
            // The game is back at base building, so the hypercube was won without a gameplay state
            // being left open.
            Assert.Equal(GameState.BaseBuilding, GameLogic.Instance.State);
        }

        [Fact]
        public void CompleteStagesCompletesTheTypedNumberOfStagesAndRestarts()
        {
            StartAtBase();
            Shake();
            // The text is set directly, with no typing, and is read when CompleteStages is
            // clicked.
            GameObject.Find(Panel + "CompleteManyStagesInputField").GetComponent<UnityEngine.UI.InputField>().text = "2";
            Click(Panel + "CompleteStages");
            RunUntil(() => GameObject.Find("UI/Canvas/Front/MessagePopup") != null);
            Engine.RunSeconds(0.5f);
            Click("UI/Canvas/Front/MessagePopup/OkButton");
            // With 2 stages typed, island1-stage2 being completed once the base is back shows the
            // run reached the second stage.
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && MapFacade.Instance.GetStage("island1-stage2").State == StageState.Completed);
        }

        [Fact]
        public void TheZTapPatternOpensTheUserInfoWithUserIdAndVersion()
        {
            StartAtBase();
            TapZ();
            const string popup = "UI/Canvas/Front/UserInfoCheatPopup/";
            Assert.Equal("USER ID: " + PlayerFacade.Instance.GetUserId(), GameObject.Find(popup + "userId").GetComponent<TMPro.TMP_Text>().text);
            // The version label reads 1.0.0, the same version the debug-build HUD label starts
            // with.
            Assert.Equal("VERSION: 1.0.0", GameObject.Find(popup + "Version").GetComponent<TMPro.TMP_Text>().text);
        }

        [Fact]
        public void AChosenPlayerPresetSignsTheDeviceUpAsThatPreparedPlayer()
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "allowCheats=true\n");
            // StartGame is used in place of StartAtBase because StartGameTutorialDone closes the
            // presets popup that a first start with cheats offers.
            StartGame();
            RunUntil(() => GameObject.Find(Presets) != null);
            Engine.RunSeconds(0.5f);
            Click(Presets + "PresetsButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find("UI/Canvas/Screens/MainScreen") != null);
            // The chosen preset player already has island1-stage1 completed, which a new guest
            // does not.
            Assert.Equal(StageState.Completed, MapFacade.Instance.GetStage("island1-stage1").State);
        }
    
        [Fact]
        public void InADebugBuildTheHudsRunAndOnlyAStateCheckMismatchShowsTheError()
        {
            Debug.isDebugBuild = true;
            // With cheats off, only the debug-build flag can have turned the HUD components on.
            StartAtBase(cheats: false);
            Assert.True(GameObject.Find("UI/Canvas/HUDVersion").GetComponent<HUDVersion>().enabled);
            Assert.True(GameObject.Find("UI/Canvas/HudFPS").GetComponent<HudFPS>().enabled);

            // island1-stage1 is expected to match the current state and show nothing, while
            // island1-stage2 is expected to mismatch and raise the MessagePopup.
            CheckStateManager.Instance.CheckActivateStage(CheckStateManager.CurrentState, "island1-stage1");
            Engine.RunSeconds(0.5f);
            Assert.Null(GameObject.Find("UI/Canvas/Front/MessagePopup"));

            CheckStateManager.Instance.CheckActivateStage(CheckStateManager.CurrentState, "island1-stage2");
            Engine.RunSeconds(0.5f);
            Assert.NotNull(GameObject.Find("UI/Canvas/Front/MessagePopup"));
        }

        [Fact]
        public void InADevelopmentBuildTheHudShowsFpsAndVersionAndThePanelsGameModeIsTheNextHypercubesMode()
        {
            Debug.isDebugBuild = true; // as the player's --development start sets it
            StartAtBase(cheats: false);
            // 60.00 matches the 60 frames per second that RunUntil's 600 frames in ten seconds
            // assume.
            Assert.Contains("60.00 FPS", Engine.GuiLabels);
            Assert.Contains(Engine.GuiLabels, l => l.StartsWith("v 1.0.0 \n"));

            Shake();
            // Two frames pass after each click, so the panel's renamed buttons can be found by
            // path on the next lookup.
            Click(Panel + "NONE");
            Engine.RunFrames(2);
            Click(Panel + "Lump");
            Engine.RunFrames(2);
            Click(Panel + "CloseUI");
            Click("UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/HypercubeContainer/LimitedHypercube(Clone)");
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/GameModeRandomSelector/GameMode/Name") != null);
            Engine.RunSeconds(0.5f);
            // The Lump mode chosen on the panel is expected to reach the next hypercube's
            // selector, whose name label reads Glitch Storm.
            Assert.Equal("Glitch Storm", GameObject.Find("UI/Canvas/Popups/GameModeRandomSelector/GameMode/Name").GetComponent<TMPro.TMP_Text>().text);
        }
    }
}
