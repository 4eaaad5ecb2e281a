/*
 * Drives the player's data through the game's command manager against the served game and checks
 * what the facades then report. Commands answer through callbacks, so each test sets a flag or
 * captures a value in a callback and steps the engine with RunUntil until it is set. A rejected
 * command answers through its validation callback at once, before any frame runs. Server replies
 * arrive only as frames run. Reloading the player state after a change shows whether the server
 * kept that change.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game.Api;
using Game.Api.Effects;
using Game.Data.Player.Inventory;
using Game.Facades;
using Game.PlayerData;
using Game.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The player's data through the game's real commands, against the server stand-in.</summary>
    public class PlayerDataTests : ServedGameTest
    {
        public PlayerDataTests()
        {
            // xUnit builds a new instance for each test, so every test starts its own game here.
            StartGame();
        }

        static ICommandsManager Commands => GameInstances.commandsManager;

        static void SignUpAndLoad()
        {
            var loaded = false;
            // Loading is chained inside the sign-up callback, so it runs only after the
            // credentials are stored.
            Commands.SignUpGuest(c => Commands.GetPlayerState(s => loaded = true));
            RunUntil(() => loaded);
        }

        [Fact]
        public void GuestSignUpStoresCredentialsAndThePlayerStateLoadsIntoTheModel()
        {
            SignUpAndLoad();
            Assert.NotEqual("", PlayerPrefs.GetString("PLAYER_USERID"));
            Assert.Equal(PlayerPrefs.GetString("PLAYER_USERTOKEN"), PlayerFacade.Instance.GetAccessToken());
            Assert.True(Player.Instance.IsInitialized);
            Assert.Equal(200, WalletFacade.Instance.GetSoftCurrency());
            Assert.Equal(8, InventoryFacade.Instance.GetInventoryItemsQuantity()); // two models and the five starter models
            Assert.Equal(StageState.Activated, MapFacade.Instance.GetStage("island1-stage1").State);
            Assert.True(BaseFacade.Instance.GetSpot("spot-1b-2").IsLocked);
        }

        [Fact]
        public void ARejectedCommandReachesItsCallerAndSendsNothing()
        {
            SignUpAndLoad();
            Validation answer = null;
            // The answer is checked with no frames run, so the rejection is decided locally before
            // anything is sent.
            Commands.ActivateStage("island1-stage2", v => answer = v);
            Assert.Equal(RejectCause.CantAfford, answer.Cause);
            Assert.Equal(StageState.Deactivated, MapFacade.Instance.GetStage("island1-stage2").State);

            string error = null;
            // A second guest sign-up for a player already signed up answers through its error
            // callback, which receives the code and the message.
            Commands.SignUpGuest(c => { }, (code, message) => error = code);
            Engine.RunFrames(2);
            Assert.Equal("NotAllowed", error);

            var reloaded = false;
            // Reloading from the server shows the stage stayed deactivated there too, so the
            // rejected activation never reached it.
            Commands.GetPlayerState(s => reloaded = true);
            RunUntil(() => reloaded);
            Assert.Equal(StageState.Deactivated, MapFacade.Instance.GetStage("island1-stage2").State);
        }

        [Fact]
        public void PaidAndEarnedCurrencyIsCountedOnceAndTellsItsListeners()
        {
            SignUpAndLoad();
            var gemsChanges = 0;
            WalletFacade.Instance.AddHardCurrencyChangedListener(() => gemsChanges++);
            var opened = false;
            Commands.ActivatePatch("patch-1b", null, () => opened = true);
            RunUntil(() => opened);
            Assert.Equal(5, WalletFacade.Instance.GetHardCurrency());
            Assert.Equal(1, gemsChanges);

            Validation again = null;
            Commands.ActivatePatch("patch-1b", v => again = v);
            // Activating the same patch again is rejected at once as being in an invalid state.
            Assert.Equal(RejectCause.InvalidState, again.Cause);

            var reloaded = false;
            Commands.GetPlayerState(s => reloaded = true);
            RunUntil(() => reloaded);
            // After a reload the server's count matches the local one, so the gems were counted
            // once on both sides.
            Assert.Equal(5, WalletFacade.Instance.GetHardCurrency());
        }

        [Fact]
        public void SellingAModelTakesOneAndPaysWhatItsRarityIsWorth()
        {
            SignUpAndLoad();
            var sold = false;
            Commands.SellModel("bp_cube", null, () => sold = true);
            RunUntil(() => sold);
            // One sold and one left means the loaded state held two of this model, and the wallet
            // went from 200 to 215, a payment of 15.
            Assert.Equal(1, InventoryFacade.Instance.GetItemByModelId("bp_cube").Quantity);
            Assert.Equal(215, WalletFacade.Instance.GetSoftCurrency());
        }

        [Fact]
        public void WinningAChallengeAppliesItsEffectsAndLevelsUp()
        {
            SignUpAndLoad();
            var levelUps = 0;
            Player.Instance.OnLevelUp += () => levelUps++;
            List<IEffect> effects = null;
            // The last callback receives the list of effects the server applied for the won
            // challenge.
            Commands.CompleteChallenge(true, 30, false, e => effects = e);
            RunUntil(() => effects != null);
            var model = effects.OfType<AddModel>().Single().Model;
            Assert.NotNull(InventoryFacade.Instance.GetItemByModelId(model.ModelId));
            var coins = effects.OfType<AddSoftCurrency>().Sum(e => e.Quantity);
            // Every coin effect is summed, so the wallet must hold the starting 200 plus all of
            // them.
            Assert.Equal(200 + coins, WalletFacade.Instance.GetSoftCurrency());
            var level = effects.OfType<SetLevel>().Single();
            Assert.Equal(level.Xp, PlayerFacade.Instance.GetUserXp());
            // One level-up event is expected only when the new level is above the first.
            Assert.Equal(level.Level > 1 ? 1 : 0, levelUps);
        }

        [Fact]
        public void AFetchedBlueprintIsCachedOnDiskAndReadFromThereNextTime()
        {
            SignUpAndLoad();
            var blueprints = Garvotor.Utils.MonoBehaviourSingleton<Game.Blueprints.BlueprintsManager>.Instance;
            var first = blueprints.GetBlueprints(new List<string> { "bp_cube" });
            RunUntil(() => first.IsDone);
            Assert.Equal("Cube", first.Data[0].DisplayName);

            var cached = Path.Combine(Application.persistentDataPath, "cache", "bp_cube.json");
            // Renaming the blueprint inside its cached file and then seeing the new name come back
            // proves that the second fetch reads the disk copy.
            File.WriteAllText(cached, File.ReadAllText(cached).Replace("\"Cube\"", "\"Cached cube\""));
            var second = blueprints.GetBlueprints(new List<string> { "bp_cube", "bp_removed", "bp_tower" }); // the server leaves out an id it lacks
            RunUntil(() => second.IsDone);
            // The result follows the asked order with the missing id dropped, so three ids give
            // two blueprints.
            Assert.Equal(new[] { "Cached cube", "Tower" }, second.Data.Select(b => b.DisplayName));
        }
    }
}
