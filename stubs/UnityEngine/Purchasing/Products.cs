// Stand-in for Unity IAP's product types (stubs/UnityEngine/Purchasing): the definitions the game
// configures, the store's metadata for them, and the collection the store controller answers from.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType { Consumable, NonConsumable, Subscription }

    public class ProductDefinition
    {
        public ProductDefinition(string id, ProductType type) : this(id, id, type) { }

        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; }

        public string storeSpecificId { get; }

        public ProductType type { get; }

        // Definitions are told apart by id, as the game puts them in a HashSet.
        public override bool Equals(object obj) => obj is ProductDefinition other && other.id == id;

        public override int GetHashCode() => id == null ? 0 : id.GetHashCode();

        public override string ToString() => id + " (" + type + ")";
    }

    public class ProductMetadata
    {
        public ProductMetadata(string priceString, string title, string description, string currencyCode, decimal price)
        {
            localizedPriceString = priceString;
            localizedTitle = title;
            localizedDescription = description;
            isoCurrencyCode = currencyCode;
            localizedPrice = price;
        }

        public string localizedPriceString { get; }

        public string localizedTitle { get; }

        public string localizedDescription { get; }

        public string isoCurrencyCode { get; }

        public decimal localizedPrice { get; }
    }

    public class Product
    {
        internal Product(ProductDefinition definition, ProductMetadata metadata)
        {
            this.definition = definition;
            this.metadata = metadata;
            availableToPurchase = true;
        }

        public ProductDefinition definition { get; }

        public ProductMetadata metadata { get; internal set; }

        public bool availableToPurchase { get; internal set; }

        /// <summary>Unity's JSON receipt ({"Store", "TransactionID", "Payload"}); null until the product is paid for.</summary>
        public string receipt { get; internal set; }

        public string transactionID { get; internal set; }

        public bool hasReceipt => !string.IsNullOrEmpty(receipt);

        public override string ToString() => definition.ToString();
    }

    public class ProductCollection
    {
        readonly List<Product> products = new List<Product>();

        public Product[] all => products.ToArray();

        public HashSet<Product> set => new HashSet<Product>(products);

        /// <summary>The product with this id, or null when the store does not know it.</summary>
        public Product WithID(string id) => products.FirstOrDefault(p => p.definition.id == id);

        public Product WithStoreSpecificID(string id) => products.FirstOrDefault(p => p.definition.storeSpecificId == id);

        internal void Add(Product product)
        {
            if (WithID(product.definition.id) == null) products.Add(product);
        }
    }
}
