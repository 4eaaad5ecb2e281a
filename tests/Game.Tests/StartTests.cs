/*
 * Checks the game's start and navigation against the served backend. RunUntilBase waits for the
 * base state on the main screen, then for the view object of the first spot on Patch_a. Tests boot
 * with StartGame or StartGameTutorialDone, then watch screens through the UIManager singleton,
 * read HUD texts, and drive the map dock, back key and settings popup by pointer clicks. The
 * sign-in test edits LocalProperties.txt in the persistent data path between starts, and moves
 * that path to a new directory to start as a second device.
 */
using Game.Facades;
using Game.Logic;
using Game.Social;
using Game.UI;
using Garvotor.UI;
using Garvotor.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The game's own start, from the first scene to the base screen, against the server stand-in.</summary>
    public class StartTests : ServedGameTest
    {
        const string MapTab = "UI/Canvas/Screens/MainScreen/Subscreens/MainsScreenTabMap(Clone)/";
        /// <summary>
        /// The dock's map and base buttons sit under the map tab.
        /// </summary>
        const string Dock = MapTab + "Dock/";

        /// <summary>
        /// The UI manager singleton that every screen check reads.
        /// </summary>
        static UIManager UI => MonoBehaviourSingleton<UIManager>.Instance;

        static void RunUntilBase()
        {
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding && UI.GetVisibleScreen().Name == MainScreen.SCREEN_NAME);
            // The spot view is awaited apart from the screen so later checks and clicks find the
            // base's objects built.
            RunUntil(() => GameObject.Find("BaseBuildingMap/Lot_1(Clone)/Lot_1View(Clone)/Patch_a/Spot_1/SpotView(Clone)") != null);
        }

        [Fact]
        public void TheStartShowsTheSplashesThenTheBaseWithTheServersPlayer()
        {
            StartGame();
            // The first screen shown is the splash.
            Assert.Equal("GarvotorSplashScreen", UI.GetVisibleScreen().Name);
            Assert.NotNull(GameObject.Find("UI/Canvas/Screens/GarvotorSplashScreen/Splash"));

            RunUntil(() => UI.GetVisibleScreen().Name == GameSplashScreen.SCREEN_NAME);
            // Samples the loader's progress on each frame while a loading state exists, and stops
            // once it is gone.
            var progress = new System.Collections.Generic.List<float>();
            RunUntil(() =>
            {
                var loading = GameLogic.Instance.GetGameStateLoading();
                if (loading != null) progress.Add(loading.Loader.Progress);
                return loading == null;
            });
            // At least one sample strictly between 0 and 1 shows progress reported along the way,
            // not only at its ends.
            Assert.Contains(progress, p => p > 0 && p < 1);

            RunUntilBase();
            var hud = UI.GetVisibleScreen().GetComponentInChildren<UserUI>();
            // The user name is filled in after the base shows, so the text is awaited before all
            // HUD fields are compared.
            RunUntil(() => hud.UserNameTxt.text != "");
            // A new guest shows level 1, 0 of 100 experience, 200 coins and 20 gems.
            Assert.Equal(new[] { "Guest", "1", "0/100", "200", "20" },
                new[] { hud.UserNameTxt.text, hud.LvlTxt.text, hud.LvlProgressTxt.text, hud.ScTxt.text, hud.HcTxt.text });
        }

        [Fact]
        public void TheStartSignsInWithPlayGamesToLinkAGuestOrSignUpAndSignsUpAGuestWhenRefused()
        {
            var properties = System.IO.Path.Combine(Application.persistentDataPath, "LocalProperties.txt");
            // The file's contents are kept so they can be restored before the next start.
            var served = System.IO.File.ReadAllText(properties);
            System.IO.File.AppendAllText(properties, "playGames.supported=false\n"); // a device without a Google account
            StartGame();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding);
            var guest = PlayerFacade.Instance.GetUserId();
            Assert.NotNull(guest);
            // Play Games unsupported, the start signs up a guest with no social network.
            Assert.Null(PlayerFacade.Instance.GetSocialNetwork());
            // Marks the tutorial end trigger done so that later starts reach the base without the
            // tutorial.
            Game.Utils.GameInstances.commandsManager.SetPreference("taskTrigger-" + PlayerFacade.TutorialEndTrigger, "1");
            Engine.RunSeconds(1f);

            // Restoring the file allows Play Games again.
            System.IO.File.WriteAllText(properties, served);
            Restart();
            RunUntilBase();
            Assert.Equal(guest, PlayerFacade.Instance.GetUserId());
            // The same user id now reports Play Games, so the guest account was linked rather than
            // replaced.
            Assert.Equal(SocialNetwork.PlayGames, PlayerFacade.Instance.GetSocialNetwork());

            // Quit, an engine reset, an empty data directory and a restarted player make the next
            // start a fresh install that shares only the server.
            Application.Quit();
            Engine.Reset();
            Application.persistentDataPath = System.IO.Path.Combine(Application.persistentDataPath, "another-device");
            System.IO.Directory.CreateDirectory(Application.persistentDataPath);
            // The new directory gets the original properties, with Play Games allowed.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), served);
            Game.PlayerData.Player.Instance.Restart();
            StartGame();
            RunUntilBase();
            Assert.Equal(guest, PlayerFacade.Instance.GetUserId()); // signed up through the Play Games player the guest linked
            Assert.Equal(SocialNetwork.PlayGames, PlayerFacade.Instance.GetSocialNetwork());
        }

        [Fact]
        public void RestartingTheAppSignsInAgainAndReturnsToTheBase()
        {
            StartGameTutorialDone();
            RunUntilBase();
            var user = Game.Facades.PlayerFacade.Instance.GetUserId();

            GameLogic.Instance.RestartApp();
            // RestartApp puts the game back in Loading at once, before any frame runs.
            Assert.Equal(GameState.Loading, GameLogic.Instance.State);
            RunUntil(() => UI.GetVisibleScreen().Name == GameSplashScreen.SCREEN_NAME);
            RunUntilBase();
            Assert.Equal(user, Game.Facades.PlayerFacade.Instance.GetUserId());
            // The HUD shows the player's 200 coins again after the restart.
            RunUntil(() => UI.GetVisibleScreen().GetComponentInChildren<UserUI>().ScTxt.text == "200");
        }

        [Fact]
        public void TheDockGoesToTheMapAndBackThroughTheLoaderAndTheBackKeyQuits()
        {
            StartGameTutorialDone();
            RunUntilBase();

            Pointer.Click(GameObject.Find(Dock + "MapButton"));
            // Right after the click the loader screen is visible, before the map state begins.
            Assert.Equal("LoaderScreen", UI.GetVisibleScreen().Name);
            RunUntil(() => GameLogic.Instance.State == GameState.Main && UI.GetVisibleScreen().Name == MainScreen.SCREEN_NAME);
            // The map's first stage appears and the base map is gone, so the map replaces the
            // base.
            RunUntil(() => GameObject.Find("Map/map_2(Clone)/Stage_1/Stage(Clone)") != null && GameObject.Find("BaseBuildingMap") == null);

            Pointer.Click(GameObject.Find(Dock + "BaseButton"));
            RunUntilBase();

            // Escape arrives on the next device frame.
            Device.Next(new Touch[0], KeyCode.Escape);
            Engine.Frame();
            // The back key opens a confirmation popup but does not quit by itself; only its OK
            // button requests quit.
            var popup = UI.GetActivePopups()[0];
            Assert.Equal("ConfirmationPopup", popup.Name);
            Assert.False(Engine.QuitRequested);
            // Half a second lets the popup finish showing before the click.
            Engine.RunSeconds(0.5f);
            Pointer.Click(popup.transform.Find("OkButton").gameObject);
            RunUntil(() => Engine.QuitRequested);
        }
    
        [Fact]
        public void ChoosingALanguageInTheSettingsPopupRerendersItsLabels()
        {
            StartGameTutorialDone();
            RunUntilBase();
            Pointer.Click(GameObject.Find(MapTab + "MenuButton"));
            Engine.RunSeconds(0.5f);
            const string Popup = "UI/Canvas/Popups/SettingsPopup/";
            // The close button starts with its English label.
            Assert.Equal("OK", GameObject.Find(Popup + "CloseButton/Label").GetComponent<TMPro.TextMeshProUGUI>().text);

            Pointer.Click(GameObject.Find(Popup + "Languages"));
            // Item 1 of the dropdown picks Español.
            Pointer.Click(GameObject.Find(Popup + "Languages/Dropdown List/Item 1: Español"));
            // One frame later the close label and the dropdown's own label both show the chosen
            // language.
            Engine.Frame();
            Assert.Equal("Aceptar", GameObject.Find(Popup + "CloseButton/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
            Assert.Equal("Español", GameObject.Find(Popup + "Languages/Label").GetComponent<TMPro.TextMeshProUGUI>().text);
        }
    }
}
