// Stand-in for Unity IAP (UnityEngine.Purchasing), billing, a plain stand-in: only what the game's IAP class
// calls to get its products. It has no purchase call, so no purchase is ever paid.
// UnityPurchasing: Initialize builds a product for every id added to the builder, priced from the
// store's catalogue (StorePrices, filled by the host/test; an id it lacks gets an empty price),
// then hands them to the listener at once.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public static class UnityPurchasing
    {
        public static readonly Dictionary<string, string> StorePrices = new Dictionary<string, string>();

        private class StoreController : IStoreController
        {
            public ProductCollection products { get; set; }
        }

        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var all = new List<Product>();
            foreach (var definition in builder.products)
            {
                string price;
                StorePrices.TryGetValue(definition.id, out price);
                all.Add(new Product { definition = definition, metadata = new ProductMetadata { localizedPriceString = price ?? string.Empty } });
            }
            listener.OnInitialized(new StoreController { products = new ProductCollection { all = all.ToArray() } });
        }
    }
}
