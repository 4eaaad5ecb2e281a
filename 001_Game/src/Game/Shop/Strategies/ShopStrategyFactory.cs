/*
 * Builds the shop strategy as a compound of the hard-currency strategy followed by the native
 * store strategy.
 */
using System.Collections.Generic;

namespace Game.Shop.Strategies
{
    public class ShopStrategyFactory
    {
        public IShopStrategy CreateStrategy()
        {
            return new CompoundShopStrategy(new List<IShopStrategy>
            {
                new ValdelinShopStrategy(),
                new NativeShopStrategy()
            });
        }
    }
}
