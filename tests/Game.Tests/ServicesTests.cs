using System.Collections.Generic;
using System.IO;
using Game.Api;
using Game.Api.Accounts;
using Game.Facades;
using Game.Logic;
using Game.Social;
using Game.Utils;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>The outside services on their stand-ins, reached through the game's own classes on the running game.</summary>
    public class ServicesTests : ServedGameTest
    {
        readonly List<string> log = new List<string>();

        public ServicesTests()
        {
            Application.logMessageReceived += (condition, stack, type) => log.Add(condition);
        }

        static void StartToBase()
        {
            StartGame();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding);
            Engine.RunSeconds(1);
        }

        [Fact]
        public void NotificationsAreScheduledAtStartAndWhenThePlayerLeavesWithoutTheNearOnesWhileInTheGame()
        {
            StartToBase();
            Assert.Contains(log, l => l.StartsWith("[Notifications] push token received"));
            Assert.Contains(log, l => l.Contains("TID_NOTI_3DAYSPOKE_TITLE"));
            Assert.DoesNotContain(log, l => l.Contains("TID_NOTI_1DAYSPOKE_TITLE"));

            log.Clear();
            Engine.SendApplicationPause(true);
            Assert.Contains(log, l => l.Contains("scheduled") && l.Contains("TID_NOTI_1DAYSPOKE_TITLE"));

            log.Clear();
            Engine.SendApplicationPause(false);
            Assert.Contains(log, l => l.StartsWith("[Notifications] cancelled"));
            Assert.DoesNotContain(log, l => l.Contains("TID_NOTI_1DAYSPOKE_TITLE"));
        }

        [Fact]
        public void ARewardedVideoEndsInItsFinishedCallbackOnce()
        {
            StartToBase();
            var ends = new List<string>();
            GameInstances.adController.PlayAd(() => ends.Add("failed"), () => ends.Add("finished"), "HypercubeTrie");
            Engine.RunSeconds(3);
            Assert.Equal(new[] { "finished" }, ends);
        }

        [Fact]
        public void WithoutTheAdNetworksKeyARewardedVideoFails()
        {
            File.AppendAllText(Path.Combine(Application.persistentDataPath, "LocalProperties.txt"), "ironSource.appKey=\n");
            StartToBase();
            var ends = new List<string>();
            GameInstances.adController.PlayAd(() => ends.Add("failed"), () => ends.Add("finished"), "HypercubeTrie");
            Engine.RunSeconds(3);
            Assert.Equal(new[] { "failed" }, ends);
        }

        [Fact]
        public void ThePlayGamesSignInLinksTheGuestAndSignsTheSameUserUpOnAnotherDevice()
        {
            StartToBase();
            var signIn = SocialFacade.Instance.Login();
            RunUntil(() => signIn.IsDone);
            Assert.True(signIn.Success);

            var link = new LinkSocialCommand(signIn.Data).Execute();
            RunUntil(() => link.IsDone);
            Assert.True(link.Success);
            var user = PlayerFacade.Instance.GetUserId();

            PlayerPrefs.DeleteAll();
            Game.PlayerData.Player.Instance.Restart();
            var signUp = new SignUpSocialCommand(signIn.Data).Execute();
            RunUntil(() => signUp.IsDone);
            Assert.Equal(user, signUp.Data.UserId);
            Assert.Equal(user, PlayerFacade.Instance.GetUserId());
        }
    }
}
