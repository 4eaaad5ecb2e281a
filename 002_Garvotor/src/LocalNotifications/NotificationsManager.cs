/*
 * Keeps the game's local notifications scheduled. Providers say which notifications the game state
 * calls for. While the game is in the foreground only the long-term ones stay scheduled; when it
 * goes to the background every coming one is. On start and on every resume it reports the launch,
 * hands on the payload of the notification that opened the game (deep link) and reschedules.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Garvotor.LocalNotifications.Events;
using Garvotor.LocalNotifications.Providers;
using Garvotor.Utils;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Garvotor.LocalNotifications
{
    public class NotificationsManager : MonoBehaviourSingleton<NotificationsManager>
    {
        private const string NEXT_FIRE_DATE_KEY = "LocalNotifications.NextFireDate";
        private const string DEEP_LINK_KEY = "deepLink";

        protected NotificationService notificationService;
        protected DateTime pauseTime;

        private readonly List<ILocalNotificationProvider> providers = new List<ILocalNotificationProvider>();
        private bool started;
        private bool paused;
        private string deepLink;

        /// <summary>
        /// Where the last opened notification asked to take the player; cleared by whoever follows it.
        /// While it is set, the session flag "deepLink" is on, for the task trigger that follows it.
        /// </summary>
        public string DeepLink
        {
            get { return deepLink; }
            set
            {
                deepLink = value;
                SessionFlags.SetFlag(DEEP_LINK_KEY, !string.IsNullOrEmpty(value));
            }
        }

        /// <summary>
        /// The earliest fire date among the notifications scheduled last; kept across runs, so on
        /// opening the game it tells whether a notification was shown meanwhile.
        /// </summary>
        public DateTime? NextFireDate
        {
            get
            {
                var ticks = PlayerPrefs.GetString(NEXT_FIRE_DATE_KEY, string.Empty);
                long value;
                if (!string.IsNullOrEmpty(ticks) && long.TryParse(ticks, out value))
                {
                    return new DateTime(value);
                }

                return null;
            }
            private set
            {
                if (value.HasValue)
                {
                    PlayerPrefs.SetString(NEXT_FIRE_DATE_KEY, value.Value.Ticks.ToString());
                }
                else
                {
                    PlayerPrefs.DeleteKey(NEXT_FIRE_DATE_KEY);
                }

                PlayerPrefs.Save();
            }
        }

        protected override void Initialize()
        {
            try
            {
                CreateNotificationService();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                notificationService = null;
            }

            if (notificationService == null)
            {
                notificationService = new NotificationService();
            }

            notificationService.TokenReceived += OnTokenReceived;
            notificationService.Initialize();

            Run(AddProviders);
        }

        private void AddProviders()
        {
            foreach (var provider in GetProviders() ?? Enumerable.Empty<ILocalNotificationProvider>())
            {
                if (provider != null)
                {
                    provider.notificationChanged += OnNotificationChanged;
                    providers.Add(provider);
                }
            }
        }

        /// <summary>
        /// Called by the game once it is loaded (and again after a restart): reports the launch,
        /// follows the opening notification and schedules the long-term notifications.
        /// </summary>
        public void ApplicationStarted()
        {
            started = true;
            OnApplicationOpened();
        }

        protected virtual IEnumerable<ILocalNotificationProvider> GetProviders()
        {
            yield break;
        }

        protected virtual void CreateNotificationService()
        {
            notificationService = new NotificationService();
        }

        protected virtual void OnTokenReceived(object sender, ReceiveTokenEventArgs args)
        {
            Debug.Log("[Notifications] push token received: " + args.Token);
        }

        protected virtual void HandleDeepLink(JObject payload)
        {
            if (payload != null && payload[DEEP_LINK_KEY] != null)
            {
                DeepLink = payload[DEEP_LINK_KEY].Value<string>();
            }
        }

        protected virtual void TrackLaunchEvents(JObject payload)
        {
        }

        /// <summary>Cancels every scheduled notification, then schedules those firing from the given date on.</summary>
        public void ResetNotifications(DateTime fromDate)
        {
            notificationService.CancelAllNotifications();
            NextFireDate = null;
            ScheduleNotifications(fromDate);
        }

        /// <summary>
        /// What stays scheduled while the game is in the foreground (so it still fires if the game is
        /// killed there). Here nothing; subclasses keep the ones beyond their preschedule window.
        /// </summary>
        protected virtual void ResetLongTermNotifications()
        {
            ResetNotifications(DateTime.MaxValue);
        }

        protected virtual void ScheduleNotifications(DateTime fromDate)
        {
            var notifications = new List<LocalNotification>();
            foreach (var provider in providers)
            {
                try
                {
                    notifications.AddRange(provider.GetNotifications().Where(n => n != null && n.FireDate >= fromDate));
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }

            foreach (var notification in notifications.OrderBy(n => n.FireDate))
            {
                ScheduleNotification(notification);
            }
        }

        protected virtual void ScheduleNotification(LocalNotification notification)
        {
            notificationService.ScheduleNotification(notification);

            var next = NextFireDate;
            if (!next.HasValue || notification.FireDate < next.Value)
            {
                NextFireDate = notification.FireDate;
            }
        }

        private void OnApplicationOpened()
        {
            JObject payload = null;
            Run(() => payload = notificationService.TakeLaunchPayload());
            Run(() => TrackLaunchEvents(payload));
            Run(() => HandleDeepLink(payload));
            Run(ResetLongTermNotifications);
        }

        private void OnNotificationChanged(object sender, EventArgs args)
        {
            if (started && !paused)
            {
                Run(ResetLongTermNotifications);
            }
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus == paused)
            {
                return;
            }

            paused = pauseStatus;
            if (paused)
            {
                pauseTime = DateTime.Now;
                if (started)
                {
                    Run(() => ResetNotifications(DateTime.Now));
                }
            }
            else if (started)
            {
                OnApplicationOpened();
            }
        }

        private void OnApplicationQuit()
        {
            if (started && !paused)
            {
                Run(() => ResetNotifications(DateTime.Now));
            }
        }

        /// <summary>A failing step is logged and does not stop the others (nor the caller's loading).</summary>
        private static void Run(Action step)
        {
            try
            {
                step();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
