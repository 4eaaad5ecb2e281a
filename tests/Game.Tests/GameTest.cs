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
            StartGame();
        }

        public virtual void Dispose()
        {
            Engine.Reset();
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }
}
