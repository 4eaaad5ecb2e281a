/*
 * The stores a product can be sold in: the in-game gem store (ValdelinStore) and the phone's app
 * stores. There is one instance per store, so markets are compared by reference; GetById finds
 * one by the id the product data uses.
 */
using System.Collections.Generic;

namespace Game.Shop.Markets
{
    public class Market
    {
        private static readonly Dictionary<string, Market> register = new Dictionary<string, Market>();

        private Market(string id)
        {
            Id = id;
            register.Add(id, this);
        }

        public string Id { get; private set; }

        public static Market GetById(string id)
        {
            Market market;
            return id != null && register.TryGetValue(id, out market) ? market : null;
        }

        public override string ToString()
        {
            return Id;
        }

        public static readonly Market ValdelinStore = new Market("IN_GAME_STORE");
        public static readonly Market AppleAppStore = new Market("APPLE_APP_STORE");
        public static readonly Market GooglePlay = new Market("GOOGLE_PLAY");
        public static readonly Market AmazonApps = new Market("AMAZON_APPS");
        /// <summary>A store the game has no adapter for (receipts are kept as they come).</summary>
        public static readonly Market Unknown = new Market("UNKNOWN");
    }
}
