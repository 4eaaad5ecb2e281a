using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>Each test starts a fresh engine on a fresh device (empty storage, English phone).</summary>
    public abstract class GameTest : IDisposable
    {
        readonly string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Engine.Reset();
            Game.Utils.TimeHelper.Reset();
            foreach (var field in typeof(Game.Utils.GameInstances).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
                field.SetValue(null, null); // a new process starts without the last one's services
            Application.persistentDataPath = data;
            Application.systemLanguage = SystemLanguage.English;
            PlayerPrefs.DeleteAll();
            Game.PlayerData.Player.Instance.Restart();
        }

        /// <summary>Starts the game as the player does: the first scene, then frames.</summary>
        protected static void StartGame(int frames = 3)
        {
            SceneManager.LoadScene("Boot");
            Engine.RunFrames(frames);
        }

        /// <summary>Quits and starts again on the same device, as a player reopening the game.</summary>
        protected static void Restart()
        {
            Application.Quit();
            Engine.Reset();
            typeof(Game.Settings.LocalProperties).GetField("properties", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null); // read again, as by a new process
            StartGame();
        }

        /// <summary>Runs frames until the condition holds, for at most ten seconds of game time.</summary>
        protected static void RunUntil(Func<bool> done)
        {
            for (int i = 0; i < 600 && !done(); i++) Engine.Frame();
            Assert.True(done());
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }

    /// <summary>A test with the server stand-in running in-process on a free port, which the local properties name.</summary>
    public abstract class ServedGameTest : GameTest
    {
        protected readonly GameServer.Server server;

        protected ServedGameTest()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            var port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), $"server.url=http://127.0.0.1:{port}/\nprofile=Local\n");
            server = GameServer.Server.Start(port);
        }

        /// <summary>
        /// Starts as a returning player whose tutorial is done: a first start signs up a guest, the tutorial's end trigger
        /// is counted in the player's preferences (as that trigger counts itself), and the game starts again.
        /// </summary>
        protected static void StartGameTutorialDone()
        {
            const string presets = "UI/Canvas/Popups/PlayerPresetsPopup/CloseButton"; // offered to a first start where cheats are allowed
            StartGame();
            RunUntil(() => Game.Logic.GameLogic.Instance.State == Game.Logic.GameState.BaseBuilding || GameObject.Find(presets) != null);
            if (GameObject.Find(presets) != null)
            {
                Engine.RunSeconds(0.5f);
                Pointer.Click(GameObject.Find(presets));
                RunUntil(() => Game.Logic.GameLogic.Instance.State == Game.Logic.GameState.BaseBuilding);
            }
            Game.Utils.GameInstances.commandsManager.SetPreference("taskTrigger-" + Game.Facades.PlayerFacade.TutorialEndTrigger, "1");
            Engine.RunSeconds(1f);
            Restart();
        }

        public override void Dispose()
        {
            server.Stop();
            base.Dispose();
        }
    }
}
