// Stand-in for the Fabric SDK (stubs/Plugins/Fabric): Answers logs the events and purchases it is given,
// Crashlytics logs the user identity.
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("Answers: custom event " + eventName + " " + Describe(customAttributes));
        }

        /// <summary>
        /// Only itemId, price, currency and the attributes reach the log; success, itemName and
        /// itemType are ignored here, while Answers records them with the purchase event.
        /// </summary>
        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null,
            string itemName = null, string itemType = null, string itemId = null,
            Dictionary<string, object> customAttributes = null)
        {
            Debug.Log("Answers: purchase " + itemId + " price " + price + " " + currency + " " + Describe(customAttributes));
        }

        static string Describe(Dictionary<string, object> attributes)
        {
            if (attributes == null)
            {
                return "{}";
            }
            var parts = new List<string>();
            foreach (var pair in attributes)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return "{" + string.Join(", ", parts.ToArray()) + "}";
        }
    }
}

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        public static void SetUserIdentifier(string identifier)
        {
            Debug.Log("Crashlytics: user identifier " + identifier);
        }

        public static void SetUserName(string name)
        {
            Debug.Log("Crashlytics: user name " + name);
        }

        public static void SetUserEmail(string email)
        {
            Debug.Log("Crashlytics: user email " + email);
        }
    }
}
