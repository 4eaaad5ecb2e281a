/*
 * Plays random challenges end to end through taps on the base's hypercube, stepping the engine
 * until each screen, popup or level state appears. PlayHypercube and PlayBlock both start a player
 * whose tutorial is done and wait until the level's constructor is playing. PlayBlock first queues
 * a challenge parsed from JSON, so its blueprint and rules are known. Build and RunOutOfTime then
 * drive the level to a win or a loss, and paths under the popups canvas find the buttons that
 * follow. The theory test sets a debug flag and a cheat game mode, and Dispose resets both so that
 * later tests start without them.
 */
using System.Linq;
using Game.Facades;
using Game.Logic;
using Game.Logic.Gameplay;
using Game.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>Random (hypercube) challenges from the base's hypercube button, against the server stand-in.</summary>
    public class RandomChallengeTests : ServedGameTest
    {
        /// <summary>
        /// Full object path of the hypercube button under the map tab; Find returns null until the
        /// main screen has built it.
        /// </summary>
        const string Hypercube = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/HypercubeContainer/LimitedHypercube(Clone)";
        const string Win = "UI/Canvas/Popups/WinRandomPopup/";

        /// <summary>
        /// The constructor lookup is shared with the gameplay tests. It can be null before a level
        /// is built, hence the null checks before IsPlaying.
        /// </summary>
        static Logic.Gameplay.Constructor.GameVoxelConstructor Constructor => GameplayTests.Constructor;

        /// <summary>Taps the hypercube of a player whose tutorial is done and runs until the challenge plays.</summary>
        static void PlayHypercube()
        {
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(Hypercube) != null);
            Engine.RunSeconds(1);
            Pointer.Click(GameObject.Find(Hypercube));
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            Engine.RunSeconds(1); // the colour menu comes in
        }

        /// <summary>Places the model's voxels with their colours while the level plays.</summary>
        static void Build()
        {
            // Copies the blueprint's voxels so that placed ones can be removed from the list.
            var left = Constructor.BluePrintDefinition.VoxelsDef.ToList();
            // Stops when every voxel is placed, after eight rounds, or as soon as the level stops
            // playing, for instance on a win.
            for (int turns = 0; left.Count > 0 && turns < 8 && Constructor.IsPlaying; turns++)
            {
                // Places every voxel for which Place succeeds and repeats while a pass places at
                // least one.
                while (left.RemoveAll(v => Constructor.IsPlaying && GameplayTests.Place(v.Position, v.Color)) > 0) { }
                // Drags horizontally across the screen before the next round, for the voxels the
                // last rounds could not place.
                if (left.Count > 0) Pointer.Drag(new Vector2(100, 1300), new Vector2(700, 1300));
            }
        }

        /// <summary>
        /// Asserts that the click returns something, so the test fails at the click that returned
        /// null rather than later.
        /// </summary>
        static void Click(string path) => Assert.NotNull(Pointer.Click(GameObject.Find(path)));

        /// <summary>Queues a challenge of the 3x3x3 block with the given rules, as the server's challenge would be, and plays it from the hypercube.</summary>
        static void PlayBlock(string rules)
        {
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(Hypercube) != null);
            // Single quotes keep the JSON readable in C# and become double quotes before parsing.
            // The rules text goes inside the array, so an empty string gives a challenge with no
            // rules.
            PlayerFacade.Instance.SetNextRandomChallenge(new GameData.RandomChallengeDefinition(SimpleJSON.JSON.Parse(
                ("{'displayName': 'Block', 'blueprintId': 'bp_block', 'blueprintVersion': 1, 'rules': [" + rules + "]}").Replace('\'', '"'))));
            Engine.RunSeconds(1);
            Click(Hypercube);
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            Engine.RunSeconds(1);
        }

        public override void Dispose()
        {
            // Resets the cheat mode and the debug flag that the game-mode theory sets, before the
            // base cleanup.
            CheatTool.Instance.GameMode = Logic.Gameplay.GameModes.GameModes.NONE;
            Debug.isDebugBuild = false;
            base.Dispose();
        }

        [Fact]
        public void TheHypercubeSpendsATryRollsAModeAndAWonChallengeShowsItsRarityAndCoinsThenRateAndSellReturnToTheBase()
        {
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(Hypercube) != null);
            Engine.RunSeconds(1);
            // Tries and coins are read before the tap, so the spent try and the prize can be
            // measured against them.
            int tries = GameInstances.hypercubeService.Get().Tries, coins = WalletFacade.Instance.GetSoftCurrency();
            Assert.Equal(tries.ToString(), GameObject.Find(Hypercube + "/triesText").GetComponent<TMPro.TMP_Text>().text);
            Click(Hypercube);
            // The glitch screen shows first and then gives way to the mode selector; by then both
            // it and the main screen are gone.
            RunUntil(() => GameObject.Find("UI/Canvas/Screens/GlitchScreen2") != null); // over the base until the level comes
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/GameModeRandomSelector") != null);
            Assert.Null(GameObject.Find("UI/Canvas/Screens/GlitchScreen2"));
            Assert.Null(GameObject.Find("UI/Canvas/Screens/MainScreen"));
            Assert.Equal(tries - 1, GameInstances.hypercubeService.Get().Tries);
            Engine.RunSeconds(0.5f);
            Assert.Equal("Normal", GameObject.Find("UI/Canvas/Popups/GameModeRandomSelector/GameMode/Name").GetComponent<TMPro.TMP_Text>().text); // a first hypercube's mode
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            Assert.Null(GameObject.Find("UI/Canvas/Popups/GameModeRandomSelector"));
            Engine.RunSeconds(1);

            Build();
            RunUntil(() => GameObject.Find(Win + "Rate/LikeButton") != null);
            Assert.Equal(1, PlayerFacade.Instance.GetStats().WonRandomCount);
            // The prize is whatever the wallet gained since the tap, and the popup's Coins text
            // must show that same number.
            var prize = WalletFacade.Instance.GetSoftCurrency() - coins;
            Assert.True(prize > 0);
            Assert.Equal(prize.ToString(), GameObject.Find(Win + "Coins").GetComponent<TMPro.TMP_Text>().text);
            Assert.Contains(GameObject.Find(Win + "Rarity").GetComponent<TMPro.TMP_Text>().text, new[] { "Common", "Rare", "Exceptional" });

            Engine.RunSeconds(1);
            Click(Win + "Rate/LikeButton");
            // Models are counted after the like and before the sale, so the sale must take exactly
            // one.
            int models = InventoryFacade.Instance.GetInventoryItemsQuantity();
            Click(Win + "Actions/SellButton");
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") != null);
            Engine.RunSeconds(0.5f);
            Click("UI/Canvas/Front/ConfirmationPopup/OkButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(Hypercube) != null);
            Assert.Equal(models - 1, InventoryFacade.Instance.GetInventoryItemsQuantity());
            // More than coins plus prize means the sale paid something on top of the prize.
            Assert.True(WalletFacade.Instance.GetSoftCurrency() > coins + prize);
            Assert.Null(GameObject.Find("EmptyLevel(Clone)"));
            Engine.RunSeconds(1);
            Click(Hypercube); // the base takes taps again
        }
    
        const string Lose = "UI/Canvas/Popups/LosePopup/";

        /// <summary>Runs the level's clock out and waits for the lose popup.</summary>
        static void RunOutOfTime()
        {
            var data = Constructor.GameStateData;
            // Runs the seconds left on the clock plus half a second; with a 60-second limit and 42
            // seconds elapsed, this runs 18.5 seconds.
            Engine.RunSeconds(data.TimeLimit - data.TotalElapsedTime + 0.5f);
            RunUntil(() => GameObject.Find(Lose + "LeaveButton") != null);
            Engine.RunSeconds(0.5f);
        }

        [Fact]
        public void TheLosePopupAddsTimeWithGemsUntilShortThenByAVideoThatIsPlayedLaterAndLeaves()
        {
            PlayHypercube();
            RunOutOfTime();
            // The limit before buying time, kept to compare with the extended one.
            var limit = Constructor.GameStateData.TimeLimit;
            Click(Lose + "AddTimeGemsButton");
            RunUntil(() => Constructor.IsPlaying);
            // The gem purchase leaves 5 gems. A second one is refused through the message popup,
            // and the count stays unchanged.
            Assert.Equal(5, WalletFacade.Instance.GetHardCurrency());
            Assert.True(Constructor.GameStateData.TimeLimit > limit);

            RunOutOfTime();
            Click(Lose + "AddTimeGemsButton");
            RunUntil(() => GameObject.Find("UI/Canvas/Front/MessagePopup/OkButton") != null);
            Engine.RunSeconds(0.5f);
            Click("UI/Canvas/Front/MessagePopup/OkButton");
            Assert.Equal(5, WalletFacade.Instance.GetHardCurrency());

            Engine.RunSeconds(0.5f);
            Click(Lose + "AddTimeVideoButton");
            // The video button asks for confirmation before the level resumes.
            RunUntil(() => GameObject.Find("UI/Canvas/Front/ConfirmationPopup/OkButton") != null);
            Engine.RunSeconds(0.5f);
            Click("UI/Canvas/Front/ConfirmationPopup/OkButton");
            RunUntil(() => Constructor.IsPlaying);
            // The video is only queued as pending while the level plays again.
            Assert.True(PlayerFacade.Instance.GetStats().HasPendingAds());

            RunOutOfTime(); // the pending video plays as the level is lost
            RunUntil(() => !PlayerFacade.Instance.GetStats().HasPendingAds());
            Click(Lose + "LeaveButton");
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && GameObject.Find(Hypercube) != null);
            Assert.Equal(1, PlayerFacade.Instance.GetStats().LostRandomCount);
        }
    
        [Fact]
        public void AChallengesRulesHideItsDisabledButtonsResetOnTimeStartARushAfterTenQuickVoxelsAndWinWithoutTheInnerVoxel()
        {
            // Each rule is a JSON object with an id and properties: here a time trial that resets
            // after 30 seconds, and a disabled bomb.
            PlayBlock("{'id': 'TIME_TRIAL_RESET', 'properties': {'seconds': 30}}, {'id': 'DISABLE_BOMB', 'properties': {}}");
            const string Screen = "UI/Canvas/Screens/GameplayScreen/";
            Assert.Null(GameObject.Find(Screen + "BombButton"));
            Assert.NotNull(GameObject.Find(Screen + "BackButton"));

            var data = Constructor.GameStateData;
            var block = Constructor.BluePrintDefinition.VoxelsDef;
            // One floor voxel is placed so the reset has something to clear.
            Assert.True(GameplayTests.Place(block.First(v => v.Position.y == 0).Position, block.First(v => v.Position.y == 0).Color));
            Engine.RunSeconds(30);
            // Waits for the level to play again with its clock near zero; no correct voxels remain
            // afterwards.
            RunUntil(() => Constructor.IsPlaying && data.TotalElapsedTime < 5);
            Assert.Equal(0, data.CurrentCorrectVoxels);

            // This rule set is expected to give a rush constructor, and the cast throws otherwise.
            var rush = (Logic.Gameplay.Constructor.RushGameVoxelConstructor)Constructor;
            // Only voxels of the two lowest layers are placed while waiting for the rush.
            var left = block.Where(v => v.Position.y < 2).ToList();
            // Each pass stops placing once rush mode begins, and the loop ends when the rush
            // starts or a pass places nothing.
            while (!rush.IsInRushMode && left.RemoveAll(v => !rush.IsInRushMode && GameplayTests.Place(v.Position, v.Color)) > 0) { }
            Assert.True(rush.IsInRushMode);
            int placed = data.CurrentCorrectVoxels;
            Pointer.Press(new Vector2(540, 1000)); // any tap places a voxel
            Assert.True(data.CurrentCorrectVoxels > placed);
            Engine.RunSeconds(3.5f);
            // Three and a half seconds later the rush is over.
            Assert.False(rush.IsInRushMode);

            Build();
            RunUntil(() => data.State == GameplayState.Won || data.State == GameplayState.Finishing);
            Assert.Equal(26, data.ModelTotalObligatoryVoxels); // the win counts the outer voxels; the inner one is optional
        }
    
        [Theory]
        [InlineData(Logic.Gameplay.GameModes.GameModes.Lump)]
        [InlineData(Logic.Gameplay.GameModes.GameModes.Storm)]
        [InlineData(Logic.Gameplay.GameModes.GameModes.Tornado)]
        [InlineData(Logic.Gameplay.GameModes.GameModes.Leak)]
        public void EachGameModeChangesTheLevelAsItsControllerSays(Logic.Gameplay.GameModes.GameModes mode)
        {
            // The cheat game mode is a debug choice, so the debug flag is set before it.
            Debug.isDebugBuild = true;
            CheatTool.Instance.GameMode = mode; // the debug choice of the mode the roulette lands on
            PlayBlock("");
            Assert.Equal(mode, Constructor.GameModeController.GameModeName);
            var data = Constructor.GameStateData;
            var floor = Constructor.BluePrintDefinition.VoxelsDef.Where(v => v.Position.y == 0).ToList();
            // Where and Take are lazy, so Place is called only until four floor voxels succeed.
            Assert.Equal(4, floor.Where(v => GameplayTests.Place(v.Position, v.Color)).Take(4).Count()); // four in sight
            // The first node active in the hierarchy is the one watched for the Lump check.
            var node = Object.FindObjectsOfType<Logic.Gameplay.Constructor.VoxelNodeController>().First(n => n.gameObject.activeInHierarchy);
            var camera = GameplayFacade.Instance.GetCamera().transform.rotation;
            Engine.RunSeconds(3.5f);
            switch (mode)
            {
                case Logic.Gameplay.GameModes.GameModes.Lump: // nodes hide, then show again
                    // Waits for a scale tween toward zero on the node's view, then for one toward
                    // a non-zero size.
                    RunUntil(() => node.view.GetComponent<Garvotor.Tweening.TweenScale>()?.to == Vector3.zero);
                    RunUntil(() => node.view.GetComponent<Garvotor.Tweening.TweenScale>().to != Vector3.zero);
                    break;
                case Logic.Gameplay.GameModes.GameModes.Storm: // glitch voxels stand wrong where the model goes on
                    Engine.RunSeconds(5);
                    Assert.Contains(Object.FindObjectsOfType<Logic.Gameplay.Constructor.VoxelController>(), v => v.IsVisible && !v.IsCorrect);
                    break;
                case Logic.Gameplay.GameModes.GameModes.Tornado: // the camera turns by itself
                    Assert.NotEqual(camera, GameplayFacade.Instance.GetCamera().transform.rotation);
                    break;
                case Logic.Gameplay.GameModes.GameModes.Leak: // the last outer voxels leak away
                    Engine.RunSeconds(30);
                    // Of the four voxels placed, fewer than four are still correct 30 seconds on.
                    Assert.True(data.CurrentCorrectVoxels < 4);
                    break;
            }
        }
    
        [Fact]
        public void WithNoTriesLeftTheHypercubeOffersAVideoThatStartsTheChallenge()
        {
            StartGameTutorialDone();
            RunUntil(() => GameObject.Find(Hypercube) != null);
            while (GameInstances.hypercubeService.Get().Tries > 0) GameInstances.hypercubeService.StartChallenge();
            Restart(); // the button reads the tries as the main screen opens
            RunUntil(() => GameObject.Find(Hypercube) != null);
            Engine.RunSeconds(1);
            // The button shows a two-digit minutes and seconds countdown instead of a count of
            // tries.
            Assert.Matches(@"^\d\d:\d\d$", GameObject.Find(Hypercube + "/remainingLoadingTimeText").GetComponent<TMPro.TMP_Text>().text); // till the next try
            Click(Hypercube);
            RunUntil(() => GameObject.Find("UI/Canvas/Popups/NoMoreHypercubesPopup/WatchAdButton") != null);
            Engine.RunSeconds(0.5f);
            Click("UI/Canvas/Popups/NoMoreHypercubesPopup/WatchAdButton");
            RunUntil(() => Constructor != null && Constructor.IsPlaying);
            // The video starts the challenge without giving a try back.
            Assert.Equal(0, GameInstances.hypercubeService.Get().Tries);
        }
    }
}
