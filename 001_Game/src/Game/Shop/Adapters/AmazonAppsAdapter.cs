/*
 * Amazon Appstore receipts: the payload is a JSON object, kept whole as the receipt data (it is
 * checked with Amazon's receipt service, so there is no signature).
 */
using System;
using Game.Shop.Markets;
using Game.Shop.Transactions;
using SimpleJSON;
using UnityEngine;

namespace Game.Shop.Adapters
{
    public class AmazonAppsAdapter : IStoreAdapter
    {
        public Market Market
        {
            get { return Market.AmazonApps; }
        }

        public Receipt Parse(string payload)
        {
            JSONNode node = payload;
            try
            {
                var parsed = JSON.Parse(payload);
                if (parsed != null)
                {
                    node = parsed;
                }
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Amazon receipt payload is not JSON: {0}", e.Message);
            }

            return new Receipt(node, payload);
        }
    }
}
