/*
 * Holds a store receipt as a JSON payload, the raw data string and a signature that is null unless
 * given; the values are set only in the constructor.
 */
using SimpleJSON;

namespace Game.Shop.Transactions
{
    public class Receipt
    {
        public Receipt(JSONNode payload, string data, string signature = null)
        {
            Payload = payload;
            Data = data;
            Signature = signature;
        }

        public JSONNode Payload { get; private set; }
        public string Data { get; private set; }
        public string Signature { get; private set; }
    }
}
