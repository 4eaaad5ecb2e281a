/*
 * Adds a per-day cap, device registration and launch analytics on top of the base
 * NotificationsManager. GetProviders feeds five providers to the base scheduler.
 * ScheduleNotification lets a notification through only when CanScheduleNotification allows it,
 * which for LimitedLocalNotification reads and updates PlayerPrefs counters keyed by the
 * notification Id. Nothing is scheduled until the player is initialized, and a coroutine waits for
 * the same condition before sending the push token to the server.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Garvotor.LocalNotifications;
using Garvotor.LocalNotifications.Events;
using Garvotor.LocalNotifications.Providers;
using Garvotor.Utils;
using Game.Facades;
using Game.Metrics;
using Game.Notifications.Providers;
using Game.PlayerData;
using Game.Settings;
using Game.Utils;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Game.Notifications
{
    public class MyNotificationService : NotificationService
    {
        protected override void CreateNotificationAdapter()
        {
            adapter = new Garvotor.LocalNotifications.Adapters.MyAndroidNotificationAdapter();
        }
    }

    public class MyNotificationsManager : NotificationsManager
    {
        protected override IEnumerable<ILocalNotificationProvider> GetProviders()
        {
            // Four reminders at 1, 3, 7 and 30 days out, plus the gameplay and production
            // reminders from BaseNotificationProvider.
            yield return new PokeNotificationProvider(1);
            yield return new PokeNotificationProvider(3);
            yield return new PokeNotificationProvider(7);
            yield return new PokeNotificationProvider(30);
            yield return new BaseNotificationProvider();
        }

        protected override void CreateNotificationService()
        {
            notificationService = new MyNotificationService();
        }

        protected override void OnTokenReceived(object sender, ReceiveTokenEventArgs args)
        {
            base.OnTokenReceived(sender, args);
            // Registration runs as a coroutine because it may have to wait frames for the player
            // to finish initializing.
            StartCoroutine(RegisterDevice(args.Token));
        }

        private IEnumerator RegisterDevice(string token)
        {
            while (!Player.Instance.IsInitialized)
            {
                yield return null;
            }

            GameInstances.commandsManager.RegisterDevice(
                SystemInfo.deviceUniqueIdentifier,
                token,
                null,
                null);
        }


        protected override void HandleDeepLink(JObject payload)
        {
            // A null payload leaves DeepLink unchanged and skips the trigger check. Triggers are
            // checked even when no deepLink field is present.
            if (payload != null)
            {
                if (payload["deepLink"] != null)
                {
                    DeepLink = payload["deepLink"].Value<String>();
                }

                AbstractFacade<TriggersFacade>.Instance.CheckTriggers();
            }
        }

        protected override void TrackLaunchEvents(JObject payload)
        {
            // Sometimes (wacky Unity iOS code) the app loses focus and then get back.
            // Adding this validation we prevent the event being triggered again if enough time haven't passed
            if (DateTime.Now > pauseTime.AddSeconds(GameSettings.MinResumeTime))
            {
                MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(MetricEvents.EVENT_NAV_OPEN_GAME,
                    GetOpenEventData(payload));

                // The shown event is sent only when notifications are enabled and the earliest
                // scheduled fire date has already passed, i.e. a scheduled notification has come
                // due.
                if (notificationService.AreNotificationsEnabled())
                {
                    var firstScheduledDate = NextFireDate;
                    if (firstScheduledDate != null && firstScheduledDate.Value < DateTime.Now)
                    {
                        var msgData = MetricsDataGenerator.DataForNotificationShown("local");
                        MonoBehaviourSingleton<AnalyticsManager>.Instance.SendEvent(
                            MetricEvents.EVENT_NAV_LOCAL_NOTI_SHOWN, msgData);
                    }
                }
            }
        }

        private Dictionary<string, object> GetOpenEventData(JObject payload)
        {
            if (payload != null)
            {
                // Missing id or type fields fall back to "none". The boolean passed below records
                // whether any payload was present.
                var value = payload["id"] != null ? payload["id"].Value<String>() : "none";
                var type = payload["type"] != null ? payload["type"].Value<String>() : "none";

                return MetricsDataGenerator.DataForOpenGame(true, type, value);
            }

            return MetricsDataGenerator.DataForOpenGame(false, "none", "none");
        }

        protected override void ScheduleNotifications(DateTime fromDate)
        {
            // Without an initialized player nothing is scheduled at all, not even the poke
            // reminders that need no player data.
            if (!Player.Instance.IsInitialized)
            {
                Debug.Log("No local notifications scheduled (player not initialized)");
                return;
            }

            base.ScheduleNotifications(fromDate);
        }

        protected override void ScheduleNotification(LocalNotification notification)
        {
            if (CanScheduleNotification(notification))
            {
                base.ScheduleNotification(notification);
            }
        }

        protected override void ResetLongTermNotifications()
        {
            base.ResetNotifications(DateTime.Now.AddHours(GameSettings.PrescheduleTime));;
        }

        private bool CanScheduleNotification(LocalNotification notification)
        {
            // Only LimitedLocalNotification is capped; every other notification type is always
            // allowed.
            var canSchedule = true;

            var limitedNotification = notification as LimitedLocalNotification;
            if (limitedNotification != null)
            {
                var todayTimesScheduled = GetTodayScheduledTimes(limitedNotification);
                // Example: MaxTimesPerDay 2 and a count of 1 for today gives 1 < 2, so the
                // notification is allowed and the stored count becomes 2.
                canSchedule = todayTimesScheduled < limitedNotification.MaxTimesPerDay;

                if (canSchedule)
                {
                    // Checking also records: each allowed limited notification updates its count
                    // and last fire date right away.
                    SaveScheduleTime(limitedNotification);
                }
            }

            return canSchedule;
        }

        private void SaveScheduleTime(LimitedLocalNotification notification)
        {
            var todayTimesScheduled = GetTodayScheduledTimes(notification);
            // The count is recomputed from storage rather than reused from the check, so the same
            // day-reset and pending-entry rules apply.
            todayTimesScheduled++;

            PlayerPrefs.SetInt(GetNotificationTimesTodayKey(notification), todayTimesScheduled);
            // The stored date is the notification's fire date in ticks, not the time of
            // scheduling. GetTodayScheduledTimes compares it with now.
            PlayerPrefs.SetString(GetNotificationLastScheduleDateKey(notification),
                notification.FireDate.Ticks.ToString());
            PlayerPrefs.Save();
            Debug.LogFormat("Save schedule for {0} on {1} - times {2}",
                notification.Id, notification.FireDate.ToString(), todayTimesScheduled);
        }

        private int GetTodayScheduledTimes(LimitedLocalNotification notification)
        {
            var timesScheduled = PlayerPrefs.GetInt(GetNotificationTimesTodayKey(notification), 0);

            var lastScheduleDate = GetLastScheduleDate(notification);

            // The counter restarts at 0 when the stored date falls on a different day of the year
            // than today.
            if (lastScheduleDate.DayOfYear != DateTime.Now.DayOfYear)
            {
                timesScheduled = 0;
            }
            else if (lastScheduleDate > DateTime.Now)
            {
                // A stored fire date still in the future has not fired yet and is left out of the
                // count. For example, a stored 2 becomes 1, a cap of 2 allows it, and
                // SaveScheduleTime writes 2 again.
                timesScheduled--;
            }

            return timesScheduled;
        }

        private DateTime GetLastScheduleDate(LimitedLocalNotification notification)
        {
            if (PlayerPrefs.HasKey(GetNotificationLastScheduleDateKey(notification)))
            {
                var timeTicks = PlayerPrefs.GetString(GetNotificationLastScheduleDateKey(notification));

                return new DateTime(long.Parse(timeTicks));
            }

            // With no stored date, now is returned, so the stored count (0 by default) is used
            // unchanged.
            return DateTime.Now;
        }

        private string GetNotificationTimesTodayKey(LimitedLocalNotification notification)
        {
            return string.Format("{0}{1}", notification.Id, "TimesToday");
        }

        private string GetNotificationLastScheduleDateKey(LimitedLocalNotification notification)
        {
            return string.Format("{0}{1}", notification.Id, "LastScheduledDate");
        }
    }
}
