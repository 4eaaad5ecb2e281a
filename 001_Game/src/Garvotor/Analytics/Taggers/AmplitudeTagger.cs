/*
 * Sends events, purchases and user details to Amplitude. The constructor configures and starts the
 * shared Amplitude instance. AddEventProvider then subscribes this tagger to a provider's events,
 * revenue and user updates.
 */
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;

namespace Garvotor.Analytics.Taggers
{
    public class AmplitudeTagger : IAnalyticsTagger, ITagEvent, IRevenueEvent, IUserUpdateEvent
    {
        readonly Amplitude amplitude;

        public AmplitudeTagger(string apiKey)
        {
            amplitude = Amplitude.Instance;
            amplitude.trackSessionEvents(true);
            amplitude.logging = true;
            amplitude.init(apiKey);
            amplitude.startSession();
        }

        public string Id
        {
            get { return "amplitude"; }
        }

        public void SetUserAnalyticsPropertyKeys(IUserPropertyKeys userAnalyticsPropertyKeys)
        {
            
        }

        public void AddEventProvider(IEventProvider eventProvider)
        {
            eventProvider.RegisterRevenueTagger(this);
            eventProvider.RegisterTagger(this);
            // UpdateUserInfo runs whenever the provider reports new user info and sets the
            // Amplitude user id and properties.
            eventProvider.OnUserInfoUpdate(new UserUpdateEvent(UpdateUserInfo));
        }

        public void TagEvent(string eventKey, Data.Properties properties)
        {
            amplitude.logEvent(eventKey, properties.Data);
        }

        public void UpdateUserInfo(UserInfo userInfo)
        {
            amplitude.setUserId(userInfo.Id);
            amplitude.setUserProperties(userInfo.Properties.Data);
        }

        public void RevenueTagEvent(Data.RevenueProperties revenueProperties)
        {
            // Passes product, quantity, price, receipt and signature through unchanged.
            amplitude.logRevenue(revenueProperties.ProductId, revenueProperties.Quantity, revenueProperties.Price,
                revenueProperties.Receipt, revenueProperties.ReceiptSignature);
        }
    }
}
