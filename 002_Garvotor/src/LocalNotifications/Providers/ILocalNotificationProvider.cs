/*
 * A source of local notifications: it says which notifications the current game state calls for
 * and raises notificationChanged when that answer may have changed.
 */
using System;
using System.Collections.Generic;

namespace Garvotor.LocalNotifications.Providers
{
    public interface ILocalNotificationProvider
    {
        event EventHandler<EventArgs> notificationChanged;

        IEnumerable<LocalNotification> GetNotifications();
    }
}
