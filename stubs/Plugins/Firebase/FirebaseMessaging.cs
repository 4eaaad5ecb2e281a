// Stand-in for Firebase Cloud Messaging (stubs/Plugins/Firebase): as a device would, it hands a
// registration token to each TokenReceived handler as soon as it subscribes; no message ever arrives.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Firebase.Messaging
{
    public class FirebaseMessage
    {
        public FirebaseMessage(string from, IDictionary<string, string> data)
        {
            From = from;
            Data = data ?? new Dictionary<string, string>();
        }

        public string From { get; private set; }

        public IDictionary<string, string> Data { get; private set; }
    }

    public sealed class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token)
        {
            Token = token;
        }

        public string Token { get; private set; }
    }

    public sealed class MessageReceivedEventArgs : EventArgs
    {
        public MessageReceivedEventArgs(FirebaseMessage message)
        {
            Message = message;
        }

        public FirebaseMessage Message { get; private set; }
    }

    public static class FirebaseMessaging
    {
        /// <summary>The registration token of this device (made from its unique identifier).</summary>
        public static string StandInToken
        {
            get { return "standin-fcm-token-" + SystemInfo.deviceUniqueIdentifier; }
        }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                Debug.Log("FirebaseMessaging: registration token " + StandInToken);
                if (value != null)
                {
                    value(null, new TokenReceivedEventArgs(StandInToken));
                }
            }
            remove
            {
            }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}
