/*
 * Sends events, purchases and the customer id to AppsFlyer. The private constructor is reached
 * only through the three static factories, which differ only in the platform identifiers they
 * pass. It sets the dev key and debug mode, then initialises the SDK. After AddEventProvider,
 * every event and purchase goes out as a rich event whose values are all strings.
 */
using System.Collections.Generic;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{
    public class AppsFlyerTagger : IAnalyticsTagger, ITagEvent, IRevenueEvent, IUserUpdateEvent
    {
        IUserPropertyKeys userPropertyKeys;

        private AppsFlyerTagger(string appsFlyerDevKey, string appIdentifier = "", string androidPackageName = "")
        {
            BeforeInitialize(appsFlyerDevKey);
            InitializeAppsFlyer(appsFlyerDevKey, appIdentifier, androidPackageName);
        }

        public string Id
        {
            get { return "appsflyer"; }
        }

        /// <summary>
        /// Leaves the Android package name at its empty default.
        /// </summary>
        public static AppsFlyerTagger ForIosWith(string appsFlyerDevKey, string appIdentifier)
        {
            return new AppsFlyerTagger(appsFlyerDevKey, appIdentifier: appIdentifier);
        }

        /// <summary>
        /// Leaves the app identifier at its empty default.
        /// </summary>
        public static AppsFlyerTagger ForAndroidWith(string appsFlyerDevKey, string androidPackageName)
        {
            return new AppsFlyerTagger(appsFlyerDevKey, androidPackageName: androidPackageName);
        }

        public static AppsFlyerTagger ForAllPlatformsWith(string appsFlyerDevKey, string appIdentifier, string androidPackageName)
        {
            return new AppsFlyerTagger(appsFlyerDevKey, appIdentifier, androidPackageName);
        }

        private static void BeforeInitialize(string devKey)
        {
            AppsFlyer.setAppsFlyerKey(devKey);
            AppsFlyer.setIsDebug(true);
        }

        private void InitializeAppsFlyer(string appsFlyerDevKey, string appIdentifier = "", string androidPackageName = "")
        {
            AppsFlyer.setAppID(androidPackageName);
            AppsFlyer.init(appsFlyerDevKey, "AppsFlyerTrackerCallbacks");
        }

        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userPropertyKeys)
        {
            this.userPropertyKeys = userPropertyKeys;
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterRevenueTagger(this);
            eventProvider.RegisterTagger(this);
            eventProvider.OnUserInfoUpdate(new UserUpdateEvent(UpdateUserInfo));
        }

        public void TagEvent(string eventKey, Data.Properties properties)
        {
            var dictionary = new Dictionary<string, string>();
            foreach (var item in properties.Data)
            {
                // Every value becomes its ToString text: 3 becomes "3" and true becomes "True". A
                // null value throws here.
                dictionary.Add(item.Key, item.Value.ToString());
            }
            
            AppsFlyer.trackRichEvent(eventKey, dictionary);
        }

        public void RevenueTagEvent(Data.RevenueProperties revenueProperties)
        {
            
            // Sent as the af_purchase event, with the receipt but not the signature. A price of
            // 0.99 and a quantity of 2 arrive as text, using the current culture's decimal
            // separator.
            AppsFlyer.trackRichEvent("af_purchase",  new Dictionary<string, string>(){
                {AFInAppEvents.CONTENT_ID, revenueProperties.ProductId },
                {AFInAppEvents.REVENUE, revenueProperties.Price.ToString() },
                {AFInAppEvents.QUANTITY, revenueProperties.Quantity.ToString() },
                {AFInAppEvents.RECEIPT_ID, revenueProperties.Receipt}
            });
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            // Only the user id goes to AppsFlyer; user properties are not sent.
            AppsFlyer.setCustomerUserID(userInfo.Id);
        }
    }
}
