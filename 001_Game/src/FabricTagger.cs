/*
 * Sends events and purchases to Fabric Answers and user identity to Crashlytics. After
 * AddEventProvider, events go to Answers.LogCustom unchanged and purchases go to
 * Answers.LogPurchase; user updates set only the identifier, name and email.
 * SetUserAnalyticsPropertyKeys must run first, because UpdateUserInfo reads the username and email
 * keys from it.
 */
using System;
using System.Collections.Generic;
using Garvotor.Analytics;
using Garvotor.Analytics.Taggers.Design;
using Garvotor.Analytics.User;
using Fabric.Answers;
using Fabric.Crashlytics;

public class FabricTagger : IAnalyticsTagger, ITagEvent, IUserUpdateEvent, IRevenueEvent
{
    IUserPropertyKeys userPropertyKeys;

    public string Id
    {
        get { return "fabric"; }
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

    public void TagEvent(string eventKey, Garvotor.Analytics.Data.Properties properties)
    {
        Answers.LogCustom(eventKey, properties.Data);
    }

    public void UpdateUserInfo(UserInfo userInfo)
    {
        // A null or empty id is not sent.
        if (!String.IsNullOrEmpty(userInfo.Id))
        {
            Crashlytics.SetUserIdentifier(userInfo.Id);
        }
        if (userInfo.ContainsProperty(userPropertyKeys.USERNAME))
        {
            Crashlytics.SetUserName(userInfo.Properties[userPropertyKeys.USERNAME].ToString());
        }
        if (userInfo.ContainsProperty(userPropertyKeys.EMAIL))
        {
            Crashlytics.SetUserEmail(userInfo.Properties[userPropertyKeys.EMAIL].ToString());
        }
    }

    public void RevenueTagEvent(Garvotor.Analytics.Data.RevenueProperties revenueProperties)
    {
        // Only the price and product id fill named arguments. The decimal comes from
        // Convert.ToDecimal, and quantity, receipt and signature travel as custom attributes.
        Answers.LogPurchase
        (
            Convert.ToDecimal(revenueProperties.Price),
            null,
            null,
            null,
            null,
            revenueProperties.ProductId,
            new Dictionary<string, Object>()
            {
                {"quantity", revenueProperties.Quantity },
                {"receipt", revenueProperties.Receipt},
                {"receiptSignature", revenueProperties.ReceiptSignature}
            }
        );
    }
}
