/*
 * Extends LocalNotification with an Id and a daily cap. MyNotificationsManager builds PlayerPrefs
 * keys from the Id and refuses scheduling once today's cap is reached.
 */
using System;
using Garvotor.LocalNotifications;
using Newtonsoft.Json.Linq;

namespace Game.Notifications
{
    public class LimitedLocalNotification : LocalNotification
    {
        public LimitedLocalNotification(String title, String message, String ticker, String imageName,
            string soundName, DateTime fireDate, int badgeNumber, JObject payload, string id, int maxTimesPerDay)
            : base(title, message, ticker, imageName, soundName, fireDate, badgeNumber, payload)
        {
            Id = id;
            MaxTimesPerDay = maxTimesPerDay;
        }

        public int MaxTimesPerDay { get; private set; }
        public string Id { get; private set; }
    }
}
