/*
 * Schedules one reminder a fixed number of days out, with keys and payload id built from that
 * number. For 7 days the keys are TID_noti_7dayspoke_title and TID_noti_7dayspoke_message and the
 * id is "7days".
 */
using System;
using Garvotor.LocalNotifications.Providers;
using Newtonsoft.Json.Linq;

namespace Game.Notifications.Providers
{
    public class PokeNotificationProvider : SimpleNotificationProvider
    {
        int days;

        public PokeNotificationProvider(int days)
            : base(GetTitleKey(days), GetMessageKey(days), TimeSpan.FromDays(days))
        {
            this.days = days;
        }

        static string GetTitleKey(int days)
        {
            return string.Format("TID_noti_{0}dayspoke_title", days);
        }

        static string GetMessageKey(int days)
        {
            return string.Format("TID_noti_{0}dayspoke_message", days);
        }

        protected override JObject GetPayload()
        {
            var payload = base.GetPayload();
            payload.Add("id", string.Format("{0}days", days));
            return payload;
        }
    }
}
