/*
 * The platform side of notifications: schedules and cancels local notifications, says whether the
 * player allows them, hands over the payload of the notification that opened the game and reports
 * the device's push token.
 */
using System;
using Garvotor.LocalNotifications.Events;
using Newtonsoft.Json.Linq;

namespace Garvotor.LocalNotifications.Adapters
{
    public interface INotificationAdapter
    {
        event EventHandler<ReceiveTokenEventArgs> TokenReceived;

        string Token { get; }

        bool AreNotificationsEnabled();

        void Schedule(LocalNotification notification);

        void CancelAll();

        /// <summary>The payload of the notification that opened the game, once; null when none did.</summary>
        JObject TakeLaunchPayload();
    }
}
