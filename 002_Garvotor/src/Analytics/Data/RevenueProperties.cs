/*
 * Immutable record of one purchase, built only through With, for delivery to revenue taggers.
 */
namespace Garvotor.Analytics.Data
{
    public class RevenueProperties
    {
        private RevenueProperties(string productId, int quantity, double price, string receipt, string receiptSignature)
        {
            ProductId = productId;
            Quantity = quantity;
            Price = price;
            Receipt = receipt;
            ReceiptSignature = receiptSignature;
        }

        public string ProductId { get; }
        public int Quantity { get; }
        public double Price { get; }
        public string Receipt { get; }
        public string ReceiptSignature { get; }

        /// <summary>
        /// Price defaults to 0 and receipt and signature default to empty strings, so
        /// With("coins_100", 1) yields a record with only the product and quantity set.
        /// </summary>
        public static RevenueProperties With(string productId, int quantity, double price = 0, string receipt = "",
            string receiptSignature = "")
        {
            return new RevenueProperties(productId, quantity, price, receipt, receiptSignature);
        }
    }
}
