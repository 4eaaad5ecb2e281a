/*
 * A product of the shop: the id the store sells it under, the market that sells it and its
 * catalogue cost. A shop strategy fills LocalizedCost with the price the store shows. Older ids of
 * the same product (still owed to buyers) are registered with the store too, see GetAllIds.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Shop.Markets;

namespace Game.Shop.Products
{
    public class ShopProduct
    {
        private readonly List<string> otherIds;

        public ShopProduct(string purchaseId, Market market, ProductCost cost, IEnumerable<string> otherIds = null)
        {
            PurchaseId = purchaseId;
            Market = market;
            Cost = cost;
            this.otherIds = otherIds != null ? otherIds.ToList() : new List<string>();
        }

        public string PurchaseId { get; private set; }
        public Market Market { get; private set; }
        public ProductCost Cost { get; private set; }
        public ProductCost LocalizedCost { get; set; }

        public IEnumerable<string> GetAllIds()
        {
            return new[] { PurchaseId }.Concat(otherIds).Where(id => !string.IsNullOrEmpty(id)).Distinct();
        }

        public override string ToString()
        {
            return string.Format("{0} ({1})", PurchaseId, Market);
        }
    }
}
