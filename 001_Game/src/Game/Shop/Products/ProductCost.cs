/*
 * A price: currency code, amount and the text to show (for example "€0.99", or "50" gems).
 */
namespace Game.Shop.Products
{
    public class ProductCost
    {
        public ProductCost(string currency, decimal value, string text)
        {
            Currency = currency;
            Value = value;
            Text = text;
        }

        public string Currency { get; private set; }
        public decimal Value { get; private set; }
        public string Text { get; private set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
