/*
 * Exercises the game's outside services on the running game and checks them mostly through the
 * text of Unity log messages, which the constructor collects into a list. Tests start to the base
 * and then trigger a pause, a restart with a launch payload on disk, an ad or a social sign-in.
 * They then read the log, the files or the facades that result.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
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
        /// <summary>
        /// Holds only each message's text. xUnit makes a new instance per test, so each test starts
        /// with an empty list.
        /// </summary>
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
            Assert.Contains(log, l => l.Contains("We miss you!"));
            Assert.DoesNotContain(log, l => l.Contains("Your models are waiting"));

            log.Clear();
            // A pause schedules the near reminder as well.
            Engine.SendApplicationPause(true);
            Assert.Contains(log, l => l.Contains("scheduled") && l.Contains("Your models are waiting"));

            log.Clear();
            // Resuming cancels the scheduled notifications and schedules none of the near ones.
            Engine.SendApplicationPause(false);
            Assert.Contains(log, l => l.StartsWith("[Notifications] cancelled"));
            Assert.DoesNotContain(log, l => l.Contains("Your models are waiting"));
        }

        [Fact]
        public void ANotificationThatOpensTheGameIsTrackedOnceAndItsDeepLinkOpensFreeModeAndTheNotificationsHaveTexts()
        {
            StartGameTutorialDone();
            Assert.Contains("[Analytics] CustomEvent Navigation - Open Game {referral=openApp, notification_type=none, notification_id=none}", log);
            Assert.Contains(log, l => l.StartsWith("[Notifications] scheduled") && l.EndsWith("We miss you!: Your base has been quiet for three days. Come back and build!"));

            var payload = Path.Combine(Application.persistentDataPath, "launch-notification.json");
            // A launch payload on disk makes the next start act as if it were opened from a local
            // notification with a free-mode deep link.
            File.WriteAllText(payload, "{\"id\": \"place\", \"type\": \"local\", \"deepLink\": \"freemode\"}");
            log.Clear();
            Restart();
            RunUntil(() => GameLogic.Instance.State == GameState.FreeMode);
            Assert.Contains("[Analytics] CustomEvent Navigation - Open Game {referral=notification, notification_type=local, notification_id=place}", log);
            // The payload file is deleted and the deep link cleared once used, so a later start is
            // a plain one.
            Assert.False(File.Exists(payload));
            Assert.Null(Garvotor.Utils.MonoBehaviourSingleton<Garvotor.LocalNotifications.NotificationsManager>.Instance.DeepLink);

            File.WriteAllText(payload, ""); // a malformed payload is logged and the start goes on as a plain one
            log.Clear();
            Restart();
            RunUntil(() => GameLogic.Instance.State == GameState.BaseBuilding);
            Assert.Contains("[Analytics] CustomEvent Navigation - Open Game {referral=openApp, notification_type=none, notification_id=none}", log);
            Assert.False(File.Exists(payload));

            // Four day counts with a title and a message each, plus four single messages, make
            // twelve keys.
            var keys = new[] { "1", "3", "7", "30" }.SelectMany(days => new[] { "TID_noti_" + days + "dayspoke_title", "TID_noti_" + days + "dayspoke_message" })
                .Concat(new[] { "TID_noti_place_message", "TID_noti_prodcubos_message", "TID_noti_prodgemas_message", "TID_noti_hipercube_message" });
            foreach (var language in new[] { Garvotor.Localization.LocalizationManager.Language.en, Garvotor.Localization.LocalizationManager.Language.es })
            {
                Game.Localization.GameLocalizationManager.Instance.CurrentLanguage = language;
                // A text equal to the key in upper case counts as missing, in both English and
                // Spanish.
                Assert.All(keys, key => Assert.NotEqual(key.ToUpper(), Game.Localization.GameLocalizationManager.Instance.getText(key)));
            }
        }

        [Fact]
        public void ARewardedVideoEndsInItsFinishedCallbackOnce()
        {
            StartToBase();
            var ends = new List<string>();
            // The first callback is for failure and the second for a finished video.
            GameInstances.adController.PlayAd(() => ends.Add("failed"), () => ends.Add("finished"), "HypercubeTrie");
            Engine.RunSeconds(3);
            Assert.Equal(new[] { "finished" }, ends);
        }

        [Fact]
        public void WithoutTheAdNetworksKeyARewardedVideoFails()
        {
            // An empty app key line is added to the local properties file before the game starts.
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

            // Links the signed-in social account to the current guest, using the data the sign-in
            // returned.
            var link = new LinkSocialCommand(signIn.Data).Execute();
            RunUntil(() => link.IsDone);
            Assert.True(link.Success);
            var user = PlayerFacade.Instance.GetUserId();

            // Clearing the stored preferences and restarting the player leaves no guest
            // credentials, as on another device.
            PlayerPrefs.DeleteAll();
            Game.PlayerData.Player.Instance.Restart();
            var signUp = new SignUpSocialCommand(signIn.Data).Execute();
            RunUntil(() => signUp.IsDone);
            // Signing up with the same social data gives back the linked user's id.
            Assert.Equal(user, signUp.Data.UserId);
            Assert.Equal(user, PlayerFacade.Instance.GetUserId());
        }
    }
}
