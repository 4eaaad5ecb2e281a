/*
 * Google Play receipts: the payload is a JSON object holding the purchase data ("json") and its
 * signature ("signature"); those become the receipt's data and signature.
 */
using System;
using Game.Shop.Markets;
using Game.Shop.Transactions;
using SimpleJSON;
using UnityEngine;

namespace Game.Shop.Adapters
{
    public class GooglePlayAdapter : IStoreAdapter
    {
        public Market Market
        {
            get { return Market.GooglePlay; }
        }

        public Receipt Parse(string payload)
        {
            try
            {
                var node = JSON.Parse(payload);
                if (node != null && node["json"] != null)
                {
                    var signature = node["signature"] != null ? node["signature"].Value : null;
                    return new Receipt(node, node["json"].Value, signature);
                }
            }
            catch (Exception e)
            {
                Debug.LogWarningFormat("Google Play receipt payload is not JSON: {0}", e.Message);
            }

            return new Receipt(payload, payload);
        }
    }
}
