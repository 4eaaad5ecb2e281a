/*
 * Sends events, purchases and user profiles to Braze through AppboyBinding. The constructor builds
 * a table that maps a value's exact runtime type to the matching custom-attribute setter, and
 * UpdateUserInfo sends each user property through it. SetUserAnalyticsPropertyKeys must run before
 * the first user update, because UpdateUserInfo reads the email key from userPropertyKeys.
 */
using System;
using System.Collections.Generic;
using Appboy;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{

    public class BrazeTagger : IAnalyticsTagger, ITagEvent, IRevenueEvent, IUserUpdateEvent
    {
        IUserPropertyKeys userPropertyKeys;
        /// <summary>
        /// Keys are exact types, so a value of any other type, such as a DateTime or a short, is
        /// skipped rather than converted.
        /// </summary>
        private Dictionary<Type, Action<KeyValuePair<string, object>>> _customUserAttributeFunctions;

        public BrazeTagger()
        {
            // Long values are cast to int and double values to float, so a long must fit the int
            // range and a double loses precision.
            _customUserAttributeFunctions = new Dictionary<Type, Action<KeyValuePair<string, object>>>()
            {
                {typeof(bool), property => AppboyBinding.SetCustomUserAttribute(property.Key, (bool) property.Value)},
                {typeof(int), property => AppboyBinding.SetCustomUserAttribute(property.Key, (int) property.Value)},
                {typeof(long), property => AppboyBinding.SetCustomUserAttribute(property.Key, (int) (long) property.Value)},
                {
                    typeof(float),
                    property => AppboyBinding.SetCustomUserAttribute(property.Key, (float) property.Value)
                },
                {
                    typeof(double),
                    property => AppboyBinding.SetCustomUserAttribute(property.Key, (float) (double) property.Value)
                },
                {typeof(string), property => AppboyBinding.SetCustomUserAttribute(property.Key, (string) property.Value)}
            };
        }

        public string Id
        {
            get { return "braze"; }
        }

        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userAnalyticsPropertyKeys)
        {
            userPropertyKeys = userAnalyticsPropertyKeys;
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterRevenueTagger(this);
            eventProvider.RegisterTagger(this);
            eventProvider.OnUserInfoUpdate(new UserUpdateEvent(UpdateUserInfo));
        }

        public void TagEvent(string eventKey, Data.Properties properties)
        {
            AppboyBinding.LogCustomEvent(eventKey, properties.Data);
        }

        public void RevenueTagEvent(Data.RevenueProperties revenueProperties)
        {
            Dictionary<String, Object> purchaseProperties = new Dictionary<string, object>()
            {
                {"Receipt", revenueProperties.Receipt},
                {"ReceiptSignature", revenueProperties.ReceiptSignature}
            };

            // The currency is always USD, and the price is cast to decimal.
            AppboyBinding.LogPurchase(revenueProperties.ProductId, "USD", (decimal) revenueProperties.Price,
                revenueProperties.Quantity, purchaseProperties);
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            AppboyBinding.ChangeUser(userInfo.Id);

            Dictionary<String, Object> properties = userInfo.Properties.Data;
            // Email goes through its own Braze setter rather than as a custom attribute.
            if (properties.ContainsKey(userPropertyKeys.EMAIL))
            {
                AppboyBinding.SetUserEmail(properties[userPropertyKeys.EMAIL].ToString());
                // Removing the key stops the loop below from also sending the email as a custom
                // attribute; the removal changes the dictionary that Data returned.
                properties.Remove(userPropertyKeys.EMAIL);
            }
            foreach (var property in properties)
            {
                // A null property value throws at GetType.
                if (_customUserAttributeFunctions.ContainsKey(property.Value.GetType()))
                {
                    _customUserAttributeFunctions[property.Value.GetType()].Invoke(property);
                }
            }
        }
    }
}
