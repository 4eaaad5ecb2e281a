/*
 * One notification to show on the phone at a given date: texts, optional ticker, image and sound,
 * the badge number and the payload the game gets back when the player opens it.
 */
using System;
using Newtonsoft.Json.Linq;

namespace Garvotor.LocalNotifications
{
    public class LocalNotification
    {
        public LocalNotification(string title, string message, string ticker, string imageName, string soundName,
            DateTime fireDate, int badgeNumber, JObject payload)
        {
            Title = title;
            Message = message;
            Ticker = ticker;
            ImageName = imageName;
            SoundName = soundName;
            FireDate = fireDate;
            BadgeNumber = badgeNumber;
            Payload = payload;
        }

        public string Title { get; private set; }
        public string Message { get; private set; }
        public string Ticker { get; private set; }
        public string ImageName { get; private set; }
        public string SoundName { get; private set; }
        public DateTime FireDate { get; private set; }
        public int BadgeNumber { get; private set; }
        public JObject Payload { get; private set; }

        public override string ToString()
        {
            return string.Format("[{0:yyyy-MM-dd HH:mm:ss}] {1}: {2}", FireDate, Title, Message);
        }
    }
}
