/*
 * Apple App Store receipts: the payload is the app receipt itself (base64), with no signature.
 */
using Game.Shop.Markets;

namespace Game.Shop.Adapters
{
    public class AppleStoreAdapter : DefaultStoreAdapter
    {
        public override Market Market
        {
            get { return Market.AppleAppStore; }
        }
    }
}
