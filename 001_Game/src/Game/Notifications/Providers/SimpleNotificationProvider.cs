/*
 * Yields one localized reminder at now plus a fixed interval each time GetNotifications is
 * enumerated. Title and message keys are looked up when the iterator runs, not in the constructor.
 * GetPayload can be overridden to add fields next to the local type marker.
 */
using System.Collections.Generic;
using System;
using Garvotor.LocalNotifications;
using Garvotor.LocalNotifications.Providers;
using Garvotor.Utils;
using Game.Localization;
using Newtonsoft.Json.Linq;

namespace Game.Notifications.Providers
{
    public class SimpleNotificationProvider : ILocalNotificationProvider
    {
        private string titleKey;
        private string messageKey;
        private TimeSpan interval;

        public SimpleNotificationProvider(string titleKey, string messageKey, TimeSpan interval)
        {
            this.titleKey = titleKey;
            this.messageKey = messageKey;
            this.interval = interval;
        }

        public event EventHandler<EventArgs> notificationChanged;

        public IEnumerable<LocalNotification> GetNotifications()
        {
            var title = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(titleKey);
            var message = MonoBehaviourSingleton<GameLocalizationManager>.Instance.getText(messageKey);

            // The fire time is taken at enumeration, so each call pushes the reminder a full
            // interval ahead again.
            yield return new LocalNotification(title, message, null, null, null, DateTime.Now + interval, 1,
                GetPayload());
        }

        protected virtual JObject GetPayload()
        {
            var payload = new JObject();
            payload.Add("type", "local");
            return payload;
        }
    }
}
