// Stand-in for Unity's Analytics (engine stand-in, stubs/UnityEngine): nothing is sent; each call logs what it
// is given and answers Ok, and the last user id, gender and birth year are kept for whoever asks.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum Gender { Male = 0, Female = 1, Unknown = 2 }

    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    public static class Analytics
    {
        public static bool enabled { get; set; } = true;
        public static bool deviceStatsEnabled { get; set; } = true;
        public static bool limitUserTracking { get; set; }

        /// <summary>The values last set (the stand-in keeps them so a run can be checked).</summary>
        public static string UserId { get; private set; }
        public static Gender UserGender { get; private set; } = Gender.Unknown;
        public static int UserBirthYear { get; private set; }

        /// <summary>Every custom event logged so far, in order, with its data.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> SentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();

        static AnalyticsResult Log(string what)
        {
            if (!enabled) return AnalyticsResult.AnalyticsDisabled;
            Debug.Log("[Analytics] " + what);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, (IDictionary<string, object>)null);

        public static AnalyticsResult CustomEvent(string customEventName, Vector3 position)
            => CustomEvent(customEventName, new Dictionary<string, object> { { "x", position.x }, { "y", position.y }, { "z", position.z } });

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            if (eventData != null && eventData.Count > 10) return AnalyticsResult.TooManyItems;
            var copy = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData);
            var result = Log("CustomEvent " + customEventName + (copy.Count == 0 ? string.Empty : " {" + string.Join(", ", copy.Select(p => p.Key + "=" + p.Value)) + "}"));
            if (result == AnalyticsResult.Ok) SentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, copy));
            return result;
        }

        public static AnalyticsResult SetUserId(string userId)
        {
            UserId = userId;
            return Log("SetUserId " + userId);
        }

        public static AnalyticsResult SetUserGender(Gender gender)
        {
            UserGender = gender;
            return Log("SetUserGender " + gender);
        }

        public static AnalyticsResult SetUserBirthYear(int birthYear)
        {
            UserBirthYear = birthYear;
            return Log("SetUserBirthYear " + birthYear);
        }

        public static AnalyticsResult Transaction(string productId, decimal amount, string currency)
            => Log($"Transaction {productId} {amount} {currency}");

        /// <summary>
        /// The receipt and signature are ignored and only the first three values are logged; Unity
        /// passes them on for receipt checking.
        /// </summary>
        public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
            => Log($"Transaction {productId} {amount} {currency}");

        /// <summary>
        /// Only logs; in Unity it sends the queued events straight away.
        /// </summary>
        public static AnalyticsResult FlushEvents() => Log("FlushEvents");
    }
}
