/*
 * Carries the push token the phone's messaging service gave this device.
 */
using System;

namespace Garvotor.LocalNotifications.Events
{
    public class ReceiveTokenEventArgs : EventArgs
    {
        public ReceiveTokenEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }
}
